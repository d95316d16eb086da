/*
 * An attached boolean on a RadDataPager routes its page changes to the IPaginatedGridViewModel of
 * the nearest enclosing SearchGrid. A change goes through only when the view model allows it and
 * the new index is within the page count. Otherwise the change is cancelled.
 */
using System.Windows;
using Melradex.Shared.SchematicsControls.Paginator.Engine;
using Melradex.UI.Common.WPF.CustomControls;
using Melradex.Shared.SchematicsControls.Paginator.Interfaces;
using Melradex.UI.Common.WPF.CustomControls.SearchGrid;
using Telerik.Windows.Controls;

namespace Melradex.Shared.SchematicsControls.Paginator.Behavior
{
    public static class PagingBehavior
    {
        /// <summary>
        /// The registered name and the Set/Get accessor names are spelled alike, which XAML needs
        /// to resolve the attached property.
        /// </summary>
        public static readonly DependencyProperty PagingBehvaiorProperty = DependencyProperty.RegisterAttached(
            "PagingBehvaior",
            typeof(bool),
            typeof(PagingBehavior),
            new PropertyMetadata(false, OnPagingBehaviorAttached));

        private static void OnPagingBehaviorAttached(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RadDataPager dataPager = d as RadDataPager;
            if (dataPager != null)
            {
                // Unsubscribed on every change, so true subscribes the handler once and false
                // detaches it.
                dataPager.PageIndexChanging -= PageChanged;
                if ((bool)e.NewValue)
                    dataPager.PageIndexChanging += PageChanged;
            }
        }

        private static void PageChanged(object sender, PageIndexChangingEventArgs e)
        {
            // Searches from the pager itself upward, so the pager must sit inside a SearchGrid.
            SearchGrid searchGrid = WpfHelper.FindAncestorOrSelf<SearchGrid>(sender as FrameworkElement);

            // With no SearchGrid or no paginated view model found, the event is left uncancelled
            // and the pager moves on its own.
            if (searchGrid != null)
            {
                var viewModel = searchGrid.DataContext as IPaginatedGridViewModel;
                if (viewModel != null)
                {
                    if (e != null)
                    {
                        // PageCount is an exclusive bound: with 5 pages, index 4 calls SetPage(4),
                        // while index 5 or CanSetPage false cancels the change.
                        if (viewModel.CanSetPage && e.NewPageIndex < viewModel.Paginator.PageCount)
                        {
                            viewModel.SetPage(e.NewPageIndex);
                        }
                        else
                        {
                            e.Cancel = true;
                        }
                    }
                }
            }
        }

        public static void SetPagingBehvaior(DependencyObject element, bool value)
        {
            element.SetValue(PagingBehvaiorProperty, value);
        }

        public static bool GetPagingBehvaior(DependencyObject element)
        {
            return (bool)element.GetValue(PagingBehvaiorProperty);
        }
    }
}
