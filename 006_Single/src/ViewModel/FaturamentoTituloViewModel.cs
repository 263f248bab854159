using ApiClient;
using ApiClient.Controllers;
using ApiClient.Factory;
using CommunityToolkit.Mvvm.ComponentModel;
using Dominio.Attributes;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Extensions;
using Dominio.Info;
using Dominio.Results;
using Newtonsoft.Json;
using Single.Extensions;
using EnumExtensions = Single.Extensions.EnumExtensions;
using Single.Helper;
using Single.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using System.Windows;

namespace Single.ViewModel
{
    //Nome do modulo e sub modulo para podermos dar as verificacoes de premissao
    [Module(Modules.Financeiro, SubModules.Faturamento)]
    public class FaturamentoTituloViewModel : BuscaBaseViewModel<ItemTituloFluxoDTO>
    {
        //Guardamos o controller que obtivemos atraves da factory
        TituloController _controller;
        //Para guardarmos os pedidos selecionados para poder fazer a baixa do titulo na integracao
        Dictionary<int, List<ItemTituloFluxoDTO>> _dic;
        //Precisamos guardar a pagina atual para fazer controle no metodo para selecionar e deselecionar todos e no evento de check e uncheck do item
        int _currentPageAll;

        public FaturamentoTituloViewModel(ISessionService session) : base(session)
        {
            //Pegamos da factory o controller que precisamos
            _controller = (TituloController)ControllerFactory.GetController<TituloDTO>();
            // Key is the page number, value the titles checked on that page.
            _dic = new Dictionary<int, List<ItemTituloFluxoDTO>>();
            //Preenchemos a lista de enums para a tela carregar como valores padrao
            ListaTipoTitulo = EnumExtensions.GetEnumListDescriptions<TipoTitulo>(typeof(TipoTitulo));
            //Nao mover de lugar, esse campo tem que ser definido depois da lista so senao da erro
            TipoTitulo = Dominio.Enumerations.TipoTitulo.Receber.GetDescriptionFromEnum();
            //Comando para faturar
            BaixarTituloCommand = new RelayCommand(BaixarTitulo);
            SelectTodosCommand = new RelayCommand<bool>(SelectTodos);
            EditCommand = new SingleRelayCommand(Edit);
        }

        #region ICommands

        //Variaveis do RelayCommand para ser repassadas para a tela
        public SingleRelayCommand EditCommand { get; set; }
        public SingleRelayCommand DeleteCommand { get; set; }
        public SingleRelayCommand NewCommand { get; set; }
        public RelayCommand BaixarTituloCommand { get; set; }
        public RelayCommand<bool> SelectTodosCommand { get; set; }

        #endregion

        #region Metodos

        protected override async void Edit()
        {
            if (SelectedItem != null)
            {
                //Aqui eu chamo a tela de cadastro passando como parametro um titulo
                var result = await _controller.Get(SelectedItem.IdTitulo);
                if (!ProccessResult(result))
                    return;
                Helper.DialogHelper.CadastroDialog(result.Value);
                //Atualiza a tela
                Search();
            }
        }

        protected override void Clean()
        {
            DataEmissaoFinal = null;
            DataEmissaoInicio = null;
            DataVencimentoFinal = null;
            DataVencimentoInicio = null;
            EmitenteDestinatario = null;
            NaturezaTitulo = null;
            Bem = null;
            TipoTitulo = null;
            CodigoTitulo = null;
            Baixados = false;
            Vencidos = false;
            // These set null, so no value range is sent after Clean.
            ValorMinimo = null;
            ValorMaximo = null;
        }

        //Limpa o _dic para caso o usuario troque alguma informacao na busca
        public override void Search()
        {
            // Page numbers are the keys of _dic, so any new search makes the stored selection
            // meaningless and it is emptied first.
            _dic.Clear();
            base.Search();
        }

