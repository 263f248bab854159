/*
 * Shows a modal quick-entry form for one financial entry on a given bank account and returns the
 * entry to the caller through LancamentoFinanceiro. The constructor fills the bindable fields and
 * locks date and amount when the caller supplied them. It then starts loading the entry types
 * without awaiting them, filtered by the sign of the given amount. Save_Click builds the DTO and
 * closes with DialogResult true; the close button and the Enter key close with false.
 */
using ApiClient;
using CommunityToolkit.Mvvm.Input;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Info;
using Single.Helper;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;


namespace Single.Controls
{
    public partial class CadastroRapidoLancamentoFinanceiro : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Blank or whitespace descricao becomes null. A missing date defaults to today. A missing
        /// amount shows as 0. LoadTiposLancamento runs last so it can read _value, which has
        /// already been set.
        /// </summary>
        public CadastroRapidoLancamentoFinanceiro(DateTime? data, decimal? valor, ContaBancariaDTO contaBancaria, string descricao = "")
        {
            InitializeComponent();
            this.DataContext = this;
            this.Descricao = string.IsNullOrWhiteSpace(descricao) ? null : descricao;
            this.Data = data is null ? DateTime.Today : data;
            this._value = valor;
            // The form shows the absolute amount: valor -150 shows 150, while _value keeps -150 so
            // the type filter can still see the sign.
            this.Valor = valor is null ? 0 : Math.Abs(valor.Value);
            // A value the caller supplied is marked locked, presumably so the bound view keeps the
            // user from editing it.
            this.LockedData = data is not null;
            this.LockedValor = valor is not null;
            _contaBancaria = contaBancaria;
            LoadTiposLancamento();
        }

        private ContaBancariaDTO _contaBancaria;

        /// <summary>
        /// Raw, signed amount from the caller. It is kept only to choose the credit/debit filter
        /// when types are loaded.
        /// </summary>
        private decimal? _value;

        private bool lockedData;
        public bool LockedData
        {
            get { return lockedData; }
            set { lockedData = value; RaisePropertyChanged(); }
        }

        private bool lockedValor;
        public bool LockedValor
        {
            get { return lockedValor; }
            set { lockedValor = value; RaisePropertyChanged(); }
        }

        private ObservableCollection<TipoLancamentoFinanceiroDTO> tiposLancamento;
        public ObservableCollection<TipoLancamentoFinanceiroDTO> TiposLancamento
        {
            get { return tiposLancamento; }
            set { tiposLancamento = value; RaisePropertyChanged(); }
        }

        private TipoLancamentoFinanceiroDTO tipoLancamento;
        public TipoLancamentoFinanceiroDTO TipoLancamento
        {
            get { return tipoLancamento; }
            set { tipoLancamento = value; RaisePropertyChanged(); }
        }


        /// <summary>
        /// This is async void and started from the constructor, so the window can appear before the
        /// list arrives. A failure sets DialogResult false and then shows the error message.
        /// </summary>
        private async void LoadTiposLancamento()
        {
            var result = await ApiHandler.TipoLancamentoFinanceiroController().Search(new SearchTipoLancamentoFinanceiroInfo
            {
                OperacaoComTitulo = false,
                OperacaoFinanceiraCom = Dominio.Enumerations.OperacaoFinanceiraCom.Outros,
                TipoLancamento = _value is null ? null : (_value.Value > 0 ? Dominio.Enumerations.TipoLancamento.Credito : Dominio.Enumerations.TipoLancamento.Debito)

            });
            if (!result.IsSuccess)
            {
                DialogResult = false;
                DialogHelper.MessageBox("Erro ao carregar os tipos de lançamento");
                return;
            }
            // A null Items list is replaced by an empty collection. FirstOrDefault then leaves
            // TipoLancamento null when no type matches.
            TiposLancamento = new(result.Value.Items ?? new());
            TipoLancamento = TiposLancamento.FirstOrDefault();
        }

        private string descricao;
        public string Descricao
        {
            get { return descricao; }
            set { descricao = value; RaisePropertyChanged(); }
        }

        private DateTime? data;
        public DateTime? Data
        {
            get { return data; }
            set { data = value; RaisePropertyChanged(); }
        }

        private decimal valor;
        public decimal Valor
        {
            get { return valor; }
            set { valor = value; RaisePropertyChanged(); }
        }

        private string observacoes;
        public string Observacoes
        {
            get { return observacoes; }
            set { observacoes = value; RaisePropertyChanged(); }
        }

        public LancamentoFinanceiroDTO LancamentoFinanceiro { get; set; }
        /// <summary>
        /// Enter does not submit the form: it closes the dialog with DialogResult false, the same
        /// as Close_Click.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                DialogResult = false;
                return;

            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged([CallerMemberName] string name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// The caller should read LancamentoFinanceiro only after the dialog returns true;
        /// otherwise it stays unset. The amount sent is the displayed Valor, so it is the absolute
        /// value unless the user edited it.
        /// </summary>
        private void Save_Click(object sender, RoutedEventArgs e)
        {
            this.LancamentoFinanceiro = new LancamentoFinanceiroDTO
            {
                TipoLancamentoFinanceiro = this.TipoLancamento,
                DataLancamento = this.Data,
                Valor = this.Valor,
                ContaBancaria = _contaBancaria,
                Observacoes = this.Observacoes
            };

            DialogResult = true;
        }
    }
}
