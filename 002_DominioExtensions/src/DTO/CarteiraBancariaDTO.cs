/*
 * A bank carteira with its Banco, carteira code, Variacao and description, shown as "Codigo -
 * Descricao".
 */
namespace Dominio.DTO
{
    public class CarteiraBancariaDTO : EntityDTO
    {
        public BancoDTO Banco { get; set; }
        public string CodigoCarteira { get; set; }
        public string Descricao { get; set; }
        public string Variacao { get; set; }

        public override string ToString() => $"{Codigo} - {Descricao}";
    }
}
