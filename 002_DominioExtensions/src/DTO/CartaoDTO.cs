/*
 * A card with its AdministradoraDTO, optional brand and nature, and item lines. ToString gives "3
 * - Crédito" for Codigo 3.
 */
using Dominio.Enumerations;

namespace Dominio.DTO
{
    public class CartaoDTO : EntityDTO
    {
        public AdministradoraDTO Administradora { get; set; }
        /// <summary>
        /// Nullable, so null means that no BandeiraCartao has been chosen.
        /// </summary>
        public BandeiraCartao? BandeiraCartao { get; set; }
        public List<ItemCartaoDTO> Itens { get; set; }
        public NaturezaCartao? NaturezaCartao { get; set; }
        public string Descricao { get; set; }

        public override string ToString() => $"{Codigo} - {Descricao}";
    }
}
