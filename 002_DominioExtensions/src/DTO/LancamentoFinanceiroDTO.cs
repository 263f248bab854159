/*
 * One financial entry: amount, date, type and notes, posted to a wallet or bank account, and
 * linked to the instalment, settlement, transfer or title it relates to. IdItemTitulo is a plain
 * Guid and IdEmpresa is nullable; CarteiraConta is text kept apart from the two account
 * references.
 */
namespace Dominio.DTO
{
    public class LancamentoFinanceiroDTO : EntityDTO
    {
        public bool Cancelado { get; set; }
        public CarteiraDTO Carteira { get; set; }
        public ContaBancariaDTO ContaBancaria { get; set; }
        public DateTime? DataLancamento { get; set; }
        public decimal Valor { get; set; }
        public Guid IdItemTitulo { get; set; }
        public ItemBaixaTituloDTO ItemBaixa { get; set; }
        public string Observacoes { get; set; }
        public TipoLancamentoFinanceiroDTO TipoLancamentoFinanceiro { get; set; }
        public TransferenciaDTO Transferencia { get; set; }
        public TituloDTO Titulo { get; set; }
        public string CarteiraConta { get; set; }
        public Guid? IdEmpresa { get; set; }
    }
}
