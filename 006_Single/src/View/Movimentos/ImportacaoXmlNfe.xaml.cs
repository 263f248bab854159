/*
 * Code-behind for a WPF page that loads its XAML, then binds it to an ImportacaoXmlViewModel
 * resolved from the app's services.
 */
using Microsoft.Extensions.DependencyInjection;
using Single.ViewModel;
using System.Windows.Controls;

namespace Single.View.Movimentos
{
    /// <summary>
    /// Lógica interna para ImportacaoXmlNfe.xaml
    /// </summary>
    public partial class ImportacaoXmlNfe : Page
    {
        public ImportacaoXmlNfe()
        {
            InitializeComponent();
            DataContext = App.Current.Services?.GetService<ImportacaoXmlViewModel>();
        }
    }
}
