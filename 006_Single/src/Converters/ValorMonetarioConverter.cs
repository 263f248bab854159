/*
 * Colours a monetary amount by sign: negative is red, positive is blue, and zero or non-decimal
 * input gets the DataGridContentForeground resource.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Single.Converters
{
    public class ValorMonetarioConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // In the designer black is returned at once, so no application resource is looked up
            // there.
            if (App.InDesignMode())
                return Brushes.Black;

            // Only a boxed decimal matches; an int or double amount gets the resource brush.
            if (value is decimal c)
            {
                if (c == 0)
                    return App.Current.FindResource("DataGridContentForeground");
                else if (c < 0)
                    return Brushes.Red;
                else
                    return (SolidColorBrush)new BrushConverter().ConvertFrom("#4287f5");
            }

            return App.Current.FindResource("DataGridContentForeground");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
