/*
 * Chooses the foreground brush for a movement row from its cancellation state and the status code
 * on its NF-e. Cancelled movements show blue, those with no NF-e or a blank key use the
 * DataGridContentForeground resource, and otherwise the status code picks green, blue, red or dark
 * goldenrod. Any other input gets the resource brush.
 */
using Dominio.Enumerations;
using NFe.Servicos;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Single.Converters
{
    public class NfeForegroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Dominio.DTO.MovimentoDTO c)
            {
                // Cancellation is checked first, so a cancelled movement is blue whatever its NF-e
                // status.
                if (c.SituacaoMovimento == SituacaoMovimento.Cancelado)
                    return Brushes.Blue;
                else if (c.MovimentoFiscal?.Nfe == null || string.IsNullOrWhiteSpace(c.MovimentoFiscal.Nfe.Chave))
                    return App.Current.FindResource("DataGridContentForeground");
                else if (c.MovimentoFiscal.Nfe.Status == 100 || c.MovimentoFiscal.Nfe.Status == 135)
                    return Brushes.Green;
                else if (c.MovimentoFiscal.Nfe.Status == 105)
                    return Brushes.Blue;
                else if (c.MovimentoFiscal.Nfe.Status == 0)
                    return Brushes.Red;
                else if (c.MovimentoFiscal.Nfe.Status != 100 && c.MovimentoFiscal.Nfe.Status != 135)
                    return Brushes.DarkGoldenrod;
                else
                    return App.Current.FindResource("DataGridContentForeground");
            }
            return App.Current.FindResource("DataGridContentForeground");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
