/*
 * Turns a payment type into a relative URI of an icon under /Resources, chosen by its payment
 * modality and, for two modalities, by a further field. Input that is not a TipoPagamentoDTO gets
 * the cash icon, while a modality with no case of its own gets the default payment icon.
 */
using MahApps.Metro.IconPacks;
using System;
using System.Windows.Data;

namespace Single.Converters
{
    public class TipoPagamentoIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is Dominio.DTO.TipoPagamentoDTO tipoPagamentoDTO)
            {
                switch (tipoPagamentoDTO.ModalidadePagamento)
                {
                    case Dominio.Enumerations.ModalidadePagamento.Dinheiro:
                        return new Uri("/Resources/dinheiro.png", UriKind.Relative);

                    case Dominio.Enumerations.ModalidadePagamento.CartaoDeCredito:
                        // The card modality splits by card nature: only Credito gets the
                        // credit-card icon, and any other nature gets the debit-card one.
                        if (tipoPagamentoDTO.NaturezaCartao == Dominio.Enumerations.NaturezaCartao.Credito)
                            return new Uri("/Resources/credit-card.png", UriKind.Relative);
                        else
                            return new Uri("/Resources/debit-card.png", UriKind.Relative);

                    case Dominio.Enumerations.ModalidadePagamento.Pix:
                        return new Uri("/Resources/pix.png", UriKind.Relative);

                    case Dominio.Enumerations.ModalidadePagamento.NotaDeCredito:
                        return new Uri("/Resources/nota-credito.png", UriKind.Relative);

                    case Dominio.Enumerations.ModalidadePagamento.BoletoBancario:
                        return new Uri("/Resources/boleto.png", UriKind.Relative);

                    case Dominio.Enumerations.ModalidadePagamento.Cheque:
                        return new Uri("/Resources/cheque.png", UriKind.Relative);

                    case Dominio.Enumerations.ModalidadePagamento.CashBack:
                        return new Uri("/Resources/cashback.png", UriKind.Relative);

                    case Dominio.Enumerations.ModalidadePagamento.Outros:
                        // The description must match exactly, case and accent included, so
                        // "Crediário" or "CREDIARIO" gets the default icon.
                        if (tipoPagamentoDTO.Descricao == "CREDIÁRIO")
                            return new Uri("/Resources/crediario.png", UriKind.Relative);
                        else
                            return new Uri("/Resources/paymentdefault.png", UriKind.Relative);

                    // Modalities without a case of their own get the default icon.
                    default:
                        return new Uri("/Resources/paymentdefault.png", UriKind.Relative);
                }
            }
            // Null or a value of another type falls back to the cash icon, unlike the default icon
            // used inside the switch.
            return new Uri("/Resources/dinheiro.png", UriKind.Relative);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
