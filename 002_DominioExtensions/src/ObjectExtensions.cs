namespace Dominio.Extensions
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Runs the change on the object and returns it, for use inside expressions.
        /// </summary>
        public static T Adjust<T>(this T obj, Action<T> action)
        {
            action(obj);
            return obj;
        }

        /// <summary>
        /// Runs the action only when the object is not null.
        /// </summary>
        public static void IfNotNull<T>(this T? obj, Action<T> action) where T : class
        {
            if (obj != null)
                action(obj);
        }
    }
}
