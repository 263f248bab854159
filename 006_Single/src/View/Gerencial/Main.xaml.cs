/*
 * Hosts the main tabbed workspace: it takes its MainViewModel from the app's service container
 * and, once constructed, listens on the shared weak-reference messenger for back-navigation
 * requests and for one request message per record type. Each record request acts on the Frame of
 * the selected tab: the frame steps forward if its journal has a forward entry, otherwise it
 * navigates to a newly built page, and the entity is then sent on as a CadastroEntityMsg, or as an
 * NfeMsg for XML import. Page handlers set full-screen margins, close flyouts, clear the module
 * selection, copy pinned state to tab containers and publish a title-bar margin.
 */
using ChromeTabs;
using CommunityToolkit.Mvvm.Messaging;
using Dominio.Enumerations;
using Dominio.DTO;
using MahApps.Metro.Controls;
using Microsoft.Extensions.DependencyInjection;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Single.Messages;
using Single.View.Cadastros;
using Single.View.Configuracoes;
using Single.View.Financeiro;
using Single.View.Movimentos;
using Single.View.Servicos;
using Single.ViewModel;

namespace Single.View.Gerencial
{
    /// <summary>
    /// Interação lógica para Main.xaml
    /// </summary>
    public partial class Main : Page
    {
        /// <summary>
        /// Builds the XAML tree, binds the view model and subscribes to every message this page
        /// reacts to. It does no navigation by itself.
        /// </summary>
        public Main()
        {
            // Runs first so that named elements such as tabControl and borderTab exist before
            // anything touches them.
            InitializeComponent();

            // GetService returns null when MainViewModel is not registered, and the ?. yields null
            // when Services is null, so DataContext can end up null here.
            DataContext = App.Current.Services?.GetService<MainViewModel>();

            // Called only from the constructor. WeakReferenceMessenger throws if the same
            // recipient registers the same message type twice, so running this again on the same
            // instance would fail. Weak registration lets the messenger drop its handlers once the
            // page is collected.
            RegisterAllMessages();
        }

        /// <summary>
        /// Switches tabControl and borderTab between two fixed top margins. It keeps no state, so a
        /// caller can send the same value twice without effect.
        /// </summary>
        public void FullScreen(bool fullScreen)
        {
            if (!fullScreen)
            {
                // Normal layout: the tab control sits 2 units below its slot and the border has no
                // offset.
                tabControl.Margin = new Thickness(0, 2, 0, 0);
                borderTab.Margin = new Thickness(0, 0, 0, 0);
            }
            else
            {
                // Full screen: negative top margins pull the tab control up 43 units and the
                // border 45 units, into the space above their slots. The 2-unit gap between them
                // stays the same.
                tabControl.Margin = new Thickness(0, -43, 0, 0);
                borderTab.Margin = new Thickness(0, -45, 0, 0);
            }
        }

        /// <summary>
        /// Resolved again on each call, so the handlers always act on whichever tab is selected
        /// when the message arrives. Yields null when no tab is selected or the selected tab has no
        /// Frame.
        /// </summary>
        private Frame? GetCurrentFrame() => (DataContext as MainViewModel).SelectedTab?.Frame;

