/*
 * Drives a screen that imports a received NF-e: a messenger message delivers the parsed note, and
 * LoadNfe fills the header, resolves the counterpart party, picks an operation nature and builds
 * one row per item. Each row is checked for an existing product link, and the user selects rows,
 * registers or opens products, and links or unlinks them through VinculoProduto. Loaded fetches
 * fiscal configurations and ICMS adjustments once; CadastarProduto and GerarMovimento read them
 * later. GerarMovimento converts the note into a movement only when every non-filler row is
 * linked, then navigates back once the movement dialog returns a result.
 */
using ApiClient;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Extensions;
using Dominio.Info;
using NFe.Classes;
using NFe.Classes.Informacoes;
using NFe.Classes.Informacoes.Identificacao.Tipos;
using Single.Extensions;
using Single.ModelView;
using Single.Services;
using Single.Messages;
using System.Collections.ObjectModel;
using System.Windows.Data;

namespace Single.ViewModel;

public class ImportacaoXmlViewModel : ViewModelBase
{
    /// <summary>
    /// Set only by the NaturezaOperacao setter, falling back to Fornecedor; it decides which
    /// registration dialog CadastrarEmitenteDestinatario opens.
    /// </summary>
    private TipoEntidade _tipoEntidade;
    /// <summary>
    /// Stays null until a message carries a non-null note; CadastrarEmitenteDestinatario and
    /// GerarMovimento return early while it is null.
    /// </summary>
    private NFe.Classes.NFe? _nfe;
    /// <summary>
    /// Kept only so GerarMovimento can attach it to the generated movement.
    /// </summary>
    private NfeDTO? _nfeDTO;
    private Guid? _idManifestacao;

    public ImportacaoXmlViewModel(ISessionService session) : base(session)
    {
        // The handler overwrites _nfeDTO and _idManifestacao even when the note is null. Because
        // LoadNfe is async void and returns at its first await, _idManifestacao is assigned before
        // the load finishes.
        WeakReferenceMessenger.Default.Register<NfeMsg>(this, (r, m) =>
        {
            _nfeDTO = m.NfeDTO;
            LoadNfe(m.Nfe);
            _idManifestacao = m.IdManifestacao;
        });

        SelectProdutoXmlCommand = new RelayCommand<ProdutoXmlView>(SelectProdutoXml);
        VoltarCommand = new RelayCommand(Voltar);
        CadastrarEmitenteDestinatarioCommand = new RelayCommand(CadastrarEmitenteDestinatario);
        CadastrarProdutoCommand = new RelayCommand(CadastarProduto);
        VinculoProdutoCommand = new RelayCommand(VinculoProduto);
        GerarMovimentoCommand = new RelayCommand(GerarMovimento);
        OpenProdutoCommand = new RelayCommand(OpenProduto);
    }

    /// <summary>
    /// _unidades is filled before the first await. If ProccessResult rejects a search, the matching
    /// list keeps its previous value, which is null on the first load; later readers guard with ?.
    /// or ?? [].
    /// </summary>
    protected override async void Loaded()
    {
        _unidades = Enum.GetValues<UnidadeMedida>().ToList();

        var result = await ApiHandler.ConfiguracaoFiscalProdutoController()
            .Search(new SearchInfo() { Status = SearchEntityStatus.Ativo });
        if (this.ProccessResult(result))
            _configuracoesFiscal = result.Value?.Items ?? [];

        var result2 = await ApiHandler.ReajusteICMSController()
            .Search(new SearchInfo() { Status = SearchEntityStatus.Ativo });
        if (this.ProccessResult(result2))
            _reajustesICMS = result2.Value?.Items ?? [];
    }

    /// <summary>
    /// Every UnidadeMedida value; XML unit text is matched against the enum names, ignoring case.
    /// </summary>
    private List<UnidadeMedida>? _unidades;

