/*
 * Adds an optional NaturezaMovimento filter to the base SearchInfo.
 */
using Dominio.Enumerations;

namespace Dominio.Info
{
    public class SearchCfopInfo : SearchInfo
    {
        public NaturezaMovimento? NaturezaMovimento { get; set; }
    }
}
