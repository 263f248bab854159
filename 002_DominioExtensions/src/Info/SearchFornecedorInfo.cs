/*
 * Adds no fields; searches use only the base SearchInfo filter.
 */
namespace Dominio.Info
{
    public class SearchFornecedorInfo : SearchInfo
    {

    }
}
