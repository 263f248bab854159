/*
 * Code-behind for a WPF page that initializes its XAML and binds to a
 * ManifestacaoDestinatarioViewModel from the app's service container, if one exists.
 */
using Microsoft.Extensions.DependencyInjection;
using Single.ViewModel;
using System.Windows.Controls;

namespace Single.View.Movimentos
{
    /// <summary>
    /// Interação lógica para ManifestacaoDestinatario.xaml
    /// </summary>
    public partial class ManifestacaoDestinatario : Page
    {
        public ManifestacaoDestinatario()
        {
            InitializeComponent();

            DataContext = App.Current.Services?.GetService<ManifestacaoDestinatarioViewModel>();
        }
    }
}
