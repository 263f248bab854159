/*
 * Holds a party's Cpf or Cnpj number as text.
 */
namespace NFSe.Model;

public class CpfCnpj
{
    public string Cpf { get; set; }

    public string Cnpj { get; set; }
}
