/*
 * Shows a nullable decimal as a non-negative amount: zero and negative values are multiplied by
 * -1, while positive values and null pass through unchanged. Converting back throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Single.Converters
{
    public class AbsDecimalConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int sinal = -1;
            var to = (decimal?)value;
            return to.HasValue && to.Value <= 0
                ? sinal * to.Value
                : to;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