        //Evento para marcar ou desmarcar todos os itens
        private async void SelectTodos(bool selectTodos)
        {
            //Antes de qualquer coisa eu limpo o _dic para caso o usuario tenha selecionado itens e depois olhado em todos
            _dic.Clear();
            // Unchecking only touches the loaded page, but _dic has already been emptied above, so
            // the selection on every page is dropped and the totals go to zero.
            if (!selectTodos)
            {
                foreach (var item in Items)
                {
                    item.IsChecked = false;
                }
                return;
            }
            else
            {
                //Obs.: Atualmente eu uso muito pouco a API, mas eu aprendi a usar muito bem, eu poderia ter me aproveitado da paginacao da API, mas a paginacao da API e simplificada, por isso que eu uso essa aqui
                //Esse codigo serve para selecionar todos os itens mesmo que esteja em outra pagina, ja que a UI so mostra os 30 itens da pagina atual, mas a intencao e abrange todos os itens
                for (int i = 1; i <= PageCount; i++)
                {
                    // The page on screen is checked through its loaded items, whose Checked
                    // handler is UpdateTotais, so they land in _dic under CurrentPage.
                    if (i == CurrentPage)
                    {
                        foreach (var item in Items)
                        {
                            item.IsChecked = true;
                        }
                    }
                    else
                    {
                        //Tenho que obter o Info da busca para passar para o search junto
                        var sinfo = GetSearchInfo();
                        //Mudo a pagina
                        sinfo.Page = i;
                        //Seto para a variavel da classe a pagina atual para usar no evento de check da UI
                        _currentPageAll = i;

                        //Eu faco o mesmo codigo que tem no GetItems para busca os itens da pagina que o usuario nao esta vendo no momento e passo como check para a listagem assumir como selecionado
                        var resultPage = await _controller.Search((SearchTituloInfo)sinfo);
                        if (!ProccessResult(resultPage))
                            break;
                        foreach (var item in resultPage.Value.Items)
                        {
                            // Items from pages that are not on screen get CheckAllItem instead of
                            // UpdateTotais, so they are filed under _currentPageAll (set just
                            // above) rather than under CurrentPage. This relies on setting
                            // IsChecked raising Checked at once, before the loop moves to the next
                            // page.
                            item.Checked += CheckAllItem;
                            item.IsChecked = true;
                        }
                    }
                }
            }
            //Atualizo a UI de soma de valores
            UpdateTotais(null, selectTodos);
        }

        //Evento para adicionar no _dic as paginas que nao sao as atuais e colocar os pedidos como marcados, para esses pedidos nao passarem pelo evento de check do UpdateTotais e acabar dando erro
        private void CheckAllItem(EntityDTO item, bool value)
        {
            //Preciso que value seja verdadeiro senao vai quebrar o fluxo do SelectTodos
            if (value)
            {
                if (item is ItemTituloFluxoDTO itemTituloFluxo)
                {
                    //Preenche o Dictionary de paginas com lista caso ainda n exista uma lista inicializada
                    if (!_dic.ContainsKey(_currentPageAll))
                    {
                        _dic.Add(_currentPageAll, new List<ItemTituloFluxoDTO>());
                    }
                    //Validacao para nao ter itens repetidos
                    if (!_dic[_currentPageAll].Any(x => x.ItemTitulo.Id == itemTituloFluxo.ItemTitulo.Id))
                    {
                        _dic[_currentPageAll].Add(itemTituloFluxo);
                    }
                }
            }
        }

        //Evento tambem para navegar entre paginas so que adicionando os pedidos que volta a ser selecionados, nao tinha como guardar isso em propriedade da listagem pq ai ela iria carregar tudo e eu quero a paginacao de 30 em 30
        protected async override Task NavigatePage(int page)
        {
            await base.NavigatePage(page);
            //Verificacao para ver quais itens tem que ser marcados como selecionados depois de mudar de pagina
            if (Items.Where(x => !x.Filler).Any())
            {
                foreach (var item in Items.Where(x => !x.Filler))
                {
                    // Only ids stored for the page being shown are re-checked; SetCheckedNonInvoke
                    // keeps Checked from firing, so UpdateTotais is not run once per restored item
                    // and the single call below refreshes the totals.
                    if (_dic.Keys.Contains(CurrentPage) && _dic[CurrentPage].Where(x => x.ItemTitulo.Id == item.ItemTitulo.Id ).Count() == 1)
                    {
                        //Nao faz o invoke aqui
                        item.SetCheckedNonInvoke(true);
                    }
                }
            }
            //Me certo que os totais sejam a atualizados
            UpdateTotais(null, true);
        }

