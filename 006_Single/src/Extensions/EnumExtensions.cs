/*
 * Maps enum values to and from the text in their DescriptionAttribute, using reflection over the
 * enum's named fields. When no description is present, the member name is used instead. The list
 * helpers apply the same mapping to every value of an enum type.
 */
using System.ComponentModel;
using System.Reflection;

namespace Single.Extensions
{
    public static class EnumExtensions
    {
        public static string GetDescriptionFromEnum(this Enum value)
        {
            if (value == null)
            {
                return "";
            }

            // A value with no named member, such as an undefined number whose ToString is digits,
            // finds no field and yields "".
            FieldInfo fieldInfo = value.GetType().GetField(value.ToString());

            if (fieldInfo == null)
            {
                return "";
            }

            // Only the first DescriptionAttribute is used. Without one, the member name is
            // returned.
            DescriptionAttribute[] attributes = (DescriptionAttribute[])fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);

            return ((attributes?.Length > 0) ? attributes[0].Description : value.ToString());
        }

        /// <summary>
        /// For each value, an exact name match is tried first, then the Description text. Returns
        /// default(T) when there is no match or the input is null, and throws if T is not an enum.
        /// </summary>
        public static T GetEnumFromDescription<T>(this string description)
        {
            if (description == null)
            {
                return default;
            }

            Type enumType = typeof(T);

            if (!enumType.IsEnum)
            {
                throw new InvalidOperationException();
            }

            foreach (object val in Enum.GetValues(enumType))
            {
                if (description == val.ToString())
                {
                    return (T)val;
                }

                var memberInfo = enumType.GetMember(val.ToString());

                if (memberInfo?.Length <= 0)
                {
                    continue;
                }

                object[] attributes = memberInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), true);

                if (!(attributes?.Length > 0) || description != ((DescriptionAttribute)attributes[0]).Description)
                {
                    continue;
                }

                return (T)val;
            }
            return default;
        }

        public static List<T> GetEnumList<T>(this Type enumeration)
        {
            return Enum.GetValues(enumeration).Cast<T>().ToList();
        }

        /// <summary>
        /// Boxes each value as Enum, so any enum type can be passed without knowing it at compile
        /// time.
        /// </summary>
        public static List<string> GetEnumListDescriptions(this Type enumeration) => GetEnumListDescriptions<Enum>(enumeration);

        public static List<string> GetEnumListDescriptions<T>(this Type enumeration) where T : Enum
        {
            IEnumerable<T> values = Enum.GetValues(enumeration).Cast<T>();

            List<string> descriptions = [];

            foreach (T val in values)
            {
                descriptions.Add(val.GetDescriptionFromEnum());
            }

            return descriptions;
        }
    }

}