    /// <summary>
    /// The order matters: EmpresaEmitente and EmitenteDestinatario must be resolved before the rows
    /// are built, because CheckProduto reads both.
    /// </summary>
    private async void LoadNfe(NFe.Classes.NFe? nFe)
    {
        if (nFe is null) return;

        // Goes through the setter, so the linked product (produto) is cleared along with the
        // previous selection.
        SelectedProduto = null;
        _nfe = nFe;
        // Removes the NFe text from the infNFe Id, leaving the access key for display.
        Chave = nFe.infNFe.Id.Replace("NFe", string.Empty);

        // True when the emitter's CNPJ equals the session company's document with special
        // characters removed. In that case the counterpart is the recipient, otherwise the
        // emitter.
        EmpresaEmitente = nFe.infNFe.emit.CNPJ == Session.Empresa?.DocIdentificacao.RemoveSpecialChars();

        if (EmpresaEmitente)
        {
            // The document is the CNPJ, or the CPF when the CNPJ is blank.
            var result = await ApiHandler.PessoasController()
                .GetByDoc(string.IsNullOrWhiteSpace(nFe.infNFe.dest?.CNPJ) ? nFe.infNFe.dest?.CPF : nFe.infNFe.dest?.CNPJ);

            EmitenteDestinatario = result.Value;
        
            // The company issued the note, so the movement direction follows tpNF as written.
            NaturezaMovimento = nFe.infNFe.ide.tpNF == TipoNFe.tnEntrada ? NaturezaMovimento.Entrada : NaturezaMovimento.Saida;
        }
        else
        {
            var result = await ApiHandler.PessoasController()
                .GetByDoc(string.IsNullOrWhiteSpace(nFe.infNFe.emit.CNPJ) ? nFe.infNFe.emit?.CPF : nFe.infNFe.emit?.CNPJ);

            EmitenteDestinatario = result.Value;

            if (EmitenteDestinatario is not null)
            {
                // A person without a code is looked up as code 0. When no supplier exists for the
                // person, one is saved from the same PessoaDTO so that supplier links can
                // reference it.
                var fornecedorResult = await ApiHandler.FornecedoresController().GetByCodigo(EmitenteDestinatario.Codigo ?? default);
                if (fornecedorResult.Value is null)
                    await ApiHandler.FornecedoresController().Save(new FornecedorDTO(EmitenteDestinatario), false);
            }

            // The direction is inverted because the note was issued by the other party. For
            // example, an outgoing note (saída) from a supplier becomes an Entrada here.
            NaturezaMovimento = nFe.infNFe.ide.tpNF == TipoNFe.tnEntrada ? NaturezaMovimento.Saida : NaturezaMovimento.Entrada;
        }

        Emitente = nFe.infNFe.emit.xNome;
        Destinatario = nFe.infNFe.dest?.xNome;
        NaturezaOperacaoCabecalho = nFe.infNFe.ide.natOp;
        // Casts tpNF by numeric value, so the header shows the note's own direction. In the else
        // branch above, NaturezaMovimento is inverted instead.
        NaturezaMovimentoCabecalho = (NaturezaMovimento)nFe.infNFe.ide.tpNF;
        ValorTotal = nFe.infNFe.total.ICMSTot.vNF;
        DataEmissao = nFe.infNFe.ide.dhEmi.LocalDateTime;


        // Asks for up to 30 active natures of the computed direction. The first result becomes
        // NaturezaOperacao, which also sets _tipoEntidade. With no results, the previous nature is
        // kept.
        SearchNaturezaOperacaoInfo = new SearchNaturezaOperacaoInfo
        {
            Status = SearchEntityStatus.Ativo,
            Take = 30,
            Page = 1,
            Natureza = NaturezaMovimento
        };

        var res = await ApiHandler.NaturezaOperacaoController().Search(SearchNaturezaOperacaoInfo);

        if (res.Value?.Items?.Count > 0)
        {
            NaturezaOperacao = res.Value.Items[0];
        }

        // A fresh collection replaces the old rows. Each row is awaited through CheckProduto
        // before it is added, so items resolve one at a time in note order.
        Produtos = [];
        foreach (var item in nFe.infNFe.det)
        {
            ProdutoXmlView det = new()
            {
                Cest = item.prod.CEST,
                Cfop = $"{item.prod.CFOP}",
                Codigo = item.prod.cProd,
                Descricao = item.prod.xProd,
                Gtin = item.prod.cEAN,
                Ncm = item.prod.NCM,
                Quantidade = item.prod.qCom,
                Unidade = item.prod.uCom,
                ValorUnitario = item.prod.vUnCom,
                ValorTotal = item.prod.vProd,
                NItem = item.nItem
            };

            det.Checked += Checked;
            await CheckProduto(det);

            Produtos.Add(det);
        }

        // Rows flagged Filler are ignored by selection, by the unlinked check and by movement
        // generation.
        Produtos.FillItems(10);
    }

