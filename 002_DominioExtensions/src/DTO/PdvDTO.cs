/*
 * A point of sale station: wallet, settings, fiscal series, description, station and identifier,
 * with a ControlaCaixa flag; ToString gives "code - description".
 */
namespace Dominio.DTO
{
    public class PdvDTO : EntityDTO
    {
        public bool ControlaCaixa { get; set; }
        public CarteiraDTO Carteira { get; set; }
        public ConfiguracaoPdvDTO ConfiguracaoPdv { get; set; }
        public SerieDocumentoFiscalDTO SerieDocumentoFiscal { get; set; }
        public string Descricao { get; set; }
        public string Estacao { get; set; }
        public string Identifier { get; set; }

        public override string ToString() => $"{Codigo} - {Descricao}";
    }
}
