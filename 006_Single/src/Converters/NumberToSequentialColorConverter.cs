using System;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;
using System.Reflection;
using System.Windows.Media.Media3D;

namespace Single.Converters
{
    /// <summary>
    /// Maps an integer to a Color drawn from the public properties of Brushes, taken in reflection
    /// order.
    /// </summary>
    public class NumberToSequentialColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int sequence = (int)value;

            var brushes = typeof(Brushes).GetProperties()
                .Select(p => new { p.Name, Brush = p.GetValue(null) as SolidColorBrush })
                .ToArray();

            // Only one wrap is applied, so indexes from the brush count up to twice it map back
            // into range; a larger value or a negative one stays out of range.
            if (sequence >= brushes.Count())
                sequence -= brushes.Count();

            // Returns a Color, not a Brush, so the binding target must accept a Color.
            return brushes[sequence].Brush?.Color;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
