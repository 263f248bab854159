using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Single.Converters
{
    /// <summary>
    /// Default foreground of a grid cell (the DataGridColumn.ForegroundConverter key): every row gets
    /// the theme's DataGridContentForeground.
    /// </summary>
    public class DataGridForegroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (App.InDesignMode())
                return Brushes.Black;

            return App.Current.FindResource("DataGridContentForeground");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
