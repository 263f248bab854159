using Dominio.DTO;
using Dominio.Enumerations;

namespace Single.ModelView
{
    /// <summary>
    /// One settlement row on the settlement screen: how much is paid from which wallet or account.
    /// </summary>
    public class BaixaTituloView : EntityDTO
    {
        public TipoBaixa TipoBaixa { get; set; }
        public CarteiraDTO? Carteira { get; set; }
        public ContaBancariaDTO? Conta { get; set; }
        public decimal Valor { get; set; }
    }
}
