/*
 * A stock with a description, shown as "Codigo - Descricao", for example "2 - Loja".
 */
namespace Dominio.DTO
{
    public class EstoqueDTO : EntityDTO
    {
        public string Descricao { get; set; }

        public override string ToString() => $"{Codigo} - {Descricao}";
    }
}
