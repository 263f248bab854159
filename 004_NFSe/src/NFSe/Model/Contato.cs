/*
 * Phone and e-mail contact data of a party.
 */
namespace NFSe.Model;

public class Contato
{
    public string Telefone { get; set; }

    public string Email { get; set; }
}
