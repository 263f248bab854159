using System.Collections.Generic;
using System.Threading.Tasks;
using NFSe.Model;

namespace NFSe.Providers;

/// <summary>
/// The NFS-e jobs a provider carries out against its municipal web service.
/// </summary>
public interface IProvider
{
    Task<EnviarLoteRpsResposta> EnviarLoteRps(int numLote, List<DeclaracaoPrestacaoServico> servicos);

    Task<ConsultarLoteRpsResposta> ConsultarLoteRps(string protocolo);

    Task<SubstituirNfseResposta> SubstituirNfse(DeclaracaoPrestacaoServico servico, string numero);

    Task<CancelarNfseResposta> CancelarNfse(DeclaracaoPrestacaoServico servico, string numero);
}
