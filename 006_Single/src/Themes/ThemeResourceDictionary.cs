/*
 * A resource dictionary subclass that adds no members to ResourceDictionary.
 */
namespace Single.Themes
{
    public class ThemeResourceDictionary : System.Windows.ResourceDictionary
    {

    }
}
