/*
 * Static helpers that open the application's modal windows and file pickers and return what the
 * user chose, so callers get a value, or null, false or an empty string, instead of handling
 * windows themselves. Nearly every window helper follows the same sequence: mark the main window
 * modal, build the dialog owned by MainWindow.THIS, prime its view model, call ShowDialog, release
 * the modal state, and read the result only when the dialog closed with true. Many wrap this in a
 * try block whose catch releases the modal state with false as a second argument and returns an
 * empty result, so a failure looks the same as a cancel to the caller. The search dialogs take
 * their grid layout from GetColumns. The file and folder pickers remember the last location in the
 * session settings, and one NfeDialog instance is handed out through GetNfeSender.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using CommunityToolkit.Mvvm.Messaging;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Info;
using Dominio.Log;
using Microsoft.Win32;
using Single.Controls;
using Single.Factory;
using Single.Messages;
using Single.Model;
using Single.Model.Enumerations;
using Single.ModelView;
using Single.Services;
using Single.View;
using Single.View.Configuracoes;
using Single.View.Financeiro;
using Single.View.Movimentos;
using Single.View.Pagamento;
using Single.View.Relatorios;
using Single.View.Servicos;
using Single.ViewModel;
using static Single.Helper.DialogHelper;
using ContaBancariaDTO = Dominio.DTO.ContaBancariaDTO;
using MessageBox = Single.Controls.MessageBox;
using ModeloDocumentoFiscal = Dominio.Enumerations.ModeloDocumentoFiscal;

namespace Single.Helper
{
    public class DialogHelper
    {
        /// <summary>
        /// Created once, when DialogHelper's static fields are initialized, so its Owner is
        /// whatever MainWindow.THIS holds at that moment; GetNfeSender clears and returns this same
        /// instance on every call instead of building a new window.
        /// </summary>
        private static NfeDialog NFEDIALOG = new NfeDialog { Owner = MainWindow.THIS, ShowInTaskbar = false };

        /// <summary>
        /// Selects the pattern GetFilter supplies to the open and save pickers; a value without a
        /// case in GetFilter yields an empty string, which SaveFileDialog skips and File assigns as
        /// is.
        /// </summary>
        public enum FilterFile
        {
            Txt,
            REM,
            RET,
            Pdf,
            Pfx,
            Csv,
            Xml,
            Xlsx,
            IMG,
            Zip,
            Ofx
        }

        /// <summary>
        /// Asks a yes-or-no question and returns the control's Response once it closes. It differs
        /// from the MessageBox helper only by passing true as the third constructor argument and by
        /// returning Response. An exception while building or showing the dialog returns false, the
        /// same value a No answer gives, so callers cannot tell the two apart.
        /// </summary>
        public static bool YesOrNo(string message)
        {
            try
            {
                // Set before the dialog is created and cleared with the one-argument
                // SetModal(false) after ShowDialog returns; the catch path instead passes false as
                // a second argument.
                MainWindow.THIS?.SetModal(true);

                // MessageBox here names the Single.Controls.MessageBox control through the using
                // alias, not the static method of the same name further down.
                var dialog = new MessageBox("Notificação", message, true)
                    { Owner = MainWindow.THIS, ShowInTaskbar = false };

                // ShowDialog blocks until the window closes, so Response below already holds the
                // user's answer.
                dialog.ShowDialog();

                MainWindow.THIS?.SetModal(false);

                return dialog.Response;
            }
            catch (Exception)
            {
                MainWindow.THIS?.SetModal(false, false);
                return false;
            }
        }

        /// <summary>
        /// Collects a justification text for the given operation and optional fiscal document
        /// model. The text is returned only when DialogResult is true; a cancelled dialog and an
        /// exception both give string.Empty, so an empty result has to be read as no justification.
        /// </summary>
        public static string Justificativa(OperacaoJustificativa operacaoJustificativa, ModeloDocumentoFiscal? modeloDocumento = default)
        {
            try
            {
                MainWindow.THIS?.SetModal(true);

                // 15 and 255 are fixed arguments passed with the operation and model; changing
                // them changes every prompt opened through this helper.
                var dialog = new JustificativaDialog(operacaoJustificativa, 15, 255, modeloDocumento)
                    { Owner = MainWindow.THIS, ShowInTaskbar = false };

                dialog.ShowDialog();

                MainWindow.THIS?.SetModal(false);

                // DialogResult is a nullable bool; a window closed without setting it leaves null,
                // which fails the == true test and yields string.Empty.
                return dialog.DialogResult == true ? dialog.Text : string.Empty;
            }
            catch
            {
                MainWindow.THIS?.SetModal(false, false);
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the typed password only when the dialog's Response is true; otherwise, and on
        /// any exception, string.Empty.
        /// </summary>
        public static string Password()
        {
            try
            {
                MainWindow.THIS?.SetModal(true);

                var dialog = new PasswordInputDialog()
                {
                    Owner = MainWindow.THIS,
                    ShowInTaskbar = false
                };

                dialog.ShowDialog();

                MainWindow.THIS?.SetModal(false);

                return dialog.Response ? dialog.Password : string.Empty;
            }
            catch (Exception)
            {
                MainWindow.THIS?.SetModal(false, false);
                return string.Empty;
            }
        }

        /// <summary>
        /// Opens a one-line text prompt titled by title and passes forceInput to the dialog
        /// unchanged. The text is returned only when Response is true; a refusal and a failure both
        /// return string.Empty.
        /// </summary>
        public static string Input(string title, bool forceInput = false)
        {
            try
            {
                MainWindow.THIS?.SetModal(true);

                var dialog = new InputDialog(title, forceInput)
                {
                    Owner = MainWindow.THIS,
                    ShowInTaskbar = false
                };

                dialog.ShowDialog();

                MainWindow.THIS?.SetModal(false);

                return dialog.Response ? dialog.Text : string.Empty;
            }
            catch (Exception)
            {
                MainWindow.THIS?.SetModal(false, false);
                return string.Empty;
            }
        }

        /// <summary>
        /// Shows a notice with no return value; Relatorio, ReportViewer and both Share overloads
        /// call it from their catch blocks to show exception text.
        /// </summary>
        public static void MessageBox(string message)
        {
            try
            {
                MainWindow.THIS?.SetModal(true);

                var dialog = new MessageBox("Notificação", message, false)
                    { Owner = MainWindow.THIS, ShowInTaskbar = false };

                dialog.ShowDialog();

                MainWindow.THIS?.SetModal(false);
            }
            catch
            {
                MainWindow.THIS?.SetModal(false, false);
            }
        }

        /// <summary>
        /// Opens the movement item editor and returns the edited item, or null when the user
        /// cancels or anything throws. A new ItemMovimentoViewModel is built with the session
        /// service, then primed in a fixed order: the natureza and interstate flag are awaited
        /// first, and only after that is an existing item loaded with SetEntity. Passing null for
        /// itemMovimento opens the editor without loading an item.
        /// </summary>
        public static async Task<ItemMovimentoDTO> ItemMovimento(ISessionService sessionService, NaturezaOperacaoDTO naturezaOperacao, ItemMovimentoDTO itemMovimento = null, bool operacaoInterestadual = false)
        {
            try
            {
                // Modal is set before the await, so the main window stays modal while SetNatureza
                // runs as well as while the dialog is open.
                MainWindow.THIS?.SetModal(true);

                var itemDialog = new ItemMovimento { Owner = MainWindow.THIS, DataContext = new ItemMovimentoViewModel(sessionService) };

                // Awaited before ShowDialog, so the window is shown only after this task
                // completes; an exception from it lands in the catch and gives null.
                await (itemDialog.DataContext as ItemMovimentoViewModel).SetNatureza(naturezaOperacao, operacaoInterestadual);

                if (itemMovimento != null)
                {
                    (itemDialog.DataContext as ItemMovimentoViewModel).SetEntity(itemMovimento);
                }

                // A window closed without setting DialogResult gives null, which ?? turns into
                // false and so into a null return.
                var result = itemDialog.ShowDialog() ?? false;

                // On this success path the second argument to SetModal is true, while the catch
                // path passes false.
                MainWindow.THIS?.SetModal(false, true);

                // GetEntity is read only on a true result, so a cancelled edit never reaches the
                // caller.
                return result ? (itemDialog.DataContext as ItemMovimentoViewModel).GetEntity() : null;
            }
            catch
            {
                MainWindow.THIS?.SetModal(false, false);
                return null;
            }
        }

        /// <summary>
        /// Same flow as ItemMovimento without the awaited set-up: a new ItemServicoViewModel is
        /// created per call, an existing item is loaded only when one is given, and the edited item
        /// is returned only after a true close; cancel or exception gives null.
        /// </summary>
        public static ItemServicoDTO ItemServico(ISessionService sessionService, ItemServicoDTO itemServico = null)
        {
            try
            {
                MainWindow.THIS?.SetModal(true);

                var dialog = new ItemServico { Owner = MainWindow.THIS, DataContext = new ItemServicoViewModel(sessionService) };

                if (itemServico != null)
                {
                    (dialog.DataContext as ItemServicoViewModel).SetEntity(itemServico);
                }

                var result = dialog.ShowDialog() ?? false;

                MainWindow.THIS?.SetModal(false, true);

                return result ? (dialog.DataContext as ItemServicoViewModel).GetEntity() : null;
            }
            catch
            {
                MainWindow.THIS?.SetModal(false, false);
                return null;
            }
        }

        /// <summary>
        /// Opens the payment window for a list of sale items. Its DataContext is not set here; the
        /// code casts whatever the Pagamento view holds to PagamentoViewModel, and if that cast
        /// gives null the call throws and the method returns null. Unlike the other editors here, a
        /// cancel still returns an object: Pagamento holds GetEntity's value and Result is false,
        /// so callers must check Result and also handle the null an exception produces.
        /// </summary>
        public static Single.Model.PagamentoResult Pagamento(List<ItemVenda> itens,
            bool isOrcamento,
            NaturezaTituloDTO naturezaTitulo,
            List<ItemPagamentoDTO> itensPagamento = null)
        {
            try
            {
                MainWindow.THIS?.SetModal(true);

                var pagamentoDialog = new Pagamento
                {
                    Owner = MainWindow.THIS,
                    ShowInTaskbar = false
                };

                (pagamentoDialog.DataContext as PagamentoViewModel).SetItens(itens, isOrcamento, naturezaTitulo, itensPagamento);

                // The return value of ShowDialog is not kept; DialogResult is read from the window
                // below instead.
                pagamentoDialog.ShowDialog();

                MainWindow.THIS?.SetModal(false, true);

                // Built on both confirm and cancel; Result is DialogResult with null mapped to
                // false.
                return new Single.Model.PagamentoResult
                {
                    Pagamento = (pagamentoDialog.DataContext as PagamentoViewModel).GetEntity(),
                    Result = pagamentoDialog.DialogResult ?? false
                };
            }
            catch
            {
                MainWindow.THIS?.SetModal(false, false);
                return null;
            }
        }

        /// <summary>
        /// Same flow as the list overload, but the payment view model is primed from an existing
        /// movement with SetMovimento; cancel again yields an object with Result false, and null
        /// comes back only on an exception.
        /// </summary>
        public static Single.Model.PagamentoResult Pagamento(MovimentoDTO movimento)
        {
            try
            {
                MainWindow.THIS?.SetModal(true);

                var pagamentoDialog = new Pagamento
                {
                    Owner = MainWindow.THIS,
                    ShowInTaskbar = false
                };

                (pagamentoDialog.DataContext as PagamentoViewModel).SetMovimento(movimento);

                pagamentoDialog.ShowDialog();

                MainWindow.THIS?.SetModal(false, true);

                return new Single.Model.PagamentoResult
                {
                    Pagamento = (pagamentoDialog.DataContext as PagamentoViewModel).GetEntity(),
                    Result = pagamentoDialog.DialogResult ?? false
                };
            }
            catch
            {
                MainWindow.THIS?.SetModal(false, false);
                return null;
            }
        }
        
        /// <summary>
        /// Service variant of Pagamento: SetServico primes the view model, and the result rules
        /// match the other two overloads.
        /// </summary>
        public static Single.Model.PagamentoResult Pagamento(ServicoDTO servico)
        {
            try
            {
                MainWindow.THIS?.SetModal(true);

                var pagamentoDialog = new Pagamento
                {
                    Owner = MainWindow.THIS,
                    ShowInTaskbar = false
                };

                (pagamentoDialog.DataContext as PagamentoViewModel).SetServico(servico);

                pagamentoDialog.ShowDialog();

                MainWindow.THIS?.SetModal(false, true);

                return new Single.Model.PagamentoResult
                {
                    Pagamento = (pagamentoDialog.DataContext as PagamentoViewModel).GetEntity(),
                    Result = pagamentoDialog.DialogResult ?? false
                };
            }
            catch
            {
                MainWindow.THIS?.SetModal(false, false);
                return null;
            }
        }

        /// <summary>
        /// Shows the Pix window built from pixDTO, the printer name and the visualizando flag, and
        /// returns true only when it closes with DialogResult true; cancel and exceptions both
        /// return false.
        /// </summary>
        public static bool Pix(PixDTO pixDTO, string printer, bool visualizando = false)
        {
            try
            {
                MainWindow.THIS?.SetModal(true);

                var dialog = new View.Pagamento.Pix(pixDTO, printer, visualizando)
                    { Owner = MainWindow.THIS, ShowInTaskbar = false };

                var result = dialog.ShowDialog() ?? false;

                MainWindow.THIS?.SetModal(false, true);

                return result;
            }
            catch
            {
                MainWindow.THIS?.SetModal(false, false);
                return false;
            }
        }

        /// <summary>
        /// Lets the user choose one card from cartoes under the given title; the dialog's Cartao is
        /// returned only after a true close, otherwise null.
        /// </summary>
        public static CartaoDTO Cartoes(List<CartaoDTO> cartoes, string title)
        {
            try
            {
                MainWindow.THIS?.SetModal(true);

                var dialog = new Cartoes(cartoes, title) { Owner = MainWindow.THIS, ShowInTaskbar = false };

                var result = dialog.ShowDialog() ?? false;

                MainWindow.THIS?.SetModal(false, true);

                return result ? dialog.Cartao : null;
            }
            catch
            {
                MainWindow.THIS?.SetModal(false, false);

                return null;
            }
        }

        /// <summary>
        /// Shows card details for one payment item against the given card list and returns nothing,
        /// so callers get no confirm-or-cancel signal from this method; exceptions are swallowed
        /// after the modal state is released.
        /// </summary>
        public static void DetailsCartao(ItemPagamentoDTO itemPagamento, List<CartaoDTO> cartoes)
        {
            try
            {
                MainWindow.THIS?.SetModal(true);

                var dialog = new DetailsCartao(itemPagamento, cartoes) { Owner = MainWindow.THIS, ShowInTaskbar = false };

                var result = dialog.ShowDialog();

                MainWindow.THIS?.SetModal(false, true);
            }
            catch
            {
                MainWindow.THIS?.SetModal(false, false);
            }
        }

        /// <summary>
        /// Title counterpart of DetailsCartao: shows details for one payment item under the given
        /// title natureza and likewise gives the caller no result.
        /// </summary>
        public static void DetailsTitulo(ItemPagamentoDTO itemPagamento, NaturezaTituloDTO naturezaTitulo)
        {
            try
            {
                MainWindow.THIS?.SetModal(true);

                var dialog = new DetailsTitulo(itemPagamento, naturezaTitulo) { Owner = MainWindow.THIS, ShowInTaskbar = false };

                var result = dialog.ShowDialog();

                MainWindow.THIS?.SetModal(false, true);
            }
            catch
            {
                MainWindow.THIS?.SetModal(false, false);
            }
        }

        /// <summary>
        /// Opens the settlement window for the given title items. A new BaixaTituloViewModel
        /// receives the items, the optional settlement date and the optional bank account, in that
        /// order, before the window is shown; dataBaixa and contaBancaria are passed on even when
        /// null. The value from GetEntity is returned only after a true close; cancel or exception
        /// gives null.
        /// </summary>
        public static BaixaTituloDTO BaixaTitulo(ISessionService sessionService, List<ItemTituloDTO> itensTitulo, System.DateTime? dataBaixa = default, ContaBancariaDTO contaBancaria = null)
        {
            try
            {
                MainWindow.THIS?.SetModal(true);

                var dialog = new BaixaTitulo
                    { Owner = MainWindow.THIS, DataContext = new BaixaTituloViewModel(sessionService) };

                (dialog.DataContext as BaixaTituloViewModel).SetItens(itensTitulo);

                (dialog.DataContext as BaixaTituloViewModel).SetDataBaixa(dataBaixa);

                (dialog.DataContext as BaixaTituloViewModel).SetConta(contaBancaria);

                var result = dialog.ShowDialog() ?? false;

                MainWindow.THIS?.SetModal(false, true);

                return result ? (dialog.DataContext as BaixaTituloViewModel).GetEntity() : null;
            }
            catch
            {
                MainWindow.THIS?.SetModal(false, false);
                return null;
            }
        }

        /// <summary>
        /// Opens the registration page for entity type T inside a generic CadastroDialog and
        /// returns the page's entity. PageFactory picks the page by T; if it gives none, nothing
        /// opens and null comes back. The entity to edit, or null, does not go through any
        /// constructor: it is sent as a CadastroDialogEntityMsg&lt;T&gt; on the default
        /// WeakReferenceMessenger after page and dialog exist and before ShowDialog, so its
        /// receiver has to be registered by then.
        /// </summary>
        public static T CadastroDialog<T>(T entity = null) where T : EntityDTO, new()
        {
            try
            {
                MainWindow.THIS?.SetModal(true);

                var page = PageFactory.GetPage<T>();

                // The modal state set above is released here because this early return skips the
                // release after ShowDialog.
                if (page is null)
                {
                    MainWindow.THIS?.SetModal(false, false);
                    return default;
                }

                var dialog = new CadastroDialog(page) { Owner = MainWindow.THIS };

                (page.DataContext as ViewModelBase).IsDialog = true;

                // Sent after IsDialog is set to true and before the window is shown.
                WeakReferenceMessenger.Default.Send(new CadastroDialogEntityMsg<T>(entity));

                var result = dialog.ShowDialog();

                MainWindow.THIS?.SetModal(false, true);

                (page.DataContext as ViewModelBase).IsDialog = false;

                // ?? binds tighter than ?:, so result ?? false is evaluated first and a null
                // result counts as cancel. On true the page is cast to CadastroBase<T> and its
                // Entity returned; a page of another type makes the cast null, the access throw
                // and the catch return null.
                return result ?? false ? (page as CadastroBase<T>).Entity : default;
            }
            catch
            {
                // On failure a CloseDialogMsg goes out on the default messenger before the modal
                // state is released.
                WeakReferenceMessenger.Default.Send(new CloseDialogMsg());

                MainWindow.THIS?.SetModal(false, false);

                return default;
            }
        }

        /// <summary>
        /// Picks one corporate card item through a search dialog whose view model is created and
        /// attached here. There is no try block, so exceptions from the dialog go to the caller; on
        /// a normal close the selected item is returned only for a true result, otherwise null.
        /// </summary>
        public static ItemCartaoCorporativoDTO SearchItemCartaoCorporativo(ISessionService sessionService)
        {
            MainWindow.THIS?.SetModal(true);
            
            var dialog = new SearchCartaoCorporativoDialog { Owner = MainWindow.THIS };
            var viewModel = new SearchCartaoCorporativoViewModel(sessionService);
            
            dialog.DataContext = viewModel;

            var result = dialog.ShowDialog() ?? false;

            // Called after the window has closed and before the modal state is released; the other
            // search helpers keep this order.
            dialog.UnregisterMessages();

            MainWindow.THIS?.SetModal(false, true);

            return result ? viewModel.GetSelectedItem() : null;
        }
        
        /// <summary>
        /// Imports a corporate card file for the given card into fatura. SetFatura is called before
        /// the view model becomes the DataContext. After a true close the view model's Fatura is
        /// returned; cancel or exception gives null.
        /// </summary>
        public static Single.Model.FaturaCartaoCorporativo ImportArquivoCartaoCorporativo(ISessionService sessionService, CartaoCorporativoDTO cartaoCorporativo, Single.Model.FaturaCartaoCorporativo fatura)
        {
            try
            {
                MainWindow.THIS?.SetModal(true);
            
                var dialog = new ImportArquivoCartaoCorporativoDialog { Owner = MainWindow.THIS, ShowInTaskbar = false };
                var viewModel = new ImportArquivoCartaoCorporativoViewModel(sessionService);
            
                viewModel.SetFatura(cartaoCorporativo, fatura);
                
                dialog.DataContext = viewModel;

                var result = dialog.ShowDialog() ?? false;

                // Same order as the search helpers: unregister after close, then release the modal
                // state.
                dialog.UnregisterMessages();

                MainWindow.THIS?.SetModal(false, true);

                return result ? viewModel.Fatura : null;
            }
            catch
            {
                MainWindow.THIS?.SetModal(false, false);
                return null;
            }
        }

        /// <summary>
        /// Multi-select search: asks GetResult for a grid with a checkbox column and returns the
        /// checked items, or null when the dialog is cancelled or fails.
        /// </summary>
        public static List<T> SearchSelectable<T>(ISessionService sessionService, ISearchInfo searchInfo = null) where T : EntityDTO, new()
        {
            return GetResult<T>(sessionService, searchInfo, true)?.GetSelectedItems();
        }

        /// <summary>
        /// Shared engine behind Search and SearchSelectable. It builds a SearchDialog with a new
        /// SearchDialogViewModel&lt;T&gt;, applies the search parameters, takes T's columns from
        /// GetColumns and, for multi-select, adds a checkbox column. On a true close it returns the
        /// whole view model, so each caller reads either SelectedItem or GetSelectedItems; on
        /// cancel or exception it returns null, which both callers pass on through ?..
        /// </summary>
        private static SearchDialogViewModel<T> GetResult<T>(ISessionService sessionService, ISearchInfo searchInfo = null, bool isCheckable = false) where T : EntityDTO, new()
        {
            try
            {
                MainWindow.THIS?.SetModal(true);

                var dialog = new SearchDialog { Owner = MainWindow.THIS };

                // Without parameters the search starts on active records, page 1, 100 rows per
                // page.
                searchInfo ??= new SearchInfo { Status = SearchEntityStatus.Ativo, Page = 1, Take = 100 };

                var viewModel = new SearchDialogViewModel<T>(sessionService);

                // Applied before the view model is attached as DataContext and before the columns
                // are set.
                viewModel.SetSearchInfo(searchInfo);

                dialog.DataContext = viewModel;

                // GetColumns builds new column objects on every call, so the width change below
                // affects only this grid.
                var columns = GetColumns(typeof(T));

                // Every layout from GetColumns adds up to 1305 wide. For a checkbox grid the last
                // column gives up 40 so the total stays the same: the fallback layout becomes 40 +
                // 140 + 1125 = 1305. A last column without a width is treated as 40 and ends at 0.
                if (isCheckable)
                {
                    var last = columns.Last().Width ?? new GridLength(40);

                    columns.Last().Width = new GridLength(last.Value - 40);

                    // Inserted at index 0 so the checkbox is the first column.
                    columns.Insert(0,
                        new DataGridCheckboxColumn()
                        {
                            Width = new GridLength(40)
                        });
                }

                // The whole list replaces the grid's columns in one assignment.
                dialog.GetDataGrid().Columns = columns;

                var result = dialog.ShowDialog();

                dialog.UnregisterMessages();

                MainWindow.THIS?.SetModal(false, true);

                // The view model, not an item, is returned, leaving the choice of single or
                // multiple selection to the caller.
                return result ?? false ? viewModel : null;
            }
            catch (Exception)
            {
                MainWindow.THIS?.SetModal(false, false);
                return null;
            }
        }
        
        /// <summary>
        /// Single-select search over T; returns the selected item after a true close, or null when
        /// GetResult gives null.
        /// </summary>
        public static T Search<T>(ISessionService sessionService, ISearchInfo searchInfo = null) where T : EntityDTO ,new()
        {
            return GetResult<T>(sessionService, searchInfo)?.SelectedItem;
        }

        /// <summary>
        /// Opens the title search, passing searchTituloInfo to SetParameters even when null, and
        /// returns the selected titles after a true close, otherwise null. There is no try block,
        /// so exceptions go to the caller.
        /// </summary>
        public static List<ItemTituloDTO> SelectTitulo(ISessionService sessionService, SearchTituloInfo searchTituloInfo = null)
        {
            MainWindow.THIS?.SetModal(true);

            var dialog = new SearchTituloDialog { Owner = MainWindow.THIS };

            var viewModel = new SearchTituloViewModel(sessionService);

            viewModel.SetParameters(searchTituloInfo);

            dialog.DataContext = viewModel;

            var result = dialog.ShowDialog();

            dialog.UnregisterMessages();

            MainWindow.THIS?.SetModal(false, true);

            // result == true here and result ?? false in the sibling methods give the same answer:
            // only a true DialogResult counts.
            return result == true ? viewModel.GetSelectedItems() : null;
        }
        
        /// <summary>
        /// Multi-select movement search with no parameters; returns the selected movements after a
        /// true close, otherwise null.
        /// </summary>
        public static List<MovimentoDTO> SelectMovimento(ISessionService sessionService)
        {
            MainWindow.THIS?.SetModal(true);

            var dialog = new SearchMovimentoDialog { Owner = MainWindow.THIS };

            var viewModel = new SearchMovimentoViewModel(sessionService);

            dialog.DataContext = viewModel;

            var result = dialog.ShowDialog();

            dialog.UnregisterMessages();

            MainWindow.THIS?.SetModal(false, true);

            return result ?? false ? viewModel.GetSelectedItems() : null;
        }
        
        /// <summary>
        /// Service counterpart of SelectMovimento, with the same flow and result rules.
        /// </summary>
        public static List<ServicoDTO> SelectServico(ISessionService sessionService)
        {
            MainWindow.THIS?.SetModal(true);

            var dialog = new SearchServicoDialog { Owner = MainWindow.THIS };

            var viewModel = new SearchServicoViewModel(sessionService);

            dialog.DataContext = viewModel;

            var result = dialog.ShowDialog();

            dialog.UnregisterMessages();

            MainWindow.THIS?.SetModal(false, true);

            return result ?? false ? viewModel.GetSelectedItems() : null;
        }

        /// <summary>
        /// Returns the search grid layout for an entity type: each listed DTO gets its own headers,
        /// bound property names and widths, and any other type falls back to a Código plus
        /// Descrição pair. Every branch creates new column objects, so callers may change them
        /// freely. Each layout's widths add up to 1305, the total GetResult keeps when it moves 40
        /// from the last column to the checkbox.
        /// </summary>
        private static List<DataGridColumn> GetColumns(Type type)
        {
            if (type == typeof(GrupoEmpresarialDTO))
            {

                return
                [
                    new DataGridColumn
                    {
                        // Binding holds the DTO property name as a plain string, so the compiler
                        // does not check it against the DTO.
                        Header = "Código",
                        Binding = "Codigo",
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Width = new GridLength(140)
                    },
                    new DataGridColumn
                    {
                        Header = "Nome",
                        Binding = "Nome",
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Width = new GridLength(1165)
                    }
                ];
            }

            // Banco binds its code column to CodigoBanco rather than Codigo.
            if (type == typeof(BancoDTO))
            {
                return
                [
                    new DataGridColumn
                    {
                        Header = "Código",
                        Binding = "CodigoBanco",
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Width = new GridLength(140)
                    },
                    new DataGridColumn
                    {
                        Header = "Descrição",
                        Binding = "Descricao",
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Width = new GridLength(1165)
                    }
                ];
            }

            // Three columns: 140 + 180 + 985 = 1305.
            if (type == typeof(ProdutoDTO))
            {
                return
                [
                    new DataGridColumn
                    {
                        Header = "Código",
                        Binding = "Codigo",
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Width = new GridLength(140)
                    },
                    new DataGridColumn
                    {
                        Header = "Referência",
                        Binding = "Referencia",
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Width = new GridLength(180)
                    },
                    new DataGridColumn
                    {
                        Header = "Descrição",
                        Binding = "Descricao",
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Width = new GridLength(985)
                    }
                ];
            }

            // Five columns: 140 + 240 + 485 + 140 + 300 = 1305; the last binds the property named
            // Banco.
            if (type == typeof(CarteiraBancariaDTO))
            {
                return
                [
                    new DataGridColumn
                    {
                        Header = "Código",
                        Binding = "Codigo",
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Width = new GridLength(140)
                    },
                    new DataGridColumn
                    {
                        Header = "Código da Carteira",
                        Binding = "CodigoCarteira",
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Width = new GridLength(240)
                    },
                    new DataGridColumn
                    {
                        Header = "Descrição",
                        Binding = "Descricao",
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Width = new GridLength(485)
                    },
                    new DataGridColumn
                    {
                        Header = "Variação",
                        Binding = "Variacao",
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Width = new GridLength(140)
                    },
                    new DataGridColumn
                    {
                        Header = "Banco",
                        Binding = "Banco",
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Width = new GridLength(300)
                    }
                ];
            }

            // ContaBancariaDTO is Dominio.DTO.ContaBancariaDTO through the using alias; widths 140
            // + 445 + 210 + 210 + 300 = 1305.
            if (type == typeof(ContaBancariaDTO))
            {
                return
                [
                    new DataGridColumn
                    {
                        Header = "Código",
                        Binding = "Codigo",
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Width = new GridLength(140)
                    },
                    new DataGridColumn
                    {
                        Header = "Descrição",
                        Binding = "Descricao",
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Width = new GridLength(445)
                    },
                    new DataGridColumn
                    {
                        Header = "Agência",
                        Binding = "Agencia",
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Width = new GridLength(210)
                    },
                    new DataGridColumn
                    {
                        Header = "Conta",
                        Binding = "Conta",
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Width = new GridLength(210)
                    },
                    new DataGridColumn
                    {
                        Header = "Banco",
                        Binding = "Banco",
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Width = new GridLength(300)
                    }
                ];
            }

            // The two enum-typed columns name EnumToStringConverter by string as their converter;
            // widths 140 + 765 + 200 + 200 = 1305.
            if (type == typeof(TipoLancamentoFinanceiroDTO))
            {
                return
                [
                    new DataGridColumn
                    {
                        Header = "Código",
                        Binding = "Codigo",
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Width = new GridLength(140)
                    },
                    new DataGridColumn
                    {
                        Header = "Descrição",
                        Binding = "Descricao",
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Width = new GridLength(765)
                    },
                    new DataGridColumn
                    {
                        Header = "Operação Com",
                        Binding = "OperacaoFinanceiraCom",
                        Converter = "EnumToStringConverter",
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Width = new GridLength(200)
                    },
                    new DataGridColumn
                    {
                        Header = "Tipo de Lanc.",
                        Binding = "TipoLancamento",
                        Converter = "EnumToStringConverter",
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Width = new GridLength(200)
                    }
                ];
            }

            // The code tables from here through CodigoANPDTO share one two-column layout and
            // differ only in the property bound to Código.
            if (type == typeof(CnaeDTO))
            {
                return
                [
                    new DataGridColumn
                    {
                        Header = "Código",
                        Binding = "CodigoCnae",
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Width = new GridLength(140)
                    },
                    new DataGridColumn
                    {
                        Header = "Descrição",
                        Binding = "Descricao",
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Width = new GridLength(1165)
                    }
                ];
            }
            if (type == typeof(AtividadeMunicipioDTO))
            {
                return
                [
                    new DataGridColumn
                    {
                        Header = "Código",
                        Binding = "CodigoAtividade",
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Width = new GridLength(140)
                    },
                    new DataGridColumn
                    {
                        Header = "Descrição",
                        Binding = "Descricao",
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Width = new GridLength(1165)
                    }
                ];
            }
            
            if (type == typeof(NcmDTO))
            {
                return
                [
                    new DataGridColumn
                    {
                        Header = "Código",
                        Binding = "CodigoNcm",
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Width = new GridLength(140)
                    },
                    new DataGridColumn
                    {
                        Header = "Descrição",
                        Binding = "Descricao",
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Width = new GridLength(1165)
                    }
                ];
            }

            if (type == typeof(CestDTO))
            {
                return
                [
                    new DataGridColumn
                    {
                        Header = "Código",
                        Binding = "CodigoCest",
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Width = new GridLength(140)
                    },
                    new DataGridColumn
                    {
                        Header = "Descrição",
                        Binding = "Descricao",
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Width = new GridLength(1165)
                    }
                ];
            }

            if (type == typeof(CfopDTO))
            {
                return
                [
                    new DataGridColumn
                    {
                        Header = "Código",
                        Binding = "CodigoCfop",
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Width = new GridLength(140)
                    },
                    new DataGridColumn
                    {
                        Header = "Descrição",
                        Binding = "Descricao",
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Width = new GridLength(1165)
                    }
                ];
            }

            if (type == typeof(CodigoANPDTO))
            {
                return
                [
                    new DataGridColumn
                    {
                        Header = "Código",
                        Binding = "CodigoAnp",
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Width = new GridLength(140)
                    },
                    new DataGridColumn
                    {
                        Header = "Descrição",
                        Binding = "Descricao",
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Width = new GridLength(1165)
                    }
                ];
            }

            // Binds Codigo and Email, again 140 + 1165.
            if (type == typeof(ConfiguracaoEmailDTO))
            {
                return
                [
                    new DataGridColumn
                    {
                        Header = "Código",
                        Binding = "Codigo",
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Width = new GridLength(140)
                    },
                    new DataGridColumn
                    {
                        Header = "Email",
                        Binding = "Email",
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Width = new GridLength(1165)
                    }
                ];
            }

            // Unlike the other checks, which need an exact type match, this one also accepts any
            // subclass of PessoaDTO, so derived person types share this layout. Nome shows
            // Fantasia and R. Social shows Nome; widths 140 + 400 + 385 + 380 = 1305.
            if (type.IsSubclassOf(typeof(PessoaDTO)) || type == typeof(PessoaDTO))
            {
                return
                [
                    new()
                    {
                        Header = "Código",
                        Binding = "Codigo",
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Width = new GridLength(140)
                    },
                    new()
                    {
                        Header = "Nome",
                        Binding = "Fantasia",
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Width = new GridLength(400)
                    },
                    new()
                    {
                        Header = "R. Social",
                        Binding = "Nome",
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Width = new GridLength(385)
                    },
                    new()
                    {
                        Header = "CPF/CNPJ",
                        Binding = "DocIdentificacao",
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Width = new GridLength(380)
                    },
                ];
            }

            // Widths 140 + 400 + 565 + 200 = 1305; only Valor carries a StringFormat, C.
            if (type == typeof(MovimentoDTO))
            {
                return
                [
                    new()
                    {
                        Header = "Código",
                        Binding = "Codigo",
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Width = new GridLength(140)
                    },
                    new()
                    {
                        Header = "Natureza",
                        Binding = "NaturezaOperacao",
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Width = new GridLength(400)
                    },
                    new()
                    {
                        Header = "Cliente",
                        Binding = "Destinatario",
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Width = new GridLength(565)
                    },
                    new()
                    {
                        Header = "Valor",
                        Binding = "ValorTotal",
                        StringFormat = "C",
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Width = new GridLength(200)
                    },
                ];
            }

            // Série carries StringFormat D3; widths 140 + 660 + 505 = 1305.
            if (type == typeof(SerieDocumentoFiscalDTO))
            {
                return
                [
                    new DataGridColumn
                    {
                        Header = "Código",
                        Binding = "Codigo",
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Width = new GridLength(140)
                    },
                    new DataGridColumn
                    {
                        Header = "Série",
                        Binding = "Serie",
                        StringFormat = "D3",
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Width = new GridLength(660)
                    },
                    new DataGridColumn
                    {
                        Header = "Último Número",
                        Binding = "UltimoNumero",
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Width = new GridLength(505)
                    }
                ];
            }

            // Fallback for every type without its own branch, binding by name to Codigo and
            // Descricao.
            return
            [
                new DataGridColumn
                {
                    Header = "Código",
                    Binding = "Codigo",
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Width = new GridLength(140)
                },
                new DataGridColumn
                {
                    Header = "Descrição",
                    Binding = "Descricao",
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Width = new GridLength(1165)
                }
            ];
        }

        /// <summary>
        /// Maps a FilterFile to a picker filter of the form description|pattern, where the pattern
        /// may list several extensions separated by semicolons, as in the image entry. Values
        /// without a case give string.Empty.
        /// </summary>
        private static string GetFilter(FilterFile filterFile)
        {
            return filterFile switch
            {
                FilterFile.Txt => "Arquivo de Texto (*.txt)|*.txt",
                FilterFile.REM => "Arquivo REM (*.REM)|*.REM",
                FilterFile.RET => "Arquivo RET (*.RET)|*.RET",
                FilterFile.Pdf => "Arquivo Pdf (*.pdf)|*.pdf",
                FilterFile.Pfx => "Arquivo Pfx (*.pfx)|*.pfx",
                FilterFile.Csv => "Arquivo Csv (*.csv)|*.csv",
                FilterFile.Xml => "Arquivo Xml (*.xml)|*.xml",
                FilterFile.Xlsx => "Arquivo Xlsx (*.xlsx)|*.xlsx",
                FilterFile.IMG => "Arquivos de Imagem|*.jpg;*.jpeg;*.png;",
                FilterFile.Zip => "Arquivo Zip|*.zip;",
                FilterFile.Ofx => "Arquivo Ofx|*.ofx;",
                _ => string.Empty
            };
        }

        /// <summary>
        /// Asks for a path to save a file and returns it, or string.Empty on cancel. The start
        /// folder comes from the explicit defaultFolder, else the last path in the session
        /// settings, else the desktop when the chosen path is blank or no longer exists. For
        /// example, with no argument and a stored folder that has been deleted, the dialog opens on
        /// the desktop. After a confirmed save the chosen file's parent folder is written back to
        /// the settings, so the next file dialog starts there.
        /// </summary>
        public static string SaveFileDialog(string defaultFileName, DialogHelper.FilterFile filterFile, string defaultFolder = null)
        {
            if (string.IsNullOrWhiteSpace(defaultFolder))
            {
                // Settings() may give null; the ?. then leaves defaultFolder null, which the next
                // check replaces.
                defaultFolder = SessionHelper.Settings()?.UltimoCaminhoArquivo;
            }

            if (string.IsNullOrWhiteSpace(defaultFolder) || !Directory.Exists(defaultFolder))
            {
                defaultFolder = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            }

            var dialog = new SaveFileDialog
            {
                FileName = defaultFileName,
                InitialDirectory = defaultFolder
            };

            // Only a non-empty filter is assigned, so an unmapped FilterFile leaves the dialog's
            // default filter in place.
            if (!string.IsNullOrWhiteSpace(GetFilter(filterFile)))
            {
                dialog.Filter = GetFilter(filterFile);
            }

            // ShowDialog returns bool?; null is treated as cancel.
            if (dialog.ShowDialog() ?? false)
            {
                var settings = SessionHelper.Settings();

                if (settings is not null && !string.IsNullOrWhiteSpace(dialog.FileName))
                {
                    // The folder is stored, not the file: choosing a file in a folder named Docs
                    // stores the full path of Docs.
                    settings.UltimoCaminhoArquivo = Directory.GetParent(dialog.FileName)?.FullName;
                    // Saved through LocalFileHelper before the path is returned.
                    LocalFileHelper.SaveSettings(settings);
                }

                return dialog.FileName;
            }

            return string.Empty;
        }

        /// <summary>
        /// Asks the user to pick one file matching filter and returns its full path, or
        /// string.Empty on cancel. The start folder is defaultPath, else the stored last path;
        /// Directory.Exists returns false for a null, empty or missing path, which sends the dialog
        /// to the desktop. Like SaveFileDialog, it stores the chosen file's folder in the settings.
        /// </summary>
        public static string File(FilterFile filter, string defaultPath = "")
        {
            var dialog = new OpenFileDialog();

            if (string.IsNullOrWhiteSpace(defaultPath))
            {
                defaultPath = SessionHelper.Settings()?.UltimoCaminhoArquivo;
            }

            if (!Directory.Exists(defaultPath))
            {
                dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            }
            else
            {
                dialog.InitialDirectory = defaultPath;
            }

            // Assigned even when GetFilter returns empty, unlike SaveFileDialog.
            dialog.Filter = GetFilter(filter);

            if (dialog.ShowDialog() ?? false)
            {
                var settings = SessionHelper.Settings();

                if (settings is not null)
                {
                    settings.UltimoCaminhoArquivo = Directory.GetParent(dialog.FileName)?.FullName;
                    LocalFileHelper.SaveSettings(settings);
                }

                return dialog.FileName;
            }

            return string.Empty;
        }

        /// <summary>
        /// Lets the user pick a folder and returns its path, or string.Empty on cancel. It reads
        /// and writes UltimoCaminhoPasta, separate from the UltimoCaminhoArquivo used by the file
        /// pickers, so folder and file choices remember separate locations.
        /// </summary>
        public static string SelectDirectory()
        {
            var defaultPath = SessionHelper.Settings()?.UltimoCaminhoPasta;

            if (string.IsNullOrWhiteSpace(defaultPath) || !Directory.Exists(defaultPath))
            {
                defaultPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            }

            // DefaultDirectory and InitialDirectory both get the same start folder.
            var dialog = new OpenFolderDialog
            {
                DefaultDirectory = defaultPath,
                InitialDirectory = defaultPath,
                Title = "Selecionar Pasta",
                AddToRecent = true
            };

            if (dialog.ShowDialog() ?? false)
            {
                var settings = SessionHelper.Settings();

                if (settings is not null)
                {
                    // The picked folder itself is stored, not its parent as in the file pickers.
                    settings.UltimoCaminhoPasta = dialog.FolderName;
                    LocalFileHelper.SaveSettings(settings);
                }

                return dialog.FolderName;
            }

            return string.Empty;
        }

        /// <summary>
        /// Opens RetornosNfeDialog for nfe and idMovimento and returns nothing; with no try block,
        /// exceptions reach the caller.
        /// </summary>
        public static void RetornosNfe(NfeDTO nfe, System.Guid idMovimento)
        {
            MainWindow.THIS?.SetModal(true);

            var dialog = new RetornosNfeDialog(nfe, idMovimento) { Owner = MainWindow.THIS, ShowInTaskbar = false };
            dialog.ShowDialog();

            MainWindow.THIS?.SetModal(false, true);
        }
        
        /// <summary>
        /// NFS-e counterpart of RetornosNfe, taking only the document.
        /// </summary>
        public static void RetornosNfse(NfseDTO nfse)
        {
            MainWindow.THIS?.SetModal(true);

            var dialog = new RetornosNfseDialog(nfse) { Owner = MainWindow.THIS, ShowInTaskbar = false };
            dialog.ShowDialog();

            MainWindow.THIS?.SetModal(false, true);
        }

        /// <summary>
        /// Lets the user choose a boleto configuration from configuracoes, which may be null and is
        /// passed on as is; the choice is returned only when DialogResult is true, otherwise null.
        /// </summary>
        public static ConfiguracaoBoletoDTO SelectConfiguracaoBoleto(List<ConfiguracaoBoletoDTO> configuracoes = null)
        {
            MainWindow.THIS?.SetModal(true);

            var dialog = new SelectConfiguracaoBoleto(configuracoes) { Owner = MainWindow.THIS, ShowInTaskbar = false };
            dialog.ShowDialog();

            MainWindow.THIS?.SetModal(false, true);

            return dialog.DialogResult == true ? dialog.SelectedConfiguracao : null;
        }

        /// <summary>
        /// Display only: shows the return details with the financial configuration and gives
        /// nothing back.
        /// </summary>
        public static void RetornoBoleto(List<DetalheRetornoBoletoDTO> detalhes, ConfiguracaoFinanceiroDTO configuracaoFinanceiro)
        {
            MainWindow.THIS?.SetModal(true);

            var dialog = new RetornoBoleto(detalhes, configuracaoFinanceiro) { Owner = MainWindow.THIS, ShowInTaskbar = false };
            dialog.ShowDialog();

            MainWindow.THIS?.SetModal(false, true);
        }

        /// <summary>
        /// Returns the chosen TipoLancamentoConciliacao for the line described by descricao and
        /// valor, or null when the dialog does not close with true; the nullable return lets null
        /// mean no choice.
        /// </summary>
        public static TipoLancamentoConciliacao? SelectTipoLancamentoConciliacao(string descricao, decimal? valor)
        {
            MainWindow.THIS?.SetModal(true);

            var dialog = new SelectTipoLancamentoConciliacao(descricao, valor) { Owner = MainWindow.THIS, ShowInTaskbar = false };
            dialog.ShowDialog();

            MainWindow.THIS?.SetModal(false, true);

            return dialog.DialogResult == true ? dialog.TipoLancamentoConciliacao : null;
        }

        /// <summary>
        /// Opens a quick-entry form prefilled with date, amount, account and description, and
        /// returns the dialog's LancamentoFinanceiro only after a true close, otherwise null.
        /// </summary>
        public static LancamentoFinanceiroDTO CadastroRapidoLancamentoFinanceiro(System.DateTime? data, decimal? valor, ContaBancariaDTO conta, string descricao = "")
        {
            MainWindow.THIS?.SetModal(true);

            var dialog = new CadastroRapidoLancamentoFinanceiro(data, valor, conta, descricao) { Owner = MainWindow.THIS, ShowInTaskbar = false };
            dialog.ShowDialog();

            MainWindow.THIS?.SetModal(false, true);

            return dialog.DialogResult == true ? dialog.LancamentoFinanceiro : null;
        }

        /// <summary>
        /// Opens RelatorioWindow for one report. Errors are shown rather than swallowed: the catch
        /// releases the modal state and then shows the full exception text, stack trace included,
        /// through the MessageBox helper, which sets and clears the modal state again around its
        /// own dialog.
        /// </summary>
        public static void Relatorio(RelatorioInfo relatorioInfo)
        {
            try
            {
                MainWindow.THIS?.SetModal(true);

                var dialog = new RelatorioWindow(relatorioInfo) { Owner = MainWindow.THIS, ShowInTaskbar = false };

                dialog.ShowDialog();

                MainWindow.THIS?.SetModal(false, true);
            }
            catch (Exception e)
            {
                // These display helpers pass true as the second argument in their catch, unlike
                // the helpers that return a value, which pass false.
                MainWindow.THIS?.SetModal(false, true);
                DialogHelper.MessageBox(e.ToString());
            }
        }

        /// <summary>
        /// Same pattern as Relatorio, with ReportViewer as the window.
        /// </summary>
        public static void ReportViewer(RelatorioInfo relatorioInfo)
        {
            try
            {
                MainWindow.THIS?.SetModal(true);

                var dialog = new ReportViewer(relatorioInfo) { Owner = MainWindow.THIS, ShowInTaskbar = false };

                dialog.ShowDialog();

                MainWindow.THIS?.SetModal(false, true);
            }
            catch (Exception e)
            {
                MainWindow.THIS?.SetModal(false, true);
                DialogHelper.MessageBox(e.ToString());
            }
        }
        
        /// <summary>
        /// Shares a single report. A null report is rejected by throwing inside the try, so it
        /// takes the same path as a failing window: the text Nenhum documento adicionado, with its
        /// stack trace, is shown through MessageBox and no share window opens.
        /// </summary>
        public static void Share(RelatorioInfo relatorio)
        {
            try
            {
                if (relatorio == null)
                    throw new Exception("Nenhum documento adicionado");
                
                MainWindow.THIS?.SetModal(true);

                var dialog = new ShareWindow(relatorio) { Owner = MainWindow.THIS, ShowInTaskbar = false };

                dialog.ShowDialog();

                MainWindow.THIS?.SetModal(false, true);
            }
            catch (Exception e)
            {
                MainWindow.THIS?.SetModal(false, true);
                DialogHelper.MessageBox(e.ToString());
            }
        }

        /// <summary>
        /// Shares several reports at once, optionally for an entity kind and in batch mode with the
        /// ids in batchEntities. A null or empty list is rejected the same way as a null report in
        /// the single overload; otherwise all four arguments go unchanged to ShareWindow.
        /// </summary>
        public static void Share(List<RelatorioInfo> relatorios, EntidadeRelatorio? entidade, bool batch = false, List<Guid> batchEntities = null)
        {
            try
            {
                if (relatorios == null || relatorios.Count == 0)
                    throw new Exception("Nenhum documento adicionado");

                MainWindow.THIS?.SetModal(true);

                var dialog = new ShareWindow(relatorios, entidade, batch, batchEntities) { Owner = MainWindow.THIS, ShowInTaskbar = false };

                dialog.ShowDialog();

                MainWindow.THIS?.SetModal(false, true);
            }
            catch (Exception e)
            {
                MainWindow.THIS?.SetModal(false, true);
                DialogHelper.MessageBox(e.ToString());
            }
        }

        /// <summary>
        /// Calls Clear on the shared NfeDialog and returns it as an INfeSenderViewer, so every
        /// caller receives the same window, cleared at the moment of the call.
        /// </summary>
        public static INfeSenderViewer GetNfeSender()
        {
            NFEDIALOG.Clear();
            return NFEDIALOG;
        }

        /// <summary>
        /// Shows stock movements for the given items and returns the dialog's Itens after a true
        /// close, otherwise null.
        /// </summary>
        public static List<ItemMovimentoDTO> MovimentosEstoque(List<ItemMovimentoDTO> itens)
        {
            MainWindow.THIS?.SetModal(true);

            var dialog = new MovimentosEstoque(itens) { Owner = MainWindow.THIS, ShowInTaskbar = false };

            var result = dialog.ShowDialog() ?? false;

            MainWindow.THIS?.SetModal(false, true);

            return result ? dialog.Itens : null;
        }

        /// <summary>
        /// Opens the certificate window for the session and returns nothing; no try block.
        /// </summary>
        public static void Certificado(ISessionService session)
        {
            MainWindow.THIS?.SetModal(true);

            var dialog = new Certificado(session) { Owner = MainWindow.THIS, ShowInTaskbar = false };

            dialog.ShowDialog();

            MainWindow.THIS?.SetModal(false, true);
        }

        /// <summary>
        /// Shows the given log entries, with isSuperLog passed to the viewer unchanged.
        /// </summary>
        public static void Log(List<LogEntry> log, bool isSuperLog)
        {
            MainWindow.THIS?.SetModal(true);

            var dialog = new LogViewer(log, isSuperLog) { Owner = MainWindow.THIS, ShowInTaskbar = false };

            dialog.ShowDialog();

            MainWindow.THIS?.SetModal(false, true);
        }

        /// <summary>
        /// Shows the given price calculations and returns nothing.
        /// </summary>
        public static void CalculoPrecoCustoVenda(List<CalculoPrecoCustoVendaDTO> calculos)
        {
            MainWindow.THIS?.SetModal(true);

            var dialog = new CalculoPrecoCustoVenda(calculos) { Owner = MainWindow.THIS, ShowInTaskbar = false };

            dialog.ShowDialog();

            MainWindow.THIS?.SetModal(false, true);
        }

        /// <summary>
        /// Shows a notice of the given kind. The modal state is set first; then, if the main window
        /// exists but is not visible, an OpenMainWindowMsg is sent before the dialog is built with
        /// MainWindow.THIS as Owner. When MainWindow.THIS is null, the null-conditional gives null,
        /// null == false is false, and no message is sent.
        /// </summary>
        public static void Comunicado(Comunicado.TipoComunicado tipoComunicado)
        {
            MainWindow.THIS?.SetModal(true);

            if (MainWindow.THIS?.IsVisible == false)
            {
                WeakReferenceMessenger.Default.Send(new OpenMainWindowMsg());
            }

            var dialog = new Comunicado(tipoComunicado) { Owner = MainWindow.THIS, ShowInTaskbar = false };

            dialog.ShowDialog();

            MainWindow.THIS?.SetModal(false, true);
        }
    }
}
