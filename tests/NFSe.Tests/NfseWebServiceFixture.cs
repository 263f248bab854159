using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Microsoft.AspNetCore.Builder;
using NfseWebService;

namespace NFSe.Tests;

/// <summary>
/// Starts the NFS-e web service stand-in on 127.0.0.1 (http for 2.02, https for 2.03) and puts in
/// the current user's stores a self-signed signing certificate (My, picked by serial number as the
/// program does) and the stand-in's https certificate (Root, so the 2.03 client trusts it). All of
/// it is undone at the end.
/// </summary>
public sealed class NfseWebServiceFixture : IAsyncLifetime
{
    private WebApplication _app;
    private readonly X509Certificate2 _certificadoHttps = NfseWebServiceApp.CriarCertificado();

    public X509Certificate2 CertificadoAssinatura { get; } = CriarCertificadoAssinatura();
    public string UrlHttp { get; private set; }
    public string UrlHttps { get; private set; }
    public string PastaXml { get; } = Directory.CreateTempSubdirectory("nfse-xml").FullName;

    public async Task InitializeAsync()
    {
        Armazenar(StoreName.My, CertificadoAssinatura, adicionar: true);
        Armazenar(StoreName.Root, _certificadoHttps, adicionar: true);
        _app = NfseWebServiceApp.Create(["--urls", "http://127.0.0.1:0;https://127.0.0.1:0"], _certificadoHttps);
        await _app.StartAsync();
        UrlHttp = _app.Urls.First(u => u.StartsWith("http:"));
        UrlHttps = _app.Urls.First(u => u.StartsWith("https:"));
    }

    public async Task DisposeAsync()
    {
        await _app.StopAsync();
        await _app.DisposeAsync();
        Armazenar(StoreName.My, CertificadoAssinatura, adicionar: false);
        Armazenar(StoreName.Root, _certificadoHttps, adicionar: false);
        Directory.Delete(PastaXml, true);
    }

    private static void Armazenar(StoreName nome, X509Certificate2 certificado, bool adicionar)
    {
        using var store = new X509Store(nome, StoreLocation.CurrentUser);
        store.Open(OpenFlags.ReadWrite);
        if (adicionar) store.Add(certificado); else store.Remove(certificado);
    }

    private static X509Certificate2 CriarCertificadoAssinatura()
    {
        using var rsa = RSA.Create(2048);
        var request = new CertificateRequest("CN=Prestador de Teste", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        using var certificado = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));
        return X509CertificateLoader.LoadPkcs12(certificado.Export(X509ContentType.Pfx), null, X509KeyStorageFlags.Exportable);
    }
}
