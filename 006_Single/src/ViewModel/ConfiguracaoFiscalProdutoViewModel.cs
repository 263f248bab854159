/*
 * Lets the user pick products through a paged, filtered search and apply a fiscal configuration to
 * them. Loaded fills the group and configuration lists and runs the first Search. Every filter
 * setter calls CleanSearch, which drops all selections, returns to page 1 and searches again.
 * Checked product ids are kept per page in Selected: CheckSelected saves the current page's checks
 * before a page change or an apply, and NavigatePage restores them after the new page loads.
 * Aplicar sends every remembered id, while AplicarTodos sends the current filter instead of ids.
 */
using ApiClient;
using CommunityToolkit.Mvvm.Input;
using Dominio.Attributes;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Info;
using Dominio.Results;
using Single.Extensions;
using Single.Services;
using System.Collections.ObjectModel;

namespace Single.ViewModel
{
	[Module(Modules.Fiscal, SubModules.RelacionamentoICMS)]
	public class ConfiguracaoFiscalProdutoViewModel : ViewModelBase
	{
		/// <summary>
		/// Maps a page number to the ids checked on that page. It stays null until Loaded runs,
		/// which is why every use goes through the null-conditional operator.
		/// </summary>
		private Dictionary<int, List<Guid>> Selected = null!;
		public ConfiguracaoFiscalProdutoViewModel(ISessionService session) : base(session)
		{
			AplicarCommand = new RelayCommand(Aplicar, CanAplicar);
			AplicarTodosCommand = new RelayCommand(AplicarTodos);

			FirstPageCommand = new RelayCommand(FirstPage, CanFirstPage);
			LastPageCommand = new RelayCommand(LastPage, CanLastPage);
			NextPageCommand = new RelayCommand(NextPage, CanNextPage);
			PreviousPageCommand = new RelayCommand(PreviousPage, CanPreviousPage);
			NavigatePageCommand = new RelayCommand<int>(NavigatePage);
			CurrentPage = 1;
		}

		protected override async void Loaded()
		{
			Selected = [];

			Result<List<string>> grupos = await ApiHandler.ProdutosController().GetGrupos();
			if (ProccessResult(grupos))
			{
				ListaGrupos = [.. grupos.Value!];
				// The empty string at index 0 lets the user choose no group; GetSearchInfo turns
				// it back into a null Grupo.
				ListaGrupos.Insert(0, string.Empty);
			}

			Result<SearchedInfo<ConfiguracaoFiscalProdutoDTO>> configuracoesFiscaisProdutos = await ApiHandler.ConfiguracaoFiscalProdutoController().Search(new SearchInfo());
			if (ProccessResult(configuracoesFiscaisProdutos))
			{
				ListaConfiguracaoFiscal = [.. configuracoesFiscaisProdutos.Value!.Items ?? []];
				// A placeholder entry with Filler set is put at the head of the configuration
				// list.
				ListaConfiguracaoFiscal.Insert(0, new ConfiguracaoFiscalProdutoDTO { Filler = true });
			}
			await Search();
		}

		private async void CleanSearch()
		{
			// Selections are keyed by page number, and those pages no longer match once a filter
			// changes, so all of them are discarded.
			Selected?.Clear();
			CurrentPage = 1;
			await Search();
		}

		private async Task Search()
		{
			Result<SearchedInfo<ProdutoDTO>> produtos = await ApiHandler.ProdutosController().SearchForConfiguracaoFiscal(GetSearchInfo());
			if (ProccessResult(produtos))
			{
				Produtos = [.. produtos.Value!.Items ?? []];
				foreach (ProdutoDTO produto in Produtos!)
				{
					// Subscribing to Checked makes AplicarCommand re-evaluate CanAplicar each time
					// a box on the visible page is toggled.
					produto.Checked += Produto_Checked;
				}
				// PageCount is set before NotifyCanExecuteChanged so the paging commands test
				// against the new count.
				PageCount = produtos.Value.PageCount!;
				NotifyCanExecuteChanged();
				Produtos!.FillItems(10);
			}
		}

		private void Produto_Checked(EntityDTO entityDTO, bool value)
		{
			AplicarCommand?.NotifyCanExecuteChanged();
		}

		private SearchProdutoInfo GetSearchInfo()
		{
			// Pages hold 20 items. Page is whatever CurrentPage holds at the time of the call, so
			// navigation must set CurrentPage before it searches.
			return new SearchProdutoInfo
			{
				Search = Produto,
				Grupo = Grupo == string.Empty ? null : Grupo,
				IdNCM = Ncm?.Id,
				IdCEST = Cest?.Id,
				IdConfiguracaoFiscal = ConfiguracaoFiscal?.Id,
				Take = 20,
				Page = CurrentPage,
				ComCest = ComCest,
				ComConfiguracaoFiscal = ComConfiguracaoFiscal
			};
		}

