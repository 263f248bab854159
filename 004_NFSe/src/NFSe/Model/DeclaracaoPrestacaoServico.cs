/*
 * Wrapper holding the InfDeclaracaoPrestacaoServico that the providers sign and send.
 */
namespace NFSe.Model;

public class DeclaracaoPrestacaoServico
{
    public InfDeclaracaoPrestacaoServico InfDeclaracaoPrestacaoServico { get; set; }
}
