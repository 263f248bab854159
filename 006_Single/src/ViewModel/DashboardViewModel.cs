/*
 * Drives a dashboard editor in which each template places chart items on a square grid by position
 * and span. Loaded fetches the charts and templates. Choosing a template copies its items into
 * Itens and, for a new template, switches straight into edit mode. While Editing is on, free cells
 * hold 1×1 filler items that AddItem can turn into real ones, and the four direction commands grow
 * an item by one cell once HasConflict finds the cells free. Turning editing off strips the
 * fillers and saves the template through the API.
 */
using ApiClient;
using CommunityToolkit.Mvvm.Input;
using Dominio;
using Dominio.DTO;
using Dominio.Enumerations;
using Single.Extensions;
using Single.Helper;
using Single.Messages;
using Single.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;


namespace Single.ViewModel
{
    public class DashboardViewModel : ViewModelBase
    {
        public DashboardViewModel(ISessionService session) :
            base(session)
        {
            SelectTemplateCommand = new RelayCommand<TemplateDashboardDTO>(SelectTemplate);
            EditCommand = new RelayCommand(Edit);

            AddItemCommand = new RelayCommand<ItemTemplateDashboardDTO>(AddItem);

            UpCommand = new RelayCommand<ItemTemplateDashboardDTO>(Up, CanUp);
            DownCommand = new RelayCommand<ItemTemplateDashboardDTO>(Down, CanDown);
            LeftCommand = new RelayCommand<ItemTemplateDashboardDTO>(Left, CanLeft);
            RightCommand = new RelayCommand<ItemTemplateDashboardDTO>(Right, CanRight);

            DataInicio = DateTime.Today;
            DataFinal = DateTime.Today;

            Itens = new ObservableCollection<ItemTemplateDashboardDTO>();
        }

        private ObservableCollection<TemplateDashboardDTO> templates;
        private TemplateDashboardDTO template;
        private bool editing;
        private bool dragging;
        private DateTime? dataInicio;
        private DateTime? dataFinal;
        private ObservableCollection<ItemTemplateDashboardDTO> itens;
        private ObservableCollection<Single.ModelView.ChartView> charts;


        /// <summary>
        /// Side length of the grid: rows and columns run from 0 to MAXGRID - 1, and the Can checks
        /// stop an item from growing once an edge reaches MAXGRID.
        /// </summary>
        private readonly int MAXGRID = 5;

        /// <summary>
        /// Fetches the charts, grouped by category, and lists the saved templates, followed by the
        /// placeholder that SelectTemplate turns into a new one, and shows the first saved template.
        /// </summary>
        protected override async void Loaded()
        {
            var charts = await ApiHandler.TemplateDashboardController().GetCharts();
            // A failed chart request leaves Charts unchanged and does not stop the template search
            // below.
            if (charts.ProccessResult(this))
                Charts = new ObservableCollection<ModelView.ChartView>((charts.Value ?? []).GroupBy(x => x.Category)
                    .Select(g => new ModelView.ChartView { Category = g.Key, Charts = g.ToList() }));

            var result = await ApiHandler.TemplateDashboardController().Search(new Dominio.Info.SearchInfo());
            if (!result.ProccessResult(this))
                return;

            // The collection initializer adds the placeholder last, and SelectTemplate keeps it
            // there.
            Templates = new ObservableCollection<TemplateDashboardDTO>(result.Value?.Items ?? new List<TemplateDashboardDTO>()) { new TemplateDashboardDTO() };
            if (Template == null || !Templates.Contains(Template))
                Template = Templates.FirstOrDefault(x => !x.IsNew);
        }

        #region Commands

        public RelayCommand<TemplateDashboardDTO> SelectTemplateCommand { get; set; }

        public RelayCommand<ItemTemplateDashboardDTO> AddItemCommand { get; set; }
        public RelayCommand<ItemTemplateDashboardDTO> UpCommand { get; set; }
        public RelayCommand<ItemTemplateDashboardDTO> DownCommand { get; set; }
        public RelayCommand<ItemTemplateDashboardDTO> LeftCommand { get; set; }
        public RelayCommand<ItemTemplateDashboardDTO> RightCommand { get; set; }

