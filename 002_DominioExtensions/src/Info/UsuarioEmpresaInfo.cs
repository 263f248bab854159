/*
 * Pairs a user id with a company id, both nullable.
 */
namespace Dominio.Info
{
    public class UsuarioEmpresaInfo
    {
        public Guid? IdEmpresa { get; set; }
        public Guid? IdUsuario { get; set; }
    }
}
