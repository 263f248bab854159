using Dominio.DTO;

namespace Dominio.Results
{
    /// <summary>
    /// A movement together with the SEFAZ status code and reason of its last submission.
    /// </summary>
    public class ResultMovimento
    {
        public MovimentoDTO Movimento { get; set; }
        public int cStat { get; set; }
        public string xMotivo { get; set; }
    }
}
