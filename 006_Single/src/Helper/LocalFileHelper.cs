/*
 * Manages the application's data folder under the user's roaming application-data directory, along
 * with its Log, Xml, XmlNFSe and Schemas subfolders. Each path getter creates its folder on every
 * read, so callers can write there at once. Settings are stored as settings.json in the root
 * folder through JsonHelper. Schemas are copied out of the embedded resources. The app can restart
 * itself by handing off to a hidden cmd.exe process.
 */
using Single.Model;
using System.Windows;

namespace Single.Helper;

public class LocalFileHelper
{
    private static string PATH
    {
        get
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\ZenvaLix\\Single";
            Directory.CreateDirectory(path);
            return path;
        }
    }

    public static string PATHROOT => PATH;
    public static string PATHLOG
    {
        get
        {
            string path = PATH + "\\Log";
            Directory.CreateDirectory(path);
            return path;
        }
    }
    public static string PATHNFEXML
    {
        get
        {
            string path = PATH + "\\Xml";
            Directory.CreateDirectory(path);
            return path;
        }
    }
    public static string PATHNFSEXML
    {
        get
        {
            string path = PATH + "\\XmlNFSe";
            Directory.CreateDirectory(path);
            return path;
        }
    }

    public static string PATHSCHEMAS
    {
        get
        {
            string path = PATH + "\\Schemas";
            Directory.CreateDirectory(path);
            return path;
        }
    }

    public static void VerifySchemas()
    {
        // Gets the invariant-culture resource set, creating it if it is not yet loaded; a null set
        // leaves the Schemas folder untouched.
        System.Resources.ResourceSet? resourceSet = Properties.Resources.ResourceManager.GetResourceSet(System.Globalization.CultureInfo.InvariantCulture, true, true);

        if (resourceSet == null) { return; }

        foreach (System.Collections.DictionaryEntry entry in resourceSet)
        {
            try
            {
                string? key = entry.Key.ToString();
                // Every resource except these four keys is written out as a schema file named
                // after its key. An entry that fails to write is skipped, so the remaining entries
                // are still copied.
                if (key != "municipios" && key != "DataGridItemTemplate" && key != "ufs" && key != "AutoCompleteItemTemplate")
                {
                    File.WriteAllText(PATHSCHEMAS + "\\" + key + ".xsd", entry.Value?.ToString());
                }
            }
            catch (Exception)
            {
                continue;
            }
        }
    }

    public static void SaveTextFile(string text, string fileName)
    {
        File.WriteAllText(PATH + "\\" + fileName, text);
    }

    public static void ClearCredentials()
    {
        try
        {
            // Any failure during the delete is swallowed, so clearing the credentials is
            // best-effort.
            File.Delete(PATH + $"\\credentials.crd");
        }
        catch (Exception)
        {
        }
    }

    public static string LoadTextFile(string fileName)
    {
        return File.ReadAllText(PATH + "\\" + fileName);
    }

    public static void SaveSettings(Settings settings)
    {
        if (settings == null) return;
        JsonHelper.Serialize(settings, PATH, "settings");
    }

    public static Settings LoadSettings()
    {
        // With no settings file, a default Settings object is returned and no file is created
        // here.
        if (!File.Exists(PATH + "\\settings.json")) return new Settings();
        return JsonHelper.Deserialize<Settings>(PATH, "settings");
    }

    public static bool HasSettings() => File.Exists(PATH + "\\settings.json");

    public static void RestartApp()
    {
        var path = System.Diagnostics.Process.GetCurrentProcess()?.MainModule?.FileName;
        if (string.IsNullOrWhiteSpace(path))
        {
            DialogHelper.MessageBox("Não foi possível encontar o executável de origem");
            return;
        }
        // The hidden shell waits about one second through choice's default answer and then starts
        // a new copy of the executable, while this process kills itself.
        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
        {
            Arguments = "/C choice /C Y /N /D Y /T 1 & START \"\" \"" + path + "\"",
            WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden,
            CreateNoWindow = true,
            FileName = "cmd.exe"
        });
        System.Diagnostics.Process.GetCurrentProcess().Kill();
    }
}
