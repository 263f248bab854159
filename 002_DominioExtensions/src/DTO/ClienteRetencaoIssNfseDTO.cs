/*
 * Pairs a ClienteDTO with its ResponsavelRetencao setting for NFS-e.
 */
using Dominio.Enumerations;

namespace Dominio.DTO
{
    public class ClienteRetencaoIssNfseDTO : EntityDTO
    {
        public ClienteDTO Cliente { get; set; }
        public ResponsavelRetencao ResponsavelRetencao { get; set; }
    }
}
