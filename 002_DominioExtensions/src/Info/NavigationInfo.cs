namespace Dominio.Info
{
    /// <summary>
    /// Asks for the record before, after or at the given code.
    /// </summary>
    public class NavigationInfo
    {
        public enum Direction
        {
            Atual,
            Anterior,
            Proximo
        }

        public long? Codigo { get; set; }
        public Direction NavigationDirection { get; set; }
    }

    /// <summary>
    /// The record found by a navigation and whether there are more in each direction.
    /// </summary>
    public class NavigatedInfo<T>
    {
        public T Entity { get; set; }
        public bool CanNext { get; set; }
        public bool CanPrevious { get; set; }
    }
}
