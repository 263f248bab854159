/*
 * Construction data: the work code and Art, both as text.
 */
namespace NFSe.Model;

public class DadosConstrucaoCivil
{
    public string CodigoObra { get; set; }

    public string Art { get; set; }
}
