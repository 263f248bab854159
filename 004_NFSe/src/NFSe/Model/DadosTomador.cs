/*
 * Service taker data: identification, name, address and contact.
 */
namespace NFSe.Model;

public class DadosTomador
{
    public IdentificacaoTomador IdentificacaoTomador { get; set; }

    public string RazaoSocial { get; set; }

    public Enderecos Endereco { get; set; }

    public Contato Contato { get; set; }
}
