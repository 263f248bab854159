/*
 * Runs a paged search over ItemTituloFluxoDTO rows, from which the user generates boletos, builds
 * remessas and imports retorno files. The filter properties feed GetSearchInfo, which both
 * GetItems and SelectTodos send to TituloController.Search. Checked rows are kept in _dic, keyed
 * by page number, so a selection survives paging. CheckItem and CheckAllItem fill _dic,
 * NavigatePage re-marks rows from it, and Search and SelectTodos empty it. Gerar and GerarRemessa
 * flatten _dic into one list and hand it to the shared BoletoHelper, which Loaded rebuilds once
 * the active boleto configurations arrive.
 */
using ApiClient;
using ApiClient.Controllers;
using ApiClient.Factory;
using CommunityToolkit.Mvvm.Input;
using Dominio.Attributes;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Info;
using Dominio.Results;
using Single.Extensions;
using Single.Helper;
using Single.Messages;
using Single.Services;
using System.Collections.ObjectModel;
using System.IO;

namespace Single.ViewModel
{
    [Module(Modules.Financeiro, SubModules.Boleto)]
    public class BoletoViewModel : BuscaBaseViewModel<ItemTituloFluxoDTO>
    {
        /// <summary>
        /// Checked rows grouped by the page they were checked on. Each list holds at most one entry
        /// per ItemTitulo.Id, because CheckItem and CheckAllItem skip ids that are already present.
        /// </summary>
        private readonly Dictionary<int, List<ItemTituloFluxoDTO>> _dic;
        private readonly TituloController _controller;

        /// <summary>
        /// Replaced in Loaded; until then it holds the empty configuration list given in the
        /// constructor.
        /// </summary>
        private BoletoHelper _boletoHelper;

        /// <summary>
        /// Page that SelectTodos is fetching at the moment. CheckAllItem reads it to pick the _dic
        /// entry, so it must be set before that page's rows are checked.
        /// </summary>
        private int _currentPageAll;
        private NaturezaTituloDTO? naturezaTitulo;
        private PessoaDTO? emitenteDestinatario;
        private DateTime? dataVencimentoInicio;
        private DateTime? dataVencimentoFinal;
        private DateTime? dataEmissaoInicio;
        private DateTime? dataEmissaoFinal;
        private decimal? valorMinimo;
        private decimal? valorMaximo;
        private int? codigoTitulo;
        private BemDTO? bem;
        private bool vencidos;
        private bool todosBoleto;
        private bool comBoleto;
        private bool semBoleto;
        private bool semRemessa;
        private ObservableCollection<string> gruposCliente;
        private string grupoCliente;

        public BoletoViewModel(ISessionService session) : base(session)
        {
            _controller = ControllerFactory.GetController<TituloDTO>() as TituloController;
            GerarCommand = new RelayCommand(Gerar, CanGerar);
            GerarBoletoCommand = new RelayCommand<ItemTituloFluxoDTO>(GerarBoleto);
            PrintCommand = new RelayCommand<ItemTituloFluxoDTO>(Print);
            GerarRemessaCommand = new RelayCommand(GerarRemessa, CanGerarRemessa);
            GerarRemessaItemCommand = new RelayCommand<ItemTituloFluxoDTO>(GerarRemessaItem);
            ImportarRetornoCommand = new RelayCommand(ImportarRetorno);
            SelectTodosCommand = new RelayCommand<bool>(SelectTodos);
            // Selects the "all" choice of the three-way boleto filter, whose setter also clears
            // ComBoleto and SemBoleto.
            TodosBoleto = true;
            // Gives the commands a helper with no configurations until Loaded finishes.
            _boletoHelper = new BoletoHelper(new List<ConfiguracaoBoletoDTO>(), Session);
            _dic = [];
        }

        public RelayCommand GerarCommand { get; set; }
        public RelayCommand<ItemTituloFluxoDTO> GerarBoletoCommand { get; set; }
        public RelayCommand GerarRemessaCommand { get; set; }
        public RelayCommand<ItemTituloFluxoDTO> GerarRemessaItemCommand { get; set; }
        public RelayCommand<ItemTituloFluxoDTO> PrintCommand { get; set; }
        public RelayCommand ImportarRetornoCommand { get; set; }
        public RelayCommand<bool> SelectTodosCommand { get; set; }

