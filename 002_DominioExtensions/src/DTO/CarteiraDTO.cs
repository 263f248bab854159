/*
 * A carteira with its Saldo and description, listed as "Codigo - Descricao".
 */
namespace Dominio.DTO
{
    public class CarteiraDTO : EntityDTO
    {
        public decimal Saldo { get; set; }
        public string Descricao { get; set; }

        public override string ToString() => $"{Codigo} - {Descricao}";
    }
}
