namespace Melradex.Shared.SchematicsControls.SchematicsGrid.View
{
   using System;
   using System.Diagnostics;
   using System.Windows;
   using System.Windows.Controls;
   using System.Windows.Data;
   using System.Windows.Input;

   using Melradex.Shared.SchematicsControls.SchematicsGrid.ViewModel;
   using Telerik.Windows.Controls.DragDrop;
   using Telerik.Windows.Controls.GridView;
   using Melradex.UI.Common.WPF.CustomControls.Footer;
   using Melradex.UI.Common.WPF.CustomControls.FreeSearchGrid;
   using Melradex.UI.Common.WPF.CustomControls.SearchGrid;
   using Melradex.UI.Common.WPF.CustomControls.SearchGrid.Columns;
   using Melradex.UI.Common.WPF.CustomControls.SearchGrid.Events;
   using Telerik.Windows.Controls;
   using Melradex.Core.Locale.Localization;

   /// <summary>
   /// Interaction logic for SchematicsGridView.xaml
   /// </summary>
   public partial class SchematicsGridView : UserControl
   {
      /// <summary>
      /// Gets or sets a value indicating whether the filtering in grid should be removed when the grid items are changed.<br/>
      /// By default filters are cleared.
      /// </summary>
      public bool ClearFiltersOnItemsChanged
      {
         [DebuggerStepThrough]
         get
         {
            return (bool)this.GetValue(ClearFiltersOnItemsChangedProperty);
         }

         set
         {
            this.SetValue(ClearFiltersOnItemsChangedProperty, value);
         }
      }

      /// <summary>
      /// Gets or sets a value indicating whether the sorting in grid should be removed when the grid items are changed.<br/>
      /// By default sort descriptors are cleared.
      /// </summary>
      public bool ClearSortDescriptorsOnItemsChanged
      {
         [DebuggerStepThrough]
         get
         {
            return (bool)this.GetValue(ClearSortDescriptorsOnItemsChangedProperty);
         }

         set
         {
            this.SetValue(ClearSortDescriptorsOnItemsChangedProperty, value);
         }
      }

      /// <summary>
      /// Gets or sets a value indicating whether the grouping in grid should be removed when the grid items are changed.<br/>
      /// By default group descriptors are cleared.
      /// </summary>
      public bool ClearGroupDescriptorsOnItemsChanged
      {
         [DebuggerStepThrough]
         get
         {
            return (bool)this.GetValue(ClearGroupDescriptorsOnItemsChangedProperty);
         }

         set
         {
            this.SetValue(ClearGroupDescriptorsOnItemsChangedProperty, value);
         }
      }

      /// <summary>
      /// Gets or sets grid columns converter. If the converter will be attached the grid (via <see cref="GridColumnConverter.AttachableGridColumnConverter"/>)
      /// then attached adapter will perform auto converting data columns in the grid.
      /// </summary>
      public GridColumnConverter ColumnConverter
      {
         [DebuggerStepThrough]
         get
         {
            return (GridColumnConverter)this.GetValue(ColumnConverterProperty);
         }

         set
         {
            this.SetValue(ColumnConverterProperty, value);
         }
      }

      /// <summary>
      /// Runs on every change, including a reset to null, which passes null on to the inner grid.
      /// </summary>
      private static void OnGridColumnConverterAttached(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var obj = d as SchematicsGridView;
         if (obj != null)
         {
            obj.SearchGridControl.ColumnConverter = e.NewValue as GridColumnConverter;
         }
      }

      /// <summary>
      /// Gets or sets a value indicating whether row indicators should be displayed. By default row indicators are hidden. 
      /// </summary>
      public Visibility RowIndicatorVisibility
      {
         [DebuggerStepThrough]
         get
         {
            return (Visibility)this.GetValue(RowIndicatorVisibilityProperty);
         }

         set
         {
            this.SetValue(RowIndicatorVisibilityProperty, value);
         }
      }

      private static void OnRowIndicatorVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var obj = d as SchematicsGridView;
         if (obj != null)
         {
            obj.SearchGridControl.RowIndicatorVisibility = (Visibility)e.NewValue;
         }
      }

