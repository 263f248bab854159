using Dominio.DTO;
using Dominio.Info;
using Dominio.Results;

namespace ApiClient.Controllers.Interfaces
{
    /// <summary>
    /// Companies linked to an entity. Controls/EmpresasTab reaches these members of
    /// ControllerBase&lt;T&gt; by reflection, passing all four arguments.
    /// </summary>
    public interface IControllerEmpresas
    {
        Task<Result<List<EmpresaDTO>>> GetEmpresas(Guid entityId, string path, string method, int lineNumber);

        Task<Result<bool>> LinkEmpresa(LinkEmpresaInfo info, string path, string method, int lineNumber);
    }
}
