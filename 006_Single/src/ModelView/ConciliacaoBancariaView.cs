/*
 * Drives a bank-reconciliation screen that sets the ledger entries for one account and date beside
 * bank transactions, and lets the user merge selected rows from each side into a linked pair.
 * LoadLancamentos fetches the entries. Link folds the selected rows into one linked row per side,
 * sharing a link number, and Unlink splits that pair back into its rows. Each list change ends
 * with Order, which reassigns both collections. The property setters then set each row's
 * back-reference, pad the lists with filler rows and raise the totals, so the UI and LinkCommand
 * stay current.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using ApiClient;
using Dominio;
using Dominio.DTO;
using Dominio.Extensions;
using Dominio.Info;
using Dominio.Results;
using CommunityToolkit.Mvvm.Input;

namespace Single.ModelView;

public class ConciliacaoBancariaView : INotifyPropertyChanged
{
    private ObservableCollection<LancamentoConciliacaoView>? lancamentos;
    private ObservableCollection<BankTransactionView>? transactions;
    private bool conciliado;
    private decimal saldo;
    private bool viewing;

    public ConciliacaoBancariaView()
    {
        LinkCommand = new(Link, CanLink);
        Lancamentos = [];
        Transactions = [];
    }

    /// <summary>
    /// Returns before the search finishes; the lists are replaced once the awaited load completes.
    /// </summary>
    public async void LoadLancamentos() => await LoadLancamentosAwaitable();

    private async Task LoadLancamentosAwaitable()
    {
        // Searches entries of both operation kinds, excluding cancelled ones, for the chosen
        // account and the single Data day.
        Result<SearchedInfo<LancamentoFinanceiroDTO>> result = await ApiHandler.LancamentoFinanceiroController().Search(new SearchLancamentoFinanceiroInfo()
        {
            OperacaoFinanceiraCom = Dominio.Enumerations.OperacaoFinanceiraCom.Ambos,
            IdConta = ContaBancaria?.Id,
            Datas = [Data],
            Cancelados = false
        });

        // On a failed search the current lists are left untouched.
        if (!result.IsSuccess)
            return;

        List<LancamentoFinanceiroDTO> lancamentos = result.Value.Items ?? [];

        // Undoes every existing link before replacing the list, so linked bank transactions go
        // back to individual rows and no pair is left pointing at a discarded entry.
        if (Lancamentos != null)
            foreach (int x in Lancamentos.Where(x => x.Linked).Select(x => x.Link).ToList())
                Unlink(x);

        var viewList = new ObservableCollection<LancamentoConciliacaoView>();
        foreach (var vw in lancamentos.Select(x => new LancamentoConciliacaoView() { Lancamento = x }) ?? [])
            viewList.Add(vw);
        Lancamentos = viewList;

        // Order reassigns both collections, which also pads them with filler rows and refreshes
        // the totals.
        Order();
        RaiseSelectedValue();
    }

    private void LinkLancamentos()
    {
        foreach (var lancamento in Lancamentos ?? [])
            lancamento.Conciliacao = this;
    }

    private void LinkTransactions()
    {
        foreach (var transaction in Transactions ?? [])
            transaction.Conciliacao = this;
    }

    public CommunityToolkit.Mvvm.Input.RelayCommand LinkCommand { get; set; }

    /// <summary>
    /// Needs at least one selected, unlinked row on each side. The selected rows are removed and
    /// replaced by one linked row per side that keeps them in LancamentosLinked or
    /// TransactionsLinked, so Unlink can restore them.
    /// </summary>
    public void Link()
    {
        var lancamentosSelecionados = Lancamentos?.Where(x => x.IsSelected).ToList();
        var transactionsSelecionadas = Transactions?.Where(x => x.IsSelected).ToList();

        if (lancamentosSelecionados == null ||
            lancamentosSelecionados.Count == 0 ||
            lancamentosSelecionados.Any(x => x.Linked) ||
            transactionsSelecionadas == null ||
            transactionsSelecionadas.Count == 0 ||
            transactionsSelecionadas.Any(x => x.Linked)
            )
            return;

        // Next link number is one above the highest among linked transactions, or 0 when none
        // exist. Links 0 and 2 give 3.
        int link = (Transactions?.Where(x => x.Linked).Select(x => x.Link).DefaultIfEmpty(-1).Max() ?? -1) + 1;

        var transaction = new BankTransactionView()
        {
            Conciliacao = this,
            Linked = true,
            Link = link,
            Descricao = transactionsSelecionadas.OrderByDescending(x => x.Valor).First().Descricao,
            TransactionsLinked = transactionsSelecionadas.Select(x => x.Transaction ?? new()).ToList()
        };

        var lancamento = new LancamentoConciliacaoView()
        {
            Conciliacao = this,
            Linked = true,
            Link = link,
        };
        lancamento.Descricao = lancamentosSelecionados.FirstOrDefault()?.Descricao;
        lancamento.LancamentosLinked = lancamentosSelecionados.Select(x => x.Lancamento ?? new()).ToList();

        // Add and Remove on the existing collection skip the property setter, so padding and
        // totals wait for the Order call at the end.
        this.Lancamentos?.Add(lancamento);

        foreach (var itemLancamento in (lancamentosSelecionados ?? []))
        {
            itemLancamento.IsSelected = false;
            Lancamentos?.Remove(itemLancamento);
        }

        this.Transactions?.Add(transaction);

        foreach (var itemTransaction in (transactionsSelecionadas ?? []))
        {
            itemTransaction.IsSelected = false;
            Transactions?.Remove(itemTransaction);
        }

        Order();
        RaiseSelectedValue();
    }

    /// <summary>
    /// The link numbers are copied to a list first, because Unlink changes Lancamentos while it is
    /// being walked.
    /// </summary>
    public void UnlinkAll() { foreach (var link in Lancamentos?.Where(x => x.Linked)?.Select(x => x.Link)?.ToList() ?? []) Unlink(link); }

    /// <summary>
    /// Selected unlinked sums must be equal and non-zero, and no selected row may already be
    /// linked. Entries of 150 against transactions of 100 and 50 give 150 each, so linking is
    /// allowed. A null collection makes the linked check false.
    /// </summary>
    public bool CanLink() => SelectedTransactionsValue != 0 && SelectedLancamentosValue != 0 && SelectedTransactionsValue == SelectedLancamentosValue &&
                             (!Transactions?.Any(x => x.Linked && x.IsSelected) ?? false) && (!Lancamentos?.Any(x => x.Linked && x.IsSelected) ?? false);

    public void Unlink(int link)
    {
        var lancamento = Lancamentos?.FirstOrDefault(x => x.Link == link);
        var transaction = Transactions?.FirstOrDefault(x => x.Link == link);

        // Does nothing unless both sides hold a row with this link number.
        if (lancamento == null || transaction == null)
            return;

        this.Lancamentos?.Remove(lancamento);

        foreach (var itemLancamento in lancamento.LancamentosLinked ?? [])
            Lancamentos?.Add(new LancamentoConciliacaoView()
            {
                Conciliacao = this,
                Lancamento = itemLancamento
            });

        this.Transactions?.Remove(transaction);

        foreach (var itemTransaction in transaction.TransactionsLinked ?? [])
            Transactions?.Add(new BankTransactionView()
            {
                Conciliacao = this,
                Transaction = itemTransaction
            });

        Order();
        RaiseSelectedValue();
    }

    /// <summary>
    /// Real rows come before filler rows, linked before unlinked, then by link number and value.
    /// Assigning the new collections runs the setters, which relink, re-pad and raise the totals.
    /// </summary>
    public void Order()
    {
        var lancamentosOrdenados = new ObservableCollection<LancamentoConciliacaoView>();
        foreach (var item in Lancamentos?.OrderBy(x => x.Filler)
                                         .ThenByDescending(x => x.Linked)
                                         .ThenBy(x => x.Link)
                                         .ThenBy(x => x.Valor).ToList() ?? [])
            lancamentosOrdenados.Add(item);
        Lancamentos = lancamentosOrdenados;

        var transactionsOrdenadas = new ObservableCollection<BankTransactionView>();
        foreach (var item in Transactions?.OrderBy(x => x.Filler)
                                          .ThenByDescending(x => x.Linked)
                                          .ThenBy(x => x.Link)
                                          .ThenBy(x => x.Valor).ToList() ?? [])
            transactionsOrdenadas.Add(item);
        Transactions = transactionsOrdenadas;
    }

    private void RaisePropertiesChanged()
    {
        RaisePropertyChanged("SaidaBanco");
        RaisePropertyChanged("EntradaBanco");
        RaisePropertyChanged("TotalBanco");

        RaisePropertyChanged("SaidaSingle");
        RaisePropertyChanged("EntradaSingle");
        RaisePropertyChanged("TotalSingle");

        RaisePropertyChanged("Diferenca");
    }

    public void RaiseSelectedValue()
    {
        RaisePropertyChanged("SelectedLancamentosValue");
        RaisePropertyChanged("SelectedTransactionsValue");
        // Re-evaluates CanLink, which depends on the selected sums raised just above.
        LinkCommand.NotifyCanExecuteChanged();
    }

    public void DeselectAll()
    {
        Lancamentos?.ToList().ForEach(x => x.IsSelected = false);
        Transactions?.ToList().ForEach(x => x.IsSelected = false);
    }

    private void FillLancamentos()
    {
        // The list is padded to 19 rows when Conciliado is set, otherwise 18. If it already has
        // exactly that many rows it is left alone. Otherwise old fillers are dropped and new ones
        // are added until the target is reached. No fillers are added when there are more real
        // rows than the target.
        int count = Conciliado ? 19 : 18;
        if (Lancamentos?.Count == count)
            return;

        foreach (var item in lancamentos?.Where(x => x.Filler)?.ToList() ?? [])
            Lancamentos?.Remove(item);
        while (Lancamentos?.Count < count)
            Lancamentos.Add(new LancamentoConciliacaoView() { Filler = true });
    }

    private void FillTransactions()
    {
        int count = Conciliado ? 19 : 18;
        if (Transactions?.Count == count)
            return;

        foreach (var item in Transactions?.Where(x => x.Filler)?.ToList() ?? [])
            Transactions?.Remove(item);
        while (Transactions?.Count < count)
            Transactions.Add(new BankTransactionView() { Filler = true });
    }

    public DateTime Data { get; set; }

    public ContaBancariaDTO? ContaBancaria { get; set; }

    public ObservableCollection<LancamentoConciliacaoView>? Lancamentos
    {
        get { return lancamentos; }
        set
        {
            // Replacing the collection sets each row's back-reference and the padding. It then
            // notifies both the list and every derived total.
            lancamentos = value;
            LinkLancamentos();
            FillLancamentos();
            RaisePropertyChanged("Lancamentos");
            RaisePropertiesChanged();
        }
    }

    public ObservableCollection<BankTransactionView>? Transactions
    {
        get { return transactions; }
        set
        {
            transactions = value;
            LinkTransactions();
            FillTransactions();
            RaisePropertyChanged("Transactions");
            RaisePropertiesChanged();
        }
    }

    public bool Conciliado
    {
        get { return conciliado; }
        set
        {
            conciliado = value;
            RaisePropertyChanged("Conciliado");
        }
    }

    /// <summary>
    /// Both sums use absolute values, so TotalSingle is entries minus exits. Entries of 100 and
    /// exits of -30 give 70.
    /// </summary>
    public decimal SaidaSingle => Lancamentos?.Where(x => x.Valor < 0).Sum(x => x.AbsValor).RoundCurrency() ?? 0;
    public decimal EntradaSingle => Lancamentos?.Where(x => x.Valor > 0).Sum(x => x.AbsValor).RoundCurrency() ?? 0;
    public decimal TotalSingle => EntradaSingle - SaidaSingle;

    /// <summary>
    /// SaidaBanco stays negative, so TotalBanco takes its absolute value. 100 and -30 give 70.
    /// </summary>
    public decimal SaidaBanco => Transactions?.Where(x => x.Valor < 0).Sum(x => x.Valor).RoundCurrency() ?? 0;
    public decimal EntradaBanco => Transactions?.Where(x => x.Valor > 0).Sum(x => x.Valor).RoundCurrency() ?? 0;
    public decimal TotalBanco => EntradaBanco - Math.Abs(SaidaBanco);

    /// <summary>
    /// Zero when the ledger total and the bank total agree.
    /// </summary>
    public decimal Diferenca => TotalSingle - TotalBanco;

    /// <summary>
    /// Linked rows are excluded, so these sums cover only rows still free to be linked.
    /// </summary>
    public decimal SelectedLancamentosValue => Lancamentos?.Where(x => !x.Linked && x.IsSelected)?.Sum(x => x.Valor).RoundCurrency() ?? 0;
    public decimal SelectedTransactionsValue => Transactions?.Where(x => !x.Linked && x.IsSelected)?.Sum(x => x.Valor).RoundCurrency() ?? 0;

    public decimal Saldo
    {
        get { return saldo; }
        set
        {
            saldo = value;
            RaisePropertyChanged("Saldo");
        }
    }

    public bool Viewing
    {
        get { return viewing; }
        set
        {
            viewing = value;
            RaisePropertyChanged("Viewing");
        }
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    protected void RaisePropertyChanged([CallerMemberName] string name = "")
        => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
}