    /// <summary>
    /// Keeps a single checked row. Checking a row unchecks the first other checked row, then marks
    /// this one selected and current. Unchecking clears the selection and the linked product.
    /// </summary>
    private void Checked(EntityDTO entity, bool value)
    {
        if (value)
        {
            Produtos?.Where(x => x.IsChecked && x != entity)?.FirstOrDefault()?.
                IsChecked = false;

            entity.IsSelected = true;

            if(entity != SelectedProduto)
                SelectedProduto = (ProdutoXmlView)entity;
        }
        else
        {
            entity.IsSelected = false;
            SelectedProduto = null;
        }
    }

    public RelayCommand<ProdutoXmlView> SelectProdutoXmlCommand { get; set; }
    public RelayCommand VoltarCommand { get; set; }
    public RelayCommand CadastrarEmitenteDestinatarioCommand { get; set; }
    public RelayCommand CadastrarProdutoCommand { get; set; }
    public RelayCommand VinculoProdutoCommand { get; set; }
    public RelayCommand GerarMovimentoCommand { get; set; }
    public RelayCommand OpenProdutoCommand { get; set; }

    private void Voltar()
    {
        WeakReferenceMessenger.Default.Send(new GoBackMsg());
    }

    /// <summary>
    /// Runs when a row is clicked. Null and filler rows are ignored. The previously selected row is
    /// unselected and unchecked before the clicked row becomes the selected, checked and current
    /// one.
    /// </summary>
    private void SelectProdutoXml(ProdutoXmlView? produto)
    {
        if (produto is null || produto.Filler)
            return;

        var selecionado = Produtos?.Where(x => x.IsSelected)?.FirstOrDefault();
        if (selecionado is not null)
        {
            selecionado.IsSelected = false;
            selecionado.IsChecked = false;
        }

        produto.IsSelected = true;
        produto.IsChecked = true;

        SelectedProduto = produto;
    }

    private void OpenProduto()
    {
        if (Produto is null) return;

        // A null result means the dialog closed without a product, and nothing changes.
        ProdutoDTO? dto = Helper.DialogHelper.CadastroDialog<ProdutoDTO>(Produto);

        // Writes the backing field directly, so editing the product does not link or unlink the row.
        if (dto != null)
        {
            produto = dto;
            SetFatorConversao();
            RaisePropertyChanged(nameof(Produto));
        }
    }

