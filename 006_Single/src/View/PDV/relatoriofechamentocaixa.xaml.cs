/*
 * Dialog that picks which sections of the cash-closing report to produce. The constructor preloads
 * five checkboxes from the given info. Ok builds a fresh Info from them, while Close leaves Info
 * unset. Callers read Info after ShowDialog returns true.
 */
using Dominio.Info;
using System.Windows;

namespace Single.View.PDV
{
    /// <summary>
    /// Lógica interna para relatoriofechamentocaixa.xaml
    /// </summary>
    public partial class RelatorioFechamentoCaixa : Window
    {
        /// <summary>
        /// info is dereferenced immediately, so it must not be null.
        /// </summary>
        public RelatorioFechamentoCaixa(ReportFechamentoCaixaInfo info)
        {
            InitializeComponent();

            var screenHeight = SystemParameters.PrimaryScreenHeight;
            var screenWidth = SystemParameters.PrimaryScreenWidth;
            // On a 1920×1080 screen this gives about 421 units of height and 288 of width.
            var h = screenHeight * 0.39;
            var w = screenWidth * 0.15;
           
            Height = h;
            Width = w;

            chGeral.IsChecked = info.Geral;
            chProdutos.IsChecked = info.Produtos;
            chProdutosGrupos.IsChecked = info.ProdutosGrupo;
            chVendasFuncionario.IsChecked = info.VendasFuncionario;
            chSangrias.IsChecked = info.Sangrias;
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
        /// <summary>
        /// Null until Ok is clicked, and still null after Close or after Ok with nothing checked.
        /// </summary>
        public ReportFechamentoCaixaInfo Info { get; set; }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            Info = new ReportFechamentoCaixaInfo()
            {
                Geral = chGeral.IsChecked.GetValueOrDefault(),
                VendasFuncionario = chVendasFuncionario.IsChecked.GetValueOrDefault(),
                Produtos = chProdutos.IsChecked.GetValueOrDefault(),
                ProdutosGrupo = chProdutosGrupos.IsChecked.GetValueOrDefault(),
                Sangrias = chSangrias.IsChecked.GetValueOrDefault(),
            };

            // With every section unchecked, Info becomes null while DialogResult is still true, so
            // callers must check Info for null.
            if (!Info.Geral && !Info.VendasFuncionario && !Info.Produtos && !Info.ProdutosGrupo && !Info.Sangrias)
            {
                Info = null;
            }

            DialogResult = true;
        }
    }
}
