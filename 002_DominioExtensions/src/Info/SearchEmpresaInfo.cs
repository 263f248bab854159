/*
 * Adds a business-group id, a single-company id and a RemoveGrupoSingle flag.
 */
namespace Dominio.Info
{
    public class SearchEmpresaInfo : SearchInfo
    {
        public bool? RemoveGrupoSingle { get; set; }
        public Guid? IdEmpresaSingle { get; set; }
        public Guid? IdGrupoEmpresarial { get; set; }
    }
}
