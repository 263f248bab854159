/*
 * Maps an integer to a colour by indexing into the named brushes that System.Windows.Media.Brushes
 * exposes as static properties, wrapping out-of-range indexes so that any integer yields a colour.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;
using System.Reflection;
using System.Windows.Media.Media3D;

namespace Single.Converters
{
    public class NumberToSequentialColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed int; any other type, or null, throws.
            int sequence = (int)value;

            var brushes = typeof(Brushes).GetProperties()
                .Select(p => new { p.Name, Brush = p.GetValue(null) as SolidColorBrush })
                .ToArray();

            // The index wraps around the brush count, so any value, negative ones included,
            // maps back into range.
            if (sequence >= brushes.Count() || sequence < 0)
                sequence = ((sequence % brushes.Count()) + brushes.Count()) % brushes.Count();

            // Returns the brush's Color, not a brush; with N brushes, -1 becomes ((-1 % N) + N) %
            // N = N - 1, the last entry.
            return brushes[sequence].Brush?.Color;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
