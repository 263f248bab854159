/*
 * Adds titulo filters to SearchInfo. These are nullable flags for cancelled, overdue, with-boleto,
 * invoiced and no-remessa records, issue, payment and due date ranges, and a value range. There
 * are also bem, natureza and person ids, a numeric code, and client-group, person and natureza
 * text.
 */
using Dominio.DTO;
using Dominio.Enumerations;

namespace Dominio.Info
{
    public class SearchTituloInfo : SearchInfo
    {
        public bool? Cancelados { get; set; }
        public bool? Vencidos { get; set; }
        public bool? ComBoleto { get; set; }
        public bool? Faturados { get; set; }
        public bool? SemRemessa { get; set; }
        public DateTime? DataEmissaoFinal { get; set; }
        public DateTime? DataEmissaoInicio { get; set; }
        public DateTime? DataPagamentoFinal { get; set; }
        public DateTime? DataPagamentoInicio { get; set; }
        public DateTime? DataVencimentoFinal { get; set; }
        public DateTime? DataVencimentoInicio { get; set; }
        /// <summary>
        /// ValorMaximo and ValorMinimo are separate nullable bounds, so either one can be given
        /// alone.
        /// </summary>
        public decimal? ValorMaximo { get; set; }
        public decimal? ValorMinimo { get; set; }
        public Guid? IdBem { get; set; }
        /// <summary>
        /// IdNaturezaTitulo filters by id while NaturezaTitulo below is text; IdPessoa and Pessoa
        /// pair the same way.
        /// </summary>
        public Guid? IdNaturezaTitulo { get; set; }
        public Guid? IdPessoa { get; set; }
        public int? CodigoTitulo { get; set; }
        public string GrupoCliente { get; set; }
        public string Pessoa { get; set; }
        public TipoTitulo? TipoTitulo { get; set; }
        public string NaturezaTitulo { get; set; }
    }
}
