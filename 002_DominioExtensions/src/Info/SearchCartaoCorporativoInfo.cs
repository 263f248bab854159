/*
 * Adds Cancelados, IdPessoa and DescricaoCartao filters to the base SearchInfo.
 */
namespace Dominio.Info
{
    public class SearchCartaoCorporativoInfo : SearchInfo
    {
        public bool? Cancelados { get; set; }
        public Guid? IdPessoa { get; set; }
        public string DescricaoCartao { get; set; }
    }
}