        protected override async void Loaded()
        {
            base.Loaded();
            // Only active configurations are requested. If the call fails, the empty helper from
            // the constructor stays in place.
            var configuracaes = await ApiHandler.ConfiguracaoBoletoController().Search(new SearchInfo()
            {
                Status = SearchEntityStatus.Ativo,
            });

            if (ProccessResult(configuracaes))
            {
                _boletoHelper = new BoletoHelper(configuracaes.Value.Items ?? [], Session);
            }

            var resultGrupos = await ApiHandler.ClientesController().GetGrupos();

            if (ProccessResult(resultGrupos))
            {
                var list = new ObservableCollection<string>();

                foreach (var grupo in resultGrupos.Value)
                {
                    list.Add(grupo);
                }

                GruposCliente = list;

                // The empty entry goes first in the group list; whatever GrupoCliente is selected
                // is sent unchanged by GetSearchInfo.
                GruposCliente.Insert(0, "");
            }
        }

        protected override async void Edit()
        {
            if (SelectedItem != null)
            {
                // The row's title is loaded by IdTitulo and opened in the edit dialog. The Search
                // afterwards refreshes the list and, through the override below, also drops every
                // checked row.
                var result = await _controller.Get(SelectedItem.IdTitulo);
                if (!ProccessResult(result))
                    return;
                DialogHelper.CadastroDialog(result.Value);
                Search();
            }
        }

        private async void Gerar()
        {
            // Includes rows from every page, among them those SelectTodos fetched but never
            // displayed.
            var titulos = _dic.Values
                .SelectMany(x => x)
                .ToList();

            var result = await _boletoHelper.GerarBoletos(titulos.Select(x => x.ItemTitulo).ToList() ?? []);

            ProcessGeracaoBoleto(result);
        }

        private bool CanGerar()
        {
            // CheckItem calls NotifyCanExecuteChanged, so this button follows the selection.
            return _dic.Values.Any(x => x.Count > 0);
        }

        /// <summary>
        /// After a successful generation it offers a remessa built from the returned boletos, using
        /// the configuration of the first one. Search then runs whether or not the user accepted. A
        /// failed generation refreshes nothing.
        /// </summary>
        private async void ProcessGeracaoBoleto(Result<List<BoletoDTO>> result)
        {
            if (ProccessResult(result))
            {
                if (DialogHelper.YesOrNo("Boletos gerados com sucesso! Deseja gerar a remessa?"))
                {
                    var retorno = await _boletoHelper.GerarRemessa(result.Value, result.Value.First().ConfiguracaoBoleto);

                    if (ProccessResult(retorno))
                    {
                        Notification("Remessa Gerada com sucesso!");
                    }
                }

                Search();
            }
        }

        private async void GerarBoleto(ItemTituloFluxoDTO? itemTitulo)
        {
            if (itemTitulo == null)
            {
                return;
            }

            // Single-row variant of Gerar, which skips the selection entirely.
            var result = await _boletoHelper.GerarBoletos([itemTitulo.ItemTitulo]);

            ProcessGeracaoBoleto(result);
        }

        private void GerarRemessa()
        {
            var titulos = _dic.Values
                .SelectMany(x => x)
                .ToList();

            GerarRemessas(titulos);
        }

        private bool CanGerarRemessa()
        {
            // Rows without a boleto can still reach the remessa, because GerarRemessas offers to
            // generate their boletos.
            return _dic.Values.SelectMany(x => x).Any(x => x.ComBoleto);
        }

