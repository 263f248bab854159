/*
 * State of one NF-e: number, key, environment, emission type and process, indicators, purpose, tax
 * regime and print format, plus what the tax service last returned, such as protocol, receipt
 * number and time, digest, reason, application version, QR code and consult link. Status is
 * declared with new, so it hides the base Status: code holding this object as EntityDTO reads and
 * writes the base value, not this one.
 */
using Dominio.Enumerations;

namespace Dominio.DTO
{
    public class NfeDTO : EntityDTO
    {
        /// <summary>
        /// The SEFAZ status code of the last answer (100 authorized, 135 event registered...).
        /// </summary>
        public new int? Status { get; set; }
        /// <summary>
        /// A separate flag from Status; each is set on its own.
        /// </summary>
        public bool Autorizada { get; set; }
        public DateTime? DataRecebimento { get; set; }
        public IdentificadorLocalDestinoOperacao? IdentificadorLocalDestinoOperacao { get; set; }
        public IndicadorPagamento? IndicadorPagamento { get; set; }
        public IndicadorPresencaComprador? IndicadorPresencaComprador { get; set; }
        public int Numero { get; set; }
        public int SequenciaEvento { get; set; }
        public OperacaoConsumidor? OperacaoConsumidor { get; set; }
        public string Chave { get; set; }
        public string JustificativaCancelamento { get; set; }
        /// <summary>
        /// Lower-case name as in the returned message, holding the reason text given with Status.
        /// </summary>
        public string xMotivo { get; set; }
        /// <summary>
        /// Cancellation date; the reason is kept in JustificativaCancelamento, as contingency uses
        /// DataContingencia and JustificativaContingencia.
        /// </summary>
        public DateTime? DataCancelamento { get; set; }
        public DateTime? DataContingencia { get; set; }
        public string DigestValue { get; set; }
        public FinalidadeEmissaoNfe? FinalidadeEmissaoNfe { get; set; }
        public FormatoImpressaoDanfe FormatoImpressaoDanfe { get; set; }
        public IdentificacaoAmbiente IdentificacaoAmbiente { get; set; }
        public string JustificativaContingencia { get; set; }
        public string LinkConsulta { get; set; }
        public ModeloDocumentoFiscal? ModeloDocumento { get; set; }
        public string NumeroProtocolo { get; set; }
        public string NumeroRecebimento { get; set; }
        public ProcessoEmissaoNfe ProcessoEmissaoNfe { get; set; }
        public string QrCode { get; set; }
        public CodigoRegimeTributario? RegimeTributario { get; set; }
        public TipoEmissaoNfe TipoEmissaoNfe { get; set; }
        public string VersaoAplicacao { get; set; }
    }
}
