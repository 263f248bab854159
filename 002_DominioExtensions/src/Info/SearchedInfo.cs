namespace Dominio.Info
{
    /// <summary>
    /// One page of a search: its items and the totals for paging.
    /// </summary>
    public class SearchedInfo<T>
    {
        public List<T> Items { get; set; } = [];
        public int PageCount { get; set; }
        public int TotalCount { get; set; }
    }
}
