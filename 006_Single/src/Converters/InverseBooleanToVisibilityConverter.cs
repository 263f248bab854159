using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Single.Converters
{
    /// <summary>
    /// True collapses, false (or no value) shows. The grid hides the cells of Filler rows with it.
    /// </summary>
    public class InverseBooleanToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is true ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Visibility visibility && visibility != Visibility.Visible;
        }
    }
}
