/*
 * Employee search that adds department and job title filters to the person search. On load it
 * fetches both lists from the API, one after the other, each with a leading empty entry meaning no
 * filter. GetSearchInfo sends them with city, state, status and text, 50 rows per page.
 */
using ApiClient;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Info;
using Single.Services;
using System.Collections.ObjectModel;

namespace Single.ViewModel
{
    [Dominio.Attributes.Module(Dominio.Enumerations.Modules.Cadastros, Dominio.Enumerations.SubModules.Funcionario)]
    public class BuscaFuncionarioViewModel : BuscaPessoaViewModel<FuncionarioDTO>
    {
        public BuscaFuncionarioViewModel(ISessionService session) : base(session)
        {
        }

        /// <summary>
        /// The cargo request starts only after the departamento request completes. A null result
        /// for one list leaves that list as it was and does not stop the other request.
        /// Departamento and Cargo are set to empty only while still null, so earlier values are
        /// kept.
        /// </summary>
        protected override async void Loaded()
        {
            base.Loaded();
            var result = await ApiHandler.FuncionariosController().GetDepartamentos();
            if (result.Value != null)
            {
                Departamentos = new ObservableCollection<string>(result.Value);
                Departamentos.Insert(0, string.Empty);
                if (Departamento == null)
                    Departamento = string.Empty;
            }
            var result2 = await ApiHandler.FuncionariosController().GetCargos();
            if (result2.Value != null)
            {
                Cargos = new ObservableCollection<string>(result2.Value);
                Cargos.Insert(0, string.Empty);
                if (Cargo == null)
                    Cargo = string.Empty;
            }
        }

        /// <summary>
        /// Does not call base.Clean, so SearchText and the status toggles stay as they are. Only
        /// state, city, department and job title are reset.
        /// </summary>
        protected override void Clean()
        {
            ClearFiltros();
        }

        /// <summary>
        /// The base call clears state and city before the two employee-specific filters are reset.
        /// </summary>
        protected override void ClearFiltros()
        {
            base.ClearFiltros();
            Departamento = string.Empty;
            Cargo = string.Empty;
        }

        /// <summary>
        /// Unlike the base person query, no OrderBy is set here.
        /// </summary>
        protected override ISearchInfo GetSearchInfo()
        {
            return new SearchFuncionarioInfo
            {
                Search = SearchText,
                Status = Status,
                Cidade = Cidade,
                Uf = Uf,
                Departamento = Departamento,
                Cargo = Cargo,
                Page = CurrentPage,
                Take = 50
            };
        }

        private ObservableCollection<string> departamentos;
        public ObservableCollection<string> Departamentos
        {
            get => departamentos;
            set
            {
                departamentos = value;
                RaisePropertyChanged("Departamentos");
            }
        }

        private string departamento;
        public string Departamento
        {
            get => departamento;
            set
            {
                departamento = value;
                RaisePropertyChanged("Departamento");
            }
        }

        private ObservableCollection<string> cargos;
        public ObservableCollection<string> Cargos
        {
            get => cargos;
            set
            {
                cargos = value;
                RaisePropertyChanged("Cargos");
            }
        }

        private string cargo;
        public string Cargo
        {
            get => cargo;
            set
            {
                cargo = value;
                RaisePropertyChanged("Cargo");
            }
        }
    }
}
