/*
 * Edits one product record in a WPF screen, on top of a generic base view model that holds Entity,
 * the Inserting flag and the save, lock and notification helpers. Most properties pass reads and
 * writes straight through to fields of Entity or of the selected stock row ItemEstoque, raising
 * change notifications so the screen binds to them. Loaded calls SetTitle, which calls LoadEstoque
 * to fetch the product's stock rows and select the first. Save copies the conversion-factor list
 * onto the entity, saves the product, then saves the current stock row against the returned
 * entity. Image editing is a mode switched by EditingImagem, and every assignment to it resets the
 * image choice.
 */
using ApiClient;
using ApiClient.Controllers;
using CommunityToolkit.Mvvm.Input;
using Dominio;
using Dominio.DTO;
using Dominio.Extensions;
using Dominio.Info;
using Dominio.Results;
using NFe.Classes.Servicos.ConsultaGtin;
using Single.Extensions;
using EnumExtensions = Single.Extensions.EnumExtensions;
using Single.Helper;
using Single.Model;
using Single.Services;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Data;

namespace Single.ViewModel
{
    public class CadastroProdutoViewModel : CadastroBaseViewModel<ProdutoDTO>
    {
        #region Construtores

        public RelayCommand AddFatorConversaoCommand { get; set; }
        public RelayCommand<FatorConversaoDTO> RemoveFatorConversaoCommand { get; set; }
        public RelayCommand SelectImagemCommand { get; set; }
        public RelayCommand ConcludeEditingImageCommand { get; set; }
        public RelayCommand EditImageCommand { get; set; }
        public RelayCommand CancelarEditImageCommand { get; set; }
        public CadastroProdutoViewModel(ISessionService session) : base(session)
        {
            AddFatorConversaoCommand = new RelayCommand(AddFatorConversao);
            RemoveFatorConversaoCommand = new RelayCommand<FatorConversaoDTO>(RemoveFatorConversao);

            SaveItemEstoqueCommand = new RelayCommand(SaveItemEstoque);
            SelectItemEstoqueCommand = new RelayCommand<ItemEstoqueDTO>(SelectItemEstoque);

            SelectImagemCommand = new RelayCommand(SelectImagem);
            EditImageCommand = new RelayCommand(EditImage);
            CancelarEditImageCommand = new RelayCommand(CancelarEditImage);
            ConcludeEditingImageCommand = new RelayCommand(ConcludeEditingImage);

            // Grupos starts empty, so Loaded and NovoGrupo can add to it without a null check.
            Grupos = [];

            // Holds the description texts of the TipoProduto values; the TipoProduto property
            // converts between these texts and the enum.
            ListaTipoProduto = EnumExtensions.GetEnumListDescriptions<Dominio.Enumerations.TipoProduto>(typeof(Dominio.Enumerations.TipoProduto));

            FatoresConversao = [];

            ItemEstoque = new();

            // Fator starts at 1, the same value AddFatorConversao resets it to after each added
            // row.
            Fator = 1;

            // Builds the built-in image list once, when the view model is created.
            SetImages();
        }
        #endregion

        #region Novo
        protected override void Novo()
        {
            // Clears the conversion factors before the base call, so a new record does not show
            // the previous record's rows.
            FatoresConversao = [];

            base.Novo();
        }
        #endregion

