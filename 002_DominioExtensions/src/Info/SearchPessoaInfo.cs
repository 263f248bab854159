/*
 * Adds ComEmail, ComTelefone and SemPadrao flags, Cidade and Uf text, and a list of TipoEntidade
 * values.
 */
using Dominio.Enumerations;

namespace Dominio.Info
{
    public class SearchPessoaInfo : SearchInfo
    {
        public bool? ComEmail { get; set; }
        public bool? ComTelefone { get; set; }
        public bool? SemPadrao { get; set; }
        public string Cidade { get; set; }
        public string Uf { get; set; }
        public List<TipoEntidade> TiposPessoa { get; set; }
    }
}
