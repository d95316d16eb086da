/*
 * Wires a SearchGrid, through an attached bool property, so that each column the grid
 * auto-generates is rebuilt by a column converter and then adjusted from its property descriptor.
 * Setting the property to true hooks AutoGeneratingColumns and Loaded. On load the behavior waits
 * for an ISchematicsGridViewModel data context and subscribes to that view model's Disposing
 * event. For each generated column the handler swaps in the converter's column and carries over
 * the filter member path and type when the new column lacks them. It then applies read-only state,
 * header and display order. For numeric properties it rebinds the value through
 * NullNumericConverter, so that an emptied cell goes back as null.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Data;
using Telerik.Windows.Controls;
using Melradex.Core.Common.Extentions;
using Melradex.UI.Common.WPF.CustomControls.SearchGrid;
using Melradex.UI.Common.WPF.CustomControls.SearchGrid.Columns;
using Melradex.Shared.SchematicsControls.SchematicsGrid.ViewModel;
using Melradex.Core.Common.Reflection;
using Melradex.UI.Common.WPF.CustomControls.FilterControl.MelradexFilterControl;

namespace Melradex.Shared.SchematicsControls.SchematicsGrid.Behaviors
{
    /// <summary>
    /// Keeps no per-grid fields; all of its wiring lives in event subscriptions on the grid and on
    /// the grid's view model.
    /// </summary>
    internal class GeneratingColumnBehavior
    {
        /// <summary>
        /// Defaults to false, so a grid gets no column handling until the property is set to true.
        /// </summary>
        public static readonly DependencyProperty AutoGeneratingColumnsProperty =
            DependencyProperty.RegisterAttached("AutoGeneratingColumns", typeof(bool), typeof(GeneratingColumnBehavior),
            new UIPropertyMetadata(false, OnGeneratingColumnsAttached));

        public static void SetAutoGeneratingColumns(SearchGrid element, bool value)
        {
            element.SetValue(AutoGeneratingColumnsProperty, value);
        }

        public static bool GetAutoGeneratingColumns(SearchGrid element)
        {
            return (bool)element.GetValue(AutoGeneratingColumnsProperty);
        }
        /// <summary>
        /// This runs on every change of the property and removes the handlers first, so true adds
        /// them once and false leaves them off.
        /// </summary>
        private static void OnGeneratingColumnsAttached(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var asSearchGrid = d as SearchGrid;
            if (asSearchGrid != null)
            {
                asSearchGrid.AutoGeneratingColumns -= GeneratingColumns;
                asSearchGrid.Loaded -= GridLoaded;
                if ((bool)e.NewValue)
                {
                    asSearchGrid.AutoGeneratingColumns += GeneratingColumns;
                    asSearchGrid.Loaded += GridLoaded;
                }
            }
        }

        /// <summary>
        /// Unsubscribes itself first, so a later Loaded on the same grid does not attach a second
        /// Disposing handler to the view model.
        /// </summary>
        private static void GridLoaded(object sender, RoutedEventArgs e)
        {
            var searchGrid = sender as SearchGrid;
            if (searchGrid != null)
            {
                searchGrid.Loaded -= GridLoaded;
                if (searchGrid.DataContext is ISchematicsGridViewModel viewModel)
                {
                    viewModel.Disposing += UnloadGrid;
                }
                else
                {
                    // With no view model yet, the grid waits for its data context to change and
                    // retries there.
                    searchGrid.DataContextChanged += GridDataContextChanged;
                }
            }
        }

        /// <summary>
        /// Unsubscribes, then subscribes again while the data context is still not an
        /// ISchematicsGridViewModel, so it keeps waiting across any number of changes and attaches
        /// Disposing once a view model arrives.
        /// </summary>
        private static void GridDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var searchGrid = sender as SearchGrid;
            if (searchGrid != null)
            {
                searchGrid.DataContextChanged -= GridDataContextChanged;
                if (searchGrid.DataContext is ISchematicsGridViewModel viewModel)
                {
                    viewModel.Disposing += UnloadGrid;
                }
                else
                {
                    searchGrid.DataContextChanged += GridDataContextChanged;
                }
            }
        }

        /// <summary>
        /// Detaches column generation from the SearchGrid passed as sender; for any other sender
        /// nothing is changed.
        /// </summary>
        private static void UnloadGrid(object sender, EventArgs e)
        {
            var searchGrid = sender as SearchGrid;
            if (searchGrid != null)
            {
                searchGrid.AutoGeneratingColumns -= GeneratingColumns;
                searchGrid.Unloaded -= UnloadGrid;
            }
        }

        /// <summary>
        /// Generation goes on only when the event carries property info whose descriptor is a
        /// PropertyDescriptor and the sender is a SearchGrid; otherwise the grid's default column
        /// is kept as generated.
        /// </summary>
        private static void GeneratingColumns(object sender, GridViewAutoGeneratingColumnEventArgs e)
        {
            if (e == null || e.ItemPropertyInfo == null)
            {
                return;
            }

            var gridColumnDescriptor = e.ItemPropertyInfo.Descriptor as PropertyDescriptor;
            if (gridColumnDescriptor == null)
            {
                return;
            }

            var asGrid = sender as SearchGrid;
            if (asGrid == null)
            {
                return;
            }

            GridGeneratingColumns(e, asGrid, gridColumnDescriptor);
        }

        /// <summary>
        /// The order matters: SetColumnFromConverter replaces e.Column, so the later steps act on
        /// the converted column, and UniqueName ties each column to its property name.
        /// </summary>
        private static void GridGeneratingColumns(GridViewAutoGeneratingColumnEventArgs e, SearchGrid asGrid,
            PropertyDescriptor gridColumnDescriptor)
        {
            SetColumnFromConverter(asGrid, gridColumnDescriptor, e);
            TrySetColumnPropertyDescriptor(gridColumnDescriptor, e);
            e.Column.UniqueName = gridColumnDescriptor.Name;

            if (gridColumnDescriptor.PropertyType.IsNumeric())
            {
                BindNumericNullValueConverter(e.Column as GridViewBoundColumnBase, gridColumnDescriptor.PropertyType);
            }
        }

        /// <summary>
        /// A ColumnPropertyDescriptor can only switch read-only on, never off; its header is
        /// trimmed, and a negative Sequence leaves the generated position. Example: Sequence 3
        /// gives DisplayIndex 3, while Sequence -1 changes nothing. For a plain descriptor,
        /// read-only follows the descriptor.
        /// </summary>
        private static void TrySetColumnPropertyDescriptor(PropertyDescriptor gridColumnDescriptor,
            GridViewAutoGeneratingColumnEventArgs e)
        {
            if (gridColumnDescriptor is ColumnPropertyDescriptor propertyDescriptor)
            {
                if (propertyDescriptor.IsColumnReadOnly)
                {
                    e.Column.IsReadOnly = true;
                }

                e.Column.Header = propertyDescriptor.HeaderName.Trim();

                if (propertyDescriptor.Sequence >= 0)
                {
                    e.Column.DisplayIndex = propertyDescriptor.Sequence;
                }
            }
            else
            {
                e.Column.IsReadOnly = gridColumnDescriptor.IsReadOnly;
            }
        }

        private static void SetColumnFromConverter(SearchGrid asGrid, PropertyDescriptor gridColumnDescriptor,
            GridViewAutoGeneratingColumnEventArgs e)
        {
            // The grid's own converter is tried first; when it returns null, a default
            // GridColumnConverter builds the column instead.
            var converter = asGrid.ColumnConverter ?? new GridColumnConverter();
            var column = converter.MakeGridColumn(asGrid, gridColumnDescriptor, e.Column);
            if (column == null)
            {
                column = new GridColumnConverter().MakeGridColumn(asGrid, gridColumnDescriptor, e.Column);
            }

            if (string.IsNullOrEmpty(column.FilterMemberPath))
            {
                column.FilterMemberPath = e.Column.FilterMemberPath;
            }

            // Only nullable decimal columns pass the grid's RoundDecimalFilterTo to their filter,
            // and only when that filter is a MelradexFilterControl.
            if (gridColumnDescriptor.PropertyType == typeof(decimal?))
            {
                if (column.FilteringControl is MelradexFilterControl filterControl)
                {
                    filterControl.RoundDecimalFilterTo = asGrid.RoundDecimalFilterTo;
                }
            }

            if (column.FilterMemberType == null)
            {
                column.FilterMemberType = e.Column.FilterMemberType;
            }

            // Assigning e.Column makes the grid use the converted column in place of the generated
            // one.
            e.Column = column;
        }

        /// <summary>
        /// Builds a new binding on the same path and mode, because the existing binding is replaced
        /// rather than edited. TargetNullValue shows null as an empty cell, and filtering uses the
        /// property's own numeric type.
        /// </summary>
        private static void BindNumericNullValueConverter(GridViewBoundColumnBase column, Type filterType)
        {
            var newBinding = new Binding(column.DataMemberBinding.Path.Path)
            {
                Mode = column.DataMemberBinding.Mode,
                Converter = new NullNumericConverter(),
                TargetNullValue = ""
            };
            column.FilterMemberType = filterType;
            column.DataMemberBinding = newBinding;
        }
    }

    /// <summary>
    /// Passes values to the cell unchanged. On the way back, null or any value whose text is empty
    /// becomes null, so clearing a numeric cell stores null. Example: "" returns null, while "12"
    /// is returned as given.
    /// </summary>
    public class NullNumericConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(value.ToString()))
            {
                return null;
            }

            return value;
        }
    }
}