        #region ImagePadrao
        private void SetImages()
        {
            Images = [];

            // The default image goes in first and has no group. EditingImagem takes Images' first
            // item as the default pick, so this entry has to stay first.
            Images.Add(new() { Image = @"\Resources\products\product.png"});

            // Each path returned for a resource folder gets a leading backslash, matching the form
            // of the default entry, and is labelled with the group heading it is listed under.
            foreach (var item in AssemblyHelper.GetFiles("resources/products/comida"))
            {
                Images.Add(new() { Group = "Restaurante/Lanchonete", Image = $@"\{item}"});
            }

            foreach (var item in AssemblyHelper.GetFiles("resources/products/vestuario"))
            {
                Images.Add(new() { Group = "Vestuário", Image = $@"\{item}"});
            }

            foreach (var item in AssemblyHelper.GetFiles("resources/products/pecas"))
            {
                Images.Add(new() { Group = "Peças", Image = $@"\{item}"});
            }

            // Grouping by the Group property makes the picker show the images under their group
            // labels.
            ImagesView = new CollectionViewSource();
            ImagesView.GroupDescriptions.Add(new PropertyGroupDescription("Group"));
            ImagesView.Source = Images;

            // ImagesView is a plain auto-property with no notification, so the change has to be
            // raised by hand here.
            RaisePropertyChanged(nameof(ImagesView));
        }
        #endregion

        #region Sobescrita
        protected override void SetEntity()
        {
            // A new product starts with the company's default profit margin, or 0 when the session
            // has no company.
            if (Entity?.IsNew == true)
            {
                Entity.MargemLucro = Session.Empresa?.MargemLucroPadrao ?? 0;
            }

            // Copies the entity's factors into a new ObservableCollection so the grid sees adds
            // and removes. The entity's own list is only replaced from this collection in Save.
            ObservableCollection<FatorConversaoDTO> fatores = [];

            var fatorConversao = Entity?.FatoresConversao ?? [];

            foreach (var fator in fatorConversao)
            {
                fatores.Add(fator);
            }

            FatoresConversao = fatores;

            // Edit mode opens by itself when the product has no image.
            EditingImagem = string.IsNullOrWhiteSpace(this.Imagem);

            base.SetEntity();
        }

        public override async Task<ProdutoDTO?> Save()
        {
            if (Entity is not null)
            {
                // A product with no factor gets a 1:1 factor from the stock unit to itself, for
                // example UN to UN with Fator 1. A null collection is not counted as empty,
                // because the comparison is then false.
                if (FatoresConversao?.Count == 0)
                {
                    FatoresConversao.Add(new FatorConversaoDTO() { UnidadeEst = UnidadeMedida, Fator = 1, UnidadeCom = UnidadeMedida });
                }
                // ToList stores a copy of the collection's current rows on the entity.
                Entity.FatoresConversao = FatoresConversao?.ToList();
                if (Inserting)
                {
                    // Only an insert sets the registration date, so updates keep the stored one.
                    Entity.DataCadastro = DateTime.Now;
                }

                // Validation runs after the default factor and date are filled in, and before
                // Lock, so a failed validation leaves nothing to unlock.
                if (!Validate()) return null;

                Lock(true);

                try
                {
                    // The second argument is true for an update and false for an insert.
                    var result = await _controller.Save(Entity, !Inserting);

                    if (this.ProccessResult(result))
                    {
                        if (Inserting)
                        {
                            // For a new product whose type is the enum's default value, a new
                            // stock row is prepared with the company's default stock and the
                            // product's unit. It replaces whatever ItemEstoque held, and is built
                            // from the local entity before that entity is swapped for the server's
                            // copy.
                            if (Entity?.TipoProduto == default(Dominio.Enumerations.TipoProduto))
                            {
                                ItemEstoque = new() { Estoque = Session.Empresa?.EstoquePadrao, UnidadeMedida = Entity.UnidadeMedida };
                            }
                        }
                        // The entity is replaced by the server's copy, and SaveItemEstoque then
                        // links the stock row to this returned entity.
                        Entity = result.Value;

                        SaveItemEstoque();

                        Inserting = false;

                        Notification("Salvo com sucesso!");
                    }

                    // Entity is returned even when ProccessResult reports a failure; in that case
                    // it is the local, unsaved entity.
                    return Entity;
                }
                catch (Exception ex)
                {
                    // On an exception, the error message is shown and null is returned. The
                    // finally block still unlocks the screen.
                    Notification(ex.Message);
                    return null;
                }
                finally
                {
                    Lock(false);
                }
            }

            return null;
        }
        protected override async void Loaded()
        {
            SetTitle();

            // The mode comes from the entity's IsNew flag and is false when there is no entity.
            Inserting = Entity?.IsNew ?? false;

            var listaGrupos = (await ApiHandler.ProdutosController().GetGrupos()).Value;

            // Only groups from the server that are not in the list yet are added. This keeps names
            // already in Grupos, such as ones added through NovoGrupo, and adds no duplicates.
            listaGrupos?.Where(x => Grupos?.Contains(x) == false).ToList().ForEach(x => Grupos?.Add(x));

            // Raising Grupo after the list is filled lets the screen match the current value
            // against the new items.
            RaisePropertyChanged(nameof(this.Grupo));

            // Every value of the UnidadeMedida enum is offered.
            UnidadesMedida = new ObservableCollection<Dominio.Enumerations.UnidadeMedida>(Enum.GetValues<Dominio.Enumerations.UnidadeMedida>());

            if (Inserting)
            {
                // A new product takes the first unit through the UnidadeMedida setter, which also
                // sets UnidadeCom and clears the factors.
                UnidadeMedida = UnidadesMedida.FirstOrDefault();
            }

            // Copies the product's unit into the current stock row through UnidadeEstoque; with no
            // row, only the notification is raised.
            UnidadeEstoque = Entity?.UnidadeMedida;
        }

