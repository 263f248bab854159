/*
 * A vehicle asset; its constructor sets TipoBem to VEICULO, and Placa is added.
 */
namespace Dominio.DTO
{
    public class VeiculoDTO : BemDTO
    {
        public VeiculoDTO() => TipoBem = Enumerations.TipoBem.VEICULO;

        public string Placa { get; set; }
    }
}