        private async void BaixarTitulo()
        {
            // Takes the selection from every page, not only the loaded one, since _dic holds the
            // checked items of all pages.
            var titulosSelecionados = _dic.Values.SelectMany(x => x).ToList();
            if (titulosSelecionados != null && titulosSelecionados.Count > 0)
            {
                //Chama a tela de baixas de titulo
                var baixaTituloDTO = Helper.DialogHelper.BaixaTitulo(Session, titulosSelecionados.Select(x => x.ItemTitulo).ToList());
                //Ao fechar ele retorna null se usuario fechar ou a informacao que e para o controller e para a API fazer o processamento
                if (baixaTituloDTO == null)
                {
                    return;
                }
                else
                {
                    // The selection is cleared and the search rerun only when Save succeeds.
                    var result = await ApiHandler.BaixaTituloController().Save(baixaTituloDTO);
                    if (!ProccessResult(result))
                        return;
                }
                //Me certo que o _dic seja limpo depois do usuario ter feito a baixa
                _dic.Clear();
                //Atualizo os totais para limpar a soma
                UpdateTotais(null, true);
                //Atualizo a busca
                Search();
            }
        }

        //Evento que atualiza os totais da barra inferior e tambem o _dic para ser usado caso o usuario queira fazer a baixa de um titulo
        private void UpdateTotais(EntityDTO item, bool value)
        {
            if (item != null)
            {
                if (item is ItemTituloFluxoDTO itemTituloFluxo)
                {
                    //Adiciono a lista como essa condicao
                    if (value)
                    {
                        //Preenche o Dictionary de paginas com lista caso ainda n exista uma lista inicializada
                        if (!_dic.ContainsKey(CurrentPage))
                        {
                            // Selections are kept per page number, so a page can be left and
                            // revisited without losing its checked items.
                            _dic.Add(CurrentPage, new List<ItemTituloFluxoDTO>());
                        }
                        //Validacao para nao adicionar duplicata por segurança
                        if (!_dic[CurrentPage].Any(x => x.ItemTitulo.Id == itemTituloFluxo.ItemTitulo.Id))
                        {
                            _dic[CurrentPage].Add(itemTituloFluxo);
                        }
                    }
                    //Remove da lista de acordo com a variavel this.page e com a Key
                    else if (!value && _dic.ContainsKey(CurrentPage))
                    {
                        // Removal only looks at the list of the current page, so an item must be
                        // unchecked on the page it was stored under.
                        var item_to_remove = _dic[CurrentPage].Where(x => x.ItemTitulo.Id == itemTituloFluxo.ItemTitulo.Id).FirstOrDefault();
                        if (item_to_remove != null)
                        {
                            _dic[CurrentPage].Remove(item_to_remove);
                        }
                    }
                }
            }

            //Antes de pegar os totais tenho que me certificar que os itens estao atualizados
            _dic.Values.SelectMany(x => x).ToList().ForEach(x => x.ItemTitulo.CalcularJurosMora());

            //Atualizo todos os campos da barra inferior para ficarem com a soma dos itens do _dic de acordo com a variavel booleana value
            Total = _dic.Values.SelectMany(x => x).Sum(x => x.ItemTitulo.Valor);
            // A null Juros or Mora counts as zero.
            Juros = _dic.Values.SelectMany(x => x).Sum(x => x.ItemTitulo.Juros ?? 0);
            Mora = _dic.Values.SelectMany(x => x).Sum(x => x.ItemTitulo.Mora ?? 0);
            // Only postings that are not cancelled count; credits add and debits (next line)
            // subtract.
            Lancamentos = _dic.Values.SelectMany(x => x).Sum(x => x.ItemTitulo.LancamentosFinanceiro.Where(c => c.TipoLancamentoFinanceiro.TipoLancamento == Dominio.Enumerations.TipoLancamento.Credito && !c.Cancelado).Sum(e => e.Valor));
            Lancamentos = Lancamentos - _dic.Values.SelectMany(x => x).Sum(x => x.ItemTitulo.LancamentosFinanceiro.Where(c => c.TipoLancamentoFinanceiro.TipoLancamento == Dominio.Enumerations.TipoLancamento.Debito && !c.Cancelado).Sum(e => e.Valor));
            // Juros and Mora are taken back out of Lancamentos so they are not counted twice in
            // TotalBaixa. Example: Valor 100, Juros 5, Mora 2, credits 10, debits 3, ValorPago 20
            // gives Lancamentos 10 - 3 - 7 = 0 and TotalBaixa 100 + 5 + 2 + 0 - 20 = 87.
            Lancamentos = Lancamentos - (Juros + Mora);
            TotalBaixa = (Total + Juros + Mora + Lancamentos) - _dic.Values.SelectMany(x => x).Sum(x => x.ItemTitulo.ValorPago);
        }

