/*
 * Picks a logo image for a card's acquirer by matching the lowercased Fantasia name of its
 * Administradora against a fixed set of names, and returns a relative resource URI. A value that
 * is not a CartaoDTO, or an unknown or missing name, gets the generic pos.png image. Converting
 * back throws.
 */
using Dominio.DTO;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Single.Converters
{
    public class AdministradoraLogoConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is not CartaoDTO cartao)
            {
                return new Uri("/Resources/pos.png", UriKind.Relative);
            }

            var administradora = cartao.Administradora;

            // A null Administradora or Fantasia makes the switch input null, which only the
            // default arm matches. Matching is exact after ToLower, so "Rede" and "REDECARD" both
            // give rede.png, but "Pag-Seguro" falls to pos.png.
            return administradora?.Fantasia?.ToLower() switch
            {
                "cielo" => new Uri("/Resources/cielo.png", UriKind.Relative),
                "rede" => new Uri("/Resources/rede.png", UriKind.Relative),
                "redecard" => new Uri("/Resources/rede.png", UriKind.Relative),
                "getnet" => new Uri("/Resources/getnet.png", UriKind.Relative),
                "stone" => new Uri("/Resources/stone.png", UriKind.Relative),
                "hipercard" => new Uri("/Resources/hipercard.png", UriKind.Relative),
                "pag seguro" => new Uri("/Resources/pagseguro.png", UriKind.Relative),
                "mercado pago" => new Uri("/Resources/mercadopago.png", UriKind.Relative),
                "itau" => new Uri("/Resources/itau.png", UriKind.Relative),
                "sumup" => new Uri("/Resources/sumup.png", UriKind.Relative),

                _ => new Uri("/Resources/pos.png", UriKind.Relative)
            };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
