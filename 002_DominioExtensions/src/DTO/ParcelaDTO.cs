/*
 * One instalment: number, value, reference text and an optional due date.
 */
namespace Dominio.DTO
{
    public class ParcelaDTO : EntityDTO
    {
        public DateTime? DataVencimento { get; set; }
        public decimal Valor { get; set; }
        public int Parcela { get; set; }
        public string Referencia { get; set; }
    }
}
