/*
 * Carries raw content bytes and a ConfiguracaoBoleto id.
 */
namespace Dominio.Info
{
    public class RetornoBoletoInfo
    {
        public byte[] Content { get; set; }
        public Guid? IdConfiguracaoBoleto { get; set; }
    }
}
