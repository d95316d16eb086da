/*
 * Maps a bool binding value to Visible or Collapsed, and maps Visible back to true and any other
 * visibility to false.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Melradex.Shared.SchematicsControls.Paginator.Converters
{
    public class BoolToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-bool value makes the unboxing cast throw.
            return (bool)value  ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (Visibility)value == Visibility.Visible;
        }
    }
}
