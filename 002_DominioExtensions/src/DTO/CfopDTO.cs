/*
 * Keeps CodigoCfop as text rather than a number, so leading zeros survive.
 */
namespace Dominio.DTO
{
    public class CfopDTO : EntityDTO
    {
        public string CodigoCfop { get; set; }
    }
}
