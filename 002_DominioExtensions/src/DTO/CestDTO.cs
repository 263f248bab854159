/*
 * Holds one CodigoCest as a string, so leading zeros are kept.
 */
namespace Dominio.DTO
{
    public class CestDTO : EntityDTO
    {
        public string CodigoCest { get; set; }
    }
}
