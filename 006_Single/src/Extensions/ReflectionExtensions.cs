/*
 * Reads a named public property by reflection. It returns default for a null source, a blank name,
 * a missing property or any exception, a failed cast included.
 */
using System.Reflection;

namespace Single.Extensions;

public static class ReflectionExtensions
{
    public static T GetPropertyValue<T>(this object? src, string propName)
    {
        try
        {
            return src == null || string.IsNullOrWhiteSpace(propName)
                ? default
                : (T?)src.GetType()?.GetProperty(propName)?.GetValue(src, null);
        }
        catch (Exception)
        {
            return default;
        }
    }
}