        public RelayCommand EditCommand { get; set; }


        #endregion

        #region Methods



        /// <summary>
        /// Picking the trailing placeholder never selects it. A fresh template is created instead
        /// and inserted at Count - 1, just before the placeholder. Setting Template on that fresh
        /// template runs SetTemplate, which calls Edit and opens edit mode with a full grid of
        /// fillers.
        /// </summary>
        private void SelectTemplate(TemplateDashboardDTO template)
        {
            if (template == null || Templates == null)
                return;


            if (template.IsNew)
            {
                // Leaving edit mode saves the current template before the new one replaces it.
                if (Editing)
                    Edit();

                var newTemplateDto = new TemplateDashboardDTO();

                Template = newTemplateDto;

                Templates.Insert(Templates.Count - 1, Template);
            }
            else
                Template = template;
        }
        /// <summary>
        /// Toggles edit mode. The Editing setter adds or strips the fillers, and the switch from
        /// editing to not editing triggers Save.
        /// </summary>
        private void Edit()
        {
            if (Template == null)
                return;
            

            // For a user who is not a super user, a default template gets its Id and every item Id
            // reset to Guid.Empty, so what Save sends carries no existing ids.
            if (Template.Padrao == true && !CanPadrao)
            {
                Template.Id = Guid.Empty;

                foreach (var i in Itens ?? new ObservableCollection<ItemTemplateDashboardDTO>())
                    i.Id = Guid.Empty;
            }


            Editing = !Editing;



            if (!Editing)
                Save();
        }

        /// <summary>
        /// Turns a filler cell into a real 1×1 item by clearing Filler. The item keeps its position
        /// and from then on is counted by GetGrid and kept by Save.
        /// </summary>
        private void AddItem(ItemTemplateDashboardDTO itemTemplate)
        {
            if (itemTemplate == null)
                return;

            itemTemplate.Filler = false;
            CollectionViewSource.GetDefaultView(Itens).Refresh();
        }

        private async void Save()
        {
            if (Session.Usuario == null)
                return;

            if (Template == null || Templates == null)
                return;

            // The template is captured before the await so the result is matched to the template
            // that was sent, even if another one is selected meanwhile, as SelectTemplate does
            // right after calling Edit.
            var saved = Template;

            // Only real items are sent; filler cells exist only in the view model.
            saved.Itens = Itens?.Where(x => !x.Filler)?.ToList() ?? new List<ItemTemplateDashboardDTO>();

            var result = await ApiHandler.TemplateDashboardController().Save(saved);

            if (!result.ProccessResult(this))
                return;


            int index = Templates.IndexOf(saved);

            // Template is replaced only if it is still the saved instance, which reloads Itens
            // from the returned copy. The list entry is replaced either way.
            if (Template == saved)
                Template = result.Value;
            Templates[index] = result.Value;
        }

