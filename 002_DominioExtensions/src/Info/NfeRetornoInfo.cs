/*
 * Groups one NfeDTO with its separate lists of authorization, event and inutilização return
 * records.
 */
using Dominio.DTO;

namespace Dominio.Info
{
    public class NfeRetornoInfo
    {
        public NfeDTO Nfe { get; set; }
        public List<RetornoAutorizacaoNfeDTO> RetornosAutorizacao { get; set; }
        public List<RetornoEventoNfeDTO> RetornosEvento { get; set; }
        public List<RetornoInutilizacaoNfeDTO> RetornosInutilizacao { get; set; }
    }
}
