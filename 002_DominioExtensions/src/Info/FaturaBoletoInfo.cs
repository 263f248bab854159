/*
 * Pairs a ConfiguracaoBoleto with a list of Fatura ids.
 */
using Dominio.DTO;

namespace Dominio.Info
{
    public class FaturaBoletoInfo
    {
        public ConfiguracaoBoletoDTO ConfiguracaoBoleto { get; set; }
        public List<Guid> IdsFatura { get; set; }
    }
}
