/*
 * Settings screen on CadastroBase with ConfiguracaoNfseDTO whose view model,
 * ConfiguracaoNfseViewModel, is resolved from the application's service provider.
 */
using Dominio.DTO;
using Microsoft.Extensions.DependencyInjection;
using Single.Controls;
using Single.ViewModel;

namespace Single.View.Configuracoes
{
    /// <summary>
    /// ConfiguracaoNfse.xaml
    /// </summary>
    public partial class ConfiguracaoNfse : CadastroBase<ConfiguracaoNfseDTO>
    {

        /// <summary>
        /// Chains to the dialog overload with false, which records _dialog and assigns the data
        /// context.
        /// </summary>
        public ConfiguracaoNfse() : this(false)
        {
            InitializeComponent();
        }

        public ConfiguracaoNfse(bool dialog)
        {
            InitializeComponent();
            _dialog = dialog;
            DataContext = App.Current.Services?.GetService<ConfiguracaoNfseViewModel>();
        }
    }
}