		public RelayCommand AplicarCommand { get; set; } = null!;
		public RelayCommand AplicarTodosCommand { get; set; } = null!;
		/// <summary>
		/// CheckSelected runs first so that checks on the visible page are included. For example,
		/// with A and B checked on page 1 and C checked on page 2 while page 2 is shown, Selected
		/// becomes {1:[A,B], 2:[C]} and A, B and C are sent.
		/// </summary>
		private async void Aplicar()
		{
			CheckSelected();
			if (Selected == null || Selected.Count == 0)
			{
				return;
			}
			ConfiguracaoFiscalProdutoInfo info = new()
			{
				ConfiguracaoFiscal = ConfiguracaoFiscalProduto?.IsNew == false ? ConfiguracaoFiscalProduto.Id : null,
				Produtos = Selected.Values.SelectMany(x => x).ToList()
			};
			var resultado = await ApiHandler.ConfiguracaoFiscalProdutoController().AplicarConfiguracao(info);
			if (!ProccessResult(resultado))
			{
				return;
			}
			// After a successful apply, the selection is cleared and page 1 is reloaded.
			CleanSearch();
		}
		private bool CanAplicar()
		{
			// This is true when any page has stored checks, or when the visible page has a check
			// that CheckSelected has not saved yet.
			return Selected?.Count > 0 || Produtos?.Where(x => x.IsChecked).Any() == true;
		}
		/// <summary>
		/// Products are identified by the current filter from GetSearchInfo rather than by ids, so
		/// the checkboxes play no part here.
		/// </summary>
		private async void AplicarTodos()
		{
			ConfiguracaoFiscalProdutoInfo info = new()
			{
				ConfiguracaoFiscal = ConfiguracaoFiscalProduto?.IsNew == false ? ConfiguracaoFiscalProduto.Id : null,
				SearchProdutoInfo = GetSearchInfo()
			};
			var resultado = await ApiHandler.ConfiguracaoFiscalProdutoController().AplicarConfiguracaoTodos(info);
			if (!ProccessResult(resultado))
			{
				return;
			}
			CleanSearch();
		}

		public ObservableCollection<string> ListaGrupos
		{
			get { return listaGrupos; }
			set
			{
				listaGrupos = value;
				RaisePropertyChanged("ListaGrupos");
			}
		}

		/// <summary>
		/// The setters for Grupo, Produto, Ncm, ComCest, Cest, ConfiguracaoFiscal and
		/// ComConfiguracaoFiscal all call CleanSearch before raising the change. CleanSearch is
		/// async void, so the search is still running when the notification fires.
		/// </summary>
		public string Grupo
		{
			get { return grupo; }
			set
			{
				grupo = value;
				CleanSearch();
				RaisePropertyChanged("Grupo");
			}
		}
		public string Produto
		{
			get { return produto; }
			set
			{
				produto = value;
				CleanSearch();
				RaisePropertyChanged("Produto");
			}
		}
		public NcmDTO Ncm
		{
			get { return ncm; }
			set
			{
				ncm = value;
				CleanSearch();
				RaisePropertyChanged("Ncm");
			}
		}
		public bool? ComCest
		{
			get { return comCest; }
			set
			{
				comCest = value;
				CleanSearch();
				RaisePropertyChanged("ComCest");
			}

		}
		public CestDTO Cest
		{
			get { return cest; }
			set
			{
				cest = value;
				CleanSearch();
				RaisePropertyChanged("Cest");
			}
		}
		public ConfiguracaoFiscalProdutoDTO ConfiguracaoFiscal
		{
			get { return configuracaoFiscal; }
			set
			{
				configuracaoFiscal = value;
				CleanSearch();
				RaisePropertyChanged("ConfiguracaoFiscal");
			}
		}

		public ObservableCollection<ConfiguracaoFiscalProdutoDTO> ListaConfiguracaoFiscal
		{
			get { return listaConfiguracaoFiscal; }
			set
			{
				listaConfiguracaoFiscal = value;
				RaisePropertyChanged("ListaConfiguracaoFiscal");
			}
		}

