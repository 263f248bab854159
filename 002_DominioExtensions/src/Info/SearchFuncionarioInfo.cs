/*
 * Adds nullable ComEmail and SemPadrao flags and Cargo, Cidade, Departamento and Uf text filters
 * to SearchInfo.
 */
namespace Dominio.Info
{
    public class SearchFuncionarioInfo : SearchInfo
    {
        public bool? ComEmail { get; set; }
        public bool? SemPadrao { get; set; }
        public string Cargo { get; set; }
        public string Cidade { get; set; }
        public string Departamento { get; set; }
        public string Uf { get; set; }
    }
}