        protected override async void SetTitle()
        {
            if (Entity?.IsNew ?? false)
            {
                Title = "Novo Cadastro";
            }
            else
            {
                Title = Entity?.Descricao;
            }

            // Each call to SetTitle also reloads the stock rows.
            await LoadEstoque();
        }
        #endregion

        #region Handlers

        private void AddFatorConversao()
        {
            // A factor of zero is refused. With UnidadeCom CX, UnidadeMedida UN and Fator 12, the
            // row added is UnidadeCom CX, UnidadeEst UN, Fator 12, and Fator goes back to 1.
            if (Fator == 0) return;

            FatoresConversao?.Add(new FatorConversaoDTO() { UnidadeCom = UnidadeCom, UnidadeEst = UnidadeMedida, Fator = Fator });

            Fator = 1;
        }

        private void RemoveFatorConversao(FatorConversaoDTO? fatorConversaoDTO)
        {
            // A null row from the command is ignored.
            if (fatorConversaoDTO is null) return;

            FatoresConversao?.Remove(fatorConversaoDTO);
        }

        private async void ConsultaGtin()
        {
            // Runs on each assignment to CodigoGTIN; a blank code skips the lookup.
            if (string.IsNullOrWhiteSpace(CodigoGTIN)) return;

            try
            {
                var nfeHelper = new NfeHelper(Session);

                retConsGTIN? retornoConsulta = await nfeHelper.ConsultaGTIN(CodigoGTIN);

                if (retornoConsulta is not null)
                {
                    // The lookup fills only empty fields. Descricao is set only when blank. Ncm
                    // and Cest are set only when unset and the lookup returned a code, and each
                    // code is resolved through the API. A failed call leaves its field unchanged.
                    if (string.IsNullOrWhiteSpace(Descricao))
                    {
                        Descricao = retornoConsulta.xProd;
                    }
                    if (Ncm is null && !string.IsNullOrWhiteSpace(retornoConsulta.NCM))
                    {
                        var resultNcm = await ApiHandler.NcmController().GetByCodigo(retornoConsulta.NCM);
                        
                        if (resultNcm.IsSuccess) Ncm = resultNcm.Value;
                    }

                    if (Cest is null && !string.IsNullOrWhiteSpace(retornoConsulta.CEST))
                    {
                        var resultCest = await ApiHandler.CestController().GetByCodigo(retornoConsulta.CEST);
                        
                        if (resultCest.IsSuccess) Cest = resultCest.Value;
                    }
                }
            }
            catch (Exception ex)
            {
                
            }
        }

