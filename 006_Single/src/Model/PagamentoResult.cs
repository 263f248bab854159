using Dominio.DTO;

namespace Single.Model
{
    /// <summary>
    /// What the payment dialog returns: the payment built on screen and whether it was confirmed.
    /// </summary>
    public class PagamentoResult
    {
        public PagamentoDTO? Pagamento { get; set; }
        public bool Result { get; set; }
    }
}
