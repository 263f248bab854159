/*
 * Adds cancelled and referenced flags, a date range, and client, employee, product and
 * NaturezaServico ids. It also adds a numeric code and a client group. Its fields are those of
 * SearchServicoInfo plus StatusNfse.
 */
using Dominio.Enumerations;

namespace Dominio.Info
{
    public class SearchNfseInfo : SearchInfo
    {
        public bool? Cancelados { get; set; }
        public bool? Referenciados { get; set; }
        public DateTime? DataFinal { get; set; }
        public DateTime? DataInicio { get; set; }
        public Guid? IdCliente { get; set; }
        public Guid? IdFuncionario { get; set; }
        public Guid? IdProduto { get; set; }
        public Guid? IdNaturezaServico { get; set; }
        public long? Codigo { get; set; }
        public StatusNfse? StatusNfse { get; set; }
        public string GrupoCliente { get; set; }
    }
}
