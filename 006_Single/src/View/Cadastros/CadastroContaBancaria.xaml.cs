/*
 * Code-behind binding ContaBancariaDTO through CadastroBase. Construction loads the XAML, swaps
 * the visible buttons in dialog mode, then sets the data context.
 */
using Dominio.DTO;
using Single.Controls;
using System.Windows;

namespace Single.View.Cadastros
{
    /// <summary>
    /// Lógica interna para CadastroContaBancaria.xaml
    /// </summary>
    public partial class CadastroContaBancaria : CadastroBase<ContaBancariaDTO>
    {
        public CadastroContaBancaria() : this(false) { }

        public CadastroContaBancaria(bool dialog)
        {
            InitializeComponent();
            _dialog = dialog;
            if (_dialog)
            {
                btnVoltar.Visibility = Visibility.Hidden;
                btnAbrir.Visibility = Visibility.Visible;
            }

            // This is called last, after the controls exist and the mode is recorded.
            SetDataContext();
        }
    }
}
