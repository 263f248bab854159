/*
 * Edits an employee record: most properties read and write the inherited Entity, and three
 * observable lists back the editable hiring rows, the department choices and the job title
 * choices. SetEntity loads the entity's hiring rows into a separate collection. Loaded fetches
 * department and job title names from the API and merges them into the choice lists. Save writes
 * back only the rows that have an admission date, then hands off to the base save. The property
 * setters write to Entity directly, so they need an entity to be set first.
 */
using ApiClient;
using CommunityToolkit.Mvvm.Input;
using Dominio.DTO;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Single.ViewModel
{
    public class CadastroFuncionarioViewModel : CadastroPessoaViewModel<FuncionarioDTO>
    {
        public CadastroFuncionarioViewModel(Single.Services.ISessionService session) : base(session)
        {
            // The add command appends a blank hiring row; the remove command takes the row to drop
            // as its parameter.
            AddContratacaoCommand = new RelayCommand(AddContratacao);
            RemoveContratacaoCommand = new RelayCommand<ContratacaoDTO>(RemoveContratacao);
            // The lists start out empty, so bindings see non-null collections before SetEntity or
            // Loaded runs.
            Contratacoes = new ObservableCollection<ContratacaoDTO>();
            Departamentos = new ObservableCollection<string>();
            Cargos = new ObservableCollection<string>();
        }

        protected override void SetEntity()
        {
            base.SetEntity();

            // The rows go into a new collection that is assigned once, which raises a single
            // change notification; adding or removing rows leaves Entity.Contratacoes unchanged
            // until Save.
            var contratacoes = new ObservableCollection<ContratacaoDTO>();

            // A null entity or a null hiring list gives an empty collection.
            foreach (var contratacao in Entity?.Contratacoes ?? [])
            {
                contratacoes.Add(contratacao);
            }

            Contratacoes = contratacoes;
        }

        /// <summary>
        /// Runs base.Loaded, then awaits the department call and the job title call one after the
        /// other; the caller does not wait for this async void method to finish.
        /// </summary>
        protected override async void Loaded()
        {
            base.Loaded();

            var departamentos = (await ApiHandler.FuncionariosController()
                .GetDepartamentos()).Value;

            if (departamentos != null)
            {
                // Only names not already listed are added, so running Loaded again adds no
                // duplicates; e.g. with {"RH"} present and {"RH","TI"} returned, only "TI" is
                // added. If Departamentos is null, the comparison gives null, not false, and
                // nothing is added.
                foreach (var dep in departamentos.Where(x => Departamentos?.Contains(x) == false))
                {
                    Departamentos?.Add(dep);
                }
            }

            // Notifies again once the list is filled, so bound selectors re-read the entity's
            // department against the new items.
            RaisePropertyChanged(nameof(Departamento));

            var cargos = (await ApiHandler.FuncionariosController()
                .GetCargos()).Value;

            if (cargos != null)
            {
                foreach (var cargo in cargos.Where(x => Cargos?.Contains(x) == false))
                {
                    Cargos?.Add(cargo);
                }
            }

            RaisePropertyChanged(nameof(Cargo));
        }

        /// <summary>
        /// Returns null without saving when there is no entity. Otherwise, e.g. three rows with one
        /// lacking DataAdmissao saves two, and a null collection saves an empty list.
        /// </summary>
        public override async Task<FuncionarioDTO?> Save()
        {
            if (Entity == null) return null;

            Entity.Contratacoes = Contratacoes?
                .Where(x => x.DataAdmissao.HasValue).ToList() ?? [];

            return await base.Save();
        }

        public RelayCommand? AddContratacaoCommand { get; set; }
        public RelayCommand<ContratacaoDTO>? RemoveContratacaoCommand { get; set; }

        private void AddContratacao()
        {
            Contratacoes?.Add(new ContratacaoDTO());
        }

        private void RemoveContratacao(ContratacaoDTO contratacao)
        {
            if (contratacao == null) return;

            Contratacoes?.Remove(contratacao);
        }

        public string? CTPS
        {
            get => Entity?.CTPS;
            set
            {
                Entity.CTPS = value;
                RaisePropertyChanged(nameof(CTPS));
            }
        }

        public string? PIS
        {
            get => Entity?.PIS;
            set
            {
                Entity.PIS = value;
                RaisePropertyChanged(nameof(PIS));
            }
        }

        public decimal Salario
        {
            get => Entity?.Salario ?? 0m;
            set
            {
                Entity.Salario = value;
                RaisePropertyChanged(nameof(Salario));
            }
        }

        private ObservableCollection<string> departamentos;
        public ObservableCollection<string> Departamentos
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
            get => Entity?.Departamento;
            set
            {
                Entity.Departamento = value;
                RaisePropertyChanged(nameof(Departamento));
            }
        }

        /// <summary>
        /// Reading mirrors Departamento. Setting adds a non-blank name to the list and selects it
        /// only while no department is chosen; e.g. with Departamento null, "Financeiro" is added
        /// and stored, but with "RH" already chosen the text is ignored.
        /// </summary>
        public string? NovoDepartamento
        {
            get => Departamento;
            set
            {
                if (!string.IsNullOrWhiteSpace(value) && Departamento == null)
                {
                    Departamentos?.Add(value);
                    Departamento = value;
                }
            }
        }

        private ObservableCollection<string> cargos;
        public ObservableCollection<string> Cargos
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
            get => Entity?.Cargo;
            set
            {
                Entity.Cargo = value;
                RaisePropertyChanged(nameof(Cargo));
            }
        }

        /// <summary>
        /// Same rule as NovoDepartamento: a non-blank job title is added and selected only while
        /// Cargo is null.
        /// </summary>
        public string? NovoCargo
        {
            get => Cargo;
            set
            {
                if (!string.IsNullOrWhiteSpace(value) && Cargo == null)
                {
                    Cargos?.Add(value);
                    Cargo = value;
                }
            }
        }

        /// <summary>
        /// Replaced as a whole by SetEntity, and read by Save to rebuild Entity.Contratacoes.
        /// </summary>
        private ObservableCollection<ContratacaoDTO> contratacoes;
        public ObservableCollection<ContratacaoDTO>? Contratacoes
        {
            get => contratacoes;
            set
            {
                contratacoes = value;
                RaisePropertyChanged(nameof(Contratacoes));
            }
        }
    }
}
