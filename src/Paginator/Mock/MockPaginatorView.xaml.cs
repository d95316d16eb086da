/*
 * Code-behind for a user control that attaches handlers to the Filtered, Grouped and Sorted events
 * of melradexGrid's SearchGridControl when the control loads, and detaches the same handlers when
 * it unloads.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Melradex.UI.Common.WPF.CustomControls.FilterControl.MelradexFilterControl.Events;

namespace Melradex.Shared.SchematicsControls.Paginator.Mock
{
    /// <summary>
    /// Interaction logic for MockPaginatorView.xaml
    /// </summary>
    public partial class MockPaginatorView : UserControl
    {
        public MockPaginatorView()
        {
            InitializeComponent();
            // Subscribing on Loaded and unsubscribing on Unloaded keeps the pairs balanced, so a
            // control that is removed and re-added does not attach its handlers twice.
            Loaded += MockPaginatorView_Loaded;
            Unloaded += MockPaginatorView_Unloaded;
        }

        private void MockPaginatorView_Loaded(object sender, RoutedEventArgs e)
        {
            melradexGrid.SearchGridControl.Filtered += SearchGridControl_Filtered;
            melradexGrid.SearchGridControl.Grouped += SearchGridControl_Grouped;
            melradexGrid.SearchGridControl.Sorted += SearchGridControl_Sorted;
        }

        private void SearchGridControl_Sorted(object sender, SearchGridViewSortArgs e)
        {
            
        }

        private void SearchGridControl_Grouped(object sender, SearchGridViewGroupArgs e)
        {

        }

        private void SearchGridControl_Filtered(object sender, SearchGridViewFilterArgs e)
        {

        }


        /// <summary>
        /// Removes the three handlers added on Loaded, so the grid's events stop referencing this
        /// view once it leaves the visual tree.
        /// </summary>
        private void MockPaginatorView_Unloaded(object sender, RoutedEventArgs e)
        {
            melradexGrid.SearchGridControl.Filtered -= SearchGridControl_Filtered;
            melradexGrid.SearchGridControl.Grouped -= SearchGridControl_Grouped;
            melradexGrid.SearchGridControl.Sorted -= SearchGridControl_Sorted;
        }
    }
}
