/*
 * Chooses the card brand image for a CartaoDTO as a relative resource URI. A known BandeiraCartao
 * gets its own logo, and any other brand falls back to a generic credit or debit card icon chosen
 * by NaturezaCartao. Values that are not cards get the credit card icon, and converting back
 * throws.
 */
using Dominio.DTO;
using Dominio.Enumerations;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Single.Converters
{
    public class BandeiraLogoConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null and values of any other type land here, so every input yields an image URI.
            if (value is not CartaoDTO cartao)
            {
                return new Uri("/Resources/credit-card.png", UriKind.Relative);
            }

            // The fallback is computed before the brand switch. Only NaturezaCartao.Credito gives
            // credit-card.png; every other nature, including an unlisted value, gives
            // debit-card.png.
            var logo = cartao.NaturezaCartao == NaturezaCartao.Credito ?
                new Uri("/Resources/credit-card.png", UriKind.Relative) :
                new Uri("/Resources/debit-card.png", UriKind.Relative);

            // The brand wins over the nature: a debit VISA card shows visa.png, while a debit card
            // of a brand not listed here shows debit-card.png.
            return cartao.BandeiraCartao switch
            {
                BandeiraCartao.AMEX => new Uri("/Resources/amex.png", UriKind.Relative),
                BandeiraCartao.AURA => new Uri("/Resources/aura.png", UriKind.Relative),
                BandeiraCartao.CREDSYSTEM => new Uri("/Resources/credsystem.png", UriKind.Relative),
                BandeiraCartao.DINERS => new Uri("/Resources/diners.png", UriKind.Relative),
                BandeiraCartao.DISCOVER => new Uri("/Resources/discover.png", UriKind.Relative),
                BandeiraCartao.ELO => new Uri("/Resources/elo.png", UriKind.Relative),
                BandeiraCartao.GOODCARD => new Uri("/Resources/goodcard.png", UriKind.Relative),
                BandeiraCartao.HIPERCARD => new Uri("/Resources/hipercard.png", UriKind.Relative),
                BandeiraCartao.JCB => new Uri("/Resources/jcb.png", UriKind.Relative),
                BandeiraCartao.MASTERCARD => new Uri("/Resources/mastercard.png", UriKind.Relative),
                BandeiraCartao.SOROCRED => new Uri("/Resources/sorocred.png", UriKind.Relative),
                BandeiraCartao.VALECARD => new Uri("/Resources/valecard.png", UriKind.Relative),
                BandeiraCartao.VISA => new Uri("/Resources/visa.png", UriKind.Relative),
                BandeiraCartao.VR => new Uri("/Resources/vrbeneficios.png", UriKind.Relative),

                _ => logo
            };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
