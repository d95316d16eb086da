/*
 * Chooses the grid search mode from the paginator mode: SINGLE_PAGE_Q searches MetaData, while
 * SINGLE_PAGE_L and MULTY_PAGE search InMemory, and unlisted values fall back to MetaData.
 * Converting back ignores the search mode and always yields SINGLE_PAGE_Q.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Melradex.Shared.SchematicsControls.Paginator.Enums;
using Melradex.UI.Common.WPF.CustomControls.FreeSearchGrid;

namespace Melradex.Shared.SchematicsControls.Paginator.Converters
{
    public class PaginatorModeToSearchModeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value makes the unboxing cast throw.
            switch ((PaginatorModeType)value)
            {
                case PaginatorModeType.SINGLE_PAGE_Q: return SearchModeEnum.MetaData;
                case PaginatorModeType.SINGLE_PAGE_L: return SearchModeEnum.InMemory;
                case PaginatorModeType.MULTY_PAGE: return SearchModeEnum.InMemory;
            }

            return SearchModeEnum.MetaData;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return PaginatorModeType.SINGLE_PAGE_Q;
        }
    }

}
