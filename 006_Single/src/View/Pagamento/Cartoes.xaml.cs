/*
 * Lets the user pick one card from a list passed in by the caller, with the window acting as its
 * own binding source. Picking a non-null card through SelectCartaoCommand stores it in Cartao and
 * ends the dialog with a true result. Escape or the close button end it with false and leave
 * Cartao unset. Once the content has rendered, focus moves to the button of the first listed card.
 */
using CommunityToolkit.Mvvm.Input;
using Dominio.DTO;
using Single.Extensions;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Single.View.Pagamento
{
	/// <summary>
	/// Interaction logic for Cartoes.xaml
	/// </summary>
	public partial class Cartoes : Window, INotifyPropertyChanged
	{
		public Cartoes(List<CartaoDTO> cartoes, String title)
		{
			InitializeComponent();
			this.DataContext = this;
			// Copies the caller's list into a new collection, so adds or removes here leave that
			// list unchanged, though the card objects are shared.
			ItemsCartoes = new ObservableCollection<CartaoDTO>(cartoes);
			double screenHeight = SystemParameters.PrimaryScreenHeight;
			double screenWidth = SystemParameters.PrimaryScreenWidth;
			var height = screenHeight * 0.375;
			var width = screenWidth * 0.226;
			this.Height = height;
			this.Width = width;
			this.Pagamento = title;
			this.ContentRendered += Cartoes_ContentRendered;
			SelectCartaoCommand = new RelayCommand<CartaoDTO>(SelectCartao);
		}

        private void Cartoes_ContentRendered(object? sender, EventArgs e)
        {
			// Waits for ContentRendered so the item containers exist when the first one, at index
			// 0, is looked up.
			var fe = ItemsControlCartoes.ItemContainerGenerator.ContainerFromIndex(0).FindVisualChild<Button>();
			Keyboard.Focus(fe);
			// Sets keyboard focus and also the logical focus within the list's focus scope.
			FocusManager.SetFocusedElement(ItemsControlCartoes, fe);
		}

        private String pagamento;
		public String Pagamento
		{
			get => pagamento;
			set { pagamento = value; RaisePropertyChanged(nameof(Pagamento)); }
		}

		public RelayCommand<CartaoDTO> SelectCartaoCommand { get; set; }
		private void SelectCartao(CartaoDTO cartao)
		{
			if (cartao == null)
			{
				return;
			}
			this.Cartao = cartao;
			this.DialogResult = true;
		}

		public CartaoDTO Cartao { get; set; }
		private ObservableCollection<CartaoDTO> itemsCartoes;
		public ObservableCollection<CartaoDTO> ItemsCartoes
		{
			get => itemsCartoes;
			set { itemsCartoes = value; RaisePropertyChanged(nameof(ItemsCartoes)); }
		}
		public event PropertyChangedEventHandler? PropertyChanged;
		protected void RaisePropertyChanged([CallerMemberName] string name = "")
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
		}

		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Escape)
			{
				e.Handled = true;
				this.DialogResult = false;
			}
		}

		private void Close_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
		}

	}
}
