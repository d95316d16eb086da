/*
 * Contract for a schematics grid view model, extending the search-grid base with change
 * notification and disposal. It raises events when the grid source is changing and has changed,
 * when initialization finishes and on disposing. It keeps selected cells, items and rows in
 * DelayedNotifyObservableCollection instances. It also exposes filter state, read-only and
 * search-mode settings, the right-click menu and the absolute point of the last mouse click.
 */
using Melradex.Core.Common.Collections;
using Melradex.Services.Contracts.GridInterfaces.Schematics;
using Melradex.Shared.SchematicsControls.Paginator.Interfaces;
using Melradex.Shared.SchematicsControls.SchematicsGrid.Behaviors;
using Melradex.UI.Common.WPF.CustomControls.FreeSearchGrid;
using Melradex.UI.Common.WPF.CustomControls.SearchGrid;
using Melradex.UI.Common.WPF.CustomControls.SearchGrid.ViewInterfaces;
using System;
using System.ComponentModel;
using System.Windows;

namespace Melradex.Shared.SchematicsControls.SchematicsGrid.ViewModel
{
    public interface ISchematicsGridViewModel : INotifyPropertyChanged, IDisposable, ISearchGridViewModelBase
    {
        event EventHandler GridSourceChanging;

        event EventHandler GridSourceChanged;

        /// <summary>
        /// Occurs when [finish initialization]
        /// </summary>
        event EventHandler FinishInit;

        DelayedNotifyObservableCollection<ISchematicsGridAttribute> SelectedCells { get; }
        DelayedNotifyObservableCollection<ISchematicsGridItem> SelectedItems { get; }
        DelayedNotifyObservableCollection<ISchematicsGridRow> SelectedRows { get; }
        IRightClickMenuViewModel RightClickMenu { get; set; }

        void ClearSelected();

        bool FilterAllRows { get; }
        /// <summary>
        /// Holds one ApplyFiltersStatus value: Idle, Save or Load.
        /// </summary>
        ApplyFiltersStatus GridFilterStatus { get; }

        Point MouseClickedAbsPoint { get; set; }

        event EventHandler Disposing;

        bool IsReadOnly { get; set; }

        SearchModeEnum SearchMode { get; set; }

        /// <summary>
        /// Takes the result table as a plain object, so the accepted type is left to the
        /// implementation.
        /// </summary>
        void FindColumnsFilterVisibility(object resultTable);
    }
}
