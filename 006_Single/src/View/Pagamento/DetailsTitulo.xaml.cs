/*
 * Shows the installments of one payment item and lets the user change their due dates, references
 * and asset. A new item lists its own Parcelas sorted by number, while an existing one lists
 * copies built from its title's ItemTitulos. Edit writes those copies back when the window is
 * closed by Escape, Enter or the close button. Each of these close paths ends with a false result,
 * and focus goes to the first installment's date picker after rendering.
 */
using Dominio.DTO;
using Single.Controls;
using Single.Extensions;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;

namespace Single.View.Pagamento
{
	/// <summary>
	/// Interaction logic for DetailsTitulo.xaml
	/// </summary>
	public partial class DetailsTitulo : Window, INotifyPropertyChanged
	{
		private ItemPagamentoDTO _itemPagamento;
		private Boolean _insert;
        public DetailsTitulo(ItemPagamentoDTO itemPagamento, NaturezaTituloDTO naturezaTitulo)
		{
			InitializeComponent();
			this._itemPagamento = itemPagamento;
			if (_itemPagamento.IsNew)
			{
				_insert = true;
			}
			if (_insert)
			{
				var items = new ObservableCollection<ParcelaDTO>();
				// These are the item's own ParcelaDTO objects, so edits reach the item directly
				// and Edit has nothing to copy.
				_itemPagamento.Parcelas?.OrderBy(x => x.Parcela).ToList()?.ForEach(x => items.Add(x));
				this.Parcelas = items;
			}
			else
			{
				var items = new ObservableCollection<ParcelaDTO>();
				// Only date, number, reference and value are copied into fresh objects, and edits
				// to them stay in the window until Edit runs.
				_itemPagamento.Titulo?.ItemTitulos?.Select(x => new ParcelaDTO { DataVencimento = x.DataVencimento, Parcela = x.Parcela, Referencia = x.Referencia, Valor = x.Valor }).OrderBy(x => x.Parcela).ToList()?.ForEach(x => items.Add(x));
				this.Parcelas = items;
			}
			this.Pagamento = itemPagamento.TipoPagamento?.Descricao + " / " + itemPagamento.FormaPagamento?.Descricao;
			double screenHeight = SystemParameters.PrimaryScreenHeight;
			double screenWidth = SystemParameters.PrimaryScreenWidth;
			var height = screenHeight * 0.5;
			var width = screenWidth * 0.2;
			if (naturezaTitulo != null)
			{
				// Shows the asset row at 40 units only when the nature carries an asset; with no
				// nature the height stays 0.
				BemHeight = naturezaTitulo.ComBem ? 40 : 0;
			}
			this.Height = height;
			this.Width = width;
			this.ContentRendered += OnContentRendered;
			this.DataContext = this;
		}

		private void OnContentRendered(object sender, EventArgs e)
		{
            var fe = ItemsControlParcelas.ItemContainerGenerator.ContainerFromIndex(0).FindVisualChild<DateTextPicker>();
            Keyboard.Focus(fe);
			FocusManager.SetFocusedElement(ItemsControlParcelas, fe);
		}
		private ObservableCollection<ParcelaDTO> parcelas;
		public ObservableCollection<ParcelaDTO> Parcelas
		{
			get => parcelas;
			set { parcelas = value; RaisePropertyChanged(nameof(Parcelas)); }
		}
		private String pagamento;
		public String Pagamento
		{
			get => pagamento;
			set { pagamento = value; RaisePropertyChanged(nameof(Pagamento)); }
		}
		private double bemHeight;
		public double BemHeight
		{
			get => bemHeight;
			set { bemHeight = value; RaisePropertyChanged(nameof(BemHeight)); }
		}
		public BemDTO Bem
		{
			get => _itemPagamento.Bem;
			set { _itemPagamento.Bem = value; RaisePropertyChanged(nameof(Bem)); }
		}


		private void Edit()
		{
			if (!_insert && _itemPagamento.Titulo != null)
			{
				_itemPagamento.Titulo.Bem = Bem;
				// Matches by installment number: with repeated numbers the first listed copy wins,
				// and Valor is never written back.
				foreach (var item in _itemPagamento.Titulo.ItemTitulos ?? new List<ItemTituloDTO>())
				{
					var parcela = Parcelas?.FirstOrDefault(x => x.Parcela == item.Parcela);
					if (parcela != null)
					{
						item.Referencia = parcela.Referencia;
						item.DataVencimento = parcela.DataVencimento;
					}
				}
			}
		}

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Escape || e.Key == Key.Enter || e.Key == Key.Enter)
			{
				e.Handled = true;
				// Edit runs before DialogResult is set because setting it closes the window.
				Edit();
				this.DialogResult = false;
			}
		}

		private void Close_Click(object sender, RoutedEventArgs e)
		{
			Edit();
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
