/*
 * View model for a bank reconciliation screen. It loads the active bank accounts, and keeps
 * Conciliacoes as one ConciliacaoBancariaView per calendar day for the chosen account, built from
 * server search results or from an imported OFX file. Property setters start the work: assigning
 * Conta, CurrentDate or SelectedDate launches async void loads that finish after the setter
 * returns, so their results can arrive in any order. Conciliando marks import mode, which
 * FinalizarImportacao ends by keeping only reconciled days. SelectDates holds IsActive while it
 * runs, and SetSelectedDates starts no new pass during that time.
 */
using ApiClient;
using CommunityToolkit.Mvvm.Input;
using Dominio.Attributes;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Info;
using Dominio.Results;
using ExcelDataReader;
using Single.Extensions;
using Single.Helper;
using Single.Interfaces;
using Single.Messages;
using Single.Model;
using Single.ModelView;
using Single.Services;
using System;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;


namespace Single.ViewModel
{
    /// <summary>
    /// Access to this screen is governed by the Financeiro module and ConciliacaoBancaria submodule.
    /// </summary>
    [Module(Modules.Financeiro, SubModules.ConciliacaoBancaria)]
    public class ConciliacaoBancariaViewModel : ViewModelBase
    {
        private ObservableCollection<ConciliacaoBancariaView> conciliacoes;
        private ConciliacaoBancariaView selectedConciliacao;
        private ObservableCollection<ContaBancariaDTO> contas;
        private ContaBancariaDTO conta;
        /// <summary>
        /// True between a successful OFX import and FinalizarImportacao, or until an import throws.
        /// </summary>
        private bool conciliando;
        private bool multiSelection;
        private DateTime? currentDate;
        private DateTime? selectedDate;
        private ObservableCollection<DateTime> selectedDates;
        private ObservableCollection<DateTime> month;
        /// <summary>
        /// Set only while SelectDates runs, so SetSelectedDates does not start an overlapping pass.
        /// </summary>
        private bool isActive;
        /// <summary>
        /// Year and month of the last Month load that succeeded; its default value lets the first
        /// real CurrentDate trigger a load.
        /// </summary>
        private DateTime _previousDate;

        public ConciliacaoBancariaViewModel(ISessionService session) : base(session)
        {
            ImportOfxCommand = new RelayCommand(ImportOfx);
            ConciliarCommand = new RelayCommand<ConciliacaoBancariaView>(Conciliar);
            FinalizarImportacaoCommand = new RelayCommand(FinalizarImportacao);
            AddLancamentoCommand = new RelayCommand<BankTransactionView>(AddLancamento);
            OpenLancamentoCommand = new RelayCommand<LancamentoConciliacaoView>(OpenLancamento);
            AddLancamentoConciliacaoCommand = new RelayCommand<ConciliacaoBancariaView>(AddLancamentoConciliacao);
            RefreshCommand = new RelayCommand(Refresh);
            // SelectedDates is created first because the SelectedDate assignment below reads it;
            // being empty, SelectDates only creates Conciliacoes and returns without calling the
            // server.
            SelectedDates = new ObservableCollection<DateTime>();
            SelectedDate = DateTime.Today;
        }

        private void SetCurrentDate()
        {
            // Month is reloaded only when the year or month changes: moving from the 10th to the
            // 25th of the same month does nothing, and moving into the next month reloads.
            if (!CurrentDate.HasValue) return;
            if (CurrentDate.Value.Date.Year == _previousDate.Year && CurrentDate.Value.Date.Month == _previousDate.Month) return;
            LoadMonth();
        }

        private async void SelectConta()
        {
            // Entries and selection from the previous account are dropped before any await, so
            // they never show next to the new account's data.
            Conciliacoes = new ObservableCollection<ConciliacaoBancariaView>();
            SelectedConciliacao = null;

            // Unlike SelectDates, this requests every selected date and does not skip days already
            // reconciled.
            await LoadSelectedDates();

            LoadMonth();
        }

