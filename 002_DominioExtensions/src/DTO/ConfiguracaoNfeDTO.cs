/*
 * NF-e and NFC-e settings: environment, versions, print formats, sync indicators, authorised
 * people, CSC data, and an email configuration with its template and auto-send flag.
 */
using Dominio.Enumerations;

namespace Dominio.DTO
{
    public class ConfiguracaoNfeDTO : EntityDTO
    {
        public bool EmailAutomatico { get; set; }
        public ConfiguracaoEmailDTO ConfiguracaoEmail { get; set; }
        public decimal ValorMaximoNaoIdentificado { get; set; }
        /// <summary>
        /// The Danfe and the Nfce formats share the FormatoImpressaoDanfe enum but are set
        /// separately.
        /// </summary>
        public FormatoImpressaoDanfe FormatoImpressaoDanfe { get; set; }
        public FormatoImpressaoDanfe FormatoImpressaoNfce { get; set; }
        public IdentificacaoAmbiente IdentificacaoAmbiente { get; set; }
        public IndicadorSincronizacao IndicadorSincronizacaoNfce { get; set; }
        /// <summary>
        /// The sync indicator is likewise kept apart for NF-e and NFC-e.
        /// </summary>
        public IndicadorSincronizacao IndicadorSincronizacaoNfe { get; set; }
        /// <summary>
        /// Holds whole PessoaDTO records, not just their ids.
        /// </summary>
        public List<PessoaDTO> Autorizados { get; set; }
        public ProcessoEmissaoNfe ProcessoEmissaoNfe { get; set; }
        public string CIdToken { get; set; }
        public string CSC { get; set; }
        public TemplateEmailDTO TemplateEmail { get; set; }
        public VersaoNfe VersaoNfe { get; set; }
        public VersaoQrCode VersaoQrCode { get; set; }
    }
}
