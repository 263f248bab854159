/*
 * A cartão corporativo with closing and due days, item lines and two administrator references, an
 * enum value and an AdministradoraDTO record, shown as "Codigo - Descricao".
 */
using Dominio.Enumerations;

namespace Dominio.DTO
{
    public class CartaoCorporativoDTO : EntityDTO
    {
        public AdministradoraCartaoCorporativo Administradora { get; set; }
        public AdministradoraDTO AdministradoraCartao { get; set; }
        /// <summary>
        /// These are plain ints with no range check here, so nothing limits them to days of a
        /// month.
        /// </summary>
        public int DiaFechamento { get; set; }
        public int DiaVencimento { get; set; }
        public List<ItemCartaoCorporativoDTO> Itens { get; set; }
        public string Descricao { get; set; }

        public override string ToString() => $"{Codigo} - {Descricao}";
    }
}
