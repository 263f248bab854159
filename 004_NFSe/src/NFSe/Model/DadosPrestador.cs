/*
 * Service provider data: identification, legal and trade names, address and contact details.
 */
namespace NFSe.Model;

public class DadosPrestador
{
    public IdentificacaoPrestador IdentificacaoPrestador { get; set; }

    public string RazaoSocial { get; set; }

    public string NomeFantasia { get; set; }

    public Enderecos Endereco { get; set; }

    public Contato Contato { get; set; }
}
