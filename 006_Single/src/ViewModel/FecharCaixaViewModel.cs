/*
 * Shows the closing report of the register held in the session and lets the user close that
 * register and print the report. Loaded resets everything and fetches the general report. The
 * product, product-group, employee and withdrawal lists are fetched only when their checkbox is
 * first ticked, through the matching *Selected setter. FecharCaixa saves the register with a
 * closing time, moves the final balance between wallets, prints, clears the register from the
 * session and closes the dialog. Print and the transfer both read the report and the selection
 * flags, so the view has to be loaded before either is used.
 */
using ApiClient;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Dominio;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Info;
using Dominio.Results;
using Single.Extensions;
using Single.Helper;
using Single.Messages;
using Single.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Windows;

namespace Single.ViewModel
{
    /// <summary>
    /// Each Caixa* request is made with the id of Session.Caixa. When the session holds no
    /// register, every loader, Print and FecharCaixa return without doing anything.
    /// </summary>
    public class FecharCaixaViewModel : ViewModelBase
    {
        /// <summary>
        /// Per-list guards that stop a second request while the view stays open. Loaded clears
        /// them, so each new opening of the view fetches the lists again the first time they are
        /// ticked.
        /// </summary>
        bool _produtosLoaded = false;
        bool _gruposProdutoLoaded = false;
        bool _funcionariosLoaded = false;
        bool _sangriasLoaded = false;

        private bool geralSelected;
        private RelatorioCaixaGeralDTO relatorioCaixa;
        private bool produtoSelected;
        private ObservableCollection<CaixaProdutoDTO> produtos;
        private bool grupoProdutoSelected;
        private ObservableCollection<CaixaGrupoProdutoDTO> gruposProduto;
        private bool funcionarioSelected;
        private ObservableCollection<CaixaFuncionarioDTO> funcionarios;
        private bool sangriaSelected;
        private ObservableCollection<SangriaDTO> sangrias;

        public FecharCaixaViewModel(ISessionService session) : base(session)
        {
            FecharCaixaCommand = new RelayCommand(FecharCaixa);
            PrintCommand = new RelayCommand(Print);
        }

        /// <summary>
        /// Clears the load guards and puts an empty report in place before the request. This way,
        /// the bindings never show figures left over from an earlier register, and with no register
        /// the empty report is all that is shown.
        /// </summary>
        protected override async void Loaded()
        {
            _produtosLoaded = false;
            _gruposProdutoLoaded = false;
            _funcionariosLoaded = false;
            _sangriasLoaded = false;

            RelatorioCaixa = new RelatorioCaixaGeralDTO();

            if (Session.Caixa == null)
                return;

            var result = await ApiClient.ApiHandler.CaixaController().GetRelatorioCaixa(Session.Caixa.Id);

            // ProccessResult returns false when the request failed, and the empty report set above
            // is kept.
            if (result.ProccessResult<RelatorioCaixaGeralDTO>(this))
            {
                RelatorioCaixa = result.Value;
            }
        }

        /// <summary>
        /// The guard is set before the await, so ticking the box again while the request is pending
        /// starts no second request. It also stays set after a failure, so a retry happens only
        /// after Loaded runs again. The other three loaders follow the same steps.
        /// </summary>
        private async void LoadProdutos()
        {
            if (_produtosLoaded || Session.Caixa == null)
                return;

            _produtosLoaded = true;

            var result = await ApiClient.ApiHandler.CaixaController().GetProdutosCaixa(Session.Caixa.Id);

            var produtosItems = new ObservableCollection<CaixaProdutoDTO>();

            if (result.ProccessResult<List<CaixaProdutoDTO>>(this))
            {
                foreach (var item in result.Value)
                {
                    produtosItems.Add(item);
                }

                Produtos = produtosItems;
            }

            // After a failed request, a list loaded earlier is kept. Only when none exists is the
            // empty collection assigned, so FillItems below never runs on null.
            if (Produtos == null)
                Produtos = produtosItems;

            Produtos.FillItems(8);
        }

