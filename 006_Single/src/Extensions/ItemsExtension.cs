using Dominio.DTO;

namespace Single.Extensions
{

    public static class ItemsExtension
    {
        /// <summary>
        /// Keeps a grid at a minimum number of rows, 8 by default. Existing filler items are
        /// removed and new ones added until the count is reached. For example, 3 real items and 2
        /// fillers with count 8 become 3 real items and 5 fillers; real items are never removed.
        /// </summary>
        public static void FillItems<T>(this ICollection<T> items, int count = 8) where T : EntityDTO, new()
        {
            foreach (var item in items.Where(x => x.Filler).ToList())
            {
                items.Remove(item);
            }
            
            while (items.Count < count)
            {
                items.Add(new T() { Filler = true });
            }
        }
    }
}
