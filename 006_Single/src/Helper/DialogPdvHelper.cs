using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Info;
using Single.Controls;
using Single.Model;
using Single.Model.Enumerations;
using Single.Services;
using Single.View;
using Single.ViewModel;
using System.Windows;

namespace Single.Helper
{
    /// <summary>
    /// The dialogs of the PDV screen. As in DialogHelper, the main window is dimmed while a dialog
    /// is open and restored after it closes or fails; each method returns what the user chose, or
    /// null (or the value passed in) when the dialog was cancelled.
    /// </summary>
    public static class DialogPdvHelper
    {
        public static void AbrirCaixa() => Show(() => new View.PDV.AbrirCaixa());

        public static void FecharCaixa() => Show(() => new View.PDV.FecharCaixa());

        public static void VisualizarVendas() => Show(() => new View.PDV.VisualizarVendas());

        public static void Nfe() => Show(() => new View.PDV.Nfe());

        public static void SangriaSuprimento(TipoSangria tipoSangria) => Show(() => new View.PDV.Sangria(tipoSangria));

        public static string? Cpf()
        {
            var (dialog, ok) = Show(() => new CpfDialog());
            return ok ? dialog?.Cpf : null;
        }

        /// <summary>
        /// The typed discount or surcharge; cancelling keeps the current value.
        /// </summary>
        public static decimal DescontoAcrescimo(AcrescimoDesconto acrescimoDesconto, decimal valor)
        {
            var (dialog, _) = Show(() => new AcrescimoDescontoDialog(acrescimoDesconto, valor));
            return dialog?.Response == true ? dialog.AcrescimoDesconto : valor;
        }

        public static ConfiguracaoPdvDTO? ConfiguracaoPdv(ConfiguracaoPdvDTO? configuracaoPdv)
        {
            var (dialog, ok) = Show(() =>
            {
                var window = new View.PDV.ConfiguracaoPdv();
                if (configuracaoPdv != null && window.DataContext is CadastroConfiguracaoPdvViewModel viewModel)
                    viewModel.Entity = configuracaoPdv;
                return window;
            });
            return ok ? dialog?.ConfiguracaoSelecionada : null;
        }

        public static List<ItemVenda>? Produtos()
        {
            var (dialog, ok) = Show(() => new View.PDV.Produtos());
            return ok ? (dialog?.DataContext as ProdutosPdvViewModel)?.SelectedItems?.Where(x => !x.Filler).ToList() : null;
        }

        public static ClienteDTO? Cliente()
        {
            var (dialog, ok) = Show(() => new View.PDV.Cliente());
            return ok ? (dialog?.DataContext as ClientePdvViewModel)?.Entity : null;
        }

        public static ReportFechamentoCaixaInfo? RelatorioFechamentoCaixa(ReportFechamentoCaixaInfo info)
        {
            var (dialog, ok) = Show(() => new View.PDV.RelatorioFechamentoCaixa(info));
            return ok ? dialog?.Info : null;
        }

        /// <summary>
        /// The table as it was left when the dialog closed (the dialog only closes by cancelling).
        /// </summary>
        public static MesaDTO? Mesa(MesaDTO mesa, List<MesaDTO> mesas)
        {
            var (dialog, _) = Show(() => new Controls.Mesa(mesa, mesas));
            return (dialog?.DataContext as MesaViewModel)?.Entity;
        }

        /// <summary>
        /// Edits a sale line with the goods item editor. The nature is loaded first and the line on
        /// top of it; a new line (novo) starts empty.
        /// </summary>
        public static async Task<ItemMovimentoDTO?> ItemMovimento(ISessionService session, NaturezaOperacaoDTO? naturezaOperacao, ItemMovimentoDTO? itemMovimento, bool novo, bool operacaoInterestadual)
        {
            try
            {
                MainWindow.THIS?.SetModal(true);

                var viewModel = new ItemMovimentoViewModel(session);
                var dialog = new View.PDV.ItemMovimento { Owner = MainWindow.THIS, ShowInTaskbar = false, DataContext = viewModel };

                await viewModel.SetNatureza(naturezaOperacao, operacaoInterestadual);
                if (!novo && itemMovimento != null)
                    viewModel.SetEntity(itemMovimento);

                var result = dialog.ShowDialog() ?? false;

                MainWindow.THIS?.SetModal(false, true);

                return result ? viewModel.GetEntity() : null;
            }
            catch
            {
                MainWindow.THIS?.SetModal(false, false);
                return null;
            }
        }

        private static (T? dialog, bool ok) Show<T>(Func<T> create) where T : Window
        {
            T? dialog = null;
            try
            {
                MainWindow.THIS?.SetModal(true);

                dialog = create();
                dialog.Owner = MainWindow.THIS;
                dialog.ShowInTaskbar = false;
                var ok = dialog.ShowDialog() ?? false;

                MainWindow.THIS?.SetModal(false, true);

                return (dialog, ok);
            }
            catch
            {
                MainWindow.THIS?.SetModal(false, false);
                return (dialog, false);
            }
        }
    }
}