        private void SelectImagem()
        {
            // Opens a file dialog with the image filter. An empty result, such as a cancelled
            // dialog, keeps the previous selection.
            var imagem = DialogHelper.File(DialogHelper.FilterFile.IMG);

            if (!string.IsNullOrWhiteSpace(imagem))
            {
                SelectedImagem = imagem;
            }
        }

        private void EditImage()
        {
            // Going through the EditingImagem setter also resets the choice to the first built-in
            // image.
            EditingImagem = true;
        }

        private void CancelarEditImage()
        {
            // Leaving edit mode through the setter also clears any link or file that was entered.
            EditingImagem = false;
        }
        private async void ConcludeEditingImage()
        {
            // The mode flags are checked in this order: link, then local file, then built-in
            // image. When none is set, edit mode just closes and Imagem is unchanged.
            if (IsImageLink)
            {
                Imagem = LinkImage;
            }
            else if (IsImageLocal)
            {
                if (!string.IsNullOrWhiteSpace(SelectedImagem))
                {
                    // The extension includes its dot, for example ".png".
                    var extensao = Path.GetExtension(SelectedImagem);

                    // The upload key has the form company document without special characters,
                    // then "/Produtos/", then the product Id and the extension (which includes its
                    // dot). A product not saved yet has no Id, so it takes a new unique one.
                    var id = Entity?.IsNew == false ? Entity.Id : Guid.NewGuid();
                    var path = $"{Session.Empresa?.DocIdentificacao.RemoveSpecialChars()}/Produtos/{id}{extensao}";

                    // Reads the whole file into memory and uploads it as an image file type.
                    var retorno = await new AmazonHelper().UploadFile(path, Dominio.Enumerations.FileType.Imagem, File.ReadAllBytes(SelectedImagem));

                    // If the upload fails, edit mode stays open so the user can retry. Otherwise
                    // the product keeps the uploaded file's address, which any machine can show.
                    if (!this.ProccessResult(retorno)) return;

                    Imagem = retorno.Value;
                }
                else
                {
                    // Local mode with no file chosen keeps edit mode open.
                    return;
                }
            }
            else if (IsImagePadrao)
            {
                // Stores the built-in image's relative path, such as the default product image
                // path.
                Imagem = ImagePadrao?.Image;
            }

            // Closing edit mode goes through the setter, so the choice fields are reset as well.
            EditingImagem = false;
        }

        public RelayCommand SaveItemEstoqueCommand { get; set; }
        public RelayCommand<ItemEstoqueDTO> SelectItemEstoqueCommand { get; set; }
        public RelayCommand SelectUnidadeMedidaEstoqueCommand { get; set; }
        private async void SaveItemEstoque()
        {
            // Products of type ProdutoServico or Diverso have no stock row, so nothing is saved
            // for them.
            if (Entity?.TipoProduto == Dominio.Enumerations.TipoProduto.ProdutoServico || Entity?.TipoProduto == Dominio.Enumerations.TipoProduto.Diverso)
            {
                return;
            }

            // Looks for an existing real row for the selected Estoque. Rows flagged Filler are
            // skipped here and in SelectItemEstoque. When a row is found, its Id is copied into
            // ItemEstoque so the save targets that row.
            var itemEstoque = ItemsEstoque?.Where(x => !x.Filler && x.Estoque?.Id == Estoque?.Id)
                .FirstOrDefault();

            if (itemEstoque is not null)
            {
                if (ItemEstoque is not null) ItemEstoque.Id = itemEstoque.Id;
            }

            if (ItemEstoque is not null) ItemEstoque.Produto = Entity;

            // With a null ItemEstoque the comparison is false, so the call is made as an insert.
            bool atualizando = ItemEstoque?.IsNew == false;

            var result = await ApiHandler.ItemEstoqueController().Save(ItemEstoque, atualizando);

            if (!this.ProccessResult(result)) return;

            if (!atualizando)
            {
                // A newly inserted row is placed at the top of the list.
                ItemsEstoque?.Insert(0, result.Value);
            }

            // FillItems(11) is applied after each change to the list, as in LoadEstoque.
            ItemsEstoque?.FillItems(11);

            // Selecting the saved row makes the stock fields show the values the server returned.
            SelectItemEstoque(result.Value);

            // Refresh makes the grid re-read rows whose fields changed without raising collection
            // events, such as the IsSelected flags.
            CollectionViewSource.GetDefaultView(ItemsEstoque).Refresh();

            Notification("Salvo com sucesso!");
        }
        private void SelectItemEstoque(ItemEstoqueDTO? itemEstoque)
        {
            // Null rows and filler rows cannot be selected.
            if (itemEstoque is null || itemEstoque.Filler) return;

            ItemEstoque = itemEstoque;

            // Clears IsSelected on every row, so that only the chosen row ends up marked.
            ItemsEstoque?.Where(x => x.IsSelected)
                .ToList()
                .ForEach(x =>
                {
                    if (x is not null) x.IsSelected = false;
                });

            if (itemEstoque is not null) itemEstoque.IsSelected = true;
            Estoque = itemEstoque.Estoque;

            // These properties read through ItemEstoque, so after it is swapped each one has to be
            // raised by hand.
            RaisePropertyChanged(nameof(this.UnidadeEstoque));
            RaisePropertyChanged(nameof(this.ValorUnitario));
            RaisePropertyChanged(nameof(this.PrecoCusto));
            RaisePropertyChanged(nameof(this.EstoqueMinimo));
            RaisePropertyChanged(nameof(this.EstoqueMaximo));
            RaisePropertyChanged(nameof(this.Localizacao));
            RaisePropertyChanged(nameof(this.Quantidade));
        }

