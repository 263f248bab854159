using Dominio.Enumerations;

namespace Dominio.DTO
{
    public class ConfiguracaoBoletoDTO : EntityDTO
    {
        public bool AdicionaPix { get; set; }
        public CarteiraBancariaDTO CarteiraBancaria { get; set; }
        public ContaBancariaDTO ContaBancaria { get; set; }
        public EspecieDocumentoBoleto EspecieDocumentoBoleto { get; set; }
        public int TamanhoNossoNumero { get; set; }
        public int UltimoNumero { get; set; }
        public LayoutBoleto LayoutBoleto { get; set; }
        public string Convenio { get; set; }
        public string Descricao { get; set; }
        public string Instrucoes { get; set; }
        public string LocalPagamento { get; set; }

        /// <summary>
        /// Takes the next "nosso número": UltimoNumero goes up by one and is returned left-padded
        /// with zeros to TamanhoNossoNumero digits.
        /// </summary>
        public string GerarCodigo()
        {
            UltimoNumero++;
            return UltimoNumero.ToString().PadLeft(TamanhoNossoNumero, '0');
        }

        public override string ToString() => $"{Codigo} - {Descricao}";
    }
}