        private async void LoadMonth()
        {
            if(CurrentDate == null) return;

            // Asks for the saved reconciliations in CurrentDate's month; IdConta is null when no
            // account is chosen.
            var dates = await ApiHandler.ConciliacaoBancariaController().GetByMonth(new SearchConciliacaoBancariaInfo {  Mes = CurrentDate, IdConta = Conta?.Id });
            if (ProccessResult(dates))
            {
                var list = new ObservableCollection<DateTime>();
                foreach (var date in dates.Value!.Select(x => x.Date))
                {
                    list.Add(date);
                }
                Month = list;
                // Updated only on success, so choosing another date in a month whose load failed
                // tries again.
                _previousDate = CurrentDate.Value;
            }
        }

        private async void SetSelectedDates()
        {
            // A change made while a pass is running is ignored rather than queued.
            if (IsActive == false)
            {
                await SelectDates();
            }
        }

        private async Task SelectDates()
        {
            try
            {
                IsActive = true;

                Conciliacoes ??= [];
                // A copy is used so that removing reconciled days below leaves the bound
                // SelectedDates untouched.
                List<DateTime>? dates = SelectedDates?.ToList();

                // Returning here still runs the finally block, which clears IsActive.
                if (dates is null || dates.Count == 0)
                    return;

                //remove from conciliacoes
                foreach (var conciliacao in Conciliacoes.Where(x => SelectedDates?.Any(y => y == x.Data.Date) != true).ToList())
                {
                    // Drops entries whose day is no longer selected; the query is materialized
                    // with ToList first because removing items from a collection being enumerated
                    // would throw.
                    Conciliacoes.Remove(conciliacao);
                }

                // Days already reconciled are not requested again: with the 5th, 6th and 7th
                // selected and the 6th already Conciliado, only the 5th and 7th are searched.
                foreach (DateTime item in Conciliacoes.Where(x => x.Conciliado).Select(x => x.Data.Date).ToList())
                {
                    dates.Remove(item);
                }

                if (dates.Count == 0)
                    return;

                await LoadSelectedDates(dates);
            }
            catch (Exception e)
            {
                return;
            }
            finally
            {
                IsActive = false;
            }
        }

        /// <summary>
        /// Reloads every selected date, including those already in the list.
        /// </summary>
        private Task LoadSelectedDates() => LoadSelectedDates(SelectedDates?.ToList());

        private async Task LoadSelectedDates(List<DateTime>? dates)
        {
            var result = await ApiHandler.ConciliacaoBancariaController().Search(new ()
            {
                Dates = dates,
                IdConta = Conta?.Id,
            });
            if (ProccessResult(result))
            {
                var list = result.Value!.Items ?? [];
                // When the server returns nothing, one unreconciled viewing entry is added for
                // SelectedDate, not for the requested dates; during an import SelectedDate is
                // null, so nothing is added.
                if(list.Count == 0)
                {
                    if (SelectedDate != null)
                    {
                        var conciliacaoBancariaView = new ConciliacaoBancariaView
                        {
                            Viewing = true,
                            ContaBancaria = Conta,
                            Data = SelectedDate.Value,
                        };
                        conciliacaoBancariaView.LoadLancamentos();
                        Conciliacoes?.Add(conciliacaoBancariaView);
                        SelectedConciliacao = conciliacaoBancariaView;
                    }
                }
                foreach (var conciliacao in list)
                {
                    if(conciliacao is not null)
                    {                        
                        if(conciliacao.Data.HasValue)
                        {
                            // Matches on the calendar day only, ignoring the time of day.
                            var conciliacaoView = Conciliacoes?.FirstOrDefault(x => x.Data.Date == conciliacao.Data.Value.Date);

                            if(conciliacaoView != null)
                            {
                                // An entry already in the list, for example one from an import,
                                // keeps its own data; only its flag changes, and its Saldo takes
                                // its bank total instead of the server's value.
                                conciliacaoView.Conciliado = true;
                                conciliacaoView.Saldo = conciliacaoView.TotalBanco; 
                            }
                            else
                            {
                                // Days not yet listed get a new reconciled entry whose Saldo is
                                // the server value, or 0 when that value is null.
                                var view = new ConciliacaoBancariaView
                                {
                                    Conciliado = true,
                                    ContaBancaria = Conta,
                                    Saldo = conciliacao.Saldo.GetValueOrDefault(),
                                    Data = conciliacao.Data.Value,
                                };
                                view.LoadLancamentos();
                                Conciliacoes?.Add(view);
                            }

                        }
                    }
                }
            }

            // An existing selection is kept; otherwise the first entry is selected, or null when
            // the list is empty.
            if (SelectedConciliacao == null)
            {
                SelectedConciliacao = Conciliacoes?.FirstOrDefault();
            }
        }