      private static void OnSearchFreeControlTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var obj = d as SchematicsGridView;
         if (obj != null)
         {
            obj.SearchGridControl.SearchFreeControlText = (string)e.NewValue;
         }
      }

      /// <summary>Gets or sets the free search control text that is used to make the hints in the tooltip for the free search node.
      /// By default the property value is equal to "Search ".
      /// </summary>
      public string SearchFreeControlText
      {
         [DebuggerStepThrough]
         get
         {
            return (string)this.GetValue(SearchFreeControlTextProperty);
         }

         set
         {
            this.SetValue(SearchFreeControlTextProperty, value);
         }
      }

      private static void OnDisplayingRowsTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var obj = d as SchematicsGridView;
         if (obj != null)
         {
            obj.SearchGridControl.DisplayingRowsText = (string)e.NewValue;
         }
      }

      /// <summary>
      /// Gets or sets the text whith which <b>DisplayingRowsText</b> must start. By default this property value is <b>Displaying Rows: </b>.
      /// </summary>
      public string DisplayingRowsText
      {
         [DebuggerStepThrough]
         get
         {
            return (string)this.GetValue(DisplayingRowsTextProperty);
         }

         set
         {
            this.SetValue(DisplayingRowsTextProperty, value);
         }
      }

      private static void OnSelectedCellsTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var obj = d as SchematicsGridView;
         if (obj != null)
         {
            obj.SearchGridControl.SelectedCellsText = (string)e.NewValue;
         }
      }

      /// <summary>
      /// Gets or sets the text with which <b>SelectedCellstext</b> must start. By default this property value is <b>Selected Cells: </b>.
      /// </summary>
      public string SelectedCellsText
      {
         [DebuggerStepThrough]
         get
         {
            return (string)this.GetValue(SelectedCellsTextProperty);
         }

         set
         {
            this.SetValue(SelectedCellsTextProperty, value);
         }
      }

      private static void OnSearchFilterTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var obj = d as SchematicsGridView;
         if (obj != null)
         {
            obj.SearchGridControl.SearchFilterText = (string)e.NewValue;
         }
      }

      /// <summary>Gets or sets the text that are used to make the hints in the tooltip for the search node.
      /// By default the property value is equal to "Search ".
      /// </summary>
      public string SearchFilterText
      {
         [DebuggerStepThrough]
         get
         {
            return (string)this.GetValue(SearchFilterTextProperty);
         }

         set
         {
            this.SetValue(SearchFilterTextProperty, value);
         }
      }

      private static void OnShowRowTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var obj = d as SchematicsGridView;
         if (obj != null)
         {
            obj.SearchGridControl.ShowRowText = (string)e.NewValue;
         }
      }

      /// <summary>Gets or sets the text that are used to make the freesearch box hints in the tooltip for the search node.
      /// By default the property value is equal to "Show rows with value that ".
      /// </summary>
      public string ShowRowText
      {
         [DebuggerStepThrough]
         get
         {
            return (string)this.GetValue(ShowRowTextProperty);
         }

         set
         {
            this.SetValue(ShowRowTextProperty, value);
         }
      }

      private static void OnCancelButtonTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var obj = d as SchematicsGridView;
         if (obj != null)
         {
            obj.SearchGridControl.CancelButtonText = (string)e.NewValue;
         }
      }

      /// <summary>Gets or sets the cancel button text in the filter box window  for the column search.
      /// By default the "Filter" value is used.
      /// </summary>
      public string CancelButtonText
      {
         [DebuggerStepThrough]
         get
         {
            return (string)this.GetValue(CancelButtonTextProperty);
         }

         set
         {
            this.SetValue(CancelButtonTextProperty, value);
         }
      }

      private static void OnFilterButtonTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var obj = d as SchematicsGridView;
         if (obj != null)
         {
            obj.SearchGridControl.FilterButtonText = (string)e.NewValue;
         }
      }

      /// <summary>Gets or sets the filter button text in the filter box window  for the column search.
      /// By default the "Filter" value is used.
      /// </summary>
      public string FilterButtonText
      {
         [DebuggerStepThrough]
         get
         {
            return (string)this.GetValue(FilterButtonTextProperty);
         }

         set
         {
            this.SetValue(FilterButtonTextProperty, value);
         }
      }

      private static void OnAddButtonFilterTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var obj = d as SchematicsGridView;
         if (obj != null)
         {
            obj.SearchGridControl.AddButtonFilterText = (string)e.NewValue;
         }
      }

      /// <summary>Gets or sets the add filters button text in the filter box window  for the column search.
      /// By default the "Add" value is used.
      /// </summary>
      public string AddButtonFilterText
      {
         [DebuggerStepThrough]
         get
         {
            return (string)this.GetValue(AddButtonFilterTextProperty);
         }

         set
         {
            this.SetValue(AddButtonFilterTextProperty, value);
         }
      }

      private static void OnRemoveButtonFilterTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var obj = d as SchematicsGridView;
         if (obj != null)
         {
            obj.SearchGridControl.RemoveButtonFilterText = (string)e.NewValue;
         }
      }

      /// <summary>Gets or sets the remove filters button text in the filter box window  for the column search.
      /// By default the value for the property is "Remove".
      /// </summary>
      public string RemoveButtonFilterText
      {
         [DebuggerStepThrough]
         get
         {
            return (string)this.GetValue(RemoveButtonFilterTextProperty);
         }

         set
         {
            this.SetValue(RemoveButtonFilterTextProperty, value);
         }
      }

      private static void OnSelectAllTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var obj = d as SchematicsGridView;
         if (obj != null)
         {
            obj.SearchGridControl.SelectAllText = (string)e.NewValue;
         }
      }

      /// <summary>
      /// Gets or sets the "Select All" item text in the filter box window  for the column search.
      /// By default the "Select All" value is used.
      /// </summary>
      public string SelectAllText
      {
         [DebuggerStepThrough]
         get
         {
            return (string)this.GetValue(SelectAllTextProperty);
         }

         set
         {
            this.SetValue(SelectAllTextProperty, value);
         }
      }

      /// <summary>
      /// Gets or sets the rows quantity per page.
      /// </summary>
      public int FooterRowsPerPage
      {
         [DebuggerStepThrough]
         get
         {
            return (int)this.GetValue(FooterRowsPerPageProperty);
         }

         set
         {
            this.SetValue(FooterRowsPerPageProperty, value);
         }
      }

      private static void OnRowsPerPageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var obj = d as SchematicsGridView;
         if (obj != null)
         {
            // The null check covers changes made before InitializeComponent has created the inner
            // control.
            if (obj.SearchGridControl != null)
            {
               obj.SearchGridControl.FooterRowsPerPage = (int)e.NewValue;
            }
         }
      }

      /// <summary>
      /// Gets or sets the rows per page string in the grid footer.
      /// </summary>
      public string FooterRowsPerPageText
      {
         [DebuggerStepThrough]
         get
         {
            return (string)this.GetValue(FooterRowsPerPageTextProperty);
         }

         set
         {
            this.SetValue(FooterRowsPerPageTextProperty, value);
         }
      }

      private static void OnFooterRowsPerPageTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var obj = d as SchematicsGridView;
         if (obj != null)
         {
            if (obj.SearchGridControl != null)
            {
               obj.SearchGridControl.FooterRowsPerPageText = (string)e.NewValue;
            }
         }
      }

      /// <summary>
      /// Gets or sets the rows per page area visibility in the grid footer.
      /// </summary>
      public Visibility FooterRowsPerPageVisibility
      {
         [DebuggerStepThrough]
         get
         {
            return (Visibility)this.GetValue(FooterRowsPerPageVisibilityProperty);
         }

         set
         {
            this.SetValue(FooterRowsPerPageVisibilityProperty, value);
         }
      }

      private static void OnFooterRowsPerPageVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var obj = d as SchematicsGridView;
         if (obj != null)
         {
            if (obj.SearchGridControl != null)
            {
               obj.SearchGridControl.FooterRowsPerPageVisibility = (Visibility)e.NewValue;
            }
         }
      }

      /// <summary>
      /// Gets or sets the displaing found rows count area visibility in the grid footer.
      /// </summary>
      public Visibility FooterFoundRowsTextVisibility
      {
         [DebuggerStepThrough]
         get
         {
            return (Visibility)this.GetValue(FooterFoundRowsTextVisibilityProperty);
         }

         set
         {
            this.SetValue(FooterFoundRowsTextVisibilityProperty, value);
         }
      }

      private static void OnFooterFoundRowsTextVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var obj = d as SchematicsGridView;
         if (obj != null)
         {
            if (obj.SearchGridControl != null)
            {
               obj.SearchGridControl.FooterFoundRowsTextVisibility = (Visibility)e.NewValue;
            }
         }
      }

      /// <summary>
      /// Gets or sets the progress bar showing the grid binding status visibility in the grid footer.
      /// </summary>
      public bool FooterProgressBarVisibility
      {
         [DebuggerStepThrough]
         get
         {
            return (bool)this.GetValue(FooterProgressBarVisibilityProperty);
         }

         set
         {
            this.SetValue(FooterProgressBarVisibilityProperty, value);
         }
      }

      /// <summary>
      /// Gets or sets the  the found items text visibility in the grid footer.
      /// </summary>
      public Visibility FooterFoundRowsTextVisibilityCount
      {
         [DebuggerStepThrough]
         get
         {
            return (Visibility)this.GetValue(FooterFoundRowsTextVisibilityCountProperty);
         }

         set
         {
            this.SetValue(FooterFoundRowsTextVisibilityCountProperty, value);
         }
      }

      private static void OnFooterFoundRowsTextVisibilityCountChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var obj = d as SchematicsGridView;
         if (obj != null)
         {
            if (obj.SearchGridControl != null)
            {
               obj.SearchGridControl.FooterFoundRowsTextVisibilityCount = (Visibility)e.NewValue;
            }
         }
      }

      /// <summary>
      /// Gets or sets the grid items count number to display in the grid footer.
      /// NOTE: this property should be set explicitly. 
      /// </summary>
      public int ItemsCount
      {
         [DebuggerStepThrough]
         get
         {
            return (int)this.GetValue(ItemsCountProperty);
         }

         set
         {
            this.SetValue(ItemsCountProperty, value);
         }
      }

      /// <summary>
      /// Gets or sets the selected items displaying mode.
      /// </summary>
      public SelectionDisplay DisplaySelectedMode
      {
         [DebuggerStepThrough]
         get
         {
            return (SelectionDisplay)this.GetValue(DisplaySelectedModeProperty);
         }

         set
         {
            this.SetValue(DisplaySelectedModeProperty, value);
         }
      }

      /// <summary>
      /// Pushes the new mode down, then rebinds the selected-count so the footer counts the
      /// matching collection.
      /// </summary>
      private static void OnSelectionModePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var asMelradexGrid = d as SchematicsGridView;
         if (asMelradexGrid == null)
         {
            return;
         }

         asMelradexGrid.SearchGridControl.DisplaySelectedMode = (SelectionDisplay)e.NewValue;
         asMelradexGrid.SetCountBinding();

         var viewModelObj = asMelradexGrid.DataContext as ISchematicsGridViewModel;
         if (viewModelObj != null)
         {
            // Removed before it is added, so repeated changes leave one handler on the view model.
            // It uses the DataContext at the time of the change.
            viewModelObj.Disposing -= asMelradexGrid.ViewModelDisposing;
            viewModelObj.Disposing += asMelradexGrid.ViewModelDisposing;
         }
      }

      private void ViewModelDisposing(object sender, EventArgs args)
      {
         UnloadGrid(this);
      }

      /// <summary>
      /// Clears every binding on this view, including user bindings, once the view model disposes.
      /// </summary>
      private static void UnloadGrid(SchematicsGridView gridView)
      {
         BindingOperations.ClearAllBindings(gridView);
      }

      /// <summary>
      /// The binding has no Source, so the path resolves against SearchGridControl's DataContext.
      /// For Rows mode the path is "SelectedRows.Count".
      /// </summary>
      private void SetCountBinding()
      {
         var modePathCalculated = new PropertyPath(MakePathBySelectionMode());

         var binding = new Binding { Path = modePathCalculated };

         this.SearchGridControl.SetBinding(SearchGrid.SelectedCellsCountProperty, binding);
      }

      /// <summary>
      /// Any value outside the three known modes falls back to counting cells, which is the same as
      /// the default mode.
      /// </summary>
      private string MakePathBySelectionMode()
      {
         switch (this.DisplaySelectedMode)
         {
            case SelectionDisplay.Cells:
               return "SelectedCells.Count";
            case SelectionDisplay.Items:
               return "SelectedItems.Count";
            case SelectionDisplay.Rows:
               return "SelectedRows.Count";
            default:
               return "SelectedCells.Count";
         }
      }

      /// <summary>
      /// Gets or sets grid readonly property.
      /// </summary>
      public bool GridIsReadOnly
      {
         [DebuggerStepThrough]
         get
         {
            return (bool)this.GetValue(GridIsReadOnlyProperty);
         }

         set
         {
            this.SetValue(GridIsReadOnlyProperty, value);
         }
      }

      private static void OnGridIsReadonlyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var obj = d as SchematicsGridView;
         if (obj != null)
         {
            obj.SearchGridControl.IsReadOnly = (bool)e.NewValue;
         }
      }

      /// <summary>
      /// Gets or sets grid IsAllowDrop property.
      /// </summary>
      public bool GridIsAllowDrop
      {
         [DebuggerStepThrough]
         get
         {
            return (bool)this.GetValue(GridIsAllowDropProperty);
         }

         set
         {
            this.SetValue(GridIsAllowDropProperty, value);
         }
      }

      private static void OnGridIsAllowDropChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var obj = d as SchematicsGridView;
         if (obj != null)
         {
            // Drop is allowed or refused on the inner RadGridView through the Telerik
            // drag-and-drop manager, not on this view.
            RadDragAndDropManager.SetAllowDrop(obj.SearchGridControl.Grid, (bool)e.NewValue);
         }
      }

      /// <summary>
      /// Gets or sets a value indicating whether multiple selection allowed. By default extended, meaning multiple items can be selected holding down the CTRL or SHIFT keys.<br/>
      /// Note that TelerikGridView supports only extended and none selection because of CTRL key.
      /// </summary>
      public SelectionMode SelectionMode
      {
         [DebuggerStepThrough]
         get
         {
            return (SelectionMode)this.GetValue(SelectionModeProperty);
         }

         set
         {
            this.SetValue(SelectionModeProperty, value);
         }
      }

      private static void OnSelectionModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var obj = d as SchematicsGridView;
         if (obj != null)
         {
            obj.SearchGridControl.SelectionMode = (SelectionMode)e.NewValue;
         }
      }

      private static void OnAutoGeneratedColumnsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var obj = d as SchematicsGridView;
         if (obj != null)
         {
            obj.SearchGridControl.AutoGenerateColumns = (bool)e.NewValue;
         }
      }

      /// <summary>
      /// Gets or sets a value indicating whether the maps are automatically created (true) or whether you need
      /// to specify the maps before binding (false).
      /// </summary>
      public bool AutoGenerateColumns
      {
         [DebuggerStepThrough]
         get
         {
            return (bool)this.GetValue(AutoGenerateColumnsProperty);
         }

         set
         {
            this.SetValue(AutoGenerateColumnsProperty, value);
         }
      }

      /// <summary>
      /// Gets or sets the GridViewSelectionUnit property value of TelerikGridView. By default it's value is 'Cell' = 1.
      /// Note that DynamicGridView not support 'Mixed' = 2 value.
      /// </summary>
      public GridViewSelectionUnit SelectionUnit
      {
         [DebuggerStepThrough]
         get
         {
            return (GridViewSelectionUnit)this.GetValue(SelectionUnitProperty);
         }

         set
         {
            this.SetValue(SelectionUnitProperty, value);
         }
      }

      private static void OnSelectionUnitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var obj = d as SchematicsGridView;
         if ((obj != null) && (obj.SearchGridControl != null))
         {
            obj.SearchGridControl.SelectionUnit = (GridViewSelectionUnit)e.NewValue;
         }
      }

      /// <summary>
      /// Gets or sets the TelerikGridView extended filter control.
      /// </summary>
      public object ExtendedFilterControl
      {
         [DebuggerStepThrough]
         get
         {
            // Casts through IFilteringControl, so the getter returns null or a filtering control,
            // never any other object.
            return (IFilteringControl)this.GetValue(ExtendedFilterControlProperty);
         }

         set
         {
            this.SetValue(ExtendedFilterControlProperty, value);
         }
      }

      private static void OnExtendedFilterControlChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var obj = d as SchematicsGridView;
         if ((obj != null) && (obj.SearchGridControl != null))
         {
            obj.SearchGridControl.ExtendedFilterControl = (IFilteringControl)e.NewValue;
         }
      }

      /// <summary>
      /// Gets or sets the filter item caption for the first filter column value option.
      /// </summary>
      public object SearchGridMacroKey1
      {
         [DebuggerStepThrough]
         get
         {
            return this.GetValue(SearchGridMacroKey1Property);
         }

         set
         {
            this.SetValue(SearchGridMacroKey1Property, value);
         }
      }

      private static void OnSearchGridMacroKey1Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var obj = d as SchematicsGridView;
         if ((obj != null) && (obj.SearchGridControl != null))
         {
            obj.SearchGridControl.SearchGridMacroKey1 = e.NewValue;
         }
      }

      /// <summary>
      /// Gets or sets the first value.
      /// </summary>
      public object SearchGridMacroVal1
      {
         [DebuggerStepThrough]
         get
         {
            return this.GetValue(SearchGridMacroVal1Property);
         }

         set
         {
            this.SetValue(SearchGridMacroVal1Property, value);
         }
      }

      private static void OnSearchGridMacroVal1Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var obj = d as SchematicsGridView;
         if ((obj != null) && (obj.SearchGridControl != null))
         {
            obj.SearchGridControl.SearchGridMacroVal1 = e.NewValue;
         }
      }

      /// <summary>
      /// Gets or sets the filter item caption for the second filter column value option.
      /// </summary>
      public object SearchGridMacroKey2
      {
         [DebuggerStepThrough]
         get
         {
            return this.GetValue(SearchGridMacroKey2Property);
         }

         set
         {
            this.SetValue(SearchGridMacroKey2Property, value);
         }
      }

      private static void OnSearchGridMacroKey2Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var obj = d as SchematicsGridView;
         if ((obj != null) && (obj.SearchGridControl != null))
         {
            obj.SearchGridControl.SearchGridMacroKey2 = e.NewValue;
         }
      }

      /// <summary>
      /// Gets or sets the value for the second filter column value option.
      /// </summary>
      public object SearchGridMacroVal2
      {
         [DebuggerStepThrough]
         get
         {
            return this.GetValue(SearchGridMacroVal2Property);
         }

         set
         {
            this.SetValue(SearchGridMacroVal2Property, value);
         }
      }

      private static void OnSearchGridMacroVal2Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var obj = d as SchematicsGridView;
         if ((obj != null) && (obj.SearchGridControl != null))
         {
            obj.SearchGridControl.SearchGridMacroVal2 = e.NewValue;
         }
      }

      /// <summary>
      /// Gets or sets the filter item caption for the third filter column value option.
      /// </summary>
      public object SearchGridMacroKey3
      {
         [DebuggerStepThrough]
         get
         {
            return this.GetValue(SearchGridMacroKey3Property);
         }

         set
         {
            this.SetValue(SearchGridMacroKey3Property, value);
         }
      }

      private static void OnSearchGridMacroKey3Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var obj = d as SchematicsGridView;
         if ((obj != null) && (obj.SearchGridControl != null))
         {
            obj.SearchGridControl.SearchGridMacroKey3 = e.NewValue;
         }
      }

      /// <summary>
      /// Gets or sets the value for the third filter column value option.
      /// </summary>
      public object SearchGridMacroVal3
      {
         [DebuggerStepThrough]
         get
         {
            return this.GetValue(SearchGridMacroVal3Property);
         }

         set
         {
            this.SetValue(SearchGridMacroVal3Property, value);
         }
      }

      private static void OnSearchGridMacroVal3Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var obj = d as SchematicsGridView;
         if ((obj != null) && (obj.SearchGridControl != null))
         {
            obj.SearchGridControl.SearchGridMacroVal3 = e.NewValue;
         }
      }

      /// <summary>
      /// Gets or sets the filter item caption for the 4th filter column value option.
      /// </summary>
      public object SearchGridMacroKey4
      {
         [DebuggerStepThrough]
         get
         {
            return this.GetValue(SearchGridMacroKey4Property);
         }

         set
         {
            this.SetValue(SearchGridMacroKey4Property, value);
         }
      }

      private static void OnSearchGridMacroKey4Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var obj = d as SchematicsGridView;
         if ((obj != null) && (obj.SearchGridControl != null))
         {
            obj.SearchGridControl.SearchGridMacroKey4 = e.NewValue;
         }
      }

      /// <summary>
      /// Gets or sets the value for the 4th filter column value option.
      /// </summary>
      public object SearchGridMacroVal4
      {
         [DebuggerStepThrough]
         get
         {
            return this.GetValue(SearchGridMacroVal4Property);
         }

         set
         {
            this.SetValue(SearchGridMacroVal4Property, value);
         }
      }

      private static void OnSearchGridMacroVal4Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var obj = d as SchematicsGridView;
         if ((obj != null) && (obj.SearchGridControl != null))
         {
            obj.SearchGridControl.SearchGridMacroVal4 = e.NewValue;
         }
      }

      /// <summary>
      /// Gets or sets indicating that pages are calculated (not fetched from server).
      /// </summary>
      public bool IsCalculatedPages
      {
         [DebuggerStepThrough]
         get
         {
            return (bool)this.GetValue(IsCalculatedPagesProperty);
         }

         set
         {
            this.SetValue(IsCalculatedPagesProperty, value);
         }
      }

      private static void OnIsCalculatedPagesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var obj = d as SchematicsGridView;
         if ((obj != null) && (obj.SearchGridControl != null))
         {
            obj.SearchGridControl.IsCalculatedPages = (bool)e.NewValue;
         }
      }

      /// <summary>
      /// Gets or sets the shhematics free search mode. You can set one of the values: Contains, StartsWith, EndsWith, Equals, NotEquals, GreaterThan, GreaterThanOrEqual, LessThan, LessThanOrEqual, DateFrom, DateTo or DateEquals.
      /// </summary>
      public SearchModeEnum SchematicsSearchModeValue
      {
         [DebuggerStepThrough]
         get
         {
            return (SearchModeEnum)this.GetValue(SchematicsSearchModeValueProperty);
         }

         set
         {
            this.SetValue(SchematicsSearchModeValueProperty, value);
         }
      }

      private static void OnSchematicsSearchModeValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var obj = d as SchematicsGridView;
         // This goes through SearchGrid, the same object as SearchGridControl, and sets the search
         // mode on the grid itself. The default-value handler instead sets it on the free search
         // control.
         if ((obj != null) && (obj.SearchGrid != null))
         {
            obj.SearchGrid.SearchModeValue = (SearchModeEnum)e.NewValue;
         }
      }

      /// <summary>
      /// Gets or sets the schematics search mode control visibility. By default the control is collapsed.
      /// </summary>
      public Visibility SchematicsSearchModeVisibility
      {
         [DebuggerStepThrough]
         get
         {
            return (Visibility)this.GetValue(SchematicsSearchModeVisibilityProperty);
         }

         set
         {
            this.SetValue(SchematicsSearchModeVisibilityProperty, value);
         }
      }

      private static void OnSchematicsSearchModeVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var obj = d as SchematicsGridView;
         if ((obj != null) && (obj.SearchGridControl != null))
         {
            obj.SearchGridControl.SearchModeVisibility = (Visibility)e.NewValue;
         }
      }

      /// <summary>
      /// Gets or sets the schematics search mode default value. You can set one of the values: Contains, StartsWith, EndsWith, Equals, NotEquals, GreaterThan, GreaterThanOrEqual, LessThan, LessThanOrEqual, DateFrom, DateTo or DateEquals.
      /// </summary>
      public SearchModeEnum SchematicsSearchModeDefaultValue
      {
         [DebuggerStepThrough]
         get
         {
            return (SearchModeEnum)this.GetValue(SchematicsSearchModeDefaultValueProperty);
         }

         set
         {
            this.SetValue(SchematicsSearchModeDefaultValueProperty, value);
         }
      }

      private static void OnSearchModeDefaultValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var obj = d as SchematicsGridView;
         // The free search control may not exist yet, so changes made before it is created are
         // dropped.
         if ((obj != null) && (obj.SearchGridControl != null) && (obj.SearchGridControl.Search != null))
         {
            obj.SearchGridControl.Search.SearchModeValue = (SearchModeEnum)e.NewValue;
         }
      }

      /// <summary>
      /// Gets or sets the shhematics search mode control (schematic FreeSearchControl) enable state. True enabled, false - disabled. By default the property is disabled.
      /// </summary>
      public bool SchematicSearchModeIsEnabled
      {
         [DebuggerStepThrough]
         get
         {
            return (bool)this.GetValue(SchematicSearchModeIsEnabledProperty);
         }

         set
         {
            this.SetValue(SchematicSearchModeIsEnabledProperty, value);
         }
      }

      private static void OnSchematicsSearchModeIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var obj = d as SchematicsGridView;
         if ((obj != null) && (obj.SearchGridControl != null))
         {
            obj.SearchGridControl.SearchModeIsEnabled = (bool)e.NewValue;
         }
      }

      /// <summary>
      /// Gets or sets decimal values rounding to the specific digit after the comma.
      /// Value 0 means - "no rounding".
      /// </summary>
      public int RoundDecimalFilterTo
      {
         [DebuggerStepThrough]
         get
         {
            return (int)this.GetValue(RoundDecimalFilterToProperty);
         }

         set
         {
            this.SetValue(RoundDecimalFilterToProperty, value);
         }
      }

      private static void OnRoundDecimalFilterToChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var obj = d as SchematicsGridView;
         if ((obj != null) && (obj.SearchGridControl != null))
         {
            obj.SearchGridControl.RoundDecimalFilterTo = (int)e.NewValue;
         }
      }

      private static void OnDistinctValuesProgressChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var obj = d as SchematicsGridView;
         if ((obj != null) && (obj.SearchGrid != null))
         {
            obj.SearchGrid.IsDistinctValuesProgressEnabled = (bool)e.NewValue;
         }
      }

      public bool DistinctValuesProgressBarEnabled
      {
         [DebuggerStepThrough]
         get
         {
            return (bool)this.GetValue(DistinctValuesProgressBarEnabledProperty);
         }

         set
         {
            this.SetValue(DistinctValuesProgressBarEnabledProperty, value);
         }
      }

      /// <summary>
      /// This proxy property is required to save the grid TipViewMember state when binding is changed.<br/>
      /// When we bind to grid <b>ItemsSource</b> directly, the adapter entities collection property changes every time.<br/>
      /// So, to save the user's TipViewMember selection between binds this proxy property was created.<br/>
      /// NEVER BIND ITEMS SOURCE TO THIS PROPERTY!!! Othervise we'll get a binding loop! Bind items source to the original <b>DynamicGridView.Items</b> only.
      /// </summary>
      public object ViewItems
      {
         // Returns the grid's live Items collection directly and has no setter, so it cannot be a
         // binding target.
         get
         {
            return this.Grid.Items;
         }
      }

      /// <summary>
      /// Hooks keyboard, load and unload handlers; the view model and grid items are only reachable
      /// once loaded, so wiring happens in OnLoad rather than here.
      /// </summary>
      public SchematicsGridView()
      {
         InitializeComponent();

         // Ctrl+F is handled on this control's KeyDown, so it only reaches the search box while
         // focus is inside this view.
         this.KeyDown += SchematicsGridView_KeyDown;
         Loaded += OnLoad;
         Unloaded += UnLoaded;
      }

      /// <summary>
      /// Detaches from the view model so it does not keep this view alive through
      /// GridSourceChanging. The grid items CollectionChanged handler added in OnLoad is not
      /// removed here. Loaded stays hooked, so a view loaded again wires itself again.
      /// </summary>
      private void UnLoaded(object sender, RoutedEventArgs e)
      {
         var gridView = sender as SchematicsGridView;
         if (gridView != null)
         {
            var viewModel = gridView.SearchGridControl.DataContext as ISchematicsGridViewModel;
            if (viewModel != null)
            {
               viewModel.GridSourceChanging -= this.ClearGridDescriptors;
            }
         }
      }

      /// <summary>
      /// Subscribes to the view model reached through SearchGridControl.DataContext, not this
      /// control's DataContext. If that context is not an ISchematicsGridViewModel at load time,
      /// descriptors are never cleared on source changes.
      /// </summary>
      private void OnLoad(object sender, RoutedEventArgs e)
      {
         var gridView = sender as SchematicsGridView;
         if (gridView != null)
         {
            if (gridView.SearchGridControl != null)
            {
               var viewModel = gridView.SearchGridControl.DataContext as ISchematicsGridViewModel;
               if (viewModel != null)
               {
                  viewModel.GridSourceChanging += this.ClearGridDescriptors;
               }
            }

            if (gridView.Grid != null)
            {
               if (gridView.Grid.Items != null)
               {
                  // Keeps ItemsCount in step with the grid's item collection. Until the collection
                  // first changes, ItemsCount stays at its default of 0. Removed first, so a view
                  // loaded again keeps one handler.
                  gridView.Grid.Items.CollectionChanged -= this.SetCount;
                  gridView.Grid.Items.CollectionChanged += this.SetCount;
               }
            }
         }
      }

      /// <summary>
      /// Handles grid items set: changes count number to display in grid footer.
      /// </summary>
      private void SetCount(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
      {
         // Reads the grid's Items count, which may differ from the source count once filters
         // apply.
         this.ItemsCount = this.Grid.Items.Count;
      }

      /// <summary>
      /// Runs before the grid source changes. Each descriptor kind is cleared only when its flag is
      /// true, and all three flags default to true.
      /// </summary>
      private void ClearGridDescriptors(object sender, EventArgs e)
      {
         if (this.SearchGridControl.Grid != null)
         {
            if (this.ClearFiltersOnItemsChanged)
            {
               this.SearchGridControl.Grid.FilterDescriptors.Clear();
            }

            if (this.ClearSortDescriptorsOnItemsChanged)
            {
               this.SearchGridControl.Grid.SortDescriptors.Clear();
            }

            if (this.ClearGroupDescriptorsOnItemsChanged)
            {
               this.SearchGridControl.Grid.GroupDescriptors.Clear();
            }
         }
      }

      /// <summary>
      /// Handles the keydown event.
      /// </summary>
      private void SchematicsGridView_KeyDown(object sender, KeyEventArgs e)
      {
         // Only F with either Ctrl key down focuses the free search; the event is marked handled
         // only when a search control exists, so otherwise Ctrl+F keeps routing.
         if (e.Key == Key.F)
         {
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
               if (this.SearchControl != null)
               {
                  // Uses the same focus call as SetFocusOnSearchTextBox.
                  this.SearchControl.FreeSearchControlFocus();
                  e.Handled = true;
               }
            }
         }
      }

      /// <summary>
      /// set focus on search
      /// </summary>
      public void SetFocusOnSearchTextBox()
      {
         if (this.SearchControl != null)
         {
            this.SearchControl.FreeSearchControlFocus();
         }
      }

      public FreeSearchControl SearchControl
      {
         get { return this.SearchGridControl.Search; }
      }

      #region events

      /// <summary>
      /// Subscriptions are forwarded straight to the inner SearchGrid, so handlers attach to that
      /// control rather than to this view.
      /// </summary>
      public event EventHandler<GridEditingEventArgs> GridEditActivated
      {
         add { this.SearchGridControl.GridEditActivated += value; }
         remove { this.SearchGridControl.GridEditActivated -= value; }
      }

      public RadGridView Grid
      {
         get { return this.SearchGridControl.Grid; }
      }

      public SearchGrid SearchGrid
      {
         get
         {
            return this.SearchGridControl;
         }
      }

      /// <summary>
      /// Defaults of true mean filters, sorting and grouping are all cleared on source change
      /// unless a caller turns them off.
      /// </summary>
      public static readonly DependencyProperty ClearFiltersOnItemsChangedProperty =
         DependencyProperty.Register(
            "ClearFiltersOnItemsChanged",
            typeof(bool),
            typeof(SchematicsGridView),
            new PropertyMetadata(true));

      public static readonly DependencyProperty ClearSortDescriptorsOnItemsChangedProperty =
         DependencyProperty.Register(
            "ClearSortDescriptorsOnItemsChanged",
            typeof(bool),
            typeof(SchematicsGridView),
            new PropertyMetadata(true));

      public static readonly DependencyProperty ClearGroupDescriptorsOnItemsChangedProperty =
         DependencyProperty.Register(
            "ClearGroupDescriptorsOnItemsChanged",
            typeof(bool),
            typeof(SchematicsGridView),
            new PropertyMetadata(true));

      public static readonly DependencyProperty ColumnConverterProperty =
         DependencyProperty.Register(
            "ColumnConverter",
            typeof(GridColumnConverter),
            typeof(SchematicsGridView),
            new PropertyMetadata(null, OnGridColumnConverterAttached));

      /// <summary>
      /// Binds two-way by default, so a plain binding on this property writes back to its source.
      /// </summary>
      public static readonly DependencyProperty RowIndicatorVisibilityProperty =
         DependencyProperty.Register(
            "RowIndicatorVisibility",
            typeof(Visibility),
            typeof(SchematicsGridView),
            new FrameworkPropertyMetadata(Visibility.Hidden, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnRowIndicatorVisibilityChanged));

      /// <summary>
      /// Default text is localized once, when the type is first used, so a later language change
      /// does not update the defaults.
      /// </summary>
      public static readonly DependencyProperty SearchFreeControlTextProperty =
         DependencyProperty.Register(
            "SearchFreeControlText",
            typeof(string),
            typeof(SchematicsGridView),
            new PropertyMetadata(
               Translator.Instance.Localize("Search ", 1216),
               OnSearchFreeControlTextChanged));

      public static readonly DependencyProperty DisplayingRowsTextProperty =
         DependencyProperty.Register(
            "DisplayingRowsText",
            typeof(string),
            typeof(SchematicsGridView),
            new PropertyMetadata(
               Translator.Instance.Localize("Displaying Rows: ", 1599),
               OnDisplayingRowsTextPropertyChanged));

      public static readonly DependencyProperty SelectedCellsTextProperty =
         DependencyProperty.Register(
            "SelectedCellsText",
            typeof(string),
            typeof(SchematicsGridView),
            new PropertyMetadata(
               Translator.Instance.Localize("Selected Cells: ", 1251),
               OnSelectedCellsTextPropertyChanged));

      public static readonly DependencyProperty SearchFilterTextProperty =
          DependencyProperty.Register(
          "SearchFilterText",
          typeof(string),
          typeof(SchematicsGridView),
          new PropertyMetadata(
             Translator.Instance.Localize("Search ", 1216),
             OnSearchFilterTextPropertyChanged));

      public static readonly DependencyProperty ShowRowTextProperty =
          DependencyProperty.Register(
          "ShowRowText",
          typeof(string),
          typeof(SchematicsGridView),
          new PropertyMetadata(
             Translator.Instance.Localize("Show rows with value that ", 1295),
             OnShowRowTextPropertyChanged));

      public static readonly DependencyProperty CancelButtonTextProperty =
          DependencyProperty.Register(
          "CancelButtonText",
          typeof(string),
          typeof(SchematicsGridView),
          new PropertyMetadata(
             Translator.Instance.Localize("Filter", 1432),
             OnCancelButtonTextPropertyChanged));

      public static readonly DependencyProperty FilterButtonTextProperty =
          DependencyProperty.Register(
          "FilterButtonText",
          typeof(string),
          typeof(SchematicsGridView),
          new PropertyMetadata(
             Translator.Instance.Localize("Filter", 1432),
             OnFilterButtonTextPropertyChanged));

      public static readonly DependencyProperty AddButtonFilterTextProperty =
          DependencyProperty.Register(
          "AddButtonFilterText",
          typeof(string),
          typeof(SchematicsGridView),
          new PropertyMetadata(
             Translator.Instance.Localize("Add", 1525),
             OnAddButtonFilterTextPropertyChanged));

      public static readonly DependencyProperty RemoveButtonFilterTextProperty =
          DependencyProperty.Register(
          "RemoveButtonFilterText",
          typeof(string),
          typeof(SchematicsGridView),
          new PropertyMetadata(
             Translator.Instance.Localize("Remove", 1286),
             OnRemoveButtonFilterTextPropertyChanged));

      public static readonly DependencyProperty SelectAllTextProperty =
          DependencyProperty.Register(
          "SelectAllText",
          typeof(string),
          typeof(SchematicsGridView),
          new PropertyMetadata(
             Translator.Instance.Localize("Select All", 1435),
             OnSelectAllTextPropertyChanged));

      /// <summary>
      /// With the default of 0, the change handler never runs unless a caller sets a value, so the
      /// inner grid keeps its own rows-per-page setting.
      /// </summary>
      public static readonly DependencyProperty FooterRowsPerPageProperty = DependencyProperty.Register(
          "FooterRowsPerPage",
          typeof(int),
          typeof(SchematicsGridView),
          new PropertyMetadata(0, OnRowsPerPageChanged));

      /// <summary>
      /// Unlike the other texts this default is not localized.
      /// </summary>
      public static readonly DependencyProperty FooterRowsPerPageTextProperty = DependencyProperty.Register(
          "FooterRowsPerPageText",
          typeof(string),
          typeof(SchematicsGridView),
          new PropertyMetadata("Per page", OnFooterRowsPerPageTextChanged));

      public static readonly DependencyProperty FooterRowsPerPageVisibilityProperty =
         DependencyProperty.Register(
             "FooterRowsPerPageVisibility",
             typeof(Visibility),
             typeof(SchematicsGridView),
             new PropertyMetadata(Visibility.Collapsed, OnFooterRowsPerPageVisibilityChanged));

      public static readonly DependencyProperty FooterFoundRowsTextVisibilityProperty =
         DependencyProperty.Register(
             "FooterFoundRowsTextVisibility",
             typeof(Visibility),
             typeof(SchematicsGridView),
             new PropertyMetadata(Visibility.Visible, OnFooterFoundRowsTextVisibilityChanged));

      /// <summary>
      /// Has no change callback, so setting it does not reach the inner grid.
      /// </summary>
      public static readonly DependencyProperty FooterProgressBarVisibilityProperty =
         DependencyProperty.Register(
             "FooterProgressBarVisibility",
             typeof(bool),
             typeof(SchematicsGridView),
             new PropertyMetadata(true));

      public static readonly DependencyProperty FooterFoundRowsTextVisibilityCountProperty =
         DependencyProperty.Register(
             "FooterFoundRowsTextVisibilityCount",
             typeof(Visibility),
             typeof(SchematicsGridView),
             new PropertyMetadata(Visibility.Visible, OnFooterFoundRowsTextVisibilityCountChanged));

      /// <summary>
      /// Has no change callback; it is only updated from SetCount or by callers.
      /// </summary>
      public static readonly DependencyProperty ItemsCountProperty =
         DependencyProperty.Register(
             "ItemsCount",
             typeof(int),
             typeof(SchematicsGridView),
             new PropertyMetadata(0));

      /// <summary>
      /// The callback runs only when the value changes from the Cells default, so with the default
      /// the count binding is never set.
      /// </summary>
      public static readonly DependencyProperty DisplaySelectedModeProperty =
         DependencyProperty.Register(
             "DisplaySelectedMode",
             typeof(SelectionDisplay),
             typeof(SchematicsGridView),
             new PropertyMetadata(SelectionDisplay.Cells, OnSelectionModePropertyChanged));

      public static readonly DependencyProperty GridIsReadOnlyProperty =
            DependencyProperty.Register(
                "GridIsReadOnly",
                typeof(bool),
                typeof(SchematicsGridView),
                new PropertyMetadata(false, OnGridIsReadonlyChanged));

      public static readonly DependencyProperty GridIsAllowDropProperty =
            DependencyProperty.Register(
                "GridIsAllowDrop",
                typeof(bool),
                typeof(SchematicsGridView),
                new PropertyMetadata(false, OnGridIsAllowDropChanged));

      public static readonly DependencyProperty SelectionModeProperty =
         DependencyProperty.Register(
            "SelectionMode",
            typeof(SelectionMode),
            typeof(SchematicsGridView),
            new PropertyMetadata(SelectionMode.Extended, OnSelectionModeChanged));

      public static readonly DependencyProperty AutoGenerateColumnsProperty =
         DependencyProperty.Register(
            "AutoGenerateColumns",
            typeof(bool),
            typeof(SchematicsGridView),
            new PropertyMetadata(true, OnAutoGeneratedColumnsChanged));

      public static readonly DependencyProperty SelectionUnitProperty =
         DependencyProperty.Register(
            "SelectionUnit",
            typeof(GridViewSelectionUnit),
            typeof(SchematicsGridView),
            new PropertyMetadata(GridViewSelectionUnit.Cell, OnSelectionUnitChanged));

      /// <summary>
      /// Registered as IFilteringControl while the CLR property is object, so setting a value of
      /// any other type throws.
      /// </summary>
      public static readonly DependencyProperty ExtendedFilterControlProperty =
         DependencyProperty.Register("ExtendedFilterControl",
            typeof(IFilteringControl),
            typeof(SchematicsGridView),
            new PropertyMetadata(null, OnExtendedFilterControlChanged));

      public static readonly DependencyProperty SearchGridMacroKey1Property =
         DependencyProperty.Register(
            "SearchGridMacroKey1",
            typeof(object),
            typeof(SchematicsGridView),
            new PropertyMetadata(null, OnSearchGridMacroKey1Changed));

      public static readonly DependencyProperty SearchGridMacroVal1Property =
         DependencyProperty.Register(
            "SearchGridMacroVal1",
            typeof(object),
            typeof(SchematicsGridView),
            new PropertyMetadata(null, OnSearchGridMacroVal1Changed));

      public static readonly DependencyProperty SearchGridMacroKey2Property =
         DependencyProperty.Register(
            "SearchGridMacroKey2",
            typeof(object),
            typeof(SchematicsGridView),
            new PropertyMetadata(null, OnSearchGridMacroKey2Changed));

      public static readonly DependencyProperty SearchGridMacroVal2Property =
         DependencyProperty.Register(
            "SearchGridMacroVal2",
            typeof(object),
            typeof(SchematicsGridView),
            new PropertyMetadata(null, OnSearchGridMacroVal2Changed));

      public static readonly DependencyProperty SearchGridMacroKey3Property =
         DependencyProperty.Register(
            "SearchGridMacroKey3",
            typeof(object),
            typeof(SchematicsGridView),
            new PropertyMetadata(null, OnSearchGridMacroKey3Changed));

      public static readonly DependencyProperty SearchGridMacroVal3Property =
         DependencyProperty.Register(
            "SearchGridMacroVal3",
            typeof(object),
            typeof(SchematicsGridView),
            new PropertyMetadata(null, OnSearchGridMacroVal3Changed));

      public static readonly DependencyProperty SearchGridMacroKey4Property =
         DependencyProperty.Register(
            "SearchGridMacroKey4",
            typeof(object),
            typeof(SchematicsGridView),
            new PropertyMetadata(null, OnSearchGridMacroKey4Changed));

      public static readonly DependencyProperty SearchGridMacroVal4Property =
         DependencyProperty.Register(
            "SearchGridMacroVal4",
            typeof(object),
            typeof(SchematicsGridView),
            new PropertyMetadata(null, OnSearchGridMacroVal4Changed));

      public static readonly DependencyProperty IsCalculatedPagesProperty =
         DependencyProperty.Register(
            "IsCalculatedPages",
            typeof(bool),
            typeof(SchematicsGridView),
            new PropertyMetadata(true, OnIsCalculatedPagesChanged));

      /// <summary>
      /// Starts as Contains; the callback forwards only later changes.
      /// </summary>
      public static readonly DependencyProperty SchematicsSearchModeValueProperty =
         DependencyProperty.Register(
            "SchematicsSearchModeValue",
            typeof(SearchModeEnum),
            typeof(SchematicsGridView),
            new PropertyMetadata(SearchModeEnum.Contains, OnSchematicsSearchModeValueChanged));

      /// <summary>
      /// Binds two-way by default, like RowIndicatorVisibility.
      /// </summary>
      public static readonly DependencyProperty SchematicsSearchModeVisibilityProperty =
         DependencyProperty.Register(
            "SchematicsSearchModeVisibility",
            typeof(Visibility),
            typeof(SchematicsGridView),
            new FrameworkPropertyMetadata(Visibility.Collapsed, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSchematicsSearchModeVisibilityChanged));

      public static readonly DependencyProperty SchematicsSearchModeDefaultValueProperty =
         DependencyProperty.Register(
            "SchematicsSearchModeDefaultValue",
            typeof(SearchModeEnum),
            typeof(SchematicsGridView),
            new PropertyMetadata(SearchModeEnum.Contains, OnSearchModeDefaultValueChanged));

      public static readonly DependencyProperty SchematicSearchModeIsEnabledProperty =
         DependencyProperty.Register(
            "SchematicSearchModeIsEnabled",
            typeof(bool),
            typeof(SchematicsGridView),
            new PropertyMetadata(false, OnSchematicsSearchModeIsEnabledChanged));

      /// <summary>
      /// A value of 0 means no rounding, so the default leaves decimal filters unrounded.
      /// </summary>
      public static readonly DependencyProperty RoundDecimalFilterToProperty =
         DependencyProperty.Register(
            "RoundDecimalFilterTo",
            typeof(int),
            typeof(SchematicsGridView),
            new PropertyMetadata(0, OnRoundDecimalFilterToChanged));

      /// <summary>
      /// Defaults to false, so the distinct-values progress stays off unless enabled.
      /// </summary>
      public static readonly DependencyProperty DistinctValuesProgressBarEnabledProperty = DependencyProperty.Register(
            nameof(DistinctValuesProgressBarEnabled),
            typeof(bool),
            typeof(SchematicsGridView),
            new PropertyMetadata(false, OnDistinctValuesProgressChanged));
      #endregion
   }
}
