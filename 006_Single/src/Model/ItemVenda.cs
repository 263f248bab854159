/*
 * Sale line for the point of sale, linking a product or stock item to a quantity, unit price,
 * discount and surcharge. Changing the quantity, discount or surcharge raises change notifications
 * for the values that depend on it, then calls the owner's CalcularTotais callback. When an
 * ItemMovimento is attached, the quantity is pushed into it and ValorTotal is read from it.
 */
using Dominio;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Extensions;
using Single.Helper;

namespace Single.Model
{
    public class ItemVenda : EntityDTO
    {
        #region Atributos

        private decimal quantidade = 0;
        private decimal desconto = 0;
        private decimal acrescimo = 0;
        private List<string> errors = new();

        #endregion

        #region Propriedades

        public int NItem { get; set; }

        public ItemEstoqueDTO? ItemEstoque { get; set; }

        public ProdutoDTO? Produto { get; set; }

        public decimal ValorUnitario { get; set; }

        public UnidadeMedida UnidadeMedida { get; set; }

        public List<UnidadeMedida> UnidadesMedida { get; set; } = new List<UnidadeMedida>();

        public ItemMovimentoDTO? ItemMovimento { get; set; }

        /// <summary>
        /// Callback supplied by the owner, run after each quantity, discount or surcharge change;
        /// it is skipped when null.
        /// </summary>
        public CalcularTotaisDelegate? CalcularTotais { get; set; }
        #endregion

        #region Calculados

        public decimal Quantidade
        {
            get => quantidade;
            set
            {
                quantidade = value;

                // The quantity is copied to the movement and converted by product and unit of
                // measure. The stock movement receives the converted amount, and the movement
                // total is recalculated so that ValorTotal reads a current value.
                if (ItemMovimento != null)
                {
                    ItemMovimento.Quantidade = value;
                    ItemMovimento.QuantidadeConvertida = MovimentoExtensions.QuantidadeConvertida(
                        ItemMovimento.Produto, ItemMovimento.UnidadeMedida, value);

                    if (ItemMovimento.MovimentoEstoque != null)
                    {
                        ItemMovimento.MovimentoEstoque.Quantidade = ItemMovimento.QuantidadeConvertida;
                    }

                    // Recalcular totais no ItemMovimento
                    ItemMovimento.CalcularTotalItem();
                }

                RaisePropertyChanged(nameof(Quantidade));
                RaisePropertyChanged(nameof(ValorTotal));

                CalcularTotais?.Invoke();
            }
        }
        public decimal Desconto
        {
            get => desconto;
            set
            {
                desconto = value;

                RaisePropertyChanged(nameof(Desconto));
                RaisePropertyChanged(nameof(DescontoAcrescimo));
                RaisePropertyChanged(nameof(ValorTotal));

                CalcularTotais?.Invoke();
            }
        }

        public decimal Acrescimo
        {
            get => acrescimo;
            set
            {
                acrescimo = value;

                RaisePropertyChanged(nameof(Acrescimo));
                RaisePropertyChanged(nameof(DescontoAcrescimo));
                RaisePropertyChanged(nameof(ValorTotal));

                CalcularTotais?.Invoke();
            }
        }

        /// <summary>
        /// Starts as an empty list; replacing the list raises a change notification, but adding to
        /// it does not.
        /// </summary>
        public List<string> Errors
        {
            get => errors;
            set
            {
                errors = value;
                RaisePropertyChanged(nameof(Errors));
            }
        }

        /// <summary>
        /// Net adjustment: for example, a surcharge of 2 and a discount of 5 give -3.
        /// </summary>
        public decimal DescontoAcrescimo => Acrescimo - Desconto;

        /// <summary>
        /// Without a movement, the total is quantity times unit price plus the net adjustment; for
        /// example, 3 × 10.00 with a discount of 5 gives 25.00.
        /// </summary>
        public decimal ValorTotal
        {
            get
            {
                // Se tiver ItemMovimento, retornar do ItemMovimento (calculado lá)
                if (ItemMovimento != null)
                {
                    return ItemMovimento.ValorTotal;
                }

                // Fallback para itens sem movimento
                return (Quantidade * ValorUnitario) + DescontoAcrescimo;
            }
        }
        public override string ToStr => $"{Produto?.Codigo} - {Produto?.Descricao}";

        /// <summary>
        /// Builds a tab-separated summary. Reference and group both appear only when Referencia is
        /// not blank, then the stock quantity with one decimal when a stock item exists, then the
        /// unit price in currency format.
        /// </summary>
        public string Details
        {
            get
            {
                string details = string.Empty;
                if (!string.IsNullOrWhiteSpace(Produto?.Referencia))
                {
                    details += "Referência: " + Produto.Referencia + "\t";
                }
                if (!string.IsNullOrWhiteSpace(Produto?.Referencia))
                {
                    details += "Grupo: " + Produto.Grupo + "\t";
                }

                if (ItemEstoque != null)
                    details += $"Qt.: {ItemEstoque.Quantidade:F1}     ";
                details += $"{ValorUnitario:C}";
                return details;
            }
        }

        /// <summary>
        /// Uses the bundled default product image when there is no product or no image.
        /// </summary>
        public string Image => Produto?.Imagem ?? @"\Resources\products\product.png";

        #endregion
    }
}