        /// <summary>
        /// Grows the item upward: the top edge moves up one row while the bottom edge stays put.
        /// For example, Y = 2, YSpan = 1 becomes Y = 1, YSpan = 2, covering rows 1 and 2.
        /// FillItens() then rebuilds the fillers so none remain under the newly covered cell.
        /// </summary>
        private void Up(ItemTemplateDashboardDTO itemTemplate)
        {
            if (itemTemplate == null)
                return;

            itemTemplate.Y -= 1;
            itemTemplate.YSpan += 1;

            FillItens();
        }
        /// <summary>
        /// The item is flagged Dragging during the check so GetGrid leaves out its own cells. Only
        /// other real items can block it, never fillers, and an item in the top row (Y = 0) cannot
        /// grow upward.
        /// </summary>
        private bool CanUp(ItemTemplateDashboardDTO itemTemplate)
        {
            if (!Editing || itemTemplate == null || itemTemplate.Filler || itemTemplate.Y == 0)
                return false;

            itemTemplate.Dragging = true;
            var result = HasConflict(itemTemplate.Y - 1, itemTemplate.X, itemTemplate.YSpan + 1, itemTemplate.XSpan);
            itemTemplate.Dragging = false;

            return !result;
        }
        private void Down(ItemTemplateDashboardDTO itemTemplate)
        {
            if (itemTemplate == null)
                return;

            itemTemplate.YSpan += 1;

            FillItens();
        }
        /// <summary>
        /// Refused once the bottom edge reaches MAXGRID; for example, Y = 3, YSpan = 2 gives 5.
        /// Otherwise the checked rectangle is the current one plus the row below.
        /// </summary>
        private bool CanDown(ItemTemplateDashboardDTO itemTemplate)
        {
            if (!Editing || itemTemplate == null || itemTemplate.Filler || itemTemplate.Y + itemTemplate.YSpan == MAXGRID)
                return false;

            itemTemplate.Dragging = true;
            var result = HasConflict(itemTemplate.Y, itemTemplate.X, itemTemplate.YSpan + 1, itemTemplate.XSpan);
            itemTemplate.Dragging = false;

            return !result;
        }
        /// <summary>
        /// Mirrors Up along the columns: X moves left by one and XSpan grows by one, keeping the
        /// right edge fixed.
        /// </summary>
        private void Left(ItemTemplateDashboardDTO itemTemplate)
        {
            if (itemTemplate == null)
                return;

            itemTemplate.X -= 1;
            itemTemplate.XSpan += 1;

            FillItens();
        }
        private bool CanLeft(ItemTemplateDashboardDTO itemTemplate)
        {
            if (!Editing || itemTemplate == null || itemTemplate.Filler || itemTemplate.X == 0)
                return false;

            itemTemplate.Dragging = true;
            var result = HasConflict(itemTemplate.Y, itemTemplate.X - 1, itemTemplate.YSpan, itemTemplate.XSpan + 1);
            itemTemplate.Dragging = false;

            return !result;
        }
        private void Right(ItemTemplateDashboardDTO itemTemplate)
        {
            if (itemTemplate == null || !Editing)
                return;

            itemTemplate.XSpan += 1;

            FillItens();
        }
        /// <summary>
        /// Refused when X + XSpan reaches MAXGRID. Otherwise the checked rectangle adds the column
        /// to the right.
        /// </summary>
        private bool CanRight(ItemTemplateDashboardDTO itemTemplate)
        {
            if (!Editing || itemTemplate == null || itemTemplate.Filler || itemTemplate.X + itemTemplate.XSpan == MAXGRID)
                return false;

            itemTemplate.Dragging = true;
            var result = HasConflict(itemTemplate.Y, itemTemplate.X, itemTemplate.YSpan, itemTemplate.XSpan + 1);
            itemTemplate.Dragging = false;

            return !result;
        }

        /// <summary>
        /// Called from the Template setter. A null item list becomes empty, and Itens gets a new
        /// collection over the template's items, so fillers added later go into that collection and
        /// not into the template's own list. A new template goes straight into edit mode.
        /// </summary>
        private void SetTemplate(TemplateDashboardDTO template)
        {
            if (template == null)
                return;

            template.Itens ??= new();

            SetPeriodo(template.Periodo);
            Itens = new ObservableCollection<ItemTemplateDashboardDTO>(template.Itens);

            if (template.IsNew)
                Edit();
        }

