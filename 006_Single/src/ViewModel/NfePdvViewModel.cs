using ApiClient;
using CommunityToolkit.Mvvm.Input;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Extensions;
using Dominio.Info;
using Dominio.Results;
using DFe.Utils;
using Microsoft.Extensions.DependencyInjection;
using NFe.Classes;
using NFe.Classes.Informacoes;
using NFe.Classes.Retorno;
using NFe.Servicos;
using NFe.Servicos.Retorno;
using Newtonsoft.Json;
using Single.Extensions;
using Single.Helper;
using Single.Interfaces;
using Single.Services;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace Single.ViewModel
{
    public class NfePdvViewModel : BuscaBaseViewModel<MovimentoDTO>
    {
        public NfePdvViewModel(ISessionService session) : base(session)
        {
            PrintCommand = new RelayCommand(Print, CanPrint);
            EnviarCommand = new RelayCommand(Enviar, CanEnviar);
            CancelarCommand = new RelayCommand(Cancelar, CanCancelar);
            // Set through the fields rather than the setters so that no search runs during
            // construction. Change notification is raised explicitly afterwards.
            todos = true;
            caixa = true;
            RaisePropertyChanged(nameof(Todos));
            RaisePropertyChanged(nameof(Caixa));
        }

        public RelayCommand PrintCommand { get; set; }
        public RelayCommand EnviarCommand { get; set; }
        public RelayCommand CancelarCommand { get; set; }

        private async void Print()
        {
            if (SelectedItem == null)
            {
                return;
            }

            var info = new RelatorioInfo()
            {
                Entidade = EntidadeRelatorio.Nfce,
                Padrao = true,
                Tipo = TipoRelatorio.Entidade,
                Entity = SelectedItem,
                FormatoRelatorio = FormatoRelatorio.Pdf
            };

            var result = await ApiHandler.ReportController().Print(info, true);
            if (result.ProccessResult(this))
            {
                // NFC-e documents go straight to the configured printer as PDF. Any other model,
                // or a session with no printer set, opens the report dialog instead.
                if (SelectedItem.MovimentoFiscal?.ModeloDocumentoFiscal == ModeloDocumentoFiscal.NFCe && !string.IsNullOrWhiteSpace(Session.Settings?.Printer))
                {
                    PrinterHelper.PrintPdf(result.Value, Session.Settings.Printer);
                }
                else
                {
                    DialogHelper.Relatorio(info);
                }
            }
        }

        private bool CanPrint()
        {
            var selectedItem = SelectedItem;
            if (selectedItem == null)
            {
                return false;
            }

            // Printing and cancelling are only enabled for an item whose NfeStatus is exactly 100.
            return selectedItem.NfeStatus == 100;
        }

        private async void Enviar()
        {
            if (SelectedItem == null)
            {
                return;
            }

            // Loads the movement again by id and hands that result, not the list row, to the send
            // helper. On success, Search re-runs so the row shows its new status.
            var movimentoResult = await ApiHandler.MovimentoController().Get(SelectedItem.Id);
            if (movimentoResult.ProccessResult(this))
            {
                var result = await new NfeHelper(Session).EnviarNfe(movimentoResult.Value, DialogHelper.GetNfeSender());

                if (result.ProccessResult(this))
                {
                    Search();
                }
            }
        }

        private bool CanEnviar()
        {
            return SelectedItem?.CanEnviar ?? false;
        }

        private async void Cancelar()
        {

            // Has no null check of its own. CanCancelar keeps the command disabled unless a row
            // with status 100 is selected.
            var result = await new MovimentoHelper(Session).Cancelar(SelectedItem);

            if (result.ProccessResult(this))
            {
                Search();
            }
        }

        private bool CanCancelar()
        {
            var selectedItem = SelectedItem;
            if (selectedItem == null)
            {
                return false;
            }

            return selectedItem.NfeStatus == 100;
        }

        protected override void SelectItem(MovimentoDTO item)
        {
            base.SelectItem(item);
            // Commands bound to the selected row must re-evaluate CanExecute on every selection
            // change.
            NotifyExecuteChanged();
        }

        private void NotifyExecuteChanged()
        {
            CancelarCommand?.NotifyCanExecuteChanged();
            EnviarCommand?.NotifyCanExecuteChanged();
            PrintCommand?.NotifyCanExecuteChanged();
        }

        protected async override void Loaded()
        {
            // Re-read on each load because ControlaCaixa comes from the session's current PDV.
            RaisePropertyChanged(nameof(ControlaCaixa));
            if (ControlaCaixa)
            {
                caixa = true;
                var resultCaixas = await PdvBus?.GetCaixas();
                if (resultCaixas.ProccessResult(this))
                {
                    ObservableCollection<CaixaDTO> caixas = new ObservableCollection<CaixaDTO>();
                    foreach (var item in resultCaixas.Value)
                    {
                        caixas.Add(item);
                    }
                    Caixas = caixas;
                    // Assigned to the field so that the SelectedCaixa setter does not trigger its
                    // own search. The single Search at the end of Loaded covers it.
                    selectedCaixa = Caixas.FirstOrDefault();
                }
            }
            else
            {
                // Without register control, all three scope flags are cleared. The query then
                // carries no register or station id, and because All is false, the
                // operation-nature filter applies.
                caixa = false;
                estacao = false;
                all = false;
            }

            // The fields above were changed directly, so the bindings are notified here in one
            // pass before the one search.
            RaisePropertyChanged(nameof(SelectedCaixa));
            RaisePropertyChanged(nameof(Caixa));
            RaisePropertyChanged(nameof(Estacao));
            RaisePropertyChanged(nameof(All));

            Search();
        }

        protected async override Task<Result<SearchedInfo<MovimentoDTO>>> GetItems()
        {
            var info = GetSearchNfeInfo();
            return await ApiHandler.MovimentoController().SearchNfe(info); ;
        }

        private SearchNfeInfo GetSearchNfeInfo()
        {
            // Maps the status flags to a tri-state: Autorizadas gives true, Rejeitadas gives
            // false, and neither gives null (no status filter). Rejeitadas is checked last, so it
            // wins if both are set.
            bool? autorizadas;
            autorizadas = null;
            if (Autorizadas)
            {
                autorizadas = true;
            }

            if (Rejeitadas)
            {
                autorizadas = false;
            }

            // The register filter uses the register chosen in the list, falling back to the
            // session's register; the station filter uses the session's own station.
            return new SearchNfeInfo()
            {
                IdCaixa = Caixa ? SelectedCaixa?.Id ?? Session.Caixa?.Id : null,

                IdPdv = Estacao ? Session.Pdv?.Id : null,

                DataMovimentoInicio = DataInicio,

                DataMovimentoFinal = DataFinal,

                EmitenteDestinatario = Cliente?.Id,

                IdNaturezaOperacao = !All ? Session.ConfiguracaoPdv?.TipoVenda != TipoVendaPdv.Ambos ? Session.ConfiguracaoPdv?.NaturezaServicoVenda?.Id : Session.ConfiguracaoPdv?.NaturezaVenda?.Id : null,

                NaturezaMovimento = NaturezaMovimento.Saida,

                Numero = Codigo,

                Autorizada = autorizadas,

                ComErro = !ComErro ? null : ComErro,

                Page = CurrentPage,

                Take = 20,

                OrderBy = OrderBy.DESC

            };
        }

        protected async override Task NavigatePage(int page)
        {
            await base.NavigatePage(page);
            // After a page change, the first row is selected so the command states match the new
            // page. An empty page selects null and disables all three commands.
            SelectItem(Items?.FirstOrDefault());
        }

        public bool ControlaCaixa => Session.Pdv?.ControlaCaixa ?? false;

        public IPdvBus PdvBus => Session.PdvBus;

        private bool caixa;
        /// <summary>
        /// Setting any scope flag to true clears the other two through their fields, so only this
        /// setter's Search runs. Setting one to false just stores the value and does not search.
        /// </summary>
        public bool Caixa
        {
            get => caixa;
            set
            {
                caixa = value;
                RaisePropertyChanged(nameof(Caixa));
                if (value)
                {
                    estacao = false;
                    all = false;
                    Search();
                }
            }
        }

        private bool estacao;
        public bool Estacao
        {
            get => estacao;
            set
            {
                estacao = value;
                RaisePropertyChanged(nameof(Estacao));
                if (value)
                {
                    caixa = false;
                    all = false;
                    Search();
                }
            }
        }

        private bool all;
        public bool All
        {
            get => all;
            set
            {
                all = value;
                RaisePropertyChanged(nameof(All));
                if (value)
                {
                    caixa = false;
                    estacao = false;
                    Search();
                }
            }
        }

        private ObservableCollection<CaixaDTO> caixas;
        public ObservableCollection<CaixaDTO> Caixas
        {
            get => caixas;
            set
            {
                caixas = value;
                RaisePropertyChanged(nameof(Caixas));
            }
        }

        private CaixaDTO selectedCaixa;
        public CaixaDTO SelectedCaixa
        {
            get => selectedCaixa;
            set
            {
                selectedCaixa = value;
                RaisePropertyChanged(nameof(SelectedCaixa));
                // Every register change searches, even when Caixa is off and the register id is
                // not used in the query.
                Search();
            }
        }

        private long? codigo;

        /// <summary>
        /// Kept as a nullable number behind a string property. Blank or whitespace input clears it
        /// and reads back as an empty string. Convert.ToInt64 throws on non-numeric text such as
        /// "12a", so the previous number is kept and no search runs.
        /// </summary>
        public string Codigo
        {
            get => codigo == null ? string.Empty : $"{codigo}";
            set
            {
                if (!string.IsNullOrWhiteSpace(value))
                {
                    codigo = Convert.ToInt64(value);
                }
                else
                {
                    codigo = null;
                }
                RaisePropertyChanged(nameof(Codigo));
                Search();
            }
        }

        private DateTime? dataInicio;
        public DateTime? DataInicio
        {
            get => dataInicio;
            set
            {
                dataInicio = value;
                RaisePropertyChanged(nameof(DataInicio));
                Search();
            }
        }

        private DateTime? dataFinal;
        public DateTime? DataFinal
        {
            get => dataFinal;
            set
            {
                dataFinal = value;
                RaisePropertyChanged(nameof(DataFinal));
                Search();
            }
        }

        private ClienteDTO cliente;
        public ClienteDTO Cliente
        {
            get => cliente;
            set
            {
                cliente = value;
                RaisePropertyChanged(nameof(Cliente));
                Search();
            }
        }

        private bool todos;
        public bool Todos
        {
            get => todos;
            set
            {
                todos = value;

                if (value)
                {
                    rejeitadas = false;
                    autorizadas = false;
                    comErro = false;
                    Search();
                }
                RaisePropertyChanged(nameof(Todos));
            }
        }

        private bool autorizadas;
        public bool Autorizadas
        {
            get => autorizadas;
            set
            {
                autorizadas = value;
                if (value)
                {
                    rejeitadas = false;
                    comErro = false;
                    Search();
                }
                RaisePropertyChanged(nameof(Autorizadas));
            }
        }

        private bool rejeitadas;
        public bool Rejeitadas
        {
            get => rejeitadas;
            set
            {
                rejeitadas = value;
                if (value)
                {
                    comErro = false;
                    autorizadas = false;
                    Search();
                }
                RaisePropertyChanged(nameof(Rejeitadas));
            }
        }

        private bool comErro;
        public bool ComErro
        {
            get => comErro;
            // Checking ComErro clears Autorizadas and Rejeitadas, so the query sends Autorizada =
            // null together with ComErro = true.
            set
            {
                comErro = value;
                if (value)
                {
                    rejeitadas = false;
                    autorizadas = false;
                    Search();
                }
                RaisePropertyChanged(nameof(ComErro));
            }
        }
    }
}
