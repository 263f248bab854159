/*
 * Colours an installment row by state: cancelled is red, fully paid is forest green and not yet
 * due is brown. Overdue, filler or null input gets the DataGridContentForeground resource.
 */
using Dominio.Enumerations;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Single.Converters
{
    public class TituloVencimentoConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A direct cast, so a value of another type throws; only null gets past the check
            // below.
            var titulo = (Dominio.DTO.ItemTituloFluxoDTO)value;

            if (titulo != null && titulo.Filler == false)
            {
                if (titulo.Cancelado)
                    return Brushes.Red;
                else if (titulo.ItemTitulo?.APagar <= 0)
                    return Brushes.ForestGreen;
                else if (titulo.ItemTitulo == null || !titulo.ItemTitulo.DataVencimento.HasValue || titulo.ItemTitulo.DataVencimento.Value.Date >= DateTime.Today)
                    return Brushes.Brown;
            }

            return App.Current.FindResource("DataGridContentForeground");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