        private async void LoadGruposProduto()
        {
            if (_gruposProdutoLoaded || Session.Caixa == null)
                return;

            _gruposProdutoLoaded = true;

            var result = await ApiClient.ApiHandler.CaixaController().GetGruposProdutoCaixa(Session.Caixa.Id);

            var produtosItems = new ObservableCollection<CaixaGrupoProdutoDTO>();

            if (result.ProccessResult<List<CaixaGrupoProdutoDTO>>(this))
            {
                foreach (var item in result.Value)
                {
                    produtosItems.Add(item);
                }

                GruposProduto = produtosItems;
            }

            if (GruposProduto == null)
                GruposProduto = produtosItems;

            GruposProduto.FillItems(8);
        }

        private async void LoadFuncionarios()
        {
            if (_funcionariosLoaded || Session.Caixa == null)
                return;

            _funcionariosLoaded = true;

            var result = await ApiClient.ApiHandler.CaixaController().GetFuncionariosCaixa(Session.Caixa.Id);

            var produtosItems = new ObservableCollection<CaixaFuncionarioDTO>();

            if (result.ProccessResult<List<CaixaFuncionarioDTO>>(this))
            {
                foreach (var item in result.Value)
                {
                    produtosItems.Add(item);
                }

                Funcionarios = produtosItems;
            }

            if (Funcionarios == null)
                Funcionarios = produtosItems;

            Funcionarios.FillItems(8);
        }

        private async void LoadSangrias()
        {
            if (_sangriasLoaded || Session.Caixa == null)
                return;

            _sangriasLoaded = true;

            var result = await ApiClient.ApiHandler.SangriaController().GetByCaixa(Session.Caixa.Id);

            var produtosItems = new ObservableCollection<SangriaDTO>();

            if (result.ProccessResult<List<SangriaDTO>>(this))
            {
                foreach (var item in result.Value)
                {
                    produtosItems.Add(item);
                }

                Sangrias = produtosItems;
            }

            if (Sangrias == null)
                Sangrias = produtosItems;

            Sangrias.FillItems(8);
        }

        public RelayCommand FecharCaixaCommand { get; set; }

        public RelayCommand PrintCommand { get; set; }

        /// <summary>
        /// Sets Modal while the options dialog and the report request run. Each exit path resets
        /// it: cancelled dialog, failed request, success or exception.
        /// </summary>
        private async void Print()
        {
            if (Session.Caixa == null)
                return;

            Modal = true;

            // Starts the dialog from the current checkbox states, so the options the user already
            // ticked on screen are preselected.
            var parameters = new ReportFechamentoCaixaInfo()
            {
                Geral = GeralSelected,
                Produtos = ProdutoSelected,
                ProdutosGrupo = GrupoProdutoSelected,
                Sangrias = SangriaSelected,
                VendasFuncionario = FuncionarioSelected
            };

            try
            {
                parameters = DialogPdvHelper.RelatorioFechamentoCaixa(parameters);

                // A null result means the options dialog was dismissed. Nothing is requested, and
                // control falls through to reset Modal.
                if (parameters != null)
                {
                    parameters.IdCaixa = Session.Caixa.Id;

                    var result = await ApiClient.ApiHandler.CaixaController().ReportFechamentoCaixa(parameters);

                    // A failed request resets Modal before returning.
                    if (!result.ProccessResult<MemoryStream>(this))
                    {
                        Modal = false;
                        return;
                    }

                    // When a printer is configured, the PDF goes straight to it as one copy.
                    // Otherwise it opens in the report viewer.
                    if (!string.IsNullOrWhiteSpace(Session.Settings?.Printer))
                    {
                        PrinterHelper.PrintPdf(result.Value, Session.Settings.Printer, 1);
                    }
                    else
                        DialogHelper.ReportViewer(new RelatorioInfo()
                        {
                            FormatoRelatorio = Dominio.Enumerations.FormatoRelatorio.Pdf,
                            FileCache = result.Value,
                            Relatorio = "Fechamento do Caixa"
                        });
                }

                Modal = false;
            }
            catch (Exception)
            {
                Modal = false;
            }
        }

