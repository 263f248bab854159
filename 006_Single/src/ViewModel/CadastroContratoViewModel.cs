/*
 * Edits a ContratoDTO and its list of ContratoClienteDTO rows. For a saved contract, SetEntity
 * loads the linked rows from ContratoController; for a new one, it sets default billing days
 * instead. The list is passed to FillItems(8) after loading and after adding, and rows flagged
 * Filler are skipped whenever rows are sent to the controller. Rows added to a saved contract are
 * linked at once, while a new contract keeps them until Save has stored it and can send them with
 * the returned record. Removing a row from a saved contract asks for confirmation and calls
 * RemoveCliente before dropping the row.
 */
using ApiClient.Controllers;
using CommunityToolkit.Mvvm.Input;
using Dominio.DTO;
using Dominio.Info;
using Single.Extensions;
using System.Collections.ObjectModel;

namespace Single.ViewModel
{
    public class CadastroContratoViewModel : CadastroBaseViewModel<ContratoDTO>
    {
        /// <summary>
        /// Backing store for ContratosCliente. SetEntity replaces it with a new collection in every
        /// branch rather than clearing it.
        /// </summary>
        private ObservableCollection<ContratoClienteDTO> clientes;

        public CadastroContratoViewModel(Services.ISessionService session) : base(session)
        {
            AddClientesCommand = new RelayCommand(AddClientes);
            RemoveContratoClienteCommand = new RelayCommand<ContratoClienteDTO>(RemoveContratoCliente);

            // The product search filter is preset to Status Ativo, Servico true, page 1 and 50
            // results per page.
            SearchProdutoInfo = new SearchProdutoInfo
            {
                Status = Dominio.Enumerations.SearchEntityStatus.Ativo,
                Servico = true,
                Page = 1,
                Take = 50
            };
        }

        public RelayCommand AddClientesCommand { get; set; }
        public RelayCommand<ContratoClienteDTO> RemoveContratoClienteCommand { get; set; }

        public override async Task<ContratoDTO> Save()
        {
            if (Inserting)
            {
                // The date is stamped before validation, so it is set even when Validate fails and
                // the save stops.
                Entity.DataCadastro = DateTime.Now;
            }

            if (!Validate())
                return null;

            // The second argument is true for an existing contract and false while inserting.
            var result = await _controller.Save(Entity, !Inserting);
            if (this.ProccessResult(result))
            {
                var clientesVinculados = true;

                // Every non-filler row is sent here, not only those added since the last save, and
                // result.Value supplies the contract the rows are linked to.
                if (ContratosCliente?.Where(x => !x.Filler)?.Any() ?? false)
                {
                    var resultClientes = await (_controller as ContratoController).AddClientes(new ContratoInfo
                    {
                        ContratosCliente = [.. ContratosCliente.Where(x => !x.Filler)],
                        Contrato = result.Value
                    });
                    clientesVinculados = this.ProccessResult(resultClientes);
                }

                // Entity takes the server's copy of the contract, and Inserting is cleared, so
                // later saves send it as an update.
                Entity = result.Value;

                Inserting = false;

                // The contract is saved even when linking its clients fails; that error then
                // replaces the success message.
                if (clientesVinculados)
                    Notification("Salvo com sucesso!");
            }

            return Entity;
        }

        private async void AddClientes()
        {
            // A null selection leaves the list as it is.
            var clientes = Helper.DialogHelper.SearchSelectable<ClienteDTO>(Session);

            if (clientes != null)
            {
                var contratosCliente = new List<ContratoClienteDTO>();
                foreach (var cliente in clientes)
                {
                    // Clients already listed, matched by Cliente Id, are skipped, so choosing the
                    // same client twice adds only one row. Each new row takes the contract's
                    // current DiaVencimento and today's date as its start.
                    if (ContratosCliente.Where(x => x.Cliente?.Id == cliente.Id).Count() <= 0)
                    {
                        cliente.IsSelected = false;

                        var contratoCliente = new ContratoClienteDTO
                        {
                            Cliente = cliente,
                            DiaVencimento = DiaVencimento,
                            DataInicio = DateTime.Today
                        };
                        ContratosCliente.Add(contratoCliente);
                        contratosCliente.Add(contratoCliente);
                    }
                }

                // Only the rows created in this call are sent, and only for a saved contract; rows
                // on a new contract wait for Save.
                if (!Entity.IsNew && contratosCliente.Count > 0)
                {
                    await (_controller as ContratoController).AddClientes(new ContratoInfo
                    {
                        ContratosCliente = contratosCliente,
                        Contrato = Entity
                    });
                }

                ContratosCliente.FillItems(8);
            }
        }

