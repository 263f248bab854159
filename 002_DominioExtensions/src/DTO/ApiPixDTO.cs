/*
 * Pairs a ProvedorPix value with the ApiKey string for it.
 */
using Dominio.Enumerations;

namespace Dominio.DTO
{
    public class ApiPixDTO : EntityDTO
    {
        public ProvedorPix ProvedorPix { get; set; }
        public string ApiKey { get; set; }
    }
}
