/*
 * Maps a TituloDTO to an invoice status label for display; any other value reads as "Conciliando".
 */
using Dominio.DTO;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Single.Converters
{
    public class FaturaCartaoCorporativoTituloConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is TituloDTO titulo)
            {
                // A cancelled title reads as open even when fully paid. A null ItemTitulos makes
                // both sums null, so both tests fail and the result is "Conciliando", as it also
                // is for a negative total.
                if (titulo.Cancelado || titulo.ItemTitulos?.Sum(x => x.APagar) > 0)
                    return "Em aberto";

                if (titulo.ItemTitulos?.Sum(x => x.APagar) == 0)
                    return "Paga";
            }

            return "Conciliando";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
