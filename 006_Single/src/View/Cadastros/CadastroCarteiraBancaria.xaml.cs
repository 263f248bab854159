/*
 * WPF code-behind over CadastroBase with CarteiraBancariaDTO. The one real constructor loads the
 * markup, applies dialog mode to the buttons, and calls SetDataContext last.
 */
using Dominio.DTO;
using Single.Controls;
using System.Windows;

namespace Single.View.Cadastros
{
    /// <summary>
    /// Lógica interna para CadastroCarteiraBancaria.xaml
    /// </summary>
    public partial class CadastroCarteiraBancaria : CadastroBase<CarteiraBancariaDTO>
    {
        public CadastroCarteiraBancaria() : this(false) { }

        public CadastroCarteiraBancaria(bool dialog)
        {
            // This must run first, because btnVoltar and btnAbrir are created from the XAML here.
            InitializeComponent();
            _dialog = dialog;
            if (_dialog)
            {
                btnVoltar.Visibility = Visibility.Hidden;
                btnAbrir.Visibility = Visibility.Visible;
            }

            SetDataContext();
        }
    }
}
