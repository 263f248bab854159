using System;
using System.Globalization;
using System.Windows.Data;
using Single.Extensions;

namespace Single.Converters
{
    /// <summary>
    /// Shows an enum value by its Description text; any other value by its ToString.
    /// </summary>
    public class EnumToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Enum enumValue)
                return enumValue.GetDescriptionFromEnum();

            return value?.ToString() ?? string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
