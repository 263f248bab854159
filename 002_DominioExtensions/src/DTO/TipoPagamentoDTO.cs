/*
 * A payment type with its modality, a change flag, the payment forms under it and a card nature.
 * The card nature stays null until set, since Credito is 0.
 */
using Dominio.Enumerations;

namespace Dominio.DTO
{
    public class TipoPagamentoDTO : EntityDTO
    {
        public List<FormaPagamentoDTO> FormasPagamento { get; set; }
        public bool Troco { get; set; }
        public ModalidadePagamento ModalidadePagamento { get; set; }
        public NaturezaCartao? NaturezaCartao { get; set; }
        public string Descricao { get; set; }

        public override string ToString() => $"{Codigo} - {Descricao}";
    }
}