        protected override ISearchInfo GetSearchInfo()
        {
            //Obtemos do campos selecionados
            return new SearchTituloInfo()
            {
                DataEmissaoFinal = this.DataEmissaoFinal,
                DataEmissaoInicio = this.DataEmissaoInicio,
                DataVencimentoFinal = this.DataVencimentoFinal,
                DataVencimentoInicio = this.DataVencimentoInicio,
                IdPessoa = EmitenteDestinatario?.Id,
                Pessoa = EmitenteDestinatario?.ToStr,
                IdNaturezaTitulo = NaturezaTitulo?.Id,
                NaturezaTitulo = NaturezaTitulo?.ToStr,
                IdBem = Bem?.Id,
                Page = CurrentPage,
                TipoTitulo = tipoTitulo,
                Take = 30,
                CodigoTitulo = this.codigoTitulo,
                Cancelados = false,
                OrderBy = OrderBy.OrderTituloFluxo,
                Faturados = this.Baixados,
                ValorMinimo = ValorMinimo,
                ValorMaximo = ValorMaximo,
                Vencidos = Vencidos
            };
        }

        protected override async Task<Result<SearchedInfo<ItemTituloFluxoDTO>>> GetItems()
        {
            var result = await _controller.Search((SearchTituloInfo)GetSearchInfo());
            if (!result.IsSuccess)
            {
                return Result<SearchedInfo<ItemTituloFluxoDTO>>.Fail(result.Error);
            }
            //Preencho todos os itens pegando do resultado da pesquisa e adicionando o evento
            foreach (var item in result.Value.Items ?? new List<ItemTituloFluxoDTO>())
            {
                item.Checked += UpdateTotais;
            }
            return (SearchedInfo<ItemTituloFluxoDTO>)result.Value;
        }

        #endregion

        #region Propriedades

        private NaturezaTituloDTO naturezaTitulo;
        public NaturezaTituloDTO NaturezaTitulo { 
            get { return naturezaTitulo; } 
            set { 
                naturezaTitulo = value;
                RaisePropertyChanged(nameof(NaturezaTitulo));
                if (value != null)
                {
                    // The type is taken from the nature only when a type is already chosen; with
                    // the type cleared the nature does not set it.
                    if (tipoTitulo.HasValue)
                    {
                        //Preenche o tipo do titulo de acordo com o atributo TipoTitulo da naturezaTitulo
                        TipoTitulo = value.TipoTitulo.GetDescriptionFromEnum();
                    }
                }
            } 
        }

