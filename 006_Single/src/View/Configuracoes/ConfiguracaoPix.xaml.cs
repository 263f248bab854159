/*
 * Settings screen on CadastroBase with ConfiguracaoPixDTO whose ConfiguracaoPixViewModel comes
 * from the application's service provider.
 */
using Dominio.DTO;
using Microsoft.Extensions.DependencyInjection;
using Single.Controls;
using Single.ViewModel;

namespace Single.View.Configuracoes
{
    /// <summary>
    /// ConfiguracaoPix.xaml
    /// </summary>
    public partial class ConfiguracaoPix : CadastroBase<ConfiguracaoPixDTO>
    {

        /// <summary>
        /// Chains to the dialog overload with false, which sets _dialog and the data context.
        /// </summary>
        public ConfiguracaoPix() : this(false)
        {
            InitializeComponent();
        }

        public ConfiguracaoPix(bool dialog)
        {
            InitializeComponent();
            _dialog = dialog;
            DataContext = App.Current.Services?.GetService<ConfiguracaoPixViewModel>();
        }
    }
}
