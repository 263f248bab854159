// Stand-in for ControlzEx's ThemeManager, written from 006_Single's callers (Themes/ThemeSelector.cs).
using System.Windows;
using System.Windows.Markup;

namespace ControlzEx.Theming
{
    /// <summary>
    /// Switches the application's theme dictionary. A theme name is "Base.Color" ("Light.Blue",
    /// "Dark.Blue"); the base picks the program's own Themes/Light.xaml or Themes/Dark.xaml.
    /// </summary>
    public class ThemeManager
    {
        public static ThemeManager Current { get; } = new ThemeManager();

        public void ChangeTheme(Application app, string themeName)
        {
            string baseColor = themeName.Split('.')[0];
            string otherBase = string.Equals(baseColor, "Dark", StringComparison.OrdinalIgnoreCase) ? "Light" : "Dark";
            var merged = app.Resources.MergedDictionaries;

            // The dictionaries of the other base are taken out, so only one theme stays loaded.
            foreach (var dictionary in merged.Where(d => IsTheme(d, otherBase)).ToList())
                merged.Remove(dictionary);

            if (!merged.Any(d => IsTheme(d, baseColor)))
            {
                string assembly = app.GetType().Assembly.GetName().Name!;
                merged.Add(new ResourceDictionary
                {
                    Source = new Uri($"/{assembly};component/Themes/{baseColor}.xaml", UriKind.Relative)
                });
            }
        }

        private static bool IsTheme(ResourceDictionary dictionary, string baseColor)
        {
            // A dictionary loaded with Application.LoadComponent has no Source, only its BaseUri.
            Uri? uri = dictionary.Source ?? ((IUriContext)dictionary).BaseUri;
            return uri != null && uri.OriginalString.EndsWith($"Themes/{baseColor}.xaml", StringComparison.OrdinalIgnoreCase);
        }
    }
}

namespace ControlzEx.Standard
{
    // Namespace only imported by 006_Single; no type of it is used.
    internal static class NamespaceMarker
    {
    }
}
