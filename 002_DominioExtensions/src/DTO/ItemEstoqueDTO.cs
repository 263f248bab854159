/*
 * Holds a product's entry in one stock: limits, cost, unit price, location, unit and two
 * quantities. Both quantity setters store the value, raise the change notice and only then fire
 * QuantidadeDelegate with the item, so a subscriber already reads the new value.
 * SetQuantidadeDelWithoutInvoke writes the backing field and raises only the change notice for
 * QuantidadeDel, so that value can be set without running any subscriber.
 */
using Dominio.Enumerations;

namespace Dominio.DTO
{
    public class ItemEstoqueDTO : EntityDTO
    {
        public decimal EstoqueMaximo { get; set; }
        public decimal EstoqueMinimo { get; set; }
        public decimal PrecoCusto { get; set; }
        /// <summary>
        /// Each edit raises QuantidadeDelegate, so the screen can record the stock movement.
        /// </summary>
        public decimal Quantidade
        {
            get => quantidade;
            set
            {
                quantidade = value;
                RaisePropertyChanged();
                // With no subscriber the null-conditional call does nothing; a subscriber that
                // sets Quantidade again from here re-enters this setter.
                QuantidadeDelegate?.Invoke(this);
            }
        }

        /// <summary>
        /// The quantity as loaded, which edits are compared against.
        /// </summary>
        public decimal QuantidadeDel
        {
            get => quantidadeDel;
            set
            {
                quantidadeDel = value;
                RaisePropertyChanged();
                QuantidadeDelegate?.Invoke(this);
            }
        }
        public decimal ValorUnitario { get; set; }
        public EstoqueDTO Estoque { get; set; }
        public event Action<ItemEstoqueDTO>? QuantidadeDelegate;
        public ProdutoDTO Produto { get; set; }
        public string Localizacao { get; set; }
        public UnidadeMedida UnidadeMedida { get; set; }

        private decimal quantidade;
        private decimal quantidadeDel;

        public void SetQuantidadeDelWithoutInvoke(decimal quantidade)
        {
            quantidadeDel = quantidade;
            RaisePropertyChanged(nameof(QuantidadeDel));
        }
    }
}
