/*
 * Links a configuration id to an AtividadeMunicipio id, with Padrao and Delete flags.
 */
namespace Dominio.Info
{
    public class ConfiguracaoAtividadeMunicipioInfo
    {
        public bool Delete { get; set; }
        public bool Padrao { get; set; }
        public Guid? ConfiguracaoId { get; set; }
        public Guid? AtividadeMunicipioId { get; set; }
    }
}
