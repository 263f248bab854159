using Single.ModelView;

namespace Single.ModelView
{
    /// <summary>
    /// Callbacks raised when a corporate card invoice or item is checked, passing the affected view
    /// object.
    /// </summary>
    public delegate void CheckedFaturaCartaoCorporativoDelegate(FaturaCartaoCorporativoView fatura);
    public delegate void CheckedItemCartaoCorporativoDelegate(ItemCartaoCorporativoView itemCartao);
}
