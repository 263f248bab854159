/*
 * NFS-e settings: provider, version, environment, tax regime and incentives, rate, RPS and batch
 * counters, credentials and links, and lists of activities, CNAEs and clients with withholding.
 */
using Dominio.Enumerations;

namespace Dominio.DTO
{
    public class ConfiguracaoNfseDTO : EntityDTO
    {
        public decimal Aliquota { get; set; }
        public ExigibilidadeIss ExigibilidadeIss { get; set; }
        public IdentificacaoAmbiente IdentificacaoAmbiente { get; set; }
        public IncentivoFiscal IncentivoFiscal { get; set; }
        public int QuantidadeLote { get; set; }
        public int SerieRps { get; set; }
        /// <summary>
        /// The counters are stored as given. Nothing in this class increments them, unlike
        /// GerarCodigo on ConfiguracaoBoletoDTO.
        /// </summary>
        public int UltimoLote { get; set; }
        public int UltimoRps { get; set; }
        /// <summary>
        /// These DTOs raise PadraoChanged from their IsPadrao setter only when it is set to true
        /// while Padrao is not already true.
        /// </summary>
        public List<AtividadeMunicipioDTO> AtividadesMunicipio { get; set; }
        public List<ClienteRetencaoIssNfseDTO> ClientesRetencao { get; set; }
        public List<CnaeDTO> Cnaes { get; set; }
        public OptanteSimplesNacional OptanteSimplesNacional { get; set; }
        public ProvedorNfse ProvedorNfse { get; set; }
        public RegimeEspecialTributacao RegimeEspecialTributacao { get; set; }
        public string Link { get; set; }
        public string LinkImprimirNfse { get; set; }
        public string Password { get; set; }
        public string User { get; set; }
        public TipoLancamentoFinanceiroDTO TipoLancamentoIss { get; set; }
        public VersaoNfse VersaoNfse { get; set; }
    }
}