		/// <summary>
		/// Unlike the filter setters, this one starts no search, because it only picks the
		/// configuration to apply.
		/// </summary>
		public ConfiguracaoFiscalProdutoDTO ConfiguracaoFiscalProduto
		{
			get { return configuracaoFiscalProduto; }
			set
			{
				configuracaoFiscalProduto = value;
				RaisePropertyChanged("ConfiguracaoFiscalProduto");
			}
		}
		public bool? ComConfiguracaoFiscal
		{
			get { return comConfiguracaoFiscal; }
			set
			{
				comConfiguracaoFiscal = value;
				CleanSearch();
				RaisePropertyChanged("ComConfiguracaoFiscal");
			}

		}
		public ObservableCollection<ProdutoDTO> Produtos
		{
			get { return produtos; }
			set
			{
				produtos = value;
				RaisePropertyChanged("Produtos");
			}
		}
		private string grupo = null!;
		private string produto = null!;
		private NcmDTO ncm = null!;
		private bool? comCest;
		private CestDTO cest = null!;
		private ConfiguracaoFiscalProdutoDTO configuracaoFiscal = null!;
		private ObservableCollection<string> listaGrupos = null!;
		private ObservableCollection<ConfiguracaoFiscalProdutoDTO> listaConfiguracaoFiscal = null!;
		private ConfiguracaoFiscalProdutoDTO configuracaoFiscalProduto = null!;
		private bool? comConfiguracaoFiscal;
		private ObservableCollection<ProdutoDTO> produtos = null!;
		public RelayCommand FirstPageCommand { get; set; }
		public RelayCommand LastPageCommand { get; set; }
		public RelayCommand NextPageCommand { get; set; }
		public RelayCommand PreviousPageCommand { get; set; }
		public RelayCommand<int> NavigatePageCommand { get; set; }
		private int currentPage;
		private int pageCount;

		public int CurrentPage
		{
			get { return currentPage; }
			set
			{
				currentPage = value;
				RaisePropertyChanged("CurrentPage");
			}
		}

		public int PageCount
		{
			get { return pageCount; }
			set
			{
				pageCount = value;
				RaisePropertyChanged("PageCount");
			}
		}



		protected void FirstPage()
		{
			NavigatePage(1);
		}

		protected bool CanFirstPage()
		{
			return CurrentPage > 1;
		}

		protected void LastPage()
		{
			NavigatePage(PageCount);
		}

		protected bool CanLastPage()
		{
			// This is false when there is only a single page. For example, with PageCount 3 and
			// CurrentPage 3 it is false, and with CurrentPage 2 it is true.
			return PageCount > 1 && CurrentPage != PageCount;
		}

		protected void NextPage()
		{
			NavigatePage(CurrentPage + 1);
		}

		protected bool CanNextPage()
		{
			// When PageCount is 0, as it is before any search, this is false for every page.
			return CurrentPage < PageCount;
		}

		protected void PreviousPage()
		{
			NavigatePage(CurrentPage - 1);
		}

		protected bool CanPreviousPage()
		{
			return CurrentPage > 1;
		}

		/// <summary>
		/// CheckSelected must run before CurrentPage changes so the checks are stored under the
		/// page being left. For example, if A is checked on page 1, the user moves to page 2 and
		/// then back, Search returns page 1 unchecked and the loop below checks A again by matching
		/// its id.
		/// </summary>
		protected async void NavigatePage(int page)
		{
			CheckSelected();
			CurrentPage = page;
			await Search();
			if (Selected?.ContainsKey(CurrentPage) == true)
			{
				foreach (ProdutoDTO produto in Produtos ?? [])
				{
					if (Selected[CurrentPage].Contains(produto.Id))
					{
						produto.IsChecked = true;
					}
				}
			}
			NotifyCanExecuteChanged();
		}
		private void CheckSelected()
		{
			List<Guid>? produtosSelecionados = Produtos?.Where(x => x.IsChecked).Select(x => x.Id).ToList();
			if (produtosSelecionados == null || produtosSelecionados.Count == 0)
			{
				// A page where nothing is checked loses its entry, so unchecking everything on a
				// page withdraws it from Aplicar.
				Selected?.Remove(CurrentPage);
				return;
			}
			if (Selected?.ContainsKey(CurrentPage) == true)
			{
				// The page's list is replaced rather than merged, so unchecks on the visible page
				// are kept as well.
				Selected[CurrentPage] = produtosSelecionados;
			}
			else
			{
				Selected?.Add(CurrentPage, produtosSelecionados);
			}
		}

		/// <summary>
		/// NavigatePageCommand has no CanExecute predicate, so it is left out here.
		/// </summary>
		protected void NotifyCanExecuteChanged()
		{
			FirstPageCommand?.NotifyCanExecuteChanged();
			LastPageCommand?.NotifyCanExecuteChanged();
			NextPageCommand?.NotifyCanExecuteChanged();
			PreviousPageCommand?.NotifyCanExecuteChanged();
			AplicarCommand?.NotifyCanExecuteChanged();
		}
	}
}
