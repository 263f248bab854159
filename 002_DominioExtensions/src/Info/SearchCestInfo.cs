/*
 * Adds an NcmId filter to the base SearchInfo fields.
 */
namespace Dominio.Info
{
    public class SearchCestInfo : SearchInfo
    {
        public Guid? NcmId { get; set; }
    }
}
