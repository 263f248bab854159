using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml;

namespace NFSe.Config;

/// <summary>
/// Address and binding of the municipal web service, both set by SetUrl.
/// </summary>
public class WebServiceConfig
{
    public Binding Binding { get; private set; }

    public EndpointAddress EndpointAddress { get; private set; }

    /// <summary>
    /// An https address gets transport security with the client certificate; an http address
    /// gets none.
    /// </summary>
    public void SetUrl(string url)
    {
        EndpointAddress = new EndpointAddress(url);
        var https = EndpointAddress.Uri.Scheme == Uri.UriSchemeHttps;
        var binding = new BasicHttpBinding(https ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None)
        {
            MaxReceivedMessageSize = int.MaxValue,
            ReaderQuotas = XmlDictionaryReaderQuotas.Max
        };
        if (https)
        {
            binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Certificate;
        }

        Binding = binding;
    }
}
