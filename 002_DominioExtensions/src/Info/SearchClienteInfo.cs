/*
 * Adds email, SemPadrao, city, group and UF filters. ShowClienteCpf is a plain bool defaulting to
 * false.
 */
namespace Dominio.Info
{
    public class SearchClienteInfo : SearchInfo
    {
        public bool? ComEmail { get; set; }
        public bool ShowClienteCpf { get; set; }
        public bool? SemPadrao { get; set; }
        public string Cidade { get; set; }
        public string Grupo { get; set; }
        public string Uf { get; set; }
    }
}
