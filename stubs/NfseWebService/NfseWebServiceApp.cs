// Stand-in for the municipal NFS-e web services: builds the web application. Every POST is a SOAP
// call (2.02 and 2.03 alike, the operation taken from the body element); a GET is the print page
// of a stored NFS-e (?numero=&codigoVerificacao=).
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace NfseWebService
{
    public static class NfseWebServiceApp
    {
        /// <summary>
        /// https endpoints use certificadoHttps; without it, the PFX named by the setting
        /// CertificadoHttps:Arquivo (password CertificadoHttps:Senha), or else a new self-signed
        /// certificate for 127.0.0.1 whose PEM is written to CertificadoHttps:Pem (default
        /// nfse-stand-in.pem in the temp folder) so a client can trust it (SSL_CERT_FILE).
        /// </summary>
        public static WebApplication Create(string[] args, X509Certificate2 certificadoHttps = null)
        {
            var builder = WebApplication.CreateBuilder(args);
            certificadoHttps ??= CarregarCertificado(builder.Configuration);
            builder.WebHost.ConfigureKestrel(k => k.ConfigureHttpsDefaults(h => h.ServerCertificate = certificadoHttps));
            builder.Services.AddSingleton<NfseStore>();

            var app = builder.Build();
            app.MapPost("/{**caminho}", async (HttpRequest request, NfseStore store) =>
            {
                var envelope = await XDocument.LoadAsync(request.Body, LoadOptions.PreserveWhitespace, default);
                var (status, resposta) = Soap.Responder(envelope, store);
                return Results.Content(resposta, "text/xml; charset=utf-8", Encoding.UTF8, status);
            });
            app.MapGet("/{**caminho}", (string numero, string codigoVerificacao, NfseStore store) =>
            {
                var html = store.Imprimir(numero, codigoVerificacao);
                return html == null ? Results.NotFound($"NFS-e {numero} não encontrada.") : Results.Content(html, "text/html; charset=utf-8");
            });
            return app;
        }

        public static X509Certificate2 CriarCertificado()
        {
            using var rsa = RSA.Create(2048);
            var request = new CertificateRequest("CN=127.0.0.1", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            var san = new SubjectAlternativeNameBuilder();
            san.AddIpAddress(System.Net.IPAddress.Loopback);
            san.AddDnsName("localhost");
            request.CertificateExtensions.Add(san.Build());
            request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
            request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension([new Oid("1.3.6.1.5.5.7.3.1")], false));
            using var certificado = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));
            return X509CertificateLoader.LoadPkcs12(certificado.Export(X509ContentType.Pfx), null);
        }

        private static X509Certificate2 CarregarCertificado(IConfiguration configuration)
        {
            var arquivo = configuration["CertificadoHttps:Arquivo"];
            if (!string.IsNullOrEmpty(arquivo))
            {
                return X509CertificateLoader.LoadPkcs12FromFile(arquivo, configuration["CertificadoHttps:Senha"]);
            }

            var certificado = CriarCertificado();
            var pem = configuration["CertificadoHttps:Pem"] ?? Path.Combine(Path.GetTempPath(), "nfse-stand-in.pem");
            File.WriteAllText(pem, certificado.ExportCertificatePem());
            return certificado;
        }
    }
}