        /// <summary>
        /// Builds one remessa from the given rows: it picks a configuration, optionally generates
        /// missing boletos, then picks one boleto per row.
        /// </summary>
        private async void GerarRemessas(List<ItemTituloFluxoDTO> itens)
        {
            if (itens.Count == 0)
            {
                return;
            }

            // Comes only from the first item's first boleto. If that item has no boletos,
            // configuracao is null, and the comparisons below then match only boletos with no
            // ConfiguracaoBoleto.
            var configuracao = itens.First().ItemTitulo?.Boletos?.FirstOrDefault()?.ConfiguracaoBoleto;

            var boletos = new List<BoletoDTO>();

            // Rows with no boleto under that configuration, such as rows with no boletos at all or
            // only boletos of another configuration.
            var semBoleto = itens
                .Where(x => !x.ItemTitulo.Boletos.Any(b => b.ConfiguracaoBoleto?.Id == configuracao?.Id))
                .ToList();

            // Declining skips generation and continues with the existing boletos. A failed
            // generation aborts the whole remessa and skips the refresh Search.
            if (semBoleto.Count > 0 &&
                DialogHelper.YesOrNo("Um ou mais títulos não tem um boleto gerado com esta configuração. Deseja gerá-los agora?"))
            {
                var retorno = await _boletoHelper.GerarBoletos(semBoleto.Select(x => x.ItemTitulo).ToList());
                if (ProccessResult(retorno))
                {
                    boletos.AddRange(retorno.Value);
                }
                else
                {
                    return;
                }
            }

            // When an installment has more than one slip and at least one is under the
            // configuration, only the most recent one under it by DataCadastro goes into the remittance.
            var varios = itens
                .Where(x => x.ItemTitulo.Boletos.Count > 1 && x.ItemTitulo.Boletos.Any(b => b.ConfiguracaoBoleto?.Id == configuracao?.Id))
                .ToList();

            var boletosList = new List<BoletoDTO>();

            // A row with exactly one boleto contributes that boleto, whatever its configuration.
            // The row's ItemTitulo is attached to each boleto before the list goes to the helper.
            foreach (var item in itens.Where(x => x.ItemTitulo?.Boletos?.Count == 1))
            {
                var boleto = item.ItemTitulo?.Boletos?.FirstOrDefault();

                if (boleto != null)
                {
                    boleto.ItemTitulo = item.ItemTitulo;
                    boletosList.Add(boleto);
                }
            }

            foreach (var item in varios)
            {
                // OrderByDescending is stable, so among boletos with equal DataCadastro the one
                // earliest in the list wins.
                var boleto = item.ItemTitulo?.Boletos?.Where(x => x.ConfiguracaoBoleto?.Id == configuracao?.Id).OrderByDescending(x => x.DataCadastro).FirstOrDefault();

                if (boleto != null)
                {
                    boleto.ItemTitulo = item.ItemTitulo;
                    boletosList.Add(boleto);
                }
            }

            // Newly generated boletos go last. Example: A has one boleto under X, B has two under
            // X, and C has none. Then configuracao is X, semBoleto is [C] and varios is [B], and
            // if the user accepts, the list is A's boleto, B's newer one, then C's new boleto.
            boletosList.AddRange(boletos);

            // No configuration is passed here, unlike ProcessGeracaoBoleto. Search runs afterwards
            // even when this fails.
            var result = await _boletoHelper.GerarRemessa(boletosList, null);

            if (ProccessResult(result))
            {
                Notification("Remessa gerada com sucesso!");
            }

            Search();
        }

        private void GerarRemessaItem(ItemTituloFluxoDTO? itemTitulo)
        {
            if (itemTitulo == null)
            {
                return;
            }

            GerarRemessas([itemTitulo]);
        }

        private void Print(ItemTituloFluxoDTO? itemTituloFluxo)
        {
            // Only rows with ComBoleto print. The report is a PDF of the Boleto entity built from
            // the row's ItemTitulo.
            if (itemTituloFluxo == null || !itemTituloFluxo.ComBoleto)
            {
                return;
            }

            DialogHelper.Relatorio(new RelatorioInfo
            {
                Entidade = EntidadeRelatorio.Boleto,
                FormatoRelatorio = FormatoRelatorio.Pdf,
                Tipo = TipoRelatorio.Entidade,
                Entity = itemTituloFluxo.ItemTitulo,
            });
        }

