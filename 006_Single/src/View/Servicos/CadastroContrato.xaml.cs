/*
 * Registration page over ContratoDTO built on CadastroBase; a constructor flag picks normal or
 * dialog mode, and dialog mode swaps the visible buttons before the data context is set.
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
    /// Interação lógica para CadastroContrato.xaml
    /// </summary>
    public partial class CadastroContrato : CadastroBase<ContratoDTO>
    {
        /// <summary>
        /// The parameterless form opens in normal mode by chaining with false.
        /// </summary>
        public CadastroContrato() : this(false)
        {
        }
        public CadastroContrato(bool dialog)
        {
            InitializeComponent();
            _dialog = dialog;
            if (_dialog)
            {
                // Hidden rather than Collapsed keeps the back button's layout space, so
                // neighbouring buttons do not shift.
                btnVoltar.Visibility = Visibility.Hidden;
                btnAbrir.Visibility = Visibility.Visible;
            }

            SetDataContext();
        }
    }
}
