/*
 * Hosts the report window, which works in one of two modes. In listing mode it embeds a search
 * control and loads the active reports for one entity. In entity mode it builds a tree of related
 * entities, fetches all their reports in one call and lists every report as a downloadable file.
 * Checking a report either enables the format buttons (listing) or renders it at once (entity),
 * and rendered bytes are cached on the matching file entry. The `_firstChecked` flag ensures that
 * only one report is chosen automatically during loading. The file list can then be downloaded as
 * a single archive or shared.
 */
using ApiClient;
using ApiClient.Controllers;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Info;
using Dominio.Results;
using Single.Controls;
using Single.Extensions;
using Single.Helper;
using Single.Messages;
using Single.ModelView;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Single.View.Relatorios
{
    /// <summary>
    /// Interaction logic for RelatorioWindow.xaml
    /// </summary>
    public partial class RelatorioWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Request object handed to the constructor. `Render` overwrites its report, format, entity
        /// and cache fields on every call.
        /// </summary>
        private readonly RelatorioInfo? _relatorioInfo;

        private SearchInfoControl? _searchInfoControl;

        /// <summary>
        /// Entity node last checked in the tree; `Render` uses its entity in entity mode.
        /// </summary>
        private RelatorioEntidade? _entidadeChecked;

        /// <summary>
        /// Report last checked by the user or by the automatic selection; `Render` reads its
        /// description, entity and default flag.
        /// </summary>
        private RelatorioDTO? _relatorioChecked;

        /// <summary>
        /// Flat list of every report returned by `GetByEntidades`; `SetFilesAndReports` filters it
        /// per tree node. It starts empty so a failed fetch leaves nodes without reports rather
        /// than null.
        /// </summary>
        private List<RelatorioDTO>? _relatorios = null;

        /// <summary>
        /// Format and entity from the request, used by `PredicateRelatorio` to prefer a matching
        /// report when choosing the initial selection.
        /// </summary>
        private readonly FormatoRelatorio? _firstFormato = null;

        private readonly EntidadeRelatorio? _firstEntidade = null;

        private List<EntidadeRelatorio>? _entidades = null;

        /// <summary>
        /// The original entity and instance from the request. They are kept apart because `Render`
        /// overwrites the same fields on `_relatorioInfo`, and `Share_Click` needs the originals.
        /// </summary>
        private EntidadeRelatorio? _entidade = null;

        private EntityIdDTO? _entity = null;

        /// <summary>
        /// Set once the first report has been auto-checked, so later recursive calls and handlers
        /// do not pick another one.
        /// </summary>
        private bool _firstChecked = false;

        /// <summary>
        /// Sets up the window and starts loading; both loaders run asynchronously, so the
        /// constructor returns before reports arrive.
        /// </summary>
        public RelatorioWindow(RelatorioInfo relatorioInfo)
        {
            // Lets other views show or hide this window's modal overlay through the messenger
            // without holding a reference to it.
            WeakReferenceMessenger.Default.Register<SetModalMsg>(this, (r, m) =>
            {
                SetModal(m.Modal);
            });
            
            InitializeComponent();
            DataContext = this;
            RenderPdfCommand = new RelayCommand(RenderPdf);
            RenderCsvCommand = new RelayCommand(RenderCsv);
            RenderZipCommand = new RelayCommand(RenderZip);
            RemoveFileCommand = new RelayCommand<RelatorioInfo>(RemoveFile);
            // Sizes the window relative to the primary screen, e.g. 1080×1920 gives 810 high by
            // 1536 wide.
            double height = SystemParameters.PrimaryScreenHeight;
            double width = SystemParameters.PrimaryScreenWidth;
            double targetHeight = height * 0.75;
            double targetWidth = width * 0.80;
            Height = targetHeight;
            Width = targetWidth;
            _relatorioInfo = relatorioInfo;
            Title = relatorioInfo?.Entidade?.GetDescriptionFromEnum();
            _firstEntidade = relatorioInfo?.Entidade;
            _firstFormato = relatorioInfo?.FormatoRelatorio;
            // Assigning `Tipo` also raises change notifications for `IsListagem` and `IsEntidade`,
            // which the branch below reads.
            Tipo = relatorioInfo?.Tipo;
            _entidade = relatorioInfo?.Entidade;
            _entity = relatorioInfo?.Entity;
            _relatorios = [];
            if (IsListagem)
            {
                LoadSearchInfo();
            }
            else
            {
                if (IsEntidade)
                {
                    LoadEntidades();
                }
            }
        }

        /// <summary>
        /// Listing mode: embeds the search control supplied by the request and loads that entity's
        /// reports. Nothing happens without search info.
        /// </summary>
        private void LoadSearchInfo()
        {
            if (_relatorioInfo == null || _relatorioInfo?.ISearchInfo == null)
            {
                return;
            }
            _searchInfoControl = _relatorioInfo?.ISearchInfo?.GetSearchControl();
            gridSearchInfo.Children.Add(_searchInfoControl);
            // Calls the async void overload, so loading continues after this method returns.
            LoadRelatorios(_relatorioInfo?.Entidade);
        }

        /// <summary>
        /// Entity mode: the order of steps matters. The tree must be flattened into `_entidades`
        /// before the bulk fetch, and `_relatorios` must be filled before `SetFilesAndReports`
        /// filters it. `Files` must exist before the loop, because `Files?.Add` silently skips on
        /// null.
        /// </summary>
        private async void LoadEntidades()
        {
            if (_relatorioInfo?.Entidade == null)
            {
                return;
            }
            var relatorioEntidades = new ObservableCollection<RelatorioEntidade>();
            foreach (var item in _relatorioInfo.Entity.GetEntidades(_relatorioInfo.Entidade.Value))
            {
                relatorioEntidades.Add(item);
            }
            Entidades = relatorioEntidades;
            _entidades = [];
            foreach (var item in Entidades)
            {
                GetEntidadesAndCheck(item, _entidades);
            }
            await LoadRelatorios(_entidades);
            Files = [];
            foreach (var item in Entidades)
            {
                SetFilesAndReports(item);
            }
            // Fallback when `SetFilesAndReports` made no choice: checks the first report of the
            // first node, in depth-first order, that has any.
            CheckFirstRelatorio(Entidades.FirstOrDefault());
        }

        /// <summary>
        /// Depth-first walk that subscribes each node's `Checked` event and collects its entity
        /// type, so one request covers the whole tree.
        /// </summary>
        private void GetEntidadesAndCheck(RelatorioEntidade relatorioEntidade, List<EntidadeRelatorio> entidades)
        {
            relatorioEntidade.Checked += Entidade_Checked;
            entidades.Add(relatorioEntidade.EntidadeRelatorio);
            foreach (var item in relatorioEntidade.RelatoriosEntidade ?? [])
            {
                GetEntidadesAndCheck(item, entidades);
            }
        }

        /// <summary>
        /// Depth-first search for the first node with reports. Once a child sets `_firstChecked`,
        /// the remaining sibling calls return immediately.
        /// </summary>
        private void CheckFirstRelatorio(RelatorioEntidade? relatorioEntidade)
        {
            if (_firstChecked || relatorioEntidade == null)
            {
                return;
            }
            if (relatorioEntidade.Relatorios?.Count > 0)
            {
                relatorioEntidade.IsChecked = true;
                relatorioEntidade.Relatorios.First().IsChecked = true;
                _firstChecked = true;
                return;
            }
            foreach (var item in relatorioEntidade.RelatoriosEntidade ?? [])
            {
                CheckFirstRelatorio(item);
            }
        }

        /// <summary>
        /// For one node and its descendants: assigns the node's reports, possibly makes the initial
        /// selection, and adds one `Files` entry per report.
        /// </summary>
        private void SetFilesAndReports(RelatorioEntidade relatorioEntidade)
        {
            var relatorios = relatorioEntidade.GetRelatoriosNatureza((_relatorios ?? []).Where(x => x.Entidade == relatorioEntidade.EntidadeRelatorio).ToList());
            relatorioEntidade.Relatorios = relatorios;
            // A choice is made here when no preselection was requested or some report matches it.
            // If a preselection is set but nothing at this node matches, the node is skipped and a
            // later node (or `CheckFirstRelatorio`) gets the choice.
            if (!_firstChecked && relatorios.Count > 0)
            {
                if ((_firstFormato == null || _firstEntidade == null || relatorios.Any(PredicateRelatorio)))
                {
                    // The node is checked before the report and before `_firstChecked` is set, so
                    // `Entidade_Checked` does not also auto-check index 0 over the preferred
                    // report.
                    relatorioEntidade.IsChecked = true;
                    if ((_firstEntidade != null || _firstFormato != null) && relatorios.Any(PredicateRelatorio))
                    {
                        relatorios.First(PredicateRelatorio).IsChecked = true;
                    }
                    else
                    {
                        relatorios.First().IsChecked = true;
                    }
                    _firstChecked = true;
                }
            }
            foreach (var item in relatorios)
            {
                // Appends the node's file name when one is set, e.g. description "A" and file name
                // "B" give "A - B"; otherwise it is just "A".
                var fileName = string.IsNullOrWhiteSpace(relatorioEntidade.FileName) ? string.Empty : " - " + relatorioEntidade.FileName;
                Files?.Add(new RelatorioInfo
                {
                    Entidade = item.Entidade,
                    Padrao = item.Padrao,
                    Entity = relatorioEntidade.Entidade,
                    FileName = item.Descricao + fileName,
                    IdRelatorio = item.Id,
                    Relatorio = item.Descricao,
                    FormatoRelatorio = item.GetFormatoRelatorioEntidade(),
                    Tipo = TipoRelatorio.Entidade,
                });
            }
            foreach (var item in relatorioEntidade.RelatoriosEntidade ?? [])
            {
                SetFilesAndReports(item);
            }
        }

        /// <summary>
        /// A report matches when it supports the requested format and, if an entity was requested,
        /// belongs to it. A null format falls to the default arm, so nothing matches when no format
        /// was requested.
        /// </summary>
        private bool PredicateRelatorio(RelatorioDTO relatorio)
        {
            if ((_firstFormato switch
            {
                FormatoRelatorio.Pdf => relatorio.Pdf,
                FormatoRelatorio.Csv => relatorio.Csv,
                FormatoRelatorio.Xml => relatorio.Xml,
                FormatoRelatorio.Zip => relatorio.Zip,
                _ => false
            }))
            {
                if (_firstEntidade != null)
                {
                    return relatorio.Entidade == _firstEntidade;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// When a tree node is checked, the report list is swapped for that node's reports.
        /// Previous checks are cleared first so no stale report stays selected.
        /// </summary>
        private void Entidade_Checked(EntityDTO entityDTO, bool value)
        {
            if (value)
            {
                if (entityDTO is RelatorioEntidade relatorioEntidade)
                {
                    _entidadeChecked = relatorioEntidade;
                    foreach (var item in Relatorios ?? [])
                    {
                        item.IsChecked = false;
                    }
                    var relatorios = new ObservableCollection<RelatorioDTO>();
                    foreach (var item in relatorioEntidade.Relatorios ?? [])
                    {
                        relatorios.Add(item);
                    }
                    Relatorios = relatorios;
                    if (Relatorios.Count > 0)
                    {
                        // Only after loading has made its initial choice does checking a node
                        // select its first report; during loading the caller picks the report.
                        if (_firstChecked)
                        {
                            Relatorios[0].IsChecked = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reacts to a report being checked. Listing reports only expose which formats they
        /// support. Entity reports render immediately in the first supported format, in the order
        /// Pdf, Xml, Csv, Zip.
        /// </summary>
        private void Item_Checked(EntityDTO entity, bool value)
        {
            if (value)
            {
                if (entity is RelatorioDTO relatorioDTO)
                {
                    _relatorioChecked = relatorioDTO;
                    if (relatorioDTO.Tipo == TipoRelatorio.Listagem)
                    {
                        Pdf = relatorioDTO.Pdf;
                        Csv = relatorioDTO.Csv;
                        Zip = relatorioDTO.Zip;
                    }
                    else
                    {
                        if (relatorioDTO.Tipo == TipoRelatorio.Entidade)
                        {
                            if (relatorioDTO.Pdf)
                            {
                                Render(FormatoRelatorio.Pdf);
                                return;
                            }
                            if (relatorioDTO.Xml)
                            {
                                Render(FormatoRelatorio.Xml);
                                return;
                            }
                            if (relatorioDTO.Csv)
                            {
                                Render(FormatoRelatorio.Csv);
                                return;
                            }
                            if (relatorioDTO.Zip)
                            {
                                Render(FormatoRelatorio.Zip);
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Listing mode loader: searches active reports of the given entity and request type, then
        /// auto-selects one. A failed search leaves the list unchanged.
        /// </summary>
        private async void LoadRelatorios(EntidadeRelatorio? entidade)
        {
            if (entidade == null)
            {
                return;
            }
            var resultRelatorio = await ApiClient.ApiHandler.RelatorioController().Search(new Dominio.Info.SearchRelatorioInfo
            {
                Entidade = entidade,
                Tipo = _relatorioInfo?.Tipo,
                Status = Dominio.Enumerations.SearchEntityStatus.Ativo
            });
            if (!resultRelatorio.IsSuccess)
            {
                return;
            }
            var relatorios = new ObservableCollection<RelatorioDTO>();
            if (resultRelatorio.Value?.Items != null)
            {
                foreach (var item in resultRelatorio.Value.Items)
                {
                    relatorios.Add(item);
                }
            }
            Relatorios = relatorios;
            // Handlers are attached before any report is checked below, so that check reaches
            // `Item_Checked` and sets the format flags.
            foreach (var item in Relatorios)
            {
                item.Checked += Item_Checked;
            }
            if (Relatorios == null || Relatorios.Count == 0)
            {
                return;
            }
            var relatorio = Relatorios.FirstOrDefault();
            // Prefers a report that matches the requested format and entity; with no match it
            // keeps the first one.
            if (_firstEntidade != null || _firstFormato != null)
            {
                relatorio = Relatorios.FirstOrDefault(PredicateRelatorio) ?? relatorio;
            }
            if (relatorio != null)
            {
                relatorio.IsChecked = true;
            }
        }

        /// <summary>
        /// Entity mode loader: fetches reports for all listed entity types in one call. On failure
        /// `_relatorios` keeps its previous value.
        /// </summary>
        private async Task LoadRelatorios(List<EntidadeRelatorio> entidades)
        {
            var resultRelatorio = await ApiHandler.RelatorioController().GetByEntidades(entidades);
            if (!resultRelatorio.IsSuccess)
            {
                return;
            }
            _relatorios = (resultRelatorio.Value ?? []).ToList();
            foreach (var item in _relatorios)
            {
                item.Checked += Item_Checked;
            }
        }

        public RelayCommand RenderPdfCommand { get; set; }

        public RelayCommand RenderCsvCommand { get; set; }

        public RelayCommand RenderZipCommand { get; set; }

        public RelayCommand<RelatorioInfo> RemoveFileCommand { get; set; }

        private void RenderPdf()
        {
            Render(FormatoRelatorio.Pdf);
        }

        private void RenderCsv()
        {
            Render(FormatoRelatorio.Csv);
        }

        private void RenderZip()
        {
            Render(FormatoRelatorio.Zip);
        }

        /// <summary>
        /// Removes a file from the download list and clears its cached bytes.
        /// </summary>
        private void RemoveFile(RelatorioInfo? fileRelatorio)
        {
            if (fileRelatorio == null)
            {
                return;
            }
            try
            {
                Files?.Remove(fileRelatorio);
                fileRelatorio.FileCache = null;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Prepares `_relatorioInfo` from the current selection, then serves cached bytes or asks
        /// the server to print. Async void, so callers do not wait for it.
        /// </summary>
        private async void Render(FormatoRelatorio formatoRelatorio)
        {
            if (_relatorioInfo == null)
            {
                return;
            }
            try
            {
                Loading = true;
                _relatorioInfo.Relatorio = _relatorioChecked?.Descricao;
                _relatorioInfo.FormatoRelatorio = formatoRelatorio;
                _relatorioInfo.Entidade = _relatorioChecked?.Entidade;
                _relatorioInfo.Padrao = _relatorioChecked?.Padrao;
                // Only the first render sets the file name; later renders keep it.
                if (string.IsNullOrWhiteSpace(_relatorioInfo.FileName))
                {
                    _relatorioInfo.FileName = _relatorioChecked?.Descricao;
                }
                if (IsEntidade)
                {
                    _relatorioInfo.Entity = _entidadeChecked?.Entidade!;
                }
                if (IsListagem)
                {
                    // Listing reports carry the current search criteria, serialized to JSON, so
                    // the server applies the same filter.
                    _relatorioInfo.SearchInfo = _searchInfoControl?.GetSearchInfo().ToJson();
                }
                // The matching file entry is found by report description and entity id; it
                // receives the printed bytes so the next selection of the same report can skip the
                // server.
                RelatorioInfo? fileRelatorio = Files?.FirstOrDefault(x => x.Relatorio == _relatorioInfo.Relatorio && x.Entity?.Id == _relatorioInfo.Entity?.Id);
                // Preview is requested only for the Zip format.
                _relatorioInfo.Preview = formatoRelatorio == FormatoRelatorio.Zip;

                if (IsEntidade)
                {
                    if (fileRelatorio == null)
                    {
                        // With no matching entry, `_relatorioInfo` itself is checked for a cache,
                        // so re-rendering the last report can reuse its bytes.
                        fileRelatorio = _relatorioInfo;
                    }
                    if (fileRelatorio?.FileCache != null && fileRelatorio.FileCache.Length > 0)
                    {
                        reportRenderer.Render(fileRelatorio);
                        Loading = false;
                        return;
                    }
                }

                // The print call runs on a thread-pool task. Its result is stored on both
                // `_relatorioInfo` and the matching file entry before rendering.
                await Task.Run(async () =>
                {
                    var resultImg = await ApiHandler.ReportController().Print(_relatorioInfo, true);
                    if (resultImg.IsSuccess)
                    {
                        _relatorioInfo.FileCache = resultImg.Value;
                        if (fileRelatorio != null)
                        {
                            fileRelatorio.FileCache = resultImg.Value;
                        }
                        reportRenderer.Render(_relatorioInfo);
                    }
                    else
                    {
                        reportRenderer.RenderError(resultImg.Error);
                    }
                });
                // The toggle is hidden for Zip output and shown for every other format.
                toggleBtn.Visibility = _relatorioInfo.FormatoRelatorio != FormatoRelatorio.Zip ? Visibility.Visible : Visibility.Hidden;
            }
            catch (Exception ex)
            {
                DialogHelper.MessageBox(ex.Message);
            }
            finally
            {
                // Always clears the loading flag, including after an error or the early cache
                // return.
                Loading = false;
            }
        }

        /// <summary>
        /// Backing fields for the bindable properties below; each setter raises `PropertyChanged`
        /// so bindings refresh.
        /// </summary>
        private ObservableCollection<RelatorioEntidade>? entidades = null;

        public ObservableCollection<RelatorioEntidade>? Entidades
        {
            get { return entidades; ; }
            set { entidades = value; RaisePropertyChanged(nameof(Entidades)); }
        }

        private ObservableCollection<RelatorioDTO>? relatorios = null;
        public ObservableCollection<RelatorioDTO>? Relatorios
        {
            get { return relatorios; }
            set { relatorios = value; RaisePropertyChanged(nameof(Relatorios)); }
        }

        private ObservableCollection<RelatorioInfo>? files = null;

        public ObservableCollection<RelatorioInfo>? Files
        {
            get { return files; }
            set { files = value; RaisePropertyChanged(nameof(Files)); }
        }

        private TipoRelatorio? tipo = null;

        public TipoRelatorio? Tipo
        {
            get { return tipo; }
            // `IsListagem` and `IsEntidade` derive from `Tipo`, so they are notified here as well.
            set { tipo = value; RaisePropertyChanged(nameof(Tipo)); RaisePropertyChanged(nameof(IsListagem)); RaisePropertyChanged(nameof(IsEntidade)); }
        }

        /// <summary>
        /// Computed from `Tipo`; the setter ignores its value and only raises a notification.
        /// </summary>
        public bool IsListagem
        {
            get { return Tipo == TipoRelatorio.Listagem; }
            set { RaisePropertyChanged(nameof(IsListagem)); }
        }

        public bool IsEntidade
        {
            get { return Tipo == TipoRelatorio.Entidade; }
            set { RaisePropertyChanged(nameof(IsEntidade)); }
        }

        /// <summary>
        /// Format availability of the checked listing report, set in `Item_Checked`.
        /// </summary>
        private bool pdf = false;
        public bool Pdf
        {
            get { return pdf; ; }
            set { pdf = value; RaisePropertyChanged(nameof(Pdf)); }
        }

        private bool csv = false;
        public bool Csv
        {
            get { return csv; }
            set { csv = value; RaisePropertyChanged(nameof(Csv)); }
        }

        private bool zip = false;
        public bool Zip
        {
            get { return zip; }
            set { zip = value; RaisePropertyChanged(nameof(Zip)); }
        }

        private bool loading = false;
        public bool Loading
        {
            get { return loading; }
            set { loading = value; RaisePropertyChanged(nameof(Loading)); }
        }

        /// <summary>
        /// Pressing Enter anywhere in the window closes it.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                Close();
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        public event PropertyChangedEventHandler? PropertyChanged;
        protected void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Shows or hides the overlay grid; called through `SetModalMsg`.
        /// </summary>
        public void SetModal(bool modal)
        {
            modalGrid.Visibility = modal ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// Sends every file entry to the server in one print call and saves the returned stream.
        /// The stream is rewound before copying so the whole content is written. The file name
        /// defaults to the first tree entity's name.
        /// </summary>
        private async void Download_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Files == null || Files.Count == 0)
                {
                    return;
                }
                var resultImg = await ApiHandler.ReportController().Print([.. Files]);
                if (resultImg.IsSuccess)
                {
                    var fileName = DialogHelper.SaveFileDialog(Entidades?.FirstOrDefault()?.Name, DialogHelper.FilterFile.Zip, null);
                    if (!string.IsNullOrWhiteSpace(fileName))
                    {
                        using (var file = File.Create(fileName!))
                        {
                            resultImg.Value!.Position = 0;
                            await resultImg.Value.CopyToAsync(file);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DialogHelper.MessageBox(ex.Message);
            }
        }

        /// <summary>
        /// Shares a copy of the file list. When no entry belongs to the original entity, an
        /// empty-report placeholder for it is placed first, so the share always names that entity.
        /// </summary>
        private void Share_Click(object sender, RoutedEventArgs e)
        {
            var files = Files?.ToList() ?? [];
            if (!files.Any(x => x.Entidade == _entidade))
            {
                files.Insert(0, new RelatorioInfo
                {
                    Entidade = _entidade,
                    Entity = _entity,
                    EmptyReport = true
                });
            }
            DialogHelper.Share(files, _entidade, false, null);
        }
    }
}
