/*
 * Holds the result of an RPS lot query as plain values. These are the lot's SituacaoLoteRps, error
 * text, protocol, verification code, numbers, series and XML.
 */
using Dominio.Enumerations;

namespace Dominio.Info
{
    public class ConsultaRpsInfo
    {
        public SituacaoLoteRps SituacaoLote { get; set; }
        public string Erro { get; set; }
        public string Protocolo { get; set; }
        public string CodigoVerificacao { get; set; }
        public string Numero { get; set; }
        public string NumeroRps { get; set; }
        public string SerieRps { get; set; }
        public string Xml { get; set; }
    }
}
