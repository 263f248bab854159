/*
 * PIS and COFINS setup, each split into incoming and outgoing. Every direction has a CST code and
 * two decimals, one prefixed Bc, and the setup is listed as code and description.
 */
using Dominio.Enumerations;

namespace Dominio.DTO
{
    public class TributacaoPISCOFINSDTO : EntityDTO
    {
        /// <summary>
        /// CstPIS and CstCOFINS name only 49 and 99, so the four CST properties of a new instance
        /// hold 0 and display as "0".
        /// </summary>
        public CstCOFINS CstCOFINSEntrada { get; set; }
        public CstCOFINS CstCOFINSSaida { get; set; }
        public CstPIS CstPISEntrada { get; set; }
        public CstPIS CstPISSaida { get; set; }
        public decimal BcCOFINSEntrada { get; set; }
        public decimal BcCOFINSSaida { get; set; }
        public decimal BcPISEntrada { get; set; }
        public decimal BcPISSaida { get; set; }
        public decimal COFINSEntrada { get; set; }
        public decimal COFINSSaida { get; set; }
        public decimal PISEntrada { get; set; }
        public decimal PISSaida { get; set; }
        public string Descricao { get; set; }

        public override string ToString() => $"{Codigo} - {Descricao}";
    }
}
