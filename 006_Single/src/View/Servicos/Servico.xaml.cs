/*
 * Registration page over ServicoDTO built on CadastroBase; in dialog mode it hides the back and
 * cancel buttons and shows the open button before setting the data context.
 */
using Dominio.DTO;
using Microsoft.Extensions.DependencyInjection;
using Single.Controls;
using Single.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Single.View.Servicos
{
    /// <summary>
    /// Interação lógica para Servico.xaml
    /// </summary>
    public partial class Servico : CadastroBase<ServicoDTO>
    {
        /// <summary>
        /// Defaults to normal mode by chaining with false.
        /// </summary>
        public Servico() : this(false)
        {
        }
        public Servico(bool dialog)
        {
            InitializeComponent();
            _dialog = dialog;
            if(_dialog)
            {
                btnVoltar.Visibility = Visibility.Hidden;
                btnCancelar.Visibility = Visibility.Hidden;
                btnAbrir.Visibility = Visibility.Visible;
            }

            SetDataContext();
        }
    }
}
