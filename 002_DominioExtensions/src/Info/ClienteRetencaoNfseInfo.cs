/*
 * Links a client id to a configuration id with a ResponsavelRetencao value and a Delete flag.
 */
using Dominio.Enumerations;

namespace Dominio.Info
{
    public class ClienteRetencaoNfseInfo
    {
        public bool Delete { get; set; }
        public Guid? ClienteId { get; set; }
        public Guid? ConfiguracaoId { get; set; }
        public ResponsavelRetencao ResponsavelRetencao { get; set; }
    }
}