    /// <summary>
    /// Builds a new product from the current XML row and opens the registration dialog. A saved
    /// result is assigned to Produto, whose setter then calls VinculoProduto to link it to the row.
    /// </summary>
    private async void CadastarProduto()
    {
        if (SelectedProduto is not null)
        {
            TipoProduto proudutoTipo = TipoProduto.Comercializado;
            // A nature flagged for use and consumption makes the new product UsoConsumo; every
            // other case, including a null nature, gives Comercializado.
            if( naturezaOperacao?.UsoConsumo ?? false)
            {
                proudutoTipo = TipoProduto.UsoConsumo;
            }

            // Picks the first active fiscal configuration in which any of the eight CFOP fields
            // equals the row's CFOP text. It is null when none matches or when the configurations
            // were never loaded.
            var configuracaoFiscal = _configuracoesFiscal?.FirstOrDefault(x =>
                x.CfopEntrada?.CodigoCfop == SelectedProduto.Cfop ||
                x.CfopSaida?.CodigoCfop == SelectedProduto.Cfop ||
                x.CfopEntradaInterestadual?.CodigoCfop == SelectedProduto.Cfop ||
                x.CfopSaidaInterestadual?.CodigoCfop == SelectedProduto.Cfop ||
                x.CfopDevolucaoCompra?.CodigoCfop == SelectedProduto.Cfop ||
                x.CfopDevolucaoCompraInterestadual?.CodigoCfop == SelectedProduto.Cfop ||
                x.CfopDevolucaoVenda?.CodigoCfop == SelectedProduto.Cfop ||
                x.CfopDevolucaoVendaInterestadual?.CodigoCfop == SelectedProduto.Cfop
            );
            
            ProdutoDTO produto = new ()
            {
                CodigoGTIN = SelectedProduto.Gtin == "SEM GTIN" ? null : SelectedProduto.Gtin,
                CodigoBarras = SelectedProduto.Gtin == "SEM GTIN" ? null : SelectedProduto.Gtin,
                Descricao = SelectedProduto.Descricao,
                UnidadeMedida = _unidades?.FirstOrDefault(x => $"{x}".Equals(SelectedProduto.Unidade, StringComparison.CurrentCultureIgnoreCase)) ?? default,
                TipoProduto = proudutoTipo,
                ConfiguracaoFiscal = configuracaoFiscal
            };

            // A missing NCM is created from the row's code. If that save returns no value, the
            // product is left without an NCM.
            var ncmResult = await ApiHandler.NcmController().GetByCodigo(SelectedProduto?.Ncm!);
            var ncm = ncmResult.Value;
            if(ncm is null)
            {
                var postResult = await ApiHandler.NcmController().Save(new NcmDTO
                {
                    CodigoNcm = SelectedProduto?.Ncm!
                }, false);
                ncm = postResult.Value;
            }

            produto.Ncm = ncm;

            // CEST is only looked up when it is present and is never created; an unknown code
            // leaves it null.
            if (!string.IsNullOrWhiteSpace(SelectedProduto?.Cest))
            {
                var cestResult = await ApiHandler.CestController().GetByCodigo(SelectedProduto.Cest);
                produto.Cest = cestResult.Value;
            }

            var dto = Helper.DialogHelper.CadastroDialog<ProdutoDTO>(produto);

            if (dto != null)
                Produto = dto;
        }
    }

    /// <summary>
    /// Prefills the registration from the note's counterpart: the recipient when the company issued
    /// the note, otherwise the emitter.
    /// </summary>
    private void CadastrarEmitenteDestinatario()
    {
        if(_nfe is null) return;

        PessoaDTO? dto = null;
        PessoaDTO? pessoaDTO;

        if (EmpresaEmitente)
            pessoaDTO = _nfe.DestinatarioToPessoaDTO(); 
        else
            pessoaDTO = _nfe.EmitenteToPessoaDTO();

        switch (_tipoEntidade)
        {
            case TipoEntidade.Cliente:
                ClienteDTO? cliente = Helper.DialogHelper.CadastroDialog<ClienteDTO>(new ClienteDTO(pessoaDTO));
                if (cliente is not null)
                {
                    EmitenteDestinatario = cliente;
                    // Id is replaced with PessoaId, so EmitenteDestinatario.Id holds the person id
                    // that VinculoProduto sends as IdFornecedor.
                    EmitenteDestinatario.Id = cliente.PessoaId;
                }
                break;

            case TipoEntidade.Fornecedor:
                FornecedorDTO? fornecedor = Helper.DialogHelper.CadastroDialog<FornecedorDTO>(new FornecedorDTO(pessoaDTO));
                if (fornecedor is not null)
                {
                    EmitenteDestinatario = fornecedor;
                    EmitenteDestinatario.Id = fornecedor.PessoaId;
                }
                break;

            case TipoEntidade.Funcionario:
                // The Funcionario and Socio dialogs open empty, and only these two cases assign
                // dto below.
                dto = Helper.DialogHelper.CadastroDialog<FuncionarioDTO>();
                break;

            case TipoEntidade.Socio:
                dto = Helper.DialogHelper.CadastroDialog<SocioDTO>();
                break;
        }

        if (dto != null)
            EmitenteDestinatario = dto;
    }

