/*
 * A bank account with Agencia, Conta, Banco, Saldo and Limite, listed as "Codigo - Descricao".
 */
namespace Dominio.DTO
{
    public class ContaBancariaDTO : EntityDTO
    {
        public BancoDTO Banco { get; set; }
        public decimal Limite { get; set; }
        public decimal Saldo { get; set; }
        /// <summary>
        /// Agencia and Conta are strings, so leading zeros survive.
        /// </summary>
        public string Agencia { get; set; }
        public string Conta { get; set; }
        public string Descricao { get; set; }

        public override string ToString() => $"{Codigo} - {Descricao}";
    }
}