        private async void ImportarRetorno()
        {
            // The dialog opens in the folder saved by the last import, or with an empty path when
            // none is saved.
            var filename = DialogHelper.File(DialogHelper.FilterFile.RET, Session.Settings?.CaminhoArquivoRetorno ?? string.Empty);

            if (string.IsNullOrWhiteSpace(filename))
            {
                return;
            }

            // Cancelling either dialog returns before anything is saved or sent.
            var configuracaoBoleto = DialogHelper.SelectConfiguracaoBoleto(_boletoHelper.ConfiguracoesBoleto);

            if (configuracaoBoleto == null)
            {
                return;
            }

            if (Session.Settings != null)
            {
                // Remembers the folder of the chosen file, and only when Settings exists.
                Session.Settings.CaminhoArquivoRetorno = Directory.GetParent(filename)?.ToString();
                LocalFileHelper.SaveSettings(Session.Settings);
            }

            // The whole file is read into memory and sent together with the chosen configuration's
            // id. A failure shows the given message; success opens the result dialog with the
            // session's ConfiguracaoFinanceiro.
            var info = new RetornoBoletoInfo
            {
                Content = File.ReadAllBytes(filename),
                IdConfiguracaoBoleto = configuracaoBoleto.Id,
            };

            var retorno = await ApiHandler.BoletoController().Retorno(info);

            if (ProccessResult(retorno, "Não foi possível ler o arquivo"))
            {
                DialogHelper.RetornoBoleto(retorno.Value, Session.ConfiguracaoFinanceiro);
            }
        }

        public override void Search()
        {
            // The selection is cleared before the base search, so checked rows from an older
            // result don't stay under page numbers that now hold other rows.
            _dic.Clear();

            base.Search();
        }

        protected override void Clean()
        {
            // Resets the dates, NaturezaTitulo, CodigoTitulo and the boleto filter.
            // EmitenteDestinatario, Bem, the value range, Vencidos, SemRemessa and GrupoCliente
            // keep their values.
            DataEmissaoFinal = null;
            DataEmissaoInicio = null;
            DataVencimentoFinal = null;
            DataVencimentoInicio = null;
            NaturezaTitulo = null;
            CodigoTitulo = null;
            TodosBoleto = true;
        }

        protected SearchTituloInfo GetSearchInfo()
        {
            // Maps the boleto filter to true, false or null. The setters keep ComBoleto and
            // SemBoleto exclusive, but if both were true, SemBoleto would win because it is
            // checked second.
            bool? boleto = null;

            if (ComBoleto)
            {
                boleto = true;
            }

            if (SemBoleto)
            {
                boleto = false;
            }

            // Sent as true or null, never as false.
            bool? semRemessa = null;

            if (SemRemessa)
            {
                semRemessa = true;
            }

            // Fixed parts of every query: Cancelados and Faturados false, TipoTitulo.Receber, and
            // 30 rows of CurrentPage. CodigoTitulo comes from the int? field, not the string
            // property.
            return new SearchTituloInfo
            {
                DataEmissaoFinal = DataEmissaoFinal,
                DataEmissaoInicio = DataEmissaoInicio,
                DataVencimentoFinal = DataVencimentoFinal,
                DataVencimentoInicio = DataVencimentoInicio,
                IdPessoa = EmitenteDestinatario?.Id,
                Pessoa = EmitenteDestinatario?.ToStr,
                IdBem = Bem?.Id,
                IdNaturezaTitulo = NaturezaTitulo?.Id,
                NaturezaTitulo = NaturezaTitulo?.ToStr,
                ValorMinimo = ValorMinimo,
                ValorMaximo = ValorMaximo,
                CodigoTitulo = codigoTitulo,
                GrupoCliente = GrupoCliente,
                Cancelados = false,
                Faturados = false,
                SemRemessa = semRemessa,
                Vencidos = Vencidos,
                ComBoleto = boleto,
                TipoTitulo = TipoTitulo.Receber,
                Page = CurrentPage,
                Take = 30,
            };
        }

        /// <summary>
        /// Selects or clears every row of the current query across all pages.
        /// </summary>
        private async void SelectTodos(bool selectTodos)
        {
            _dic.Clear();

            if (!selectTodos)
            {
                // Unchecking touches only the rows on screen; the Clear above already emptied the
                // other pages' selections.
                foreach (var item in Items ?? [])
                {
                    item.IsChecked = false;
                }

                return;
            }


            // Pages are fetched one at a time: each await finishes before the next i, so
            // _currentPageAll still equals i when CheckAllItem runs. Example: with PageCount 3 and
            // CurrentPage 2, pages 1 and 3 are fetched, while page 2's displayed rows, which carry
            // CheckItem from GetItems, are checked in place.
            for (int i = 1; i <= PageCount; i++)
            {
                if (i == CurrentPage)
                {
                    foreach (var item in Items ?? [])
                    {
                        item.IsChecked = true;
                    }

                    continue;
                }

                // Uses the current filters, so the fetched pages match PageCount; only Page
                // changes.
                var p = GetSearchInfo();
                p.Page = i;

                _currentPageAll = i;

                var getTitulos = await _controller.Search(p);

                if (ProccessResult(getTitulos))
                {
                    foreach (var item in getTitulos.Value.Items ?? [])
                    {
                        // The handler is attached before IsChecked is set, so the check lands in
                        // _dic under page i. These instances are not added to Items; they live
                        // only in _dic.
                        item.Checked += CheckAllItem;
                        item.IsChecked = true;
                    }
                }
            }
        }

