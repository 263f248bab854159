/*
 * Searches settlements of titles by nature, type, settlement kind, date ranges, account, wallet,
 * person and a cancelled flag, and shows the items of the chosen settlement in a second grid. The
 * base search class builds a request from GetSearchInfo and fills the main list. SelectItem then
 * replaces the item grid with the chosen settlement's items. Items can be ticked and cancelled one
 * by one on the server. One item at a time can be marked selected and opened as its full title in
 * an edit dialog. Both grids are padded with filler rows, and those rows are skipped by selection,
 * opening and the all-cancelled check.
 */
using ApiClient;
using CommunityToolkit.Mvvm.Input;
using Dominio.Attributes;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Extensions;
using Dominio.Info;
using Single.Extensions;
using Single.Helper;
using Single.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Single.ViewModel
{
    [Module(Dominio.Enumerations.Modules.Financeiro, Dominio.Enumerations.SubModules.BaixaTitulo)]
    public class FluxoBaixaTituloViewModel : BuscaBaseViewModel<BaixaTituloDTO>
    {
        private NaturezaTituloDTO naturezaTitulo;
        private TipoTitulo? tipoTitulo;
        private TipoBaixa? tipoBaixa;
        private DateTime? dataBaixaInicio;
        private DateTime? dataBaixaFinal;
        private DateTime? dataCadastroInicio;
        private DateTime? dataCadastroFinal;
        private ContaBancariaDTO conta;
        private CarteiraDTO carteira;
        private PessoaDTO emitenteDestinatario;
        private bool canceladas;

        private ObservableCollection<ItemBaixaTituloDTO> itemsBaixa;

        public FluxoBaixaTituloViewModel(ISessionService session) : base(session)
        {
            CancelCommand = new RelayCommand(Cancel);
            OpenTituloCommand = new RelayCommand(OpenTitulo);
            SelectItemBaixaCommand = new RelayCommand<ItemBaixaTituloDTO>(SelectItemBaixa);

            // The empty first entry gives both lists a blank choice, and the string setters turn a
            // blank choice into a null filter.
            ListaTipoTitulo = typeof(TipoTitulo).GetEnumListDescriptions<TipoTitulo>();
            ListaTipoTitulo.Insert(0, string.Empty);

            ListaTipoBaixa = typeof(TipoBaixa).GetEnumListDescriptions<TipoBaixa>();
            ListaTipoBaixa.Insert(0, string.Empty);

            ItemsBaixa = new ObservableCollection<ItemBaixaTituloDTO>();
            ItemsBaixa.FillItems(15);
        }

        public SingleRelayCommand EditCommand { get; set; }

        public SingleRelayCommand DeleteCommand { get; set; }

        public SingleRelayCommand NewCommand { get; set; }

        public RelayCommand CancelCommand { get; set; }

        public RelayCommand OpenTituloCommand { get; set; }

        public RelayCommand<ItemBaixaTituloDTO> SelectItemBaixaCommand { get; set; }

        /// <summary>
        /// A null or filler row keeps the previous item grid. A real row replaces it with its items
        /// sorted by title code. A settlement with no items gets an empty grid that is still padded
        /// to 15 rows.
        /// </summary>
        protected override void SelectItem(BaixaTituloDTO item)
        {
            base.SelectItem(item);

            if (item == null || item.Filler)
                return;

            ItemsBaixa = new ObservableCollection<ItemBaixaTituloDTO>(item.Itens?.OrderBy(x => x.ItemTitulo?.CodigoTitulo)?.ToList() ?? new List<ItemBaixaTituloDTO>());
            ItemsBaixa.FillItems(15);
        }

        /// <summary>
        /// Only ticked items that are not already cancelled are sent, one request at a time and in
        /// grid order. A failure on one item does not stop the rest.
        /// </summary>
        async void Cancel()
        {
            var items = ItemsBaixa.Where(x => x.IsChecked && !x.Cancelado).ToList();

            if (items.Count == 0)
                return;

            if (DialogHelper.YesOrNo("Deseja realmente cancelar essas Baixas?"))
            {
                foreach (var item in items)
                {
                    // The item is marked cancelled locally only when the server accepts the
                    // request; a failure is shown and the item keeps its state.
                    var result = await ApiHandler.BaixaTituloController().Cancelar(item.Id);

                    if (ProccessResult(result))
                        item.Cancelar();

                    // The tick is cleared whether the request succeeded or not, so a failed item
                    // has to be ticked again to retry.
                    item.IsChecked = false;
                }

                // Refreshing the default view makes the grid re-read the items' changed cancelled
                // and ticked states.
                CollectionViewSource.GetDefaultView(ItemsBaixa).Refresh();

                // The settlement row is shown as cancelled only once every item in the grid is;
                // filler rows are not counted.
                if (ItemsBaixa.Where(x => !x.Filler).All(x => x.Cancelado))
                {
                    SelectedItem.Cancelado = true;

                    CollectionViewSource.GetDefaultView(Items).Refresh();
                }
            }
        }

        /// <summary>
        /// Keeps at most one item with IsSelected set. The previous one is cleared before the new
        /// one is marked, and clicking a filler row changes nothing.
        /// </summary>
        private void SelectItemBaixa(ItemBaixaTituloDTO itemBaixaTitulo)
        {
            if (itemBaixaTitulo == null || itemBaixaTitulo.Filler)
                return;

            var item = ItemsBaixa?.Where(x => x.IsSelected)?.FirstOrDefault();

            if (item != null)
            {
                item.IsSelected = false;
            }

            itemBaixaTitulo.IsSelected = true;
        }

        /// <summary>
        /// Loads the full title from the server by the selected item's title id before opening the
        /// dialog. If the request fails, no dialog opens.
        /// </summary>
        private async void OpenTitulo()
        {
            var item = ItemsBaixa.Where(x => x.IsSelected).FirstOrDefault();

            if (item != null)
            {
                var resultGet = await ApiHandler.TituloController().Get(item.ItemTitulo.IdTitulo.Value);
                if (!ProccessResult(resultGet))
                    return;
                DialogHelper.CadastroDialog(resultGet.Value);
            }
        }

        /// <summary>
        /// The item grid is emptied before the new search, because its items belonged to the
        /// previously chosen settlement. It is padded again afterwards.
        /// </summary>
        public override void Search()
        {
            ItemsBaixa?.Clear();
            base.Search();

            ItemsBaixa?.FillItems(15);
        }

        /// <summary>
        /// Every filter is reset through its property, so the bound controls update as well. The
        /// cancelled flag goes back to false rather than null.
        /// </summary>
        protected override void Clean()
        {
            NaturezaTitulo = null;
            DataBaixaInicio = null;
            DataBaixaFinal = null;
            DataCadastroInicio = null;
            DataCadastroFinal = null;
            Carteira = null;
            Conta = null;
            EmitenteDestinatario = null;
            TipoBaixa = null;
            TipoTitulo = null;
            Canceladas = false;
        }

        /// <summary>
        /// Unset filters go out as null ids or null enums. The page size is fixed at 20, newest
        /// first, and the page comes from the base class's current page.
        /// </summary>
        protected override ISearchInfo GetSearchInfo()
        {
            return new SearchBaixaTituloInfo()
            {
                IdNaturezaTitulo = NaturezaTitulo?.Id,
                DataBaixaInicio = DataBaixaInicio,
                DataBaixaFinal = DataBaixaFinal,
                DataCadastroInicio = DataCadastroInicio,
                DataCadastroFinal = DataCadastroFinal,
                IdCarteria = Carteira?.Id,
                IdConta = Conta?.Id,
                IdPessoa = EmitenteDestinatario?.Id,
                TipoBaixa = tipoBaixa,
                TipoTitulo = tipoTitulo,
                Canceladas = canceladas,
                Page = this.CurrentPage,
                Take = 20,
                OrderBy = OrderBy.Desc
            };
        }

        public NaturezaTituloDTO NaturezaTitulo
        {
            get => naturezaTitulo;
            set
            {
                naturezaTitulo = value;
                RaisePropertyChanged();

                // The type filter follows the chosen nature only when a type is already set. For
                // example, with the type blank, choosing a nature leaves it blank. If the nature
                // has no type, the null description clears the filter.
                if (value != null && tipoTitulo != null)
                {
                    TipoTitulo = value.TipoTitulo?.GetDescriptionFromEnum();
                }
            }
        }

        public List<string> ListaTipoTitulo { get; set; }

        /// <summary>
        /// Exposes the nullable enum as its description string for the combo box. A blank or
        /// whitespace value, such as the inserted empty entry, maps to null, and any other text is
        /// converted back from its description.
        /// </summary>
        public string TipoTitulo
        {
            get => tipoTitulo?.GetDescriptionFromEnum();
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    tipoTitulo = null;
                }
                else
                {
                    tipoTitulo = value.GetEnumFromDescription<TipoTitulo>();
                }
                RaisePropertyChanged();
            }
        }

        public List<string> ListaTipoBaixa { get; set; }

        /// <summary>
        /// Same conversion as TipoTitulo: the description string in, the nullable enum stored, and
        /// blank meaning no filter.
        /// </summary>
        public string TipoBaixa
        {
            get => tipoBaixa?.GetDescriptionFromEnum();
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    tipoBaixa = null;
                }
                else
                {
                    tipoBaixa = value.GetEnumFromDescription<TipoBaixa>();
                }
                RaisePropertyChanged();
            }
        }

        public DateTime? DataBaixaInicio
        {
            get => dataBaixaInicio;
            set
            {
                dataBaixaInicio = value;
                RaisePropertyChanged();
            }
        }

        public DateTime? DataBaixaFinal
        {
            get => dataBaixaFinal;
            set
            {
                dataBaixaFinal = value;
                RaisePropertyChanged();
            }
        }

        public DateTime? DataCadastroInicio
        {
            get => dataCadastroInicio;
            set
            {
                dataCadastroInicio = value;
                RaisePropertyChanged();
            }
        }

        public DateTime? DataCadastroFinal
        {
            get => dataCadastroFinal;
            set
            {
                dataCadastroFinal = value;
                RaisePropertyChanged();
            }
        }

        public ContaBancariaDTO Conta
        {
            get => conta;
            set
            {
                conta = value;
                RaisePropertyChanged();
            }
        }

        public CarteiraDTO Carteira
        {
            get => carteira;
            set
            {
                carteira = value;
                RaisePropertyChanged();
            }
        }

        public PessoaDTO EmitenteDestinatario
        {
            get => emitenteDestinatario;
            set
            {
                emitenteDestinatario = value;
                RaisePropertyChanged();
            }
        }

        public bool Canceladas
        {
            get => canceladas;
            set
            {
                canceladas = value;
                RaisePropertyChanged();
            }
        }

        public ObservableCollection<ItemBaixaTituloDTO> ItemsBaixa
        {
            get => itemsBaixa;
            set
            {
                itemsBaixa = value;
                RaisePropertyChanged();
            }
        }
    }
}
