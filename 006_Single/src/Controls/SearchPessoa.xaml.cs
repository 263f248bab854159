/*
 * Drives a search panel for people records (clients, employees, suppliers, partners) that adds
 * UF/city, group and department/role filters to the base search control. SetSearchInfo copies the
 * incoming info into bindable properties after LoadDependencies has fetched the option lists from
 * the API, and GetSearchInfo rebuilds an info of the same kind from the current property values.
 * The UF-to-cities map in _cidades is shared state: LoadCidades fills it per info type, and the Uf
 * setter reads it to rebuild Cidades. Each option list gets a leading empty string so the combo
 * box can show "no filter".
 */
using ApiClient;
using Dominio.DTO;
using Dominio.Info;
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace Single.Controls
{
    public partial class SearchPessoa : SearchInfoControl
    {
        /// <summary>
        /// Maps each UF to its city names; null until LoadCidades first runs, then reset to empty
        /// and replaced by the API result.
        /// </summary>
        private Dictionary<string, List<string>>? _cidades = null;

        private bool filtros;
        private List<string>? ufs = null;
        private string? uf = null;
        private ObservableCollection<string>? cidades = null;
        private string? cidade = null;
        private ObservableCollection<string>? grupos = null;
        private string? grupo = null;
        private ObservableCollection<string>? departamentos = null;
        private string? departamento = null;
        private ObservableCollection<string>? cargos = null;
        private string? cargo = null;
        private bool showClienteCpf = false;
        private bool showGrupo = false;
        private bool showDepartamentoCargo = false;

        public SearchPessoa()
        {
            InitializeComponent();
        }

        public override async void SetSearchInfo(ISearchInfo searchInfo)
        {
            base.SetSearchInfo(searchInfo);

            // Stays null when the info is not a SearchPessoaInfo.
            SemPadrao = (searchInfo as SearchPessoaInfo)?.SemPadrao;

            // The lists must be in place before Uf is assigned below, because the Uf setter fills
            // Cidades from _cidades. LoadCidades runs fire-and-forget inside, though, so _cidades
            // can still be empty at that point; LoadCidades then fills Cidades once the map arrives.
            await LoadDependencies();

            if (searchInfo is SearchPessoaInfo pessoaInfo)
            {
                // A restored UF or city turns the filter panel on; setting Filtros to true never
                // clears anything, so the values assigned next are kept.
                if (!string.IsNullOrWhiteSpace(pessoaInfo.Uf) || !string.IsNullOrWhiteSpace(pessoaInfo.Cidade))
                    Filtros = true;

                Uf = pessoaInfo.Uf;
                Cidade = pessoaInfo.Cidade;
            }

            if (searchInfo is SearchClienteInfo clienteInfo)
            {
                if (!string.IsNullOrWhiteSpace(clienteInfo.Grupo))
                    Filtros = true;

                Grupo = clienteInfo.Grupo;
                ShowClienteCpf = clienteInfo.ShowClienteCpf;
            }

            if (searchInfo is SearchFuncionarioInfo funcionarioInfo)
            {
                if (!string.IsNullOrWhiteSpace(funcionarioInfo.Departamento) || !string.IsNullOrWhiteSpace(funcionarioInfo.Cargo))
                    Filtros = true;

                Departamento = funcionarioInfo.Departamento;
                Cargo = funcionarioInfo.Cargo;
            }

            // Runs only after LoadDependencies has finished, whether its requests succeeded or
            // not.
            searchControl.HideButton = true;
        }

        public override ISearchInfo? GetSearchInfo()
        {
            // Builds a new info of the same kind that was passed to SetSearchInfo; any other kind,
            // including supplier and partner infos, comes back as a plain SearchPessoaInfo with
            // only the shared fields.
            if (_searchInfo is SearchClienteInfo)
                return new SearchClienteInfo()
                {
                    Cidade = Cidade,
                    Uf = Uf,
                    Status = Status,
                    Search = SearchText,
                    Grupo = Grupo,
                    SemPadrao = SemPadrao,
                    ShowClienteCpf = ShowClienteCpf
                };

            if (_searchInfo is SearchFuncionarioInfo)
                return new SearchFuncionarioInfo()
                {
                    Cidade = Cidade,
                    Uf = Uf,
                    Status = Status,
                    Search = SearchText,
                    Departamento = Departamento,
                    Cargo = Cargo,
                    SemPadrao = SemPadrao
                };

            return new SearchPessoaInfo()
            {
                Cidade = Cidade,
                Uf = Uf,
                Status = Status,
                Search = SearchText,
                SemPadrao = SemPadrao
            };
        }

        private async Task LoadDependencies()
        {
            // Not awaited, so the cities request runs alongside the group, department and role
            // requests below.
            LoadCidades();

            if (_searchInfo is SearchClienteInfo)
            {
                var grupos = await ApiHandler.ClientesController().GetGrupos();

                // On failure Grupos stays as it was and Grupo is not defaulted.
                if (!grupos.IsSuccess)
                    return;

                Grupos = new ObservableCollection<string>(grupos.Value!);
                // The leading empty entry lets the user pick "no group"; Grupo ??= makes the combo
                // start on it when nothing was chosen yet.
                Grupos.Insert(0, string.Empty);
                Grupo ??= string.Empty;
            }

            if (_searchInfo is SearchFuncionarioInfo)
            {
                var departamentos = await ApiHandler.FuncionariosController().GetDepartamentos();
                if (!departamentos.IsSuccess)
                    return;

                Departamentos = new ObservableCollection<string>(departamentos.Value!);
                Departamentos.Insert(0, string.Empty);
                Departamento ??= string.Empty;

                // Roles are requested only after departments succeed; a failed department request
                // returns before this point, leaving Cargos unset.
                var cargos = await ApiHandler.FuncionariosController().GetCargos();
                if (!cargos.IsSuccess)
                    return;

                Cargos = new ObservableCollection<string>(cargos.Value!);
                Cargos.Insert(0, string.Empty);
                Cargo ??= string.Empty;
            }
        }
        private async void LoadCidades()
        {
            // Starting from an empty map means a failed request leaves no stale cities from an
            // earlier call, and an info type matching none of the four branches below ends with a
            // map that has no UFs.
            _cidades = [];

            if (_searchInfo is SearchClienteInfo)
            {
                var UfsClientes = await ApiHandler.ClientesController().GetCidades();
                // Returning here skips the Ufs assignment below, so Ufs keeps its previous value
                // (null on first load).
                if (!UfsClientes.IsSuccess)
                    return;

                _cidades = UfsClientes.Value!;
            }

            if (_searchInfo is SearchFuncionarioInfo)
            {
                var UfsFuncionarios = await ApiHandler.FuncionariosController().GetCidades();
                if (!UfsFuncionarios.IsSuccess)
                    return;

                _cidades = UfsFuncionarios.Value!;
            }

            if (_searchInfo is SearchFornecedorInfo)
            {
                var UfsFornecedores = await ApiHandler.FornecedoresController().GetCidades();
                if (!UfsFornecedores.IsSuccess)
                    return;

                _cidades = UfsFornecedores.Value!;
            }

            if (_searchInfo is SearchSocioInfo)
            {
                var UfsSocios = await ApiHandler.SociosController().GetCidades();
                if (!UfsSocios.IsSuccess)
                    return;

                _cidades = UfsSocios.Value!;
            }

            // Example: a map {"SP": ["Campinas", "Santos"]} gives Ufs ["", "SP"].
            Ufs = _cidades.Keys.ToList();
            Ufs.Insert(0, string.Empty);
            Uf ??= string.Empty;
            Cidade ??= string.Empty;

            // A UF that arrived before the map was loaded found nothing in the Uf setter, so its
            // city list is built here instead.
            if (!string.IsNullOrWhiteSpace(Uf))
                LoadCidades(Uf);
        }

        private void LoadCidades(string uf)
        {
            // Returns without touching Cidades when the map is not loaded yet or the UF is
            // unknown, so the previous city list stays.
            if (_cidades == null || uf == null || !_cidades.TryGetValue(uf, out var cidadesUf))
                return;

            // Example: uf "SP" with ["Campinas", "Santos"] gives Cidades ["", "Campinas",
            // "Santos"], the empty entry meaning "any city".
            Cidades = new ObservableCollection<string>(cidadesUf);
            Cidades.Insert(0, string.Empty);
        }
        /// <summary>
        /// This also clears Grupo, Departamento and Cargo, so those values are not sent after
        /// the filter panel is turned off.
        /// </summary>
        private void ClearFiltros()
        {
            Uf = string.Empty;
            Cidade = string.Empty;
            Grupo = string.Empty;
            Departamento = string.Empty;
            Cargo = string.Empty;
            // Resetting to empty strings rather than null keeps the combo boxes on their blank
            // first entry.
            ShowClienteCpf = false;
        }

        public virtual bool Filtros
        {
            get { return filtros; }
            set
            {
                filtros = value;

                // Turning the panel off clears every filter value before the change is announced,
                // so bindings see the cleared values first.
                if (value == false)
                    ClearFiltros();

                RaisePropertyChanged(nameof(Filtros));
            }
        }
        public List<string>? Ufs
        {
            get => ufs;
            set
            {
                ufs = value;
                RaisePropertyChanged(nameof(Ufs));
            }
        }
        public string? Uf
        {
            get => uf;
            set
            {
                uf = value;

                // A blank UF skips the lookup, so Cidades keeps whatever list it held before.
                if (!string.IsNullOrWhiteSpace(value))
                    LoadCidades(value);

                RaisePropertyChanged(nameof(Uf));
            }
        }
        public ObservableCollection<string>? Cidades
        {
            get => cidades;
            set
            {
                cidades = value;
                RaisePropertyChanged(nameof(Cidades));
            }
        }
        public string? Cidade
        {
            get => cidade;
            set
            {
                cidade = value;
                RaisePropertyChanged(nameof(Cidade));
            }
        }
        public ObservableCollection<string>? Grupos
        {
            get => grupos;
            set
            {
                grupos = value;
                RaisePropertyChanged(nameof(Grupos));
            }
        }
        public string? Grupo
        {
            get => grupo;
            set
            {
                grupo = value;
                RaisePropertyChanged(nameof(Grupo));
            }
        }
        public ObservableCollection<string>? Departamentos
        {
            get => departamentos;
            set
            {
                departamentos = value;
                RaisePropertyChanged(nameof(Departamentos));
            }
        }
        public string? Departamento
        {
            get => departamento;
            set
            {
                departamento = value;
                RaisePropertyChanged(nameof(Departamento));
            }
        }
        public ObservableCollection<string>? Cargos
        {
            get => cargos;
            set
            {
                cargos = value;
                RaisePropertyChanged(nameof(Cargos));
            }
        }
        public string? Cargo
        {
            get => cargo;
            set
            {
                cargo = value;
                RaisePropertyChanged(nameof(Cargo));
            }
        }
        public bool ShowClienteCpf
        {
            get => showClienteCpf;
            set
            {
                showClienteCpf = value;
                RaisePropertyChanged(nameof(ShowClienteCpf));
            }
        }
        public bool? SemPadrao { get; set; }
        public bool ShowGrupo
        {
            get => showGrupo;
            set
            {
                showGrupo = value;

                // Setting true shows the group combo and the CPF checkbox.
                if (value)
                {
                    cbGrupo.Visibility = System.Windows.Visibility.Visible;
                    chClienteCpf.Visibility = System.Windows.Visibility.Visible;
                }
            }
        }
        public bool ShowDepartamentoCargo
        {
            get => showDepartamentoCargo;
            set
            {
                showDepartamentoCargo = value;

                // Setting true shows the department and role combo boxes.
                if (value)
                {
                    cbDepartamento.Visibility = System.Windows.Visibility.Visible;
                    cbCargo.Visibility = System.Windows.Visibility.Visible;
                }
            }
        }
    }
}