        protected override async Task NavigatePage(int page)
        {
            await base.NavigatePage(page);

            // Filler rows are skipped. Rows are matched to _dic by ItemTitulo.Id rather than by
            // reference, then marked through SetCheckedNonInvoke instead of IsChecked.
            foreach (var item in Items.Where(x => !x.Filler))
            {
                if (_dic.TryGetValue(CurrentPage, out var list))
                {
                    if (list.Where(x => x.ItemTitulo.Id == item.ItemTitulo.Id).Count() == 1)
                    {
                        item.SetCheckedNonInvoke(true);
                    }
                }
            }
        }

        /// <summary>
        /// Handler for rows fetched by SelectTodos. It files rows under _currentPageAll instead of
        /// CurrentPage, and it only adds, never removes.
        /// </summary>
        private void CheckAllItem(EntityDTO item, bool value)
        {
            if (value && item != null)
            {
                if (!_dic.ContainsKey(_currentPageAll))
                {
                    _dic.Add(_currentPageAll, []);
                }

                if (!_dic[_currentPageAll].Any(x => x.ItemTitulo.Id == ((ItemTituloFluxoDTO)item).ItemTitulo.Id))
                {
                    _dic[_currentPageAll].Add((ItemTituloFluxoDTO)item);
                }
            }
        }

        /// <summary>
        /// On failure the error is passed back as a failed result. On success each row is given
        /// CheckItem before being returned, so any later tick updates _dic.
        /// </summary>
        protected override async Task<Result<SearchedInfo<ItemTituloFluxoDTO>>> GetItems()
        {
            var result = await _controller.Search(GetSearchInfo());

            if (ProccessResult(result))
            {
                foreach (var item in result.Value.Items ?? [])
                {
                    item.Checked += CheckItem;
                }
            }
            else
            {
                return Result<SearchedInfo<ItemTituloFluxoDTO>>.Fail(result.Error);
            }

            return result.Value;
        }

        /// <summary>
        /// Files rows under CurrentPage. Checking adds the row unless its ItemTitulo.Id is already
        /// there; unchecking removes every entry with that id. A null item changes nothing, but the
        /// command states are refreshed either way.
        /// </summary>
        private void CheckItem(EntityDTO item, bool value)
        {
            if (value && item != null)
            {
                if (!_dic.ContainsKey(CurrentPage))
                {
                    _dic.Add(CurrentPage, []);
                }

                if (!_dic[CurrentPage].Any(x => x.ItemTitulo.Id == ((ItemTituloFluxoDTO)item).ItemTitulo.Id))
                {
                    _dic[CurrentPage].Add((ItemTituloFluxoDTO)item);
                }
            }
            else if (!value && item != null)
            {
                if (_dic.ContainsKey(CurrentPage))
                {
                    _dic[CurrentPage].RemoveAll(x => x.ItemTitulo.Id == ((ItemTituloFluxoDTO)item).ItemTitulo.Id);
                }
            }

            GerarCommand?.NotifyCanExecuteChanged();
            GerarRemessaCommand?.NotifyCanExecuteChanged();
        }

        public NaturezaTituloDTO? NaturezaTitulo
        {
            get => naturezaTitulo;
            set
            {
                naturezaTitulo = value;
                RaisePropertyChanged(nameof(NaturezaTitulo));
            }
        }

        public PessoaDTO? EmitenteDestinatario
        {
            get => emitenteDestinatario;
            set
            {
                emitenteDestinatario = value;
                RaisePropertyChanged(nameof(EmitenteDestinatario));
            }
        }

