/*
 * Adds client, contract and client-group filters, a list of months, and nullable SomenteAGerar,
 * SomenteGeradas and NfseEnviada flags.
 */
namespace Dominio.Info
{
    public class SearchFaturaInfo : SearchInfo
    {
        public bool? SomenteAGerar { get; set; }
        public bool? SomenteGeradas { get; set; }
        public Guid? IdCliente { get; set; }
        public Guid? IdContrato { get; set; }
        public List<DateTime?> Meses { get; set; }
        public string GrupoCliente { get; set; }
        public bool? NfseEnviada { get; set; }
    }
}
