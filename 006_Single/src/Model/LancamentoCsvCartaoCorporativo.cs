namespace Single.Model
{
    /// <summary>
    /// A line of a corporate card CSV: ItemCartaoId is the card the line belongs to, or null for a
    /// charge of the whole statement.
    /// </summary>
    public class LancamentoCsvCartaoCorporativo : LancamentoCartaoCorporativo
    {
        public Guid? ItemCartaoId { get; set; }
    }
}
