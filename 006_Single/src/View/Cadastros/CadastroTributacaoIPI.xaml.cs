/*
 * Code-behind for a CadastroBase screen over TributacaoIPIDTO, opened either as a normal screen or
 * as a dialog depending on the constructor flag.
 */
using System.Windows;
using System.Windows.Controls;
using Dominio.DTO;
using Single.Controls;

namespace Single.View.Cadastros
{
    /// <summary>
    /// Interação lógica para CadastroTributacaoIPI.xaml
    /// </summary>
    public partial class CadastroTributacaoIPI : CadastroBase<TributacaoIPIDTO>
    {
        public CadastroTributacaoIPI() : this(false)
        {

        }

        public CadastroTributacaoIPI(bool dialog)
        {
            // This has to run first, because InitializeComponent assigns the named buttons used
            // below.
            InitializeComponent();

            _dialog = dialog;

            if (_dialog)
            {
                // In dialog mode the back button is swapped for the open button.
                btnVoltar.Visibility = Visibility.Hidden;
                btnAbrir.Visibility = Visibility.Visible;
            }

            SetDataContext();
        }
    }
}
