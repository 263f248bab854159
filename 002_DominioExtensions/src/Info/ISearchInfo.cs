using Dominio.Enumerations;

namespace Dominio.Info
{
    /// <summary>
    /// The filter every search sends: page, page size, text and status.
    /// </summary>
    public interface ISearchInfo
    {
        Guid? IdEmpresa { get; set; }
        int Page { get; set; }
        int Take { get; set; }
        SearchEntityStatus? Status { get; set; }
        string Search { get; set; }

        string ToJson();
    }
}
