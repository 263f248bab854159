/*
 * Transport for the 2.02 ABRASF layout over a SOAP client that presents the configured
 * certificate. ABRASFBase builds, signs and validates the XML, then calls these overrides, each
 * creating a fresh client and forwarding the header and data strings unchanged. GetVersao and
 * GetSchemas supply the header version and the validation schemas.
 */
using System.Threading.Tasks;
using NFSe.Config;
using ServiceAbrasf202;

namespace NFSe.Providers;

public class ABRASF202(ConfigNfse config) : ABRASFBase(config)
{
    private NfseWSServiceSoapClient GetClient()
    {
        // Binding and address come from WebServiceConfig, the contract from the NfseWSServiceSoap
        // interface, and ConfigNfse.Certificado is set as the client certificate.
        return new NfseWSServiceSoapClient(ConfigNfse.WebServiceConfig.Binding, ConfigNfse.WebServiceConfig.EndpointAddress)
        {
            Endpoint =
            {
                Contract = System.ServiceModel.Description.ContractDescription.GetContract(typeof(NfseWSServiceSoap))
            },
            ClientCredentials =
            {
                ClientCertificate =
                {
                    Certificate = ConfigNfse.Certificado
                }
            }
        };
    }

    protected override async Task<string> ConsultarLoteRps(string cabecalho, string dados)
    {
        // Task.Run puts the synchronous SOAP call on a thread-pool thread so callers can await it;
        // all four operations follow this pattern.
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
            ConfigNfse.PathSchema + "/nfse v2 02.xsd",
            ConfigNfse.PathSchema + "/xmldsig-core-schema20020212.xsd"
        ];
    }

    protected override string GetVersao()
    {
        return "2.02";
    }
}