    /// <summary>
    /// Toggles the link between the current row and Produto. A linked row with a link id is
    /// unlinked; an unlinked row is linked. A synced row without FornecedorProdutoId is left
    /// unchanged.
    /// </summary>
    private async void VinculoProduto()
    {
        if(Produto is null || SelectedProduto is null) return;

        if(SelectedProduto.Synced)
        {
            if(SelectedProduto.FornecedorProdutoId != null)
            {
                await ApiHandler.ProdutosController().DeleteFornecedorProduto(SelectedProduto.FornecedorProdutoId.Value);
                SelectedProduto.Synced = false;
                SelectedProduto.SyncedProduto = null;
                // Assigning null does not re-enter this method, because the Produto setter calls
                // VinculoProduto only for non-null values.
                Produto = null;
            }
        }
        else
        {
            // The link ties the XML item code and the counterpart's id to the registered product.
            // The row is marked synced only when the API returns the created link.
            FornecedorProdutoInfo info = new FornecedorProdutoInfo
            {
                Codigo = SelectedProduto?.Codigo,
                IdFornecedor = EmitenteDestinatario?.Id,
                IdProduto = Produto?.Id
            };

            var fornecedorProduto = (await ApiHandler.ProdutosController().AddFornecedorProduto(info)).Value;
            if (fornecedorProduto != null)
            {
                SelectedProduto.FornecedorProdutoId = fornecedorProduto?.Id;
                SelectedProduto.SyncedProduto = fornecedorProduto?.Produto;
                SelectedProduto.Synced = true;
            }
        }
        // The row objects are changed in place, so the default view is refreshed to redraw them.
        CollectionViewSource.GetDefaultView(Produtos).Refresh();
    }

    private async void GerarMovimento()
    {
        if (_nfe is null) return;

        if (Produtos?.Any(x => !x.Synced && !x.Filler) ?? false)
        {
            string produtos = "Itens não vinculados:\n";
            Produtos.Where(x => !x.Synced && !x.Filler).ToList()
                .ForEach(x => produtos += x.Codigo + " - " + x.Descricao + "\n");

            Notification("Um ou mais produtos não foram vinculados!", NotificationMsg.NotificationType.Error,
                produtos.Trim('\n'));

            return;
        }

        // Only real rows are passed; an ICMS adjustment list that was never loaded becomes an
        // empty list.
        MovimentoDTO? movimento = await _nfe.ToMovimento(NaturezaOperacao!, EmitenteDestinatario!, Session.Empresa!, (Produtos?.Where(x => !x.Filler) ?? Enumerable.Empty<ProdutoXmlView>()).ToList(), _reajustesICMS ?? []);
        if (movimento?.MovimentoFiscal is not null)
        {
            // The original note DTO and the manifestation id travel with the movement. The screen
            // goes back only when the movement dialog returns a result.
            movimento.MovimentoFiscal.Nfe = _nfeDTO;
            movimento.IdManifestacao = _idManifestacao;

            if (Helper.DialogHelper.CadastroDialog<MovimentoDTO>(movimento) != null)
                WeakReferenceMessenger.Default.Send(new GoBackMsg());
        }
    }


    #region Impostos
    /// <summary>
    /// Loaded fills both lists; they are null before that and after a failed first search.
    /// </summary>
    private List<ConfiguracaoFiscalProdutoDTO>? _configuracoesFiscal;
    private List<ReajusteICMSDTO>? _reajustesICMS;
    #endregion

