/*
 * An NCM code with its description; ToString shows the record's Codigo, not CodigoNcm.
 */
namespace Dominio.DTO
{
    public class NcmDTO : EntityDTO
    {
        public string CodigoNcm { get; set; }
        public string Descricao { get; set; }

        public override string ToString() => $"{Codigo} - {Descricao}";
    }
}
