/*
 * Returns false when the bound int is exactly 1 and true for any other value, including 0 or
 * negatives; converting back leaves the source unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Melradex.Shared.SchematicsControls.Paginator.Converters
{
    public class PageCountToEnabledConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((int) value == 1)
                return false;

            return true;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
