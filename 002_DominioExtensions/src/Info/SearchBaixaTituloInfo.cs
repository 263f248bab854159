/*
 * Adds settlement filters to SearchInfo: baixa and registration date ranges, wallet, account,
 * natureza and person ids, TipoBaixa and TipoTitulo.
 */
using Dominio.Enumerations;

namespace Dominio.Info
{
    public class SearchBaixaTituloInfo : SearchInfo
    {
        /// <summary>
        /// This is a plain bool, so it defaults to false and ToJson always writes it.
        /// </summary>
        public bool Canceladas { get; set; }
        public DateTime? DataBaixaFinal { get; set; }
        public DateTime? DataBaixaInicio { get; set; }
        public DateTime? DataCadastroFinal { get; set; }
        public DateTime? DataCadastroInicio { get; set; }
        public Guid? IdCarteria { get; set; }
        public Guid? IdConta { get; set; }
        public Guid? IdNaturezaTitulo { get; set; }
        public Guid? IdPessoa { get; set; }
        public TipoBaixa? TipoBaixa { get; set; }
        public TipoTitulo? TipoTitulo { get; set; }
    }
}