        /// <summary>
        /// With fill = true, a 1×1 filler is added to each cell not covered by a real, non-dragging
        /// item and not already holding an item at that origin, so repeated calls add no
        /// duplicates. With fill = false, the fillers are only removed. The default null removes
        /// them and then refills, which recomputes the fillers after an item changes size.
        /// </summary>
        public void FillItens(bool? fill = null)
        {
            if (fill ?? false)
            {
                bool[,] grid = this.GetGrid();

                for (int y = 0; y < MAXGRID; y++)
                {
                    for (int x = 0; x < MAXGRID; x++)
                    {
                        if (!grid[y, x] && Itens?.Any(item => item.Y == y && item.X == x) != true)
                            Itens?.Add(new ItemTemplateDashboardDTO
                            {
                                Y = y,
                                X = x,
                                YSpan = 1,
                                XSpan = 1,
                                Filler = true
                            });
                    }
                }
            }
            else
            {
                List<ItemTemplateDashboardDTO> itensFiller = Itens?.Where(x => x.Filler)?.ToList() ?? new List<ItemTemplateDashboardDTO>();

                foreach (var item in itensFiller)
                    Itens?.Remove(item);


                if (fill != false)
                {
                    List<ItemTemplateDashboardDTO> itens = Itens?.Where(x => x.Filler)?.ToList() ?? new List<ItemTemplateDashboardDTO>();

                    foreach (var item in itens)
                        Itens?.Remove(item);

                    this.FillItens(true);
                }
            }

            CollectionViewSource.GetDefaultView(Itens).Refresh();
        }
        /// <summary>
        /// Builds an occupancy map indexed [row, column]. For example, an item at Y = 1, X = 2 with
        /// YSpan = 2 and XSpan = 1 marks [1,2] and [2,2]. Fillers and items being checked are
        /// skipped, and every counted item has to lie inside the grid or the array index is out of
        /// range.
        /// </summary>
        private bool[,] GetGrid()
        {
            bool[,] grid = new bool[MAXGRID, MAXGRID];

            List<ItemTemplateDashboardDTO> itens = Itens?.Where(x => !x.Filler && !x.Dragging)?.ToList() ?? new List<ItemTemplateDashboardDTO>();

            foreach (var item in itens)
            {
                var linhas = Enumerable.Range(item.Y, item.YSpan);
                var colunas = Enumerable.Range(item.X, item.XSpan);

                foreach (var linha in linhas)
                    foreach (var coluna in colunas)
                        grid[linha, coluna] = true;
            }

            return grid;
        }
        /// <summary>
        /// Returns true if any cell of the given rectangle is already marked by GetGrid. The
        /// rectangle must itself lie inside the grid, which the Can checks ensure by testing the
        /// edges first.
        /// </summary>
        public bool HasConflict(int row, int column, int rowSpan, int columnSpan)
        {
            bool[,] grid = this.GetGrid();

            var linhas = Enumerable.Range(row, rowSpan);
            var colunas = Enumerable.Range(column, columnSpan);


            foreach (var linha in linhas)
                foreach (var coluna in colunas)
                    if (grid[linha, coluna])
                        return true;

            return false;
        }


        /// <summary>
        /// Only HOJE sets the dates, both to today; any other period leaves DataInicio and
        /// DataFinal as they are.
        /// </summary>
        private void SetPeriodo(PeriodoDashboard periodo)
        {
            if (periodo == PeriodoDashboard.HOJE)
            {
                DataInicio = DateTime.Today;
                DataFinal = DateTime.Today;
            }
        }

        #endregion


        #region Properties

       


        public ObservableCollection<TemplateDashboardDTO> Templates
        {
            get => templates;

            set
            {
                templates = value;
                RaisePropertyChanged();
            }
        }
        public TemplateDashboardDTO Template
        {
            get => template;

            set
            {
                // The field is assigned before SetTemplate runs because SetTemplate can call Edit,
                // which reads Template.
                template = value;
                SetTemplate(value);
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(CanPadrao));

            }
        }

        public bool Editing
        {
            get => editing;

            set
            {
                editing = value;

                // Entering edit mode fills the free cells with fillers, and leaving it removes
                // them.
                this.FillItens(value);
                RaisePropertyChanged();
            }
        }
        public bool Dragging
        {
            get => dragging;
            set
            {
                dragging = value;
                RaisePropertyChanged();
            }
        }


        public DateTime? DataInicio
        {
            get => dataInicio;

            set
            {
                dataInicio = value;
                RaisePropertyChanged();
            }
        }
        public DateTime? DataFinal
        {
            get => dataFinal;

            set
            {
                dataFinal = value;
                RaisePropertyChanged();
            }
        }

        public ObservableCollection<ItemTemplateDashboardDTO> Itens
        {
            get => itens;

            set
            {
                itens = value;
                RaisePropertyChanged();
            }
        }

        public ObservableCollection<ModelView.ChartView> Charts
        {
            get => charts;

            set
            {
                charts = value;
                RaisePropertyChanged();
            }
        }

        public bool DarkTheme => Session.Usuario?.UserSettings?.DarkTheme ?? false;

        /// <summary>
        /// Only super users may change a default template in place; Edit reads this when deciding
        /// whether to clear the ids.
        /// </summary>
        public bool CanPadrao => IsSuperUser;

        #endregion
    }
}