        public RelayCommand ImportOfxCommand { get; set; }
        public RelayCommand<ConciliacaoBancariaView> ConciliarCommand { get; set; }
        public RelayCommand FinalizarImportacaoCommand { get; set; }
        public RelayCommand<ConciliacaoBancariaView> AddLancamentoConciliacaoCommand { get; set; }
        public RelayCommand<BankTransactionView> AddLancamentoCommand { get; set; }
        public RelayCommand<LancamentoConciliacaoView> OpenLancamentoCommand {  get; set; }

        public RelayCommand RefreshCommand { get; set; }

        private async void OpenLancamento(LancamentoConciliacaoView lancamentoConciliacao)
        {
            // Only entries that are not linked and that have a Lancamento open a dialog; the
            // record is fetched again from the server before it is shown.
            if(lancamentoConciliacao is null || lancamentoConciliacao.Linked || lancamentoConciliacao.Lancamento is null) 
                return;

            var result = await ApiHandler.LancamentoFinanceiroController().Get(lancamentoConciliacao.Lancamento.Id);
            if(ProccessResult(result))
            {
                DialogHelper.CadastroDialog(result.Value!);
            }
        }

        private async void AddLancamentoConciliacao(ConciliacaoBancariaView conciliacaoBancaria)
        {
            if(conciliacaoBancaria is null) return;

            // No description or value is preset; the entry is dated on the reconciliation's day.
            var result = await AddLancamento(null, null, conciliacaoBancaria.Data);

            if(ProccessResult(result))
            {
                foreach(var lancamento in result.Value ?? [])
                {
                    conciliacaoBancaria.Lancamentos?.Add(new LancamentoConciliacaoView
                    {
                        Lancamento = lancamento
                    });
                    
                }
                // Order runs once, after all the returned entries have been added.
                conciliacaoBancaria.Order();
            }
        }

        private async Task<Result<List<LancamentoFinanceiroDTO>>> AddLancamento(string? descricao, decimal? valor, DateTime data)
        {
            // A null dialog result becomes a failed Result, which callers pass to ProccessResult
            // like any other failure.
            var result = DialogHelper.SelectTipoLancamentoConciliacao(descricao, valor);
            if (result == null)
                return Result<List<LancamentoFinanceiroDTO>>.Fail();

            // Conta is dereferenced with !, so an account must be chosen before this call.
            return await ConciliacaoBancariaHelper.AddLancamento(Session, result.Value, data, valor, Conta!, descricao);
        }

        private async void AddLancamento(BankTransactionView bankTransaction)
        {
            // Needs the transaction, its parsed data and a chosen account.
            if (bankTransaction is null || bankTransaction.Transaction is null || Conta is null) return;

            // The dialog is prefilled with the transaction's description and value, and the
            // entries are dated on the transaction's date.
            var result = await AddLancamento(bankTransaction.Transaction.Description, bankTransaction.Transaction.Value, bankTransaction.Transaction.Date);

            if(ProccessResult(result))
            {
                // After this, only this transaction and the entries added below are selected when
                // CanLink is checked.
                bankTransaction.Conciliacao?.DeselectAll();
                bankTransaction.IsSelected = true;
                var valor = result.Value!.Sum(x => x.Valor);
                foreach (var lancamento in result.Value)
                {
                    bankTransaction.Conciliacao?.Lancamentos?.Add(new LancamentoConciliacaoView
                    {
                        Lancamento = lancamento,
                        IsSelected = true
                    });

                }

                // Link runs only when CanLink returns true; otherwise the new entries stay
                // selected but unlinked.
                if(bankTransaction.Conciliacao?.CanLink() == true)
                {
                    bankTransaction.Conciliacao?.Link();
                }
            }
        }

