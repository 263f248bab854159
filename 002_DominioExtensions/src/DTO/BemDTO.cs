/*
 * A Bem with a description and a TipoBem. ToString gives "5 - Cadeira" for Codigo 5.
 */
using Dominio.Enumerations;

namespace Dominio.DTO
{
    public class BemDTO : EntityDTO
    {
        public string Descricao { get; set; }
        public TipoBem TipoBem { get; set; }

        public override string ToString() => $"{Codigo} - {Descricao}";
    }
}
