/*
 * Code-behind for the ConfiguracaoFiscalProdutoDTO screen on CadastroBase, built in normal mode by
 * default or in dialog mode on request.
 */
using Dominio.DTO;
using Single.Controls;
using System.Windows;

namespace Single.View.Cadastros
{
	/// <summary>
	/// Lógica interna para CadastroConfiguracaoFiscalProduto.xaml
	/// </summary>
	public partial class CadastroConfiguracaoFiscalProduto : CadastroBase<ConfiguracaoFiscalProdutoDTO>
	{
		public CadastroConfiguracaoFiscalProduto() : this(false) { }

		public CadastroConfiguracaoFiscalProduto(bool dialog)
		{
			InitializeComponent();
			// _dialog is inherited from CadastroBase and is set before SetDataContext runs.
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
