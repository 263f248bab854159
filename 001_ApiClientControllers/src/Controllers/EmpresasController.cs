/*
 * Adds certificate and business-group calls to the person lookups of companies, whose routes start
 * with "empresas/". GetCertificate and SaveCertificate share "empresas/certificado" as GET and
 * POST, and neither carries a company id in the route. The group queries put the id in the path:
 * "grupo/{id}" lists the group's companies, and "grupos/{id}" lists the groups seen from a
 * company.
 */
using Dominio.DTO;
using Dominio.Results;
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;

namespace ApiClient.Controllers
{
    /// <summary>
    /// The inherited company-link calls append to this same prefix, so LinkEmpresa posts to
    /// "empresas/empresas" and GetEmpresas reads "empresas/empresas/{entityId}".
    /// </summary>
    public class EmpresasController : ControllerPessoaBase<EmpresaDTO>
    {
        public EmpresasController(SingleHttpClient client, ILogger logger) : base(client, logger) { }

        /// <summary>The stored certificate of the current company.</summary>
        public Task<Result<CertificateDTO>> GetCertificate([CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<CertificateDTO>("certificado", path, method, lineNumber);

        /// <summary>Companies of this business group.</summary>
        public Task<Result<List<EmpresaDTO>>> GetEmpresasGrupoEmpresarial(Guid idGrupoEmpresarial, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<List<EmpresaDTO>>($"grupo/{idGrupoEmpresarial}", path, method, lineNumber);

        /// <summary>Business groups seen from this company.</summary>
        public Task<Result<List<GrupoEmpresarialDTO>>> GetGrupos(Guid idEmpresa, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<List<GrupoEmpresarialDTO>>($"grupos/{idEmpresa}", path, method, lineNumber);

        /// <summary>Stores the certificate of the current company.</summary>
        public Task<Result<CertificateDTO>> SaveCertificate(CertificateDTO certificate, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<CertificateDTO>("certificado", certificate, path, method, lineNumber);
    }
}
