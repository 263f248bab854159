/*
 * ICMS setup with separate CST and CSOSN codes and rates for incoming and outgoing, plus FCP. All
 * four codes use CstICMS, whose 0 is TribIntegralmente_00, so unset codes read as 00.
 */
using Dominio.Enumerations;

namespace Dominio.DTO
{
    public class TributacaoICMSDTO : EntityDTO
    {
        public CstICMS CsosnEntrada { get; set; }
        public CstICMS CsosnSaida { get; set; }
        public CstICMS CstEntrada { get; set; }
        public CstICMS CstSaida { get; set; }
        public decimal FCP { get; set; }
        public decimal ICMSEntrada { get; set; }
        public decimal ICMSSaida { get; set; }
        public string Descricao { get; set; }

        public override string ToString() => $"{Codigo} - {Descricao}";
    }
}
