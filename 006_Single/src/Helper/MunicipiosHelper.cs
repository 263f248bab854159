/*
 * Looks up states, municipalities and their IBGE codes in two embedded text resources. Both are
 * read as CRLF-separated lines of '|'-separated fields: municipios as state|name|code and ufs as
 * state|code. Each call re-splits the resource text, and nothing is cached.
 */
using Single.Properties;

namespace Single.Helper;

public class MunicipiosHelper
{
    public static Dictionary<string, List<string>> GetMunicipios()
    {
        Dictionary<string, List<string>> keyValues = [];
        // Groups names by the first field; every line needs at least two fields, or the index
        // throws.
        foreach (var item in Resources.municipios.Split("\r\n"))
        {
            var arr = item.Split('|');
            string prefix = arr[0];
            string municipio = arr[1];
            if (!keyValues.ContainsKey(prefix))
            {
                keyValues.Add(prefix, []);
            }

            // Names keep the resource's line order within each state.
            keyValues[prefix].Add(municipio);
        }

        return keyValues;
    }

    public static List<string> GetUfs()
    {
        List<string> ufs = [];
        foreach (var item in Resources.ufs.Split("\r\n"))
        {
            ufs.Add(item.Split('|')[0]);
        }

        return ufs;
    }

    public static string? GetCodigoIBGEMunicipio(string uf, string municipio)
    {
        var ibges = Resources.municipios.Split("\r\n");
        // The trailing '|' makes StartsWith match the whole name only.
        return ibges.Where(x => x.StartsWith(uf + "|" + municipio + "|")).FirstOrDefault()?.Split('|')[2];
    }
    
    public static string? GetCodigoIBGEUf(string uf)
    {
        var ibges = Resources.ufs.Split("\r\n");
        // This is a plain prefix match; a null uf becomes empty and returns the first line's code.
        return ibges.Where(x => x.StartsWith(uf ?? "")).FirstOrDefault()?.Split('|')[1];
    }

    public static string? GetMunicipio(long? cMun)
    {
        var ibges = Resources.municipios.Split("\r\n");
        // The leading '|' makes EndsWith match the whole code; a null cMun matches no line.
        return ibges.Where(x => x.EndsWith($"|{cMun}")).FirstOrDefault()?.Split('|')[1];
    }
}
