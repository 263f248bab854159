/*
 * Lists the resource keys in the entry assembly's compiled ".g.resources" resource whose key
 * starts with the given folder prefix, compared case-insensitively under the current culture.
 */
namespace Single.Helper
{
    using System;
    using System.Linq;
    using System.Resources;

    public class AssemblyHelper
    {
        public static string[] GetFiles(string folder)
        {
            // Any failure returns an empty array instead of throwing, including a missing entry
            // assembly or resource stream, which hands ResourceReader a null stream.
            try
            {
                var currentAssembly = System.Reflection.Assembly.GetEntryAssembly();
                var resourceName = currentAssembly?.GetName().Name + ".g.resources";
                using var stream = currentAssembly?.GetManifestResourceStream(resourceName);
                using var reader = new ResourceReader(stream!);
                return reader.Cast<System.Collections.DictionaryEntry>()
                    .Where(x => ((string)x.Key).StartsWith(folder, StringComparison.CurrentCultureIgnoreCase))
                    .Select(entry => (string)entry.Key).ToArray();
            }
            catch (Exception)
            {
                return Array.Empty<string>();
            }
        }
    }
}
