/*
 * Adds nullable Fiscal, Mercadoria and ModeloDocumentoFiscal filters to the base SearchInfo.
 */
using Dominio.Enumerations;

namespace Dominio.Info
{
    public class SearchNaturezaServicoInfo : SearchInfo
    {
        public bool? Fiscal { get; set; }
        public bool? Mercadoria { get; set; }
        public ModeloDocumentoFiscal? ModeloDocumentoFiscal { get; set; }
    }
}
