/*
 * Writes an object to an indented JSON file and reads it back. The file is named by a folder and a
 * base name, joined with a backslash and given a ".json" extension.
 */
using Newtonsoft.Json;

namespace Single.Helper;

public class JsonHelper
{
    public static void Serialize<T>(T t, string filePath, string fileName)
    {
        var serializer = new JsonSerializer();

        using var sw = new StreamWriter(filePath + "\\" + fileName + ".json");
        using JsonWriter writer = new JsonTextWriter(sw)
        {
            Formatting = Formatting.Indented
        };
        serializer.Serialize(writer, t);
    }

    public static T Deserialize<T>(string filePath, string fileName)
    {
        using StreamReader sw = File.OpenText(filePath + "\\" + fileName + ".json");
        return (T?)new JsonSerializer().Deserialize(sw, typeof(T)) ?? default;
    }
}
