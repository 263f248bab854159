/*
 * Edits the card and authorization code of one payment item, writing each change straight into the
 * passed ItemPagamentoDTO through the SelectedCartao and AutorizacaoCartao properties. The window
 * binds to itself, lists the given cards, and puts focus on the card combo box once pending work
 * is done. Escape, Enter or the close button end it with a false result, but edits already made
 * stay in the item.
 */
using Dominio.DTO;
using Single.Messages;
using Single.ViewModel;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Single.View.Pagamento
{
	/// <summary>
	/// Interaction logic for DetailsCartao.xaml
	/// </summary>
	public partial class DetailsCartao : Window, INotifyPropertyChanged
	{
		private ItemPagamentoDTO _itemPagamento;
		public DetailsCartao(ItemPagamentoDTO itemPagamento, List<CartaoDTO> cartoes)
		{
			InitializeComponent();
			this._itemPagamento = itemPagamento;
			double screenHeight = SystemParameters.PrimaryScreenHeight;
			double screenWidth = SystemParameters.PrimaryScreenWidth;
			var height = screenHeight * 0.3;
			var width = screenWidth * 0.2;
			this.Height = height;
			this.Width = width;
			this.Cartoes = new ObservableCollection<CartaoDTO>(cartoes);
			this.AutorizacaoCartao = itemPagamento.CodigoAutorizacaoCartao;
			// A null description becomes empty text, so a missing payment type yields a title
			// starting with " / ".
			this.Pagamento = itemPagamento.TipoPagamento?.Descricao + " / " + itemPagamento.FormaPagamento?.Descricao;
            this.DataContext = this;
			// Queued at Input priority, below Loaded and Render, so focus is set after the
			// window's controls are loaded.
			this.Dispatcher.BeginInvoke(DispatcherPriority.Input, (Action)(() =>
			{
				this.cbCartao.Focus();
				Keyboard.Focus(this.cbCartao);
			}));
		}
        private String pagamento;
		public String Pagamento
		{
			get => pagamento;
			set { pagamento = value; RaisePropertyChanged(nameof(Pagamento)); }
		}
		private ObservableCollection<CartaoDTO> cartoes;
		public ObservableCollection<CartaoDTO> Cartoes
		{
			get => cartoes;
			set { cartoes = value; RaisePropertyChanged(nameof(Cartoes)); }
		}
		public CartaoDTO SelectedCartao
		{
			// Reads and writes go to the item itself, so the caller sees the chosen card without
			// reading anything back from the window.
			get => _itemPagamento?.Cartao;
			set { _itemPagamento.Cartao = value; RaisePropertyChanged(nameof(SelectedCartao)); }
		}
		public String AutorizacaoCartao
		{
			get => _itemPagamento?.CodigoAutorizacaoCartao;
			set { _itemPagamento.CodigoAutorizacaoCartao = value; RaisePropertyChanged(nameof(AutorizacaoCartao)); }
		}
		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Escape || e.Key == Key.Enter || e.Key == Key.Enter)
			{
				e.Handled = true;
				this.DialogResult = false;
			}
		}

		private void Close_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
		}
		// Implementação da interface INotifyPropertyChanged
		public event PropertyChangedEventHandler PropertyChanged;
		protected void RaisePropertyChanged([CallerMemberName] string name = "")
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
		}
	}
}