        /// <summary>
        /// Closes the register on the server, transfers the final balance, prints, clears it from
        /// the session and closes the dialog, in that order.
        /// </summary>
        async void FecharCaixa()
        {
            // The register is captured once, so the closing date, the save and the transfer all
            // use the same object.
            var caixa = Session.Caixa;

            if (caixa == null)
                return;

            if (!DialogHelper.YesOrNo("Deseja realmente fechar o caixa?"))
                return;

            // The closing time is set only after the user confirms. Declining leaves the session's
            // register untouched.
            caixa.DataFechamento = DateTime.Now;

            var result = await ApiClient.ApiHandler.CaixaController().Save(caixa);

            if (result.ProccessResult<CaixaDTO>(this))
            {
                // Moves the final balance out of the PDV's wallet and into the default wallet,
                // using the debit and credit entry types from the financial settings. If the
                // report never loaded or has no value, the amount is 0.
                var result2 = await ApiClient.ApiHandler.TransferenciaController().Save(new TransferenciaDTO()
                {
                    LancamentoFinanceiroOrigem = new LancamentoFinanceiroDTO()
                    {
                        Carteira = Session.Pdv?.Carteira,
                        Valor = relatorioCaixa?.SaldoFinal ?? 0,
                        DataLancamento = DateTime.Now,
                        TipoLancamentoFinanceiro = Session.ConfiguracaoFinanceiro?.TipoLancamentoFinanceiroDebitoSaldoFinal
                    },
                    LancamentoFinanceiroDestino = new LancamentoFinanceiroDTO()
                    {
                        Carteira = Session.ConfiguracaoFinanceiro?.CarteiraPadrao,
                        Valor = relatorioCaixa?.SaldoFinal ?? 0,
                        DataLancamento = DateTime.Now,
                        TipoLancamentoFinanceiro = Session.ConfiguracaoFinanceiro?.TipoLancamentoFinanceiroCreditoSaldoFinal
                    }
                });

                // This outcome does not stop the flow. Printing, clearing the session and closing
                // the dialog run whether or not the transfer was accepted.
                result2.ProccessResult<TransferenciaDTO>(this);

                // Print runs before SetCaixa(null) so it still finds Session.Caixa and reads its id.
                Print();

                // Print is not awaited. The dialog can close and the register can be cleared while
                // the report request is still pending.
                SessionHelper.SetCaixa(null);

                WeakReferenceMessenger.Default.Send<CloseDialogMsg>();
            }
        }

        public bool GeralSelected
        {
            get => geralSelected;
            set
            {
                geralSelected = value;
                RaisePropertyChanged();
            }
        }

        public RelatorioCaixaGeralDTO RelatorioCaixa
        {
            get => relatorioCaixa;
            set
            {
                relatorioCaixa = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Ticking loads the product list once per view load. Unticking keeps the data and only
        /// changes the flag that Print sends. The group, employee and withdrawal flags below behave
        /// the same way.
        /// </summary>
        public bool ProdutoSelected
        {
            get => produtoSelected;
            set
            {
                produtoSelected = value;

                if (value)
                {
                    LoadProdutos();
                }

                RaisePropertyChanged();
            }
        }

        public ObservableCollection<CaixaProdutoDTO> Produtos
        {
            get => produtos;
            set
            {
                produtos = value;
                RaisePropertyChanged();
            }
        }

        public bool GrupoProdutoSelected
        {
            get => grupoProdutoSelected;
            set
            {
                grupoProdutoSelected = value;

                if (value)
                {
                    LoadGruposProduto();
                }

                RaisePropertyChanged();
            }
        }

        public ObservableCollection<CaixaGrupoProdutoDTO> GruposProduto
        {
            get => gruposProduto;
            set
            {
                gruposProduto = value;
                RaisePropertyChanged();
            }
        }

        public bool FuncionarioSelected
        {
            get => funcionarioSelected;
            set
            {
                funcionarioSelected = value;

                if (value)
                {
                    LoadFuncionarios();
                }

                RaisePropertyChanged();
            }
        }

        public ObservableCollection<CaixaFuncionarioDTO> Funcionarios
        {
            get => funcionarios;
            set
            {
                funcionarios = value;
                RaisePropertyChanged();
            }
        }

        public bool SangriaSelected
        {
            get => sangriaSelected;
            set
            {
                sangriaSelected = value;

                if (value)
                {
                    LoadSangrias();
                }

                RaisePropertyChanged();
            }
        }

        public ObservableCollection<SangriaDTO> Sangrias
        {
            get => sangrias;
            set
            {
                sangrias = value;
                RaisePropertyChanged();
            }
        }
    }
}
