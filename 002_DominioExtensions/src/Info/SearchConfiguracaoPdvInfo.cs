/*
 * Adds an optional Servico flag to the base SearchInfo fields.
 */
namespace Dominio.Info
{
    public class SearchConfiguracaoPdvInfo : SearchInfo
    {
        public bool? Servico { get; set; }
    }
}
