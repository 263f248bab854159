/*
 * Adds no fields of its own; only the base SearchInfo filter applies.
 */
namespace Dominio.Info
{
    public class SearchSocioInfo : SearchInfo
    {

    }
}
