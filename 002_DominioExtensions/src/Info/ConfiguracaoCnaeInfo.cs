/*
 * Links a configuration id to a Cnae id, with Padrao and Delete flags.
 */
namespace Dominio.Info
{
    public class ConfiguracaoCnaeInfo
    {
        public bool Delete { get; set; }
        public bool Padrao { get; set; }
        public Guid? ConfiguracaoId { get; set; }
        public Guid? CnaeId { get; set; }
    }
}