        private async void RemoveContratoCliente(ContratoClienteDTO contratoCliente)
        {
            // On a saved contract, the row leaves the list only after the user confirms and
            // RemoveCliente has been awaited. A new contract has nothing stored, so the row is
            // simply dropped and the list refilled.
            if (!Entity.IsNew)
            {
                if (Helper.DialogHelper.YesOrNo("Deseja realmente remover o Cliente?"))
                {
                    await (_controller as ContratoController).RemoveCliente(contratoCliente);
                    ContratosCliente.Remove(contratoCliente);
                }
            }
            else
            {
                ContratosCliente.Remove(contratoCliente);
                ContratosCliente.FillItems(8);
            }
        }

        protected override void Loaded()
        {
            SetTitle();
            Inserting = Entity?.IsNew ?? false;
        }

        protected override async void SetEntity()
        {
            // For a saved contract, the linked rows are fetched from the server. On failure the
            // error is shown, the list is left empty, and the method returns before FillItems and
            // base.SetEntity run.
            if (Entity != null && !Entity.IsNew)
            {
                var contratosCliente = await (_controller as ContratoController).GetContratosCliente(Entity.Id);
                if (!contratosCliente.IsSuccess)
                {
                    Notification(contratosCliente.Error.ToString(), Messages.NotificationMsg.NotificationType.Error);
                    ContratosCliente = [];
                    return;
                }
                else
                    ContratosCliente = new ObservableCollection<ContratoClienteDTO>(contratosCliente.Value);
            }
            else
            {
                ContratosCliente = [];
                // New contracts start with DiaFatura 31 and DiaVencimento 5. Clients added later
                // copy DiaVencimento, so 5 becomes their due day unless it is changed first.
                DiaFatura = 31;
                DiaVencimento = 5;
            }
            ContratosCliente.FillItems(8);

            // base.SetEntity runs only after the list and the defaults are in place.
            base.SetEntity();
        }

        protected override void SetTitle()
        {
            // A new contract shows a fixed title; any other shows its Descricao as it stands when
            // this runs.
            if (Entity?.IsNew ?? false)
            {
                Title = "Novo Cadastro";
                return;
            }

            Title = Entity.Descricao;
        }

        public string Descricao
        {
            get { return Entity.Descricao; }
            set
            {
                Entity.Descricao = value;
                RaisePropertyChanged(nameof(Descricao));
            }
        }

        public NaturezaServicoDTO NaturezaServico
        {
            get { return Entity.NaturezaServico; }
            set
            {
                Entity.NaturezaServico = value;
                RaisePropertyChanged(nameof(NaturezaServico));
            }
        }

        public ProdutoDTO Produto
        {
            get { return Entity.Produto; }
            set
            {
                Entity.Produto = value;
                RaisePropertyChanged(nameof(Produto));
            }
        }

        public SearchProdutoInfo SearchProdutoInfo { get; set; }

        /// <summary>
        /// FormaPagamento and TipoPagamento read as null when Entity is null, but their setters
        /// need an Entity.
        /// </summary>
        public FormaPagamentoDTO FormaPagamento
        {
            get => Entity?.FormaPagamento;
            set
            {
                Entity.FormaPagamento = value;
                RaisePropertyChanged(nameof(FormaPagamento));
            }
        }

        public TipoPagamentoDTO TipoPagamento
        {
            get { return Entity?.TipoPagamento; }
            set
            {
                Entity.TipoPagamento = value;
                RaisePropertyChanged(nameof(TipoPagamento));
            }
        }

        /// <summary>
        /// The remaining pass-through properties write straight into Entity and need a non-null
        /// Entity to read or write.
        /// </summary>
        public int DiaFatura
        {
            get => Entity.DiaFatura;
            set
            {
                Entity.DiaFatura = value;
                RaisePropertyChanged(nameof(DiaFatura));
            }
        }

        public int DiaVencimento
        {
            get => Entity.DiaVencimento;
            set
            {
                Entity.DiaVencimento = value;
                RaisePropertyChanged(nameof(DiaVencimento));
            }
        }

        public decimal Valor
        {
            get => Entity.Valor;
            set
            {
                Entity.Valor = value;
                RaisePropertyChanged(nameof(Valor));
            }
        }

        public decimal Juros
        {
            get => Entity.Juros;
            set
            {
                Entity.Juros = value;
                RaisePropertyChanged(nameof(Juros));
            }
        }

        public decimal Mora
        {
            get => Entity.Mora;
            set
            {
                Entity.Mora = value;
                RaisePropertyChanged(nameof(Mora));
            }
        }

        public string Observacoes
        {
            get => Entity.Observacoes;
            set
            {
                Entity.Observacoes = value;
                RaisePropertyChanged(nameof(Observacoes));
            }
        }

        public ObservableCollection<ContratoClienteDTO> ContratosCliente
        {
            get => clientes;
            set
            {
                clientes = value;
                RaisePropertyChanged(nameof(ContratosCliente));
            }
        }
    }
}