        #endregion
        #region Métodos
        private async Task LoadEstoque()
        {
            if (Entity is null) return;

            // Starts with an empty row before the fetch, so the stock fields do not show the
            // previous product's row.
            ItemEstoque = new();

            var result = (await ApiHandler.ItemEstoqueController().GetByProduto(Entity.Id));

            // A null result value becomes an empty list.
            ItemsEstoque = new(result.Value ?? []);

            if (result.Value?.Count > 0)
            {
                // When the product has rows, the first one is selected.
                SelectItemEstoque(ItemsEstoque[0]);
            }

            ItemsEstoque.FillItems(11);
        }
        #endregion

        #region Propriedades
        public EstoqueDTO? Estoque
        {
            get => estoque;
            set
            {
                estoque = value;
                RaisePropertyChanged(nameof(this.Estoque));
            }
        }
        public ObservableCollection<ItemEstoqueDTO>? ItemsEstoque
        {
            get => itemsEstoque;
            set
            {
                itemsEstoque = value;
                RaisePropertyChanged(nameof(ItemsEstoque));
            }
        }
        public ItemEstoqueDTO? ItemEstoque 
        { 
            get => itemEstoque;
            set
            {
                itemEstoque = value;
                RaisePropertyChanged(nameof(ItemEstoque));
            }
        }
        public Dominio.Enumerations.UnidadeMedida? UnidadeEstoque
        {
            // With no row the getter returns the enum's zero value; setting null also stores the
            // zero value.
            get => ItemEstoque?.UnidadeMedida ?? 0;
            set
            {
                if (ItemEstoque is not null) ItemEstoque.UnidadeMedida = value ?? 0;
                RaisePropertyChanged(nameof(UnidadeEstoque));
            }
        }
        /// <summary>
        /// Like the stock properties below it, this reads 0 with no row. The setter then changes
        /// nothing but still raises the notification.
        /// </summary>
        public decimal ValorUnitario
        {
            get { return ItemEstoque?.ValorUnitario ?? 0; }
            set 
            {
                if (ItemEstoque is not null) ItemEstoque.ValorUnitario = value;
                RaisePropertyChanged(nameof(this.ValorUnitario));
            }
        }
        public decimal PrecoCusto
        {
            get { return ItemEstoque?.PrecoCusto ?? 0; }
            set 
            {
                if (ItemEstoque is not null) ItemEstoque.PrecoCusto = value;
                RaisePropertyChanged(nameof(this.PrecoCusto));
            }
        }
        public decimal EstoqueMinimo
        {
            get { return ItemEstoque?.EstoqueMinimo ?? 0; }
            set 
            { 
                if (ItemEstoque is not null) ItemEstoque.EstoqueMinimo = value; 
                RaisePropertyChanged(nameof(this.EstoqueMinimo)); 
            }
        }
        public decimal EstoqueMaximo
        {
            get { return ItemEstoque?.EstoqueMaximo ?? 0; }
            set 
            {
                if (ItemEstoque is not null) ItemEstoque.EstoqueMaximo = value;
                RaisePropertyChanged(nameof(this.EstoqueMaximo)); 
            }
        }
        public string? Localizacao
        {
            get { return ItemEstoque?.Localizacao; }
            set 
            {
                if (ItemEstoque is not null) ItemEstoque.Localizacao = value;
                RaisePropertyChanged(nameof(this.Localizacao)); 
            }
        }
        public decimal Quantidade
        {
            get { return ItemEstoque?.Quantidade ?? 0; }
            set 
            {
                if (ItemEstoque is not null) ItemEstoque.Quantidade = value;
                RaisePropertyChanged(nameof(Quantidade));
            }
        }
        #region Dados gerais
        /// <summary>
        /// Descrição do produto/serviço
        /// </summary>
        public string? Descricao
        {
            get { return Entity?.Descricao; }
            set
            {
                if (Entity is not null) Entity.Descricao = value;
                RaisePropertyChanged(nameof(this.Descricao));
            }
        }
        public string? DescricaoDetalhada
        {
            get { return Entity?.DescricaoDetalhada; }
            set
            {
                if (Entity is not null) Entity.DescricaoDetalhada = value;
                RaisePropertyChanged(nameof(this.DescricaoDetalhada));
            }
        }
        /// <summary>
        /// Referencia padrão da empresa, diferente da unidade
        /// </summary>
        public string? Referencia
        {
            get { return Entity?.Referencia; }
            set
            {
                if (Entity is not null) Entity.Referencia = value;
                RaisePropertyChanged(nameof(this.Referencia));
            }
        }
        /// <summary>
        /// Código identificador do produto/serviço (PLU)
        /// </summary>
        public string? CodigoBarras
        {
            get { return Entity?.CodigoBarras; }
            set
            {
                if (Entity is not null) Entity.CodigoBarras = value;
                RaisePropertyChanged(nameof(this.CodigoBarras));
            }
        }
        /// <summary>
        /// GTIN ou EAN da embalagem/unidade
        /// </summary>
        public string? CodigoGTIN
        {
            get { return Entity?.CodigoGTIN; }
            set
            {
                if (Entity is not null) Entity.CodigoGTIN = value;
                // The GTIN also fills the barcode when the barcode is blank. Each assignment
                // starts ConsultaGtin without waiting for it, so Descricao, Ncm and Cest may
                // change later.
                if (string.IsNullOrWhiteSpace(CodigoBarras)) CodigoBarras = value;
                ConsultaGtin();
                RaisePropertyChanged(nameof(this.CodigoGTIN));
            }
        }
        /// <summary>
        /// Código de produto de balança
        /// </summary>
        public string? CodigoBalanca
        {
            get { return Entity?.CodigoBalanca; }
            set
            {
                if (Entity is not null) Entity.CodigoBalanca = value;
                RaisePropertyChanged(nameof(this.CodigoBalanca));
            }
        }
        #endregion
        #region Valores
        /// <summary>
        /// Percentual de lucro
        /// </summary>
        public string? MargemLucro
        {
            get 
            {
                // Shown as the number followed by a percent sign, for example 15 gives "15%". With
                // no entity only "%" is shown.
                return $"{Entity?.MargemLucro}%";
            }
            set 
            {
                // The percent sign is removed before parsing. Text that does not parse stores 0;
                // for example, "abc" sets the margin to 0. The decimal separator follows the
                // current culture.
                decimal.TryParse(value.Replace("%", string.Empty), out decimal margemLucro);

                if (Entity is not null) Entity.MargemLucro = margemLucro;
                RaisePropertyChanged(nameof(this.MargemLucro));
            }
        }
        /// <summary>
        /// Preço Base de venda
        /// </summary>
        public decimal PrecoBase
        {
            get { return Entity?.PrecoBase ?? 0; }
            set
            {
                if (Entity is not null) Entity.PrecoBase = value;
                RaisePropertyChanged(nameof(this.PrecoBase));
            }
        }

