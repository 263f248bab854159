/*
 * Transport for the 2.03 ABRASF layout over the generated Infse SOAP client. ABRASFBase prepares
 * the XML and calls these overrides, each of which builds a fresh client and forwards the header
 * and data strings unchanged on a thread-pool thread. Authentication is by user name and password
 * rather than a certificate.
 */
using System.Threading.Tasks;
using NFSe.Config;
using ServiceAbrasf203;

namespace NFSe.Providers;

public class ABRASF203(ConfigNfse config) : ABRASFBase(config)
{
    private InfseClient GetClient()
    {
        // Starts from the generated BasicHttpBinding_Infse settings, replaces only the address
        // with the configured one, and adds ConfigNfse.User and Password as credentials.
        return new InfseClient(InfseClient.EndpointConfiguration.BasicHttpBinding_Infse)
        {
            Endpoint =
            {
                Address = ConfigNfse.WebServiceConfig.EndpointAddress
            },
            ClientCredentials =
            {
                UserName =
                {
                    UserName = ConfigNfse.User,
                    Password = ConfigNfse.Password
                }
            }
        };
    }

    protected override async Task<string> ConsultarLoteRps(string cabecalho, string dados)
    {
        return await Task.Run(() => GetClient().ConsultarLoteRps(cabecalho, dados));
    }

    protected override async Task<string> RecepcionarLoteRps(string cabecalho, string dados)
    {
        return await Task.Run(() => GetClient().RecepcionarLoteRps(cabecalho, dados));
    }

    protected override async Task<string> SubstituirNfse(string cabecalho, string dados)
    {
        return await Task.Run(() => GetClient().SubstituirNfse(cabecalho, dados));
    }

    protected override async Task<string> CancelarNfse(string cabecalho, string dados)
    {
        return await Task.Run(() => GetClient().CancelarNfse(cabecalho, dados));
    }

    public override string[] GetSchemas()
    {
        return
        [
            ConfigNfse.PathSchema + "/nfse v2 03.xsd",
            ConfigNfse.PathSchema + "/xmldsig-core-schema20020212.xsd"
        ];
    }

    protected override string GetVersao()
    {
        return "2.03";
    }
}