        public List<string> ListaTipoTitulo { get; set; }
        private TipoTitulo? tipoTitulo = null;
        public string TipoTitulo
        {
            get { return tipoTitulo?.GetDescriptionFromEnum(); }
            set
            {
                // Blank text clears the type, which means no type filter in the search.
                if (String.IsNullOrWhiteSpace(value))
                {
                    tipoTitulo = null;
                }
                else
                {
                    tipoTitulo = EnumExtensions.GetEnumFromDescription<TipoTitulo>(value);
                }
                RaisePropertyChanged(nameof(TipoTitulo));
            }
        }
        private PessoaDTO emitenteDestinatario;
        public PessoaDTO EmitenteDestinatario
        {
            get { return emitenteDestinatario; }
            set
            {
                emitenteDestinatario = value;
                RaisePropertyChanged(nameof(EmitenteDestinatario));
            }
        }
        private DateTime? dataVencimentoInicio;
        public DateTime? DataVencimentoInicio 
        { 
            get { return dataVencimentoInicio; } 
            set { 
                dataVencimentoInicio = value;
                RaisePropertyChanged(nameof(DataVencimentoInicio));
            } 
        }
        private DateTime? dataVencimentoFinal;
        public DateTime? DataVencimentoFinal 
        { 
            get { return dataVencimentoFinal; } 
            set 
            { 
                dataVencimentoFinal = value;
                RaisePropertyChanged(nameof(DataVencimentoFinal));
            }
        }
        private DateTime? dataEmissaoInicio;
        public DateTime? DataEmissaoInicio 
        { 
            get { return dataEmissaoInicio; } 
            set 
            { 
                dataEmissaoInicio = value;
                RaisePropertyChanged(nameof(DataEmissaoInicio));
            }
        }
        private DateTime? dataEmissaoFinal;
        public DateTime? DataEmissaoFinal
        {
            get { return dataEmissaoFinal; }
            set
            {
                dataEmissaoFinal = value;
                RaisePropertyChanged(nameof(DataEmissaoFinal));
            }
        }
        private int? codigoTitulo;
        public string CodigoTitulo
        {
            get { if (!codigoTitulo.HasValue) { return string.Empty; } else { return $"{codigoTitulo}"; } }
            set
            {
                if (!String.IsNullOrWhiteSpace(value))
                {
                    // Text that is not a whole number makes int.Parse throw FormatException.
                    codigoTitulo = int.Parse(value);
                }
                else
                {
                    codigoTitulo = null;
                }
                RaisePropertyChanged(nameof(CodigoTitulo));
            }
        }
        private decimal total;
        public decimal Total { 
            get { return total; } 
            set { 
                total = value;
                RaisePropertyChanged(nameof(Total));
            }
        }
        private decimal juros;
        public decimal Juros { 
            get { return juros; } 
            set { 
                juros = value;
                RaisePropertyChanged(nameof(Juros));
            }
        }
        private decimal mora;
        public decimal Mora 
        { 
            get { return mora; } 
            set { 
                mora = value;
                RaisePropertyChanged(nameof(Mora));
            }
        }
        private decimal lancamentos;
        public decimal Lancamentos 
        { 
            get { return lancamentos; } 
            set { 
                lancamentos = value;
                RaisePropertyChanged(nameof(Lancamentos));
            }
        }
        private decimal totalBaixa;
        public decimal TotalBaixa 
        { 
            get { return totalBaixa; } 
            set { 
                totalBaixa = value;
                RaisePropertyChanged(nameof(TotalBaixa));
            }
        }
        private decimal? valorMinimo = null;
        public decimal? ValorMinimo
        {
            get { return valorMinimo; }
            set
            {
                valorMinimo = value;
                RaisePropertyChanged(nameof(ValorMinimo));
            }
        }
        private decimal? valorMaximo = null;
        public decimal? ValorMaximo
        {
            get { return valorMaximo; }
            set
            {
                valorMaximo = value;
                RaisePropertyChanged(nameof(ValorMaximo));
            }
        }
        private BemDTO bem;
        public BemDTO Bem
        {
            get { return bem; }
            set
            {
                bem = value;
                RaisePropertyChanged(nameof(Bem));
            }
        }
        private bool baixados = false;
        public bool Baixados
        {
            get { return baixados; }
            set
            {
                baixados = value;
                RaisePropertyChanged(nameof(Baixados));
            }
        }
        private bool vencidos;
        public bool Vencidos
        {
            get { return vencidos; }
            set
            {
                vencidos = value;
                //Limpa os campos quando marca como Vencidos
                DataVencimentoFinal = null;
                DataVencimentoInicio = null;
                RaisePropertyChanged(nameof(Vencidos));
            }
        }

        #endregion
    }
}
