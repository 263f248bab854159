/*
 * A service record: client, company, employee, nature, items, payment, service invoice, movement,
 * register and point of sale, with date, description and stored amounts. Nothing here sums
 * ValorSubTotal or ValorTotal from the items or adjustments; they hold whatever was set.
 * Referenciados lists other services it points to and, like Itens, starts null. ToString gives
 * "code - description".
 */
namespace Dominio.DTO
{
    public class ServicoDTO : EntityDTO
    {
        public List<ServicoDTO> Referenciados { get; set; }
        public bool Cancelado { get; set; }
        public ClienteDTO Cliente { get; set; }
        public DateTime? DataServico { get; set; }
        public decimal ValorAcrescimo { get; set; }
        public decimal ValorDesconto { get; set; }
        public decimal ValorDespesas { get; set; }
        public decimal ValorServico { get; set; }
        public decimal ValorSubTotal { get; set; }
        public decimal ValorTotal { get; set; }
        public EmpresaDTO Empresa { get; set; }
        public FuncionarioDTO Funcionario { get; set; }
        public List<ItemServicoDTO> Itens { get; set; }
        public MovimentoDTO Movimento { get; set; }
        public NaturezaServicoDTO NaturezaServico { get; set; }
        public NfseDTO Nfse { get; set; }
        public PagamentoDTO Pagamento { get; set; }
        public string Descricao { get; set; }
        public CaixaDTO Caixa { get; set; }
        public PdvDTO Pdv { get; set; }

        public override string ToString() => $"{Codigo} - {Descricao}";
    }
}
