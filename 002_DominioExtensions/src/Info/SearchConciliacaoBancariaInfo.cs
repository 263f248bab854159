/*
 * Adds a month and an account id to the base SearchInfo.
 */
namespace Dominio.Info
{
    public class SearchConciliacaoBancariaInfo : SearchInfo
    {
        public DateTime? Mes { get; set; }
        public Guid? IdConta { get; set; }
    }
}
