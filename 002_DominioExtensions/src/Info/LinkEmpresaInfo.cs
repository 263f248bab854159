/*
 * Pairs an EmpresaId with an EntityId, both nullable.
 */
namespace Dominio.Info
{
    public class LinkEmpresaInfo
    {
        public Guid? EmpresaId { get; set; }
        public Guid? EntityId { get; set; }
    }
}
