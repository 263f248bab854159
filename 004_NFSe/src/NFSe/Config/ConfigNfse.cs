using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using NFSe.Model;

namespace NFSe.Config;

/// <summary>
/// Settings a provider works with: the issuer, the folders for schemas and signed files, the web
/// service address and the credentials (certificate for 2.02, user and password for 2.03).
/// </summary>
public class ConfigNfse
{
    public DadosPrestador Prestador { get; set; }

    /// <summary>
    /// Folder of the XSD files; by default the Schemas folder shipped beside the assembly.
    /// </summary>
    public string PathSchema { get; set; } = Path.Combine(AppContext.BaseDirectory, "Schemas");

    /// <summary>
    /// Folder where the signed documents are written; it must exist.
    /// </summary>
    public string PathXML { get; set; }

    public int UltimoLote { get; set; }

    public string LinkBaseImprimir { get; set; }

    public WebServiceConfig WebServiceConfig { get; } = new WebServiceConfig();

    public string User { get; set; }

    public string Password { get; set; }

    public X509Certificate2 Certificado { get; set; }

    /// <summary>
    /// Takes the certificate with this serial number from the current user's personal store.
    /// </summary>
    public void SelectCertificado(string numeroSerie)
    {
        using var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
        store.Open(OpenFlags.ReadOnly);
        Certificado = store.Certificates.Find(X509FindType.FindBySerialNumber, numeroSerie ?? "", false).FirstOrDefault()
                      ?? throw new Exception($"Certificado {numeroSerie} não encontrado.");
    }
}