        public List<string> ListaTipoProduto { get; set; }
        /// <summary>
        /// Tipo de produto
        /// </summary>
        public string? TipoProduto
        {
            get 
            {
                // The enum value is shown as its description text, one of the entries in
                // ListaTipoProduto.
                return Entity?.TipoProduto.GetDescriptionFromEnum();
            }
            set
            {
                if (Entity is not null) Entity.TipoProduto = value.GetEnumFromDescription<Dominio.Enumerations.TipoProduto>();
                RaisePropertyChanged(nameof(TipoProduto));
            }
        }
        #endregion
        #region Conversão
        /// <summary>
        /// Unidade de medida para estoque
        /// </summary>
        public ObservableCollection<Dominio.Enumerations.UnidadeMedida>? UnidadesMedida
        {
            get => unidadesMedida;
            set
            {
                unidadesMedida = value;
                RaisePropertyChanged(nameof(UnidadesMedida));
            }
        }
        /// <summary>
        /// Unidade de medida de estoque
        /// </summary>
        public Dominio.Enumerations.UnidadeMedida UnidadeMedida
        {
            get => Entity?.UnidadeMedida ?? 0;
            set
            {
                Entity!.UnidadeMedida = value;
                // Changing the stock unit resets the commercial unit to match and clears the
                // factors, since each row names the old stock unit. For example, switching from UN
                // to KG removes a CX-to-UN factor of 12.
                UnidadeCom = this.UnidadeMedida;
                FatoresConversao?.Clear();
                RaisePropertyChanged(nameof(this.UnidadeMedida));
            }
        }
        public Dominio.Enumerations.UnidadeMedida UnidadeCom
        {
            get => unidadeCom;
            set
            {
                unidadeCom = value;
                RaisePropertyChanged(nameof(UnidadeCom));
            }
        }
        public decimal Fator
        {
            get => fator;
            set
            {
                fator = value;
                RaisePropertyChanged(nameof(Fator));
            }
        }
        public ObservableCollection<FatorConversaoDTO>? FatoresConversao { get => fatoresConversao; set { fatoresConversao = value; RaisePropertyChanged(nameof(FatoresConversao)); } }
        #endregion
        #region Outros
        public ObservableCollection<string>? Grupos { get => grupos; set { grupos = value; RaisePropertyChanged(nameof(Grupos)); } }
        public string? Grupo 
        { 
            get 
            { 
                return Entity?.Grupo; 
            }
            set 
            { 
                if (Entity is not null) Entity.Grupo = value;
                RaisePropertyChanged(nameof(Grupo));
            }
        }
        public string? NovoGrupo
        {
            get
            {
                return this.Grupo;
            }
            set
            {
                // A new group is added only when the value is not blank and no group is set yet;
                // otherwise the assignment is ignored. The getter just mirrors Grupo.
                if (!string.IsNullOrWhiteSpace(value) && this.Grupo == null)
                {
                    Grupos?.Add(value);
                    this.Grupo = value;
                }
            }
        }
        #endregion
        #region Fiscal
        public NcmDTO? Ncm
        {
            get
            {
                return Entity?.Ncm;
            }
            set
            {
                if (this.Entity is not null) Entity.Ncm = value;
                RaisePropertyChanged(nameof(this.Ncm));
            }
        }
        public SearchCestInfo SearchCestInfo
        {
            // A new object is built on each read from the current NCM's Id. Assigning any value
            // only re-raises the notification, so bindings read it again with the current Ncm.
            get { return new()
            {
                NcmId = Ncm?.Id
            }; }
            set => RaisePropertyChanged(nameof(SearchCestInfo));
        }
        public CestDTO? Cest
        {
            get
            {
                return Entity?.Cest;
            }
            set
            {
                if (Entity is not null) Entity.Cest = value;
                RaisePropertyChanged(nameof(Cest));
            }
        }
        public ConfiguracaoFiscalProdutoDTO? ConfiguracaoFiscal
        {
            get
            {
                return Entity?.ConfiguracaoFiscal;
            }
            set
            {
                if (Entity is not null) Entity.ConfiguracaoFiscal = value;

                RaisePropertyChanged(nameof(ConfiguracaoFiscal));
            }
        }
        #endregion
        #region Imagem
        public string? Imagem { get => Entity?.Imagem; set { 
                if (Entity is not null)
                    Entity.Imagem = value;

                RaisePropertyChanged(nameof(Imagem));
            } 
        } 
        public bool EditingImagem
        {
            get => this.editingImagem;
            set
            {
                this.editingImagem = value;
                // Every assignment, whether opening or closing edit mode, selects the built-in
                // option with the first image, for example the default product image, and clears
                // the link and the chosen file.
                IsImagePadrao = true;
                ImagePadrao = Images?.FirstOrDefault();
                LinkImage = null;
                SelectedImagem = null;
                RaisePropertyChanged(nameof(EditingImagem));
            }
        }

