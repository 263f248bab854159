/*
 * State of one service invoice: activity, CNAE, rate, ISS rules and withholding, the intermediary,
 * the RPS it comes from, the send and query returns, number and verification code. ServicoId ties
 * it to its service. IssRetido is not nullable, while ExigibilidadeIss and ResponsavelRetencao
 * are, so only the latter two can be left unset.
 */
using Dominio.Enumerations;

namespace Dominio.DTO
{
    public class NfseDTO : EntityDTO
    {
        public IntermediarioNfseDTO IntermediarioNfse { get; set; }
        public AtividadeMunicipioDTO AtividadeMunicipio { get; set; }
        public bool Autorizada { get; set; }
        public bool Cancelada { get; set; }
        public CnaeDTO Cnae { get; set; }
        public decimal Aliquota { get; set; }
        public ExigibilidadeIss? ExigibilidadeIss { get; set; }
        public Guid ServicoId { get; set; }
        public IssRetido IssRetido { get; set; }
        public ResponsavelRetencao? ResponsavelRetencao { get; set; }
        public RetornoConsultaLoteRpsDTO RetornoConsultaLoteRps { get; set; }
        public RetornoEnvioLoteRpsDTO RetornoEnvioLoteRps { get; set; }
        public RpsDTO Rps { get; set; }
        public string CodigoVerificacao { get; set; }
        public string Numero { get; set; }
    }
}