        private void Refresh()
        {
            // Only reloads each listed day's entries; it does not search the server for
            // reconciliations again.
            foreach (var conciliacao in Conciliacoes ?? [])
            {
                conciliacao.LoadLancamentos();
            }
        }

        private void FinalizarImportacao()
        {
            Conciliando = false;
            var listView = new ObservableCollection<ConciliacaoBancariaView>();
            // Unreconciled days, such as imported days not yet saved, are discarded.
            foreach (var item in Conciliacoes?.Where(x => x.Conciliado) ?? [])
            {
                listView.Add(item);
            }

            Conciliacoes = listView;

            if (SelectedConciliacao == null) SelectedConciliacao = Conciliacoes.FirstOrDefault();

            {
                // SelectedDates is rebuilt from the remaining entries; its setter only raises a
                // change notification, so no reload follows.
                var list = new ObservableCollection<DateTime>();
                foreach (var item in Conciliacoes.Select(x => x.Data))
                {
                    list.Add(item);
                }
                SelectedDates = list;
            }
        }

        private async void Conciliar(ConciliacaoBancariaView conciliacao)
        {
            if(conciliacao is null) return;

            // The saved balance is the entry's bank total.
            var result = await ApiHandler.ConciliacaoBancariaController().Save(new ConciliacaoBancariaDTO
            {
                Data = conciliacao.Data,
                ContaBancaria = conciliacao.ContaBancaria,
                Saldo = conciliacao.TotalBanco,
            });

            if(ProccessResult(result))
            {
                // Local state is changed only after the save succeeds, so a failure leaves the
                // entry unreconciled and its links in place.
                conciliacao.Saldo = conciliacao.TotalBanco;
                conciliacao.Conciliado = true;
                conciliacao.UnlinkAll();
            }
        }

        private async void ImportOfx()
        {
            try
            {
                // The file is opened against the known accounts, so an import needs at least one.
                if (Contas == null || Contas.Count == 0)
                {
                    Notification("Nenhuma conta encontrada", NotificationMsg.NotificationType.Error);
                    return;
                }

                var conciliacoesBancariaResult = ConciliacaoBancariaHelper.OpenOfxFile(Session, [.. Contas]);

                if (ProccessResult(conciliacoesBancariaResult))
                {
                    // Setting SelectedDate to null clears the current Conciliacoes in place
                    // through its setter.
                    SelectedDate = null;
                    Conciliando = true;
                    var conciliacoes = conciliacoesBancariaResult.Value!;
                    // The backing field is set directly so that the Conta setter does not run
                    // SelectConta, which would replace the imported entries with a fresh search.
                    conta = conciliacoes.FirstOrDefault()?.ContaBancaria;
                    RaisePropertyChanged(nameof(Conta));
                    var list = new ObservableCollection<DateTime>();
                    foreach (var item in conciliacoes.Select(x => x.Data))
                    {
                        list.Add(item);
                    }
                    // SelectedDates holds every imported date, in the order the file produced
                    // them.
                    SelectedDates = list;
                    conciliacoes.ForEach(x =>
                    {
                        x.LoadLancamentos();
                    });
                    var listView = new ObservableCollection<ConciliacaoBancariaView>();
                    foreach (var item in conciliacoes)
                    {
                        listView.Add(item);
                    }
                    Conciliacoes = listView;

                    // Nothing in this class sets MultiSelection back to false.
                    if (SelectedDates.Count > 1)
                    {
                        MultiSelection = true;

                    }

                    // Merges server data into the imported days: a day already saved on the server
                    // is marked Conciliado through the match branch of LoadSelectedDates.
                    await SelectDates();
                }

            }
            catch (Exception e)
            {
                // Import mode is turned off so the screen does not stay in import state after a
                // failure.
                Conciliando = false;
                Notification("Não foi possível abrir o arquivo", NotificationMsg.NotificationType.Error, e.Message);
            }
        }