    #region Properties
    private string? emitente;
    public string? Emitente
    {
        get { return emitente; }
        set
        {
            emitente = value;
            RaisePropertyChanged(nameof(Emitente));
        }
    }

    private string? destinatario;
    public string? Destinatario
    {
        get { return destinatario; }
        set
        {
            destinatario = value;
            RaisePropertyChanged(nameof(Destinatario));
        }
    }

    private string? naturezaOperacaoCabecalho;
    public string? NaturezaOperacaoCabecalho
    {
        get { return naturezaOperacaoCabecalho; }
        set
        {
            naturezaOperacaoCabecalho = value;
            RaisePropertyChanged(nameof(NaturezaOperacaoCabecalho));
        }
    }

    private NaturezaMovimento? naturezaMovimentoCabecalho;
    public NaturezaMovimento? NaturezaMovimentoCabecalho
    {
        get { return naturezaMovimentoCabecalho; }
        set
        {
            naturezaMovimentoCabecalho = value;
            RaisePropertyChanged(nameof(NaturezaMovimentoCabecalho));
        }
    }

    private DateTime? dataEmissao;
    public DateTime? DataEmissao
    {
        get { return dataEmissao; }
        set
        {
            dataEmissao = value;
            RaisePropertyChanged(nameof(DataEmissao));
        }
    }

    private decimal valorTotal;
    public decimal ValorTotal
    {
        get { return valorTotal; }
        set
        {
            valorTotal = value;
            RaisePropertyChanged(nameof(ValorTotal));
        }
    }

    /// <summary>
    /// Decides which party is the counterpart, the direction of NaturezaMovimento and how
    /// CheckProduto resolves rows.
    /// </summary>
    private bool empresaEmitente;
    public bool EmpresaEmitente
    {
        get { return empresaEmitente; }
        set
        {
            empresaEmitente = value;
            RaisePropertyChanged(nameof(EmpresaEmitente));
        }
    }

    /// <summary>
    /// Direction from the company's side; it filters the operation natures searched in LoadNfe.
    /// </summary>
    private NaturezaMovimento naturezaMovimento;
    public NaturezaMovimento NaturezaMovimento
    {
        get { return naturezaMovimento; }
        set
        {
            naturezaMovimento = value;
            RaisePropertyChanged(nameof(NaturezaMovimento));
        }
    }

    private string? chave;
    public string? Chave
    {
        get { return chave; }
        set
        {
            chave = value;
            RaisePropertyChanged(nameof(Chave));
        }
    }

    private ObservableCollection<ProdutoXmlView>? produtos;
    public ObservableCollection<ProdutoXmlView>? Produtos
    {
        get { return produtos; }
        set
        {
            produtos = value;
            RaisePropertyChanged(nameof(Produtos));
        }
    }

    private ProdutoXmlView? selectedProduto;
    public ProdutoXmlView? SelectedProduto
    {
        get { return selectedProduto; }
        set
        {
            selectedProduto = value;
            // Writes the backing field rather than Produto, so selecting a row never triggers
            // VinculoProduto.
            produto = value?.SyncedProduto;
            SetFatorConversao();
            RaisePropertyChanged(nameof(SelectedProduto));
            RaisePropertyChanged(nameof(Produto));
        }
    }

    /// <summary>
    /// Reads and writes the factor stored on the current row, and reads 0 when no row is selected.
    /// </summary>
    public decimal FatorConversao
    {
        get { return SelectedProduto?.FatorConversao ?? decimal.Zero; }
        set
        {
            SelectedProduto.FatorConversao = value;
            RaisePropertyChanged(nameof(FatorConversao));
        }
    }

    private PessoaDTO? emitenteDestinatario;
    public PessoaDTO? EmitenteDestinatario
    {
        get { return emitenteDestinatario; }
        set
        {
            emitenteDestinatario = value;
            RaisePropertyChanged(nameof(EmitenteDestinatario));
        }
    }

