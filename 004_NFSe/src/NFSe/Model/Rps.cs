using System.Xml.Serialization;

namespace NFSe.Model;

/// <summary>
/// One RPS of the lot; its signature is placed after InfDeclaracaoPrestacaoServico.
/// </summary>
public class Rps
{
    public InfDeclaracaoPrestacaoServico InfDeclaracaoPrestacaoServico { get; set; }
}
