// Stand-in for the NF-e library's NFe.Classes.Informacoes.ConfiguracaoNfe namespace: 006_Single aliases
// this type (ViewModel/ManifestacaoDestinatarioViewModel.cs) and uses none of its members.
namespace NFe.Classes.Informacoes.ConfiguracaoNfe
{
    public class ConfiguracaoNfe
    {
    }
}
