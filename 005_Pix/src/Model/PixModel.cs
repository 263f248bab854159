namespace Pix.Model
{
    /// <summary>
    /// Declares the namespace Pix.Model, which 006_Single imports (LancamentoFinanceiroViewModel.cs)
    /// without using any type from it.
    /// </summary>
    public static class PixModel
    {
    }
}
