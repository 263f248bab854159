using Single.ModelView;

namespace Single.ModelView
{
    /// <summary>
    /// Callbacks raised when a corporate card invoice or item is checked, passing the affected view
    /// object.
    /// </summary>
    /// <remarks>
    /// Raised only when an invoice row becomes the checked one and it has a Fatura.
    /// </remarks>
    public delegate void CheckedFaturaCartaoCorporativoDelegate(FaturaCartaoCorporativoView fatura);
    public delegate void CheckedItemCartaoCorporativoDelegate(ItemCartaoCorporativoView itemCartao);
}
