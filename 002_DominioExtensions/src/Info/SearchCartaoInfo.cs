/*
 * Uses only the base SearchInfo fields; it adds none of its own.
 */
namespace Dominio.Info
{
    public class SearchCartaoInfo : SearchInfo
    {
    }
}
