/*
 * Code-behind typed on NaturezaOperacaoDTO via CadastroBase. Construction loads the XAML, records
 * and applies dialog mode, then calls SetDataContext.
 */
using Dominio.DTO;
using Single.Controls;
using System.Windows;

namespace Single.View.Cadastros
{
    /// <summary>
    /// Lógica interna para CadastroNaturezaOperacao.xaml
    /// </summary>
    public partial class CadastroNaturezaOperacao : CadastroBase<NaturezaOperacaoDTO>
    {
        public CadastroNaturezaOperacao() : this(false) { }

        public CadastroNaturezaOperacao(bool dialog)
        {
            InitializeComponent();
            _dialog = dialog;
            // Only dialog mode changes the buttons; otherwise both keep the visibility set in
            // XAML.
            if (_dialog)
            {
                btnVoltar.Visibility = Visibility.Hidden;
                btnAbrir.Visibility = Visibility.Visible;
            }

            SetDataContext();
        }
    }
}
