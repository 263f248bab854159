/*
 * Intermediary data: identification, company name and an optional municipality code.
 */
namespace NFSe.Model;

public class DadosIntermediario
{
    public IdentificacaoIntermediario IdentificacaoIntermediario { get; set; }

    public string RazaoSocial { get; set; }

    public int? CodigoMunicipio { get; set; }
}
