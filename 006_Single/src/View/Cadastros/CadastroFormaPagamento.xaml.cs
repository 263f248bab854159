/*
 * Code-behind typed on FormaPagamentoDTO via CadastroBase. The constructor runs in this order:
 * XAML load, dialog flag, button visibility, then SetDataContext.
 */
using Dominio;
using Dominio.DTO;
using Single.Controls;
using System;
using System.Windows;

namespace Single.View.Cadastros
{
    /// <summary>
    /// Lógica interna para CadastroFormaPagamento.xaml
    /// </summary>
    public partial class CadastroFormaPagamento : CadastroBase<FormaPagamentoDTO>
    {
        /// <summary>
        /// This chains to the bool constructor with false, so both paths share one setup.
        /// </summary>
        public CadastroFormaPagamento() : this(false) { }

        public CadastroFormaPagamento(bool dialog)
        {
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
