using System.ComponentModel;
using System.Reflection;

namespace Dominio.Extensions
{
    /// <summary>
    /// Description text and value lists of enums, for screens that show them.
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// The value's [Description] text, or its name when it has none.
        /// </summary>
        public static string GetDescriptionEnum(this Enum value)
        {
            FieldInfo? field = value.GetType().GetField(value.ToString());
            return field?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? value.ToString();
        }

        public static List<T> GetListEnum<T>(Type enumeration)
        {
            return Enum.GetValues(enumeration).Cast<T>().ToList();
        }
    }
}
