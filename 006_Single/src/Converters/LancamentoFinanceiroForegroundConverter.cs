/*
 * WPF value converter that picks the text brush for a financial-entry row: real entries are
 * coloured red or blue by their type or sign, while filler rows and any other value fall back to
 * the DataGridContentForeground application resource. Binding is one-way, since ConvertBack
 * throws.
 */
using Dominio.Enumerations;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Single.Converters
{
    public class LancamentoFinanceiroForegroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Dominio.DTO.LancamentoFinanceiroDTO c && c.Filler == false)
            {
                // With no type set, the sign decides: Valor 5 gives blue, while 0 or -5 gives red.
                if (c.TipoLancamentoFinanceiro == null)
                    return c.Valor > 0 ? (SolidColorBrush)new BrushConverter().ConvertFrom("#4287f5") : Brushes.Red;
                else if (c.TipoLancamentoFinanceiro.TipoLancamento == TipoLancamento.Debito)
                    return Brushes.Red;
                else
                    return (SolidColorBrush)new BrushConverter().ConvertFrom("#4287f5");
            }
            else
                return App.Current.FindResource("DataGridContentForeground");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
