namespace Dominio.DTO
{
    public class VeiculoDTO : BemDTO
    {
        public string Placa { get; set; }
    }
}
