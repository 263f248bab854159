/*
 * Picks the foreground brush for a service row from the state of its NFS-e lot submission and
 * query. With no submission result it uses the DataGridContentForeground resource, and a cancelled
 * note is blue. Once a query result exists, its lot situation maps to red, dark goldenrod or
 * green, and unmatched situations or non-ServicoDTO input fall through to the resource brush.
 */
using Dominio.Enumerations;
using MahApps.Metro.IconPacks;
using NFe.Servicos;
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace Single.Converters
{
    public class NfseForegroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is Dominio.DTO.ServicoDTO servicoDTO)
            {
                if (servicoDTO.Nfse == null || servicoDTO.Nfse.RetornoEnvioLoteRps == null)
                    return App.Current.FindResource("DataGridContentForeground");
                else if (servicoDTO.Nfse.Cancelada)
                    return Brushes.Blue;
                else if (servicoDTO.Nfse.RetornoConsultaLoteRps == null)
                    return App.Current.FindResource("DataGridContentForeground");
                else if (servicoDTO.Nfse.RetornoEnvioLoteRps != null && servicoDTO.Nfse.RetornoConsultaLoteRps.SituacaoLoteRps == Dominio.Enumerations.SituacaoLoteRps.Recebido || servicoDTO.Nfse.RetornoConsultaLoteRps.SituacaoLoteRps == Dominio.Enumerations.SituacaoLoteRps.NaoRecebido)
                    return Brushes.Red;
                else if (servicoDTO.Nfse.RetornoEnvioLoteRps != null && servicoDTO.Nfse.RetornoConsultaLoteRps.SituacaoLoteRps == Dominio.Enumerations.SituacaoLoteRps.Processando)
                    return Brushes.DarkGoldenrod;
                else if (servicoDTO.Nfse.RetornoEnvioLoteRps != null && servicoDTO.Nfse.RetornoConsultaLoteRps.SituacaoLoteRps == Dominio.Enumerations.SituacaoLoteRps.Concluido)
                    return Brushes.Green;
            }

            return App.Current.FindResource("DataGridContentForeground");
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