        public override void Reload()
        {
            // Import mode ends first, and then the list is emptied; SelectedDates still holds the
            // reconciled days that FinalizarImportacao kept.
            FinalizarImportacao();
            Conciliacoes = [];
            base.Reload();
        }

        protected override async void Loaded()
        {
            // Only active accounts are offered.
            var result = await ApiHandler.ContaBancariaController().Search(new SearchInfo { Status = SearchEntityStatus.Ativo });
            if(ProccessResult(result))
            {
                var contas = new ObservableCollection<ContaBancariaDTO>();
                foreach(var conta in result.Value?.Items ?? [])
                {
                    contas.Add(conta);
                }
                Contas = contas;
                // A previously chosen account is matched by Id against the fresh list, so the
                // selection holds a current object; each assignment to Conta runs SelectConta
                // again.
                if(Conta is not null)
                    Conta = Contas?.FirstOrDefault(x => x.Id == Conta.Id);
                // Covers both a first load and a previous account that is no longer active; in the
                // second case Conta has just been set to null and is now set a second time.
                if(Conta is null)
                {
                    Conta = Contas?.FirstOrDefault();
                }
            }
        }

        public ObservableCollection<ConciliacaoBancariaView> Conciliacoes
        {
            get { return conciliacoes; }
            set
            {
                conciliacoes = value;
                RaisePropertyChanged(nameof(Conciliacoes));
            }
        }

        public ConciliacaoBancariaView SelectedConciliacao
        {
            get { return selectedConciliacao; }
            set
            {
                selectedConciliacao = value;
                RaisePropertyChanged(nameof(SelectedConciliacao));
            }
        }

        public ObservableCollection<ContaBancariaDTO> Contas
        {
            get { return contas; }
            set
            {
                contas = value;
                RaisePropertyChanged(nameof(Contas));
            }
        }

        public ContaBancariaDTO Conta
        {
            get { return conta; }
            set
            {
                conta = value;
                // Any assignment, even of the same account, clears the list and reloads; this runs
                // before the change notification is raised.
                SelectConta();
                RaisePropertyChanged(nameof(Conta));
            }
        }

        public bool Conciliando
        {
            get { return conciliando; }
            set
            {
                conciliando = value;
                RaisePropertyChanged(nameof(Conciliando));
            }
        }

        public bool MultiSelection
        {
            get { return multiSelection; }
            set
            {
                multiSelection = value;
                RaisePropertyChanged(nameof(MultiSelection));
            }
        }

        public DateTime? CurrentDate
        {
            get { return currentDate; }
            set
            {
                currentDate = value;
                RaisePropertyChanged(nameof(CurrentDate));
                // The notification is raised before the month check, so bindings update even when
                // Month is not reloaded.
                SetCurrentDate();
            }
        }

        public DateTime? SelectedDate
        {
            get { return selectedDate; }
            set
            {
                selectedDate = value;
                // A date starts a selection pass; null empties the existing collection in place
                // instead of replacing it.
                if(value.HasValue)
                SetSelectedDates();
                else
                {
                    Conciliacoes?.Clear();
                }
                RaisePropertyChanged(nameof(SelectedDate));
            }
        }

        public ObservableCollection<DateTime> SelectedDates
        {
            get { return selectedDates ; }
            set 
            { 
                // Only raises a notification; callers start loads themselves.
                selectedDates = value; 
                RaisePropertyChanged(nameof(SelectedDates)); 
            }
        }
        /// <summary>
        /// Days of the displayed month that have a saved reconciliation for the chosen account.
        /// </summary>
        public ObservableCollection<DateTime> Month
        {
            get { return month; }
            set
            {
                month = value;
                RaisePropertyChanged(nameof(Month));
            }
        }

        public bool IsActive
        {
            get { return isActive; }
            set
            {
                isActive = value;
                RaisePropertyChanged(nameof(IsActive));
            }
        }
    }
}
