/*
 * Loads the page's XAML, then sets its DataContext to a BuscaSerieDocumentoFiscalViewModel
 * resolved from the application's service provider.
 */
using System.Windows.Controls;
using Microsoft.Extensions.DependencyInjection;
using Single.ViewModel;

namespace Single.View.Cadastros;

public partial class BuscaSerieDocumentoFiscal : Page
{
    public BuscaSerieDocumentoFiscal()
    {
        InitializeComponent();
        DataContext = App.Current.Services?.GetService<BuscaSerieDocumentoFiscalViewModel>();
    }
}