        public DateTime? DataVencimentoInicio
        {
            get => dataVencimentoInicio;
            set
            {
                dataVencimentoInicio = value;
                RaisePropertyChanged(nameof(DataVencimentoInicio));
            }
        }

        public DateTime? DataVencimentoFinal
        {
            get => dataVencimentoFinal;
            set
            {
                dataVencimentoFinal = value;
                RaisePropertyChanged(nameof(DataVencimentoFinal));
            }
        }

        public DateTime? DataEmissaoInicio
        {
            get => dataEmissaoInicio;
            set
            {
                dataEmissaoInicio = value;
                RaisePropertyChanged(nameof(DataEmissaoInicio));
            }
        }

        public DateTime? DataEmissaoFinal
        {
            get => dataEmissaoFinal;
            set
            {
                dataEmissaoFinal = value;
                RaisePropertyChanged(nameof(DataEmissaoFinal));
            }
        }

        public decimal? ValorMinimo
        {
            get => valorMinimo;
            set
            {
                valorMinimo = value;
                RaisePropertyChanged(nameof(ValorMinimo));
            }
        }

        public decimal? ValorMaximo
        {
            get => valorMaximo;
            set
            {
                valorMaximo = value;
                RaisePropertyChanged(nameof(ValorMaximo));
            }
        }

        /// <summary>
        /// String view over the int? field: null reads as an empty string and 42 reads as "42".
        /// Blank input clears it, while text that is not an integer makes int.Parse throw
        /// FormatException.
        /// </summary>
        public string? CodigoTitulo
        {
            get
            {
                if (codigoTitulo == null)
                {
                    return string.Empty;
                }

                return $"{codigoTitulo}";
            }
            set
            {
                if (!string.IsNullOrWhiteSpace(value))
                {
                    codigoTitulo = int.Parse(value);
                }
                else
                {
                    codigoTitulo = null;
                }

                RaisePropertyChanged(nameof(CodigoTitulo));
            }
        }

        public BemDTO? Bem
        {
            get => bem;
            set
            {
                bem = value;
                RaisePropertyChanged(nameof(Bem));
            }
        }

        /// <summary>
        /// Changing Vencidos either way clears both due-date bounds.
        /// </summary>
        public bool Vencidos
        {
            get => vencidos;
            set
            {
                vencidos = value;
                DataVencimentoFinal = null;
                DataVencimentoInicio = null;
                RaisePropertyChanged(nameof(Vencidos));
            }
        }

        public bool TodosBoleto
        {
            get => todosBoleto;
            set
            {
                todosBoleto = value;
                comBoleto = false;
                semBoleto = false;

                RaisePropertyChanged(nameof(TodosBoleto));
                RaisePropertyChanged(nameof(ComBoleto));
                RaisePropertyChanged(nameof(SemBoleto));
            }
        }

        /// <summary>
        /// Also clears SemRemessa through its property, whatever value is assigned here.
        /// </summary>
        public bool ComBoleto
        {
            get => comBoleto;
            set
            {
                comBoleto = value;
                semBoleto = false;
                todosBoleto = false;
                SemRemessa = false;

                RaisePropertyChanged(nameof(ComBoleto));
                RaisePropertyChanged(nameof(TodosBoleto));
                RaisePropertyChanged(nameof(SemBoleto));
            }
        }

        public bool SemBoleto
        {
            get => semBoleto;
            set
            {
                semBoleto = value;
                comBoleto = false;
                todosBoleto = false;

                RaisePropertyChanged(nameof(SemBoleto));
                RaisePropertyChanged(nameof(ComBoleto));
                RaisePropertyChanged(nameof(TodosBoleto));
            }
        }

        public bool SemRemessa
        {
            get => semRemessa;
            set
            {
                semRemessa = value;
                RaisePropertyChanged(nameof(SemRemessa));
            }
        }

        public ObservableCollection<string> GruposCliente
        {
            get => gruposCliente;
            set
            {
                gruposCliente = value;
                RaisePropertyChanged(nameof(GruposCliente));
            }
        }

        public string GrupoCliente
        {
            get => grupoCliente;
            set
            {
                grupoCliente = value;
                RaisePropertyChanged(nameof(GrupoCliente));
            }
        }
    }
}
