/*
 * ABRASF 2.03 provider whose Imprimir downloads bytes for a note number and verification code by
 * HTTP GET.
 */
using System.Net.Http;
using System.Threading.Tasks;
using NFSe.Config;

namespace NFSe.Providers;

public class Saatri(ConfigNfse config) : ABRASF203(config)
{
    public override async Task<byte[]> Imprimir(string numero, string codigoVerificacao)
    {
        // Note 123 with code ABC requests LinkBaseImprimir?numero=123&codigoVerificacao=ABC.
        var link = $"{ConfigNfse.LinkBaseImprimir}?numero={numero}&codigoVerificacao={codigoVerificacao}";
        using var client = new HttpClient();
        using var response = await client.GetAsync(link);
        return await response.Content.ReadAsByteArrayAsync();
    }
}
