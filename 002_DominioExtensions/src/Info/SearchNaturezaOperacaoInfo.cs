/*
 * Adds nullable Fiscal, ModelDocumentoFiscal, Natureza and TipoEntidade filters to SearchInfo.
 */
using Dominio.Enumerations;

namespace Dominio.Info
{
    public class SearchNaturezaOperacaoInfo : SearchInfo
    {
        public bool? Fiscal { get; set; }
        public ModeloDocumentoFiscal? ModelDocumentoFiscal { get; set; }
        public NaturezaMovimento? Natureza { get; set; }
        public TipoEntidade? TipoEntidade { get; set; }
    }
}
