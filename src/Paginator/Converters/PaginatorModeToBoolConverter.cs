/*
 * Maps a PaginatorModeType to a bool: false for SINGLE_PAGE_Q and for any unlisted value, true for
 * SINGLE_PAGE_L and MULTY_PAGE.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Melradex.Shared.SchematicsControls.Paginator.Enums;

namespace Melradex.Shared.SchematicsControls.Paginator.Converters
{
    public class PaginatorModeToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch ((PaginatorModeType)value)
            {
                case PaginatorModeType.SINGLE_PAGE_Q: return false;
                case PaginatorModeType.SINGLE_PAGE_L: return true;
                case PaginatorModeType.MULTY_PAGE: return true;
            }

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Both true and false map back to SINGLE_PAGE_Q, so a two-way binding can only ever
            // write that mode.
            return PaginatorModeType.SINGLE_PAGE_Q;
        }
    }

}