        public ObservableCollection<GrupoImagem>? Images { get => images; set { images = value; RaisePropertyChanged(nameof(Images)); } }
        public CollectionViewSource? ImagesView { get; set; }
        
        /// <summary>
        /// The three mode flags are independent, and none of these setters clears the others;
        /// ConcludeEditingImage decides between them by the order in which it checks them.
        /// </summary>
        public bool IsImagePadrao
        {
            get => isImagePadrao;
            set
            {
                isImagePadrao = value;
                RaisePropertyChanged(nameof(IsImagePadrao));
            }
        }
        public bool IsImageLink
        {
            get => isImageLink;
            set
            {
                isImageLink = value;
                RaisePropertyChanged(nameof(IsImageLink));
            }
        }
        public bool IsImageLocal
        {
            get => isImageLocal;
            set
            {
                isImageLocal = value;
                RaisePropertyChanged(nameof(IsImageLocal));
            }
        }
        public string? LinkImage
        {
            get => linkImage;
            set
            {
                linkImage = value;
                RaisePropertyChanged(nameof(LinkImage));
            }
        }
        public GrupoImagem? ImagePadrao
        {
            get => imagePadrao;
            set
            {
                imagePadrao = value;
                RaisePropertyChanged(nameof(ImagePadrao));
            }
        }
        public string? SelectedImagem
        {
            get => selectedImagem;
            set
            {
                selectedImagem = value;
                RaisePropertyChanged(nameof(SelectedImagem));
            }
        }
        #endregion
        #region Campos        
        private bool editingImagem;
        private ObservableCollection<GrupoImagem>? images;

        private bool isImagePadrao;
        private bool isImageLink;
        private bool isImageLocal;

        private string linkImage;
        private GrupoImagem? imagePadrao;
        private string? selectedImagem;

        private EstoqueDTO estoque;
        private ObservableCollection<ItemEstoqueDTO>? itemsEstoque;
        private ItemEstoqueDTO itemEstoque;

        private ObservableCollection<Dominio.Enumerations.UnidadeMedida>? unidadesMedida;
        private Dominio.Enumerations.UnidadeMedida unidadeCom;
        private decimal fator;
        private ObservableCollection<FatorConversaoDTO>? fatoresConversao;
        private ObservableCollection<string>? grupos;
        #endregion
        #endregion
    }
}
