/*
 * Report definition: description, type, entity, linked natures and four format flags.
 * GetFormatoRelatorioEntidade checks the flags in a fixed order and returns the first one set; for
 * example, Xml and Zip both set give Xml.
 */
using Dominio.Enumerations;

namespace Dominio.DTO
{
    public class RelatorioDTO : EntityDTO
    {
        public bool Csv { get; set; }
        public bool Pdf { get; set; }
        public bool Xml { get; set; }
        public bool Zip { get; set; }
        public EntidadeRelatorio? Entidade { get; set; }
        public List<NaturezaRelatorioDTO> NaturezasRelatorio { get; set; }
        public string Descricao { get; set; }
        public TipoRelatorio Tipo { get; set; }

        /// <summary>
        /// The first format the report offers, in the order PDF, XML, CSV, ZIP.
        /// </summary>
        public FormatoRelatorio GetFormatoRelatorioEntidade()
        {
            if (Pdf) return FormatoRelatorio.Pdf;
            if (Xml) return FormatoRelatorio.Xml;
            if (Csv) return FormatoRelatorio.Csv;
            if (Zip) return FormatoRelatorio.Zip;
            // With all four flags false, Pdf is still returned, so this case cannot be told apart
            // from a real Pdf choice.
            return FormatoRelatorio.Pdf;
        }

        public override string ToString() => $"{Codigo} - {Descricao}";
    }
}