    private NaturezaOperacaoDTO? naturezaOperacao;
    public NaturezaOperacaoDTO? NaturezaOperacao
    {
        get { return naturezaOperacao; }
        set
        {
            naturezaOperacao = value;
            // Keeps _tipoEntidade in step with the chosen nature, using Fornecedor when the nature
            // or its party type is null.
            _tipoEntidade = naturezaOperacao?.EmitenteDestinatario ?? TipoEntidade.Fornecedor;
            RaisePropertyChanged(nameof(NaturezaOperacao));
        }
    }

    private SearchNaturezaOperacaoInfo? searchNaturezaOperacaoInfo;
    public SearchNaturezaOperacaoInfo? SearchNaturezaOperacaoInfo
    {
        get { return searchNaturezaOperacaoInfo; }
        set
        {
            searchNaturezaOperacaoInfo = value;
            RaisePropertyChanged(nameof(SearchNaturezaOperacaoInfo));
        }
    }

    private ProdutoDTO? produto;
    public ProdutoDTO? Produto
    {
        get { return produto; }
        set
        {
            produto = value;
            SetFatorConversao();
            RaisePropertyChanged(nameof(Produto));
            // Assigning any non-null product toggles the current row's link. SelectedProduto and
            // OpenProduto write the field directly to avoid this.
            if (value != null)
                VinculoProduto();
        }
    }

    /// <summary>
    /// Notified from SetFatorConversao whenever a product and a row are both set.
    /// </summary>
    public string? UnidadeCompra
    { get { return SelectedProduto?.Unidade; } }


    /// <summary>
    /// Looks up the registered product for a row. When the company issued the note, the XML code is
    /// the company's own product code: a null code becomes 0, and long.Parse throws FormatException
    /// on non-numeric text. Otherwise, the supplier link is found by XML code and counterpart id,
    /// and its id is kept so VinculoProduto can delete it.
    /// </summary>
    private async Task CheckProduto(ProdutoXmlView? produtoXml)
    {
        if (produtoXml is null) 
            return;

        if (EmpresaEmitente)
        {
            long codigo = long.Parse(produtoXml.Codigo ?? "0");
            var produtoResult = await ApiHandler.ProdutosController().GetByCodigo(codigo);
            produtoXml.SyncedProduto = produtoResult.Value;
        }
        else if(EmitenteDestinatario is not null)
        {
            var fornecedorProdutoResult = await ApiHandler.ProdutosController().GetFornecedorProduto(new FornecedorProdutoInfo
            {
                Codigo = produtoXml.Codigo,
                IdFornecedor = EmitenteDestinatario.Id
            });

            produtoXml.SyncedProduto = fornecedorProdutoResult.Value?.Produto;
            produtoXml.FornecedorProdutoId = fornecedorProdutoResult.Value?.Id;
        }
    }

    /// <summary>
    /// Does nothing unless both a product and a row are set.
    /// </summary>
    private void SetFatorConversao()
    {
        if (Produto is null || SelectedProduto is null)
            return;

        RaisePropertyChanged(nameof(UnidadeCompra));

        UnidadeMedida? unidade = _unidades?.FirstOrDefault(x => $"{x}".Equals(SelectedProduto.Unidade, StringComparison.CurrentCultureIgnoreCase));

        if (unidade is null)
        {
            RaisePropertyChanged(nameof(FatorConversao));
            return;
        }

        // Looks for a product factor whose text form equals the XML unit, ignoring case, and whose
        // stock unit equals the product's unit. For example, a row in cx and a factor reading CX
        // into UN with Fator 12 store 12 on the row. With no match, the row keeps its current
        // factor.
        var factorConvertion = Produto?.FatoresConversao?.FirstOrDefault(x => $"{x}".Equals(SelectedProduto.Unidade, StringComparison.CurrentCultureIgnoreCase) && x.UnidadeEst == Produto.UnidadeMedida);
        if (factorConvertion != null)
        {
            FatorConversao = factorConvertion.Fator;
        }


        RaisePropertyChanged(nameof(FatorConversao));
    }
    #endregion
}