        private void RegisterAllMessages()
        {
            // Plain back: goes back one step in the selected tab, and only when its journal
            // allows. Otherwise the message is ignored.
            WeakReferenceMessenger.Default.Register<GoBackMsg>(this, (r, m) =>
            {
                // The null-coalescing false covers both a missing frame and an empty back journal.
                if (GetCurrentFrame()?.NavigationService.CanGoBack ?? false)
                {
                    GetCurrentFrame()?.NavigationService.GoBack();
                }
            });

            // Forced back: first steps the selected tab back once, then resets every open tab to
            // the first page in its journal. The lambda is async and the handler delegate returns
            // void, so the Send that delivers this message returns at the await, before the tabs
            // are reset.
            WeakReferenceMessenger.Default.Register<ForceGoBackMsg>(this, async (r, m) =>
            {
                // Reads Frame.CanGoBack here, where the plain-back handler reads it through
                // NavigationService. Both gate the same single GoBack.
                if (GetCurrentFrame()?.CanGoBack ?? false)
                {
                    GetCurrentFrame()?.NavigationService.GoBack();
                }

                // The loop itself runs on the UI thread through Dispatcher.Invoke, because Frame
                // journals must be changed on the thread that owns them. Task.Run only moves the
                // wait off the UI thread.
                await Task.Run(() =>
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        // A null Tabs collection is replaced by an empty one, so the loop simply
                        // does nothing.
                        var tabs = ((DataContext as MainViewModel).Tabs ?? new ObservableCollection<ModelView.TabItem>());
                        foreach (var tab in tabs)
                        {
                            // Drops back entries until only the first page remains, then goes back
                            // to it. A tab whose Frame is null is skipped.
                            var frame = tab.Frame;
                            if (frame?.CanGoBack ?? false)
                            {
                                // BackStack is a non-generic IEnumerable, hence the Cast before
                                // LINQ. Skip(1).Any() is true while more than one entry remains,
                                // and RemoveBackEntry drops the newest one. Example: back stack C,
                                // B, A (newest first) with D shown; C and B are removed, A stays,
                                // and GoBack shows A.
                                while (frame.BackStack.Cast<object>().Skip(1).Any())
                                    frame.RemoveBackEntry();
                                // Runs only when CanGoBack was true, so at least the one remaining
                                // entry is there to go back to. The selected tab may already have
                                // gone back once, and is reset the same way.
                                frame.GoBack();
                            }
                        }
                    });
                });
            });

            // Pattern shared by every record request below: if the selected frame has a forward
            // entry, that page is reused whatever its type. A new page of the type for this
            // request is built only when the forward journal is empty. With no current frame, both
            // navigation calls are skipped by ?. but the entity message below is still sent.
            WeakReferenceMessenger.Default.Register<CadastroMsg<ClienteDTO>>(this, (r, m) =>
            {
                if (GetCurrentFrame()?.NavigationService.CanGoForward ?? false)
                    GetCurrentFrame()?.NavigationService.GoForward();
                else
                    GetCurrentFrame()?.NavigationService.Navigate(new CadastroCliente());

                // The entity is not passed to the page constructor. Instead it is sent on as a
                // CadastroEntityMsg of the same DTO type, after navigation has started, to
                // whatever is registered for that type when Send runs. m.Entity is passed through
                // unchanged, null included.
                WeakReferenceMessenger.Default.Send(new CadastroEntityMsg<ClienteDTO>(m.Entity));
            });

            // Administradora requests follow the same forward-or-new rule. A fresh page is a
            // CadastroAdministradora.
            WeakReferenceMessenger.Default.Register<CadastroMsg<AdministradoraDTO>>(this, (r, m) =>
            {
                if (GetCurrentFrame()?.NavigationService.CanGoForward ?? false)
                    GetCurrentFrame()?.NavigationService.GoForward();
                else
                    GetCurrentFrame()?.NavigationService.Navigate(new CadastroAdministradora());

                WeakReferenceMessenger.Default.Send(new CadastroEntityMsg<AdministradoraDTO>(m.Entity));
            });
            
            // Fornecedor requests: forward entry reused, else a new CadastroFornecedor, then the
            // entity is sent on.
            WeakReferenceMessenger.Default.Register<CadastroMsg<FornecedorDTO>>(this, (r, m) =>
            {
                if (GetCurrentFrame()?.NavigationService.CanGoForward ?? false)
                    GetCurrentFrame()?.NavigationService.GoForward();
                else
                    GetCurrentFrame()?.NavigationService.Navigate(new CadastroFornecedor());

                WeakReferenceMessenger.Default.Send(new CadastroEntityMsg<FornecedorDTO>(m.Entity));
            });
            
            // Funcionario requests use the same two steps, with CadastroFuncionario as the new
            // page.
            WeakReferenceMessenger.Default.Register<CadastroMsg<FuncionarioDTO>>(this, (r, m) =>
            {
                if (GetCurrentFrame()?.NavigationService.CanGoForward ?? false)
                    GetCurrentFrame()?.NavigationService.GoForward();
                else
                    GetCurrentFrame()?.NavigationService.Navigate(new CadastroFuncionario());

                WeakReferenceMessenger.Default.Send(new CadastroEntityMsg<FuncionarioDTO>(m.Entity));
            });
            
            // Socio requests: same rule, new page CadastroSocio, entity sent on as
            // CadastroEntityMsg<SocioDTO>.
            WeakReferenceMessenger.Default.Register<CadastroMsg<SocioDTO>>(this, (r, m) =>
            {
                if (GetCurrentFrame()?.NavigationService.CanGoForward ?? false)
                    GetCurrentFrame()?.NavigationService.GoForward();
                else
                    GetCurrentFrame()?.NavigationService.Navigate(new CadastroSocio());

                WeakReferenceMessenger.Default.Send(new CadastroEntityMsg<SocioDTO>(m.Entity));
            });

            // Produto requests navigate the current tab the same way, building CadastroProduto
            // when nothing is ahead.
            WeakReferenceMessenger.Default.Register<CadastroMsg<ProdutoDTO>>(this, (r, m) =>
            {
                if (GetCurrentFrame()?.NavigationService.CanGoForward ?? false)
                    GetCurrentFrame()?.NavigationService.GoForward();
                else
                    GetCurrentFrame()?.NavigationService.Navigate(new CadastroProduto());

                WeakReferenceMessenger.Default.Send(new CadastroEntityMsg<ProdutoDTO>(m.Entity));
            });
            
            // TipoLancamentoFinanceiro requests use the same rule, with
            // CadastroTipoLancamentoFinanceiro as the new page.
            WeakReferenceMessenger.Default.Register<CadastroMsg<TipoLancamentoFinanceiroDTO>>(this, (r, m) =>
            {
                if (GetCurrentFrame()?.NavigationService.CanGoForward ?? false)
                    GetCurrentFrame()?.NavigationService.GoForward();
                else
                    GetCurrentFrame()?.NavigationService.Navigate(new CadastroTipoLancamentoFinanceiro());

                WeakReferenceMessenger.Default.Send(new CadastroEntityMsg<TipoLancamentoFinanceiroDTO>(m.Entity));
            });

            // NaturezaTitulo requests: forward entry or a new CadastroNaturezaTitulo, then the
            // entity is sent on.
            WeakReferenceMessenger.Default.Register<CadastroMsg<NaturezaTituloDTO>>(this, (r, m) =>
            {
                if (GetCurrentFrame()?.NavigationService.CanGoForward ?? false)
                    GetCurrentFrame()?.NavigationService.GoForward();
                else
                    GetCurrentFrame()?.NavigationService.Navigate(new CadastroNaturezaTitulo());

                WeakReferenceMessenger.Default.Send(new CadastroEntityMsg<NaturezaTituloDTO>(m.Entity));
            });

            // Carteira requests follow the shared pattern, with CadastroCarteira as the new page.
            WeakReferenceMessenger.Default.Register<CadastroMsg<CarteiraDTO>>(this, (r, m) =>
            {
                if (GetCurrentFrame()?.NavigationService.CanGoForward ?? false)
                    GetCurrentFrame()?.NavigationService.GoForward();
                else
                    GetCurrentFrame()?.NavigationService.Navigate(new CadastroCarteira());

                WeakReferenceMessenger.Default.Send(new CadastroEntityMsg<CarteiraDTO>(m.Entity));
            });

            // ContaBancaria requests: same rule, new CadastroContaBancaria page.
            WeakReferenceMessenger.Default.Register<CadastroMsg<ContaBancariaDTO>>(this, (r, m) =>
            {
                if (GetCurrentFrame()?.NavigationService.CanGoForward ?? false)
                    GetCurrentFrame()?.NavigationService.GoForward();
                else
                    GetCurrentFrame()?.NavigationService.Navigate(new CadastroContaBancaria());

                WeakReferenceMessenger.Default.Send(new CadastroEntityMsg<ContaBancariaDTO>(m.Entity));
            });

            // CarteiraBancaria has its own message type and page, distinct from the Carteira
            // handler above. Each DTO type can have only one handler per recipient.
            WeakReferenceMessenger.Default.Register<CadastroMsg<CarteiraBancariaDTO>>(this, (r, m) =>
            {
                if (GetCurrentFrame()?.NavigationService.CanGoForward ?? false)
                    GetCurrentFrame()?.NavigationService.GoForward();
                else
                    GetCurrentFrame()?.NavigationService.Navigate(new CadastroCarteiraBancaria());

                WeakReferenceMessenger.Default.Send(new CadastroEntityMsg<CarteiraBancariaDTO>(m.Entity));
            });
            
            // NaturezaOperacao requests use the shared rule, with CadastroNaturezaOperacao as the
            // new page.
            WeakReferenceMessenger.Default.Register<CadastroMsg<NaturezaOperacaoDTO>>(this, (r, m) =>
            {
                if (GetCurrentFrame()?.NavigationService.CanGoForward ?? false)
                    GetCurrentFrame()?.NavigationService.GoForward();
                else
                    GetCurrentFrame()?.NavigationService.Navigate(new CadastroNaturezaOperacao());

                WeakReferenceMessenger.Default.Send(new CadastroEntityMsg<NaturezaOperacaoDTO>(m.Entity));
            });

            // FormaPagamento requests: forward entry or a new CadastroFormaPagamento.
            WeakReferenceMessenger.Default.Register<CadastroMsg<FormaPagamentoDTO>>(this, (r, m) =>
            {
                if (GetCurrentFrame()?.NavigationService.CanGoForward ?? false)
                    GetCurrentFrame()?.NavigationService.GoForward();
                else
                    GetCurrentFrame()?.NavigationService.Navigate(new CadastroFormaPagamento());

                WeakReferenceMessenger.Default.Send(new CadastroEntityMsg<FormaPagamentoDTO>(m.Entity));
            });
            
            // TipoPagamento requests follow the same two steps, with CadastroTipoPagamento as the
            // new page.
            WeakReferenceMessenger.Default.Register<CadastroMsg<TipoPagamentoDTO>>(this, (r, m) =>
            {
                if (GetCurrentFrame()?.NavigationService.CanGoForward ?? false)
                    GetCurrentFrame()?.NavigationService.GoForward();
                else
                    GetCurrentFrame()?.NavigationService.Navigate(new CadastroTipoPagamento());

                WeakReferenceMessenger.Default.Send(new CadastroEntityMsg<TipoPagamentoDTO>(m.Entity));
            });

            // Estoque requests: same rule, new CadastroEstoque page, then
            // CadastroEntityMsg<EstoqueDTO>.
            WeakReferenceMessenger.Default.Register<CadastroMsg<EstoqueDTO>>(this, (r, m) =>
            {
                if (GetCurrentFrame()?.NavigationService.CanGoForward ?? false)
                    GetCurrentFrame()?.NavigationService.GoForward();
                else
                    GetCurrentFrame()?.NavigationService.Navigate(new CadastroEstoque());

                WeakReferenceMessenger.Default.Send(new CadastroEntityMsg<EstoqueDTO>(m.Entity));
            });

            // ICMS taxation requests navigate to CadastroTributacaoICMS when nothing is ahead.
            WeakReferenceMessenger.Default.Register<CadastroMsg<TributacaoICMSDTO>>(this, (r, m) =>
            {
                if (GetCurrentFrame()?.NavigationService.CanGoForward ?? false)
                    GetCurrentFrame()?.NavigationService.GoForward();
                else
                    GetCurrentFrame()?.NavigationService.Navigate(new CadastroTributacaoICMS());

                WeakReferenceMessenger.Default.Send(new CadastroEntityMsg<TributacaoICMSDTO>(m.Entity));
            });

            // IPI taxation requests use the same pattern, with CadastroTributacaoIPI as the new
            // page.
            WeakReferenceMessenger.Default.Register<CadastroMsg<TributacaoIPIDTO>>(this, (r, m) =>
            {
                if (GetCurrentFrame()?.NavigationService.CanGoForward ?? false)
                    GetCurrentFrame()?.NavigationService.GoForward();
                else
                    GetCurrentFrame()?.NavigationService.Navigate(new CadastroTributacaoIPI());

                WeakReferenceMessenger.Default.Send(new CadastroEntityMsg<TributacaoIPIDTO>(m.Entity));
            });

            // PIS/COFINS taxation requests: forward entry or a new CadastroTributacaoPISCOFINS.
            WeakReferenceMessenger.Default.Register<CadastroMsg<TributacaoPISCOFINSDTO>>(this, (r, m) =>
            {
                if (GetCurrentFrame()?.NavigationService.CanGoForward ?? false)
                    GetCurrentFrame()?.NavigationService.GoForward();
                else
                    GetCurrentFrame()?.NavigationService.Navigate(new CadastroTributacaoPISCOFINS());

                WeakReferenceMessenger.Default.Send(new CadastroEntityMsg<TributacaoPISCOFINSDTO>(m.Entity));
            });

            // ConfiguracaoFiscalProduto requests follow the shared rule, with
            // CadastroConfiguracaoFiscalProduto as the new page.
            WeakReferenceMessenger.Default.Register<CadastroMsg<ConfiguracaoFiscalProdutoDTO>>(this, (r, m) =>
            {
                if (GetCurrentFrame()?.NavigationService.CanGoForward ?? false)
                    GetCurrentFrame()?.NavigationService.GoForward();
                else
                    GetCurrentFrame()?.NavigationService.Navigate(new CadastroConfiguracaoFiscalProduto());

                WeakReferenceMessenger.Default.Send(new CadastroEntityMsg<ConfiguracaoFiscalProdutoDTO>(m.Entity));
            });

            // Ncm requests: same two steps, new page CadastroNcm.
            WeakReferenceMessenger.Default.Register<CadastroMsg<NcmDTO>>(this, (r, m) =>
            {
                if (GetCurrentFrame()?.NavigationService.CanGoForward ?? false)
                    GetCurrentFrame()?.NavigationService.GoForward();
                else
                    GetCurrentFrame()?.NavigationService.Navigate(new CadastroNcm());

                WeakReferenceMessenger.Default.Send(new CadastroEntityMsg<NcmDTO>(m.Entity));
            });
            
            // SerieDocumentoFiscal requests use CadastroSerieDocumentoFiscal as the new page.
            WeakReferenceMessenger.Default.Register<CadastroMsg<SerieDocumentoFiscalDTO>>(this, (r, m) =>
            {
                if (GetCurrentFrame()?.NavigationService.CanGoForward ?? false)
                    GetCurrentFrame()?.NavigationService.GoForward();
                else
                    GetCurrentFrame()?.NavigationService.Navigate(new CadastroSerieDocumentoFiscal());

                WeakReferenceMessenger.Default.Send(new CadastroEntityMsg<SerieDocumentoFiscalDTO>(m.Entity));
            });
            
            // Titulo requests follow the same rule, but the page built here is Titulo, with no
            // Cadastro prefix.
            WeakReferenceMessenger.Default.Register<CadastroMsg<TituloDTO>>(this, (r, m) =>
            {
                if (GetCurrentFrame()?.NavigationService.CanGoForward ?? false)
                    GetCurrentFrame()?.NavigationService.GoForward();
                else
                    GetCurrentFrame()?.NavigationService.Navigate(new Titulo());

                WeakReferenceMessenger.Default.Send(new CadastroEntityMsg<TituloDTO>(m.Entity));
            });
            
            // LancamentoFinanceiro requests likewise build a page named LancamentoFinanceiro, not
            // a Cadastro page.
            WeakReferenceMessenger.Default.Register<CadastroMsg<LancamentoFinanceiroDTO>>(this, (r, m) =>
            {
                if (GetCurrentFrame()?.NavigationService.CanGoForward ?? false)
                    GetCurrentFrame()?.NavigationService.GoForward();
                else
                    GetCurrentFrame()?.NavigationService.Navigate(new LancamentoFinanceiro());

                WeakReferenceMessenger.Default.Send(new CadastroEntityMsg<LancamentoFinanceiroDTO>(m.Entity));
            });
            
            // ConfiguracaoBoleto requests: forward entry or a new CadastroConfiguracaoBoleto.
            WeakReferenceMessenger.Default.Register<CadastroMsg<ConfiguracaoBoletoDTO>>(this, (r, m) =>
            {
                if (GetCurrentFrame()?.NavigationService.CanGoForward ?? false)
                    GetCurrentFrame()?.NavigationService.GoForward();
                else
                    GetCurrentFrame()?.NavigationService.Navigate(new CadastroConfiguracaoBoleto());

                WeakReferenceMessenger.Default.Send(new CadastroEntityMsg<ConfiguracaoBoletoDTO>(m.Entity));
            });
            
            // Contrato requests use the shared pattern, with CadastroContrato as the new page.
            WeakReferenceMessenger.Default.Register<CadastroMsg<ContratoDTO>>(this, (r, m) =>
            {
                if (GetCurrentFrame()?.NavigationService.CanGoForward ?? false)
                    GetCurrentFrame()?.NavigationService.GoForward();
                else
                    GetCurrentFrame()?.NavigationService.Navigate(new CadastroContrato());

                WeakReferenceMessenger.Default.Send(new CadastroEntityMsg<ContratoDTO>(m.Entity));
            });
            
            // Movimento requests build a Movimento page when the forward journal is empty.
            WeakReferenceMessenger.Default.Register<CadastroMsg<MovimentoDTO>>(this, (r, m) =>
            {
                if (GetCurrentFrame()?.NavigationService.CanGoForward ?? false)
                    GetCurrentFrame()?.NavigationService.GoForward();
                else
                    GetCurrentFrame()?.NavigationService.Navigate(new Movimento());

                WeakReferenceMessenger.Default.Send(new CadastroEntityMsg<MovimentoDTO>(m.Entity));
            });
            
            // ConfiguracaoEmail requests: same rule, new CadastroConfiguracaoEmail page.
            WeakReferenceMessenger.Default.Register<CadastroMsg<ConfiguracaoEmailDTO>>(this, (r, m) =>
            {
                if (GetCurrentFrame()?.NavigationService.CanGoForward ?? false)
                    GetCurrentFrame()?.NavigationService.GoForward();
                else
                    GetCurrentFrame()?.NavigationService.Navigate(new CadastroConfiguracaoEmail());

                WeakReferenceMessenger.Default.Send(new CadastroEntityMsg<ConfiguracaoEmailDTO>(m.Entity));
            });
            
            // PerfilUsuario requests navigate to CadastroPerfilUsuario when nothing is ahead.
            WeakReferenceMessenger.Default.Register<CadastroMsg<PerfilUsuarioDTO>>(this, (r, m) =>
            {
                if (GetCurrentFrame()?.NavigationService.CanGoForward ?? false)
                    GetCurrentFrame()?.NavigationService.GoForward();
                else
                    GetCurrentFrame()?.NavigationService.Navigate(new CadastroPerfilUsuario());

                WeakReferenceMessenger.Default.Send(new CadastroEntityMsg<PerfilUsuarioDTO>(m.Entity));
            });
            
            // Transferencia requests follow the same two steps, with CadastroTransferencia as the
            // new page.
            WeakReferenceMessenger.Default.Register<CadastroMsg<TransferenciaDTO>>(this, (r, m) =>
            {
                if (GetCurrentFrame()?.NavigationService.CanGoForward ?? false)
                    GetCurrentFrame()?.NavigationService.GoForward();
                else
                    GetCurrentFrame()?.NavigationService.Navigate(new CadastroTransferencia());

                WeakReferenceMessenger.Default.Send(new CadastroEntityMsg<TransferenciaDTO>(m.Entity));
            });
            
            // Bem requests: forward entry or a new CadastroBem, then the entity is sent on.
            WeakReferenceMessenger.Default.Register<CadastroMsg<BemDTO>>(this, (r, m) =>
            {
                if (GetCurrentFrame()?.NavigationService.CanGoForward ?? false)
                    GetCurrentFrame()?.NavigationService.GoForward();
                else
                    GetCurrentFrame()?.NavigationService.Navigate(new CadastroBem());

                WeakReferenceMessenger.Default.Send(new CadastroEntityMsg<BemDTO>(m.Entity));
            });
            
            // NaturezaServico requests use CadastroNaturezaServico as the new page.
            WeakReferenceMessenger.Default.Register<CadastroMsg<NaturezaServicoDTO>>(this, (r, m) =>
            {
                if (GetCurrentFrame()?.NavigationService.CanGoForward ?? false)
                    GetCurrentFrame()?.NavigationService.GoForward();
                else
                    GetCurrentFrame()?.NavigationService.Navigate(new CadastroNaturezaServico());

                WeakReferenceMessenger.Default.Send(new CadastroEntityMsg<NaturezaServicoDTO>(m.Entity));
            });

            // Servico requests build a page named Servico rather than a Cadastro page.
            WeakReferenceMessenger.Default.Register<CadastroMsg<ServicoDTO>>(this, (r, m) =>
            {
                if (GetCurrentFrame()?.NavigationService.CanGoForward ?? false)
                    GetCurrentFrame()?.NavigationService.GoForward();
                else
                    GetCurrentFrame()?.NavigationService.Navigate(new Servico());

                WeakReferenceMessenger.Default.Send(new CadastroEntityMsg<ServicoDTO>(m.Entity));
            });
            
            // CartaoCorporativo requests: same rule, new CadastroCartaoCorporativo.
            WeakReferenceMessenger.Default.Register<CadastroMsg<CartaoCorporativoDTO>>(this, (r, m) =>
            {
                if (GetCurrentFrame()?.NavigationService.CanGoForward ?? false)
                    GetCurrentFrame()?.NavigationService.GoForward();
                else
                    GetCurrentFrame()?.NavigationService.Navigate(new CadastroCartaoCorporativo());

                WeakReferenceMessenger.Default.Send(new CadastroEntityMsg<CartaoCorporativoDTO>(m.Entity));
            });
            
            // ConfiguracaoPdv requests navigate to CadastroConfiguracaoPdv when the journal has
            // nothing ahead.
            WeakReferenceMessenger.Default.Register<CadastroMsg<ConfiguracaoPdvDTO>>(this, (r, m) =>
            {
                if (GetCurrentFrame()?.NavigationService.CanGoForward ?? false)
                    GetCurrentFrame()?.NavigationService.GoForward();
                else
                    GetCurrentFrame()?.NavigationService.Navigate(new CadastroConfiguracaoPdv());

                WeakReferenceMessenger.Default.Send(new CadastroEntityMsg<ConfiguracaoPdvDTO>(m.Entity));
            });
            
            // Cartao requests have their own handler, separate from CartaoCorporativo, with
            // CadastroCartao as the new page.
            WeakReferenceMessenger.Default.Register<CadastroMsg<CartaoDTO>>(this, (r, m) =>
            {
                if (GetCurrentFrame()?.NavigationService.CanGoForward ?? false)
                    GetCurrentFrame()?.NavigationService.GoForward();
                else
                    GetCurrentFrame()?.NavigationService.Navigate(new CadastroCartao());

                WeakReferenceMessenger.Default.Send(new CadastroEntityMsg<CartaoDTO>(m.Entity));
            });
            
            // Relatorio requests use the shared pattern, with CadastroRelatorio as the new page.
            WeakReferenceMessenger.Default.Register<CadastroMsg<RelatorioDTO>>(this, (r, m) =>
            {
                if (GetCurrentFrame()?.NavigationService.CanGoForward ?? false)
                    GetCurrentFrame()?.NavigationService.GoForward();
                else
                    GetCurrentFrame()?.NavigationService.Navigate(new CadastroRelatorio());

                WeakReferenceMessenger.Default.Send(new CadastroEntityMsg<RelatorioDTO>(m.Entity));
            });
            
            // TemplateEmail requests: forward entry or a new CadastroTemplateEmail.
            WeakReferenceMessenger.Default.Register<CadastroMsg<TemplateEmailDTO>>(this, (r, m) =>
            {
                if (GetCurrentFrame()?.NavigationService.CanGoForward ?? false)
                    GetCurrentFrame()?.NavigationService.GoForward();
                else
                    GetCurrentFrame()?.NavigationService.Navigate(new CadastroTemplateEmail());

                WeakReferenceMessenger.Default.Send(new CadastroEntityMsg<TemplateEmailDTO>(m.Entity));
            });
            
            // XML import uses the same forward-or-new navigation, with ImportacaoXmlNfe as the new
            // page. It sends on an NfeMsg instead of a CadastroEntityMsg.
            WeakReferenceMessenger.Default.Register<ImportarXmlNfeMsg>(this, (r, m) =>
            {
                if (GetCurrentFrame()?.NavigationService.CanGoForward ?? false)
                    GetCurrentFrame()?.NavigationService.GoForward();
                else
                    GetCurrentFrame()?.NavigationService.Navigate(new ImportacaoXmlNfe());

                // The three values of the request are copied into the NfeMsg in the same order.
                WeakReferenceMessenger.Default.Send(new NfeMsg(m.Nfe, m.NfeDTO, m.IdManifestacao));
            });
        }

        /// <summary>
        /// sender is the element this handler is attached to in XAML. The module selection is
        /// cleared only when that element is none of the three menus and the selected-module menu
        /// is visible.
        /// </summary>
        private void Page_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender != MainMenu && sender != MainMenuSide && sender != MainMenuSelected)
            {
                // default(Modules) is the enum's zero value. The view model is expected to react
                // to that change.
                if (MainMenuSelected.IsVisible)
                    (DataContext as MainViewModel).ModuloSelected = default(Modules);
            }

            // Both flyouts close on every mouse down that reaches this handler, including those
            // from the menus themselves.
            flyout.IsOpen = false;
            flyoutEmail.IsOpen = false;
        }

        /// <summary>
        /// Copies the pinned flag from each bound TabItem model onto the tab container ChromeTabs
        /// generates for it.
        /// </summary>
        private void tabControl_ContainerItemPreparedForOverride(object sender, ContainerOverrideEventArgs e)
        {
            // Set before the type check, so the event is marked handled even when the model is not
            // a ModelView.TabItem or no container was supplied.
            e.Handled = true;

            // The pattern match both tests the model's type and binds it, so IsPinned is read only
            // from a real TabItem.
            if (e.TabItem is not null && e.Model is ModelView.TabItem item)
            {
                e.TabItem.IsPinned = item.IsPinned;
            }
        }

        /// <summary>
        /// Turns the panel's new width into a left margin and sends it to whatever listens for
        /// MarginTitleBarTextMsg.
        /// </summary>
        private void WrapPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Left margin is the width plus a fixed 120, and the other sides are 0. Example: a
            // width of 300 gives Thickness(420, 0, 0, 0).
            Thickness margin = new(e.NewSize.Width + 120, 0, 0, 0);

            WeakReferenceMessenger.Default.Send(new MarginTitleBarTextMsg(margin));
        }
    }
}
