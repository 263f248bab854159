/*
 * Switches the WPF theme by swapping a merged resource dictionary loaded from one of two component
 * URIs, then has ControlzEx's ThemeManager apply the matching "Dark.Blue" or "Light.Blue" theme so
 * its controls follow.
 */
using ControlzEx.Theming;
using System.Windows;

namespace Single.Themes;

public class ThemePath
{
    private static readonly Uri light = new Uri("/Single;component/Themes/Light.xaml", UriKind.Relative);
    private static readonly Uri dark = new Uri("/Single;component/Themes/Dark.xaml", UriKind.Relative);

    public static Uri Light => light;

    public static Uri Dark => dark;
}

public class ThemeSelector
{   
    public static void ChangeTheme(Uri theme)
    {
        // Any URI other than Light maps to Dark, so the lookup below only searches for one of the
        // two known sources, and it looks for the dictionary whose Source equals the requested
        // theme.
        Uri currentTheme = theme == ThemePath.Light ? ThemePath.Light : ThemePath.Dark;
        var resource = Application.Current.Resources
           .MergedDictionaries.Where(x => x.Source == currentTheme).FirstOrDefault();

        Application.Current.Resources.MergedDictionaries.Remove(resource);

        var newTheme = (ResourceDictionary)Application.LoadComponent(theme);
        Application.Current.Resources.MergedDictionaries.Add(newTheme);

        // Any URI not equal to Dark gets "Light.Blue".
        if (theme == ThemePath.Dark)
        {
            ThemeManager.Current.ChangeTheme(App.Current, "Dark.Blue");
        }
        else 
        {
            ThemeManager.Current.ChangeTheme(App.Current, "Light.Blue");
        }
    }
}
