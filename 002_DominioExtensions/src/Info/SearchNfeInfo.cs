/*
 * NF-e search filter that adds authorization and error flags, key, counterpart, cash register and
 * PDV to the movement filter.
 */
using Dominio.Enumerations;

namespace Dominio.Info
{
    public class SearchNfeInfo : SearchMovimentoInfo
    {
        public bool? RejeitadaOuComErro { get; set; }
        public bool? Autorizada { get; set; }
        public Guid? EmitenteDestinatario { get; set; }
        public SituacaoMovimento? SituacaoMovimento { get; set; }
        public string Chave { get; set; }
        public bool? ComErro { get; set; }
        public Guid? IdCaixa { get; set; }
        public Guid? IdPdv { get; set; }
    }
}
