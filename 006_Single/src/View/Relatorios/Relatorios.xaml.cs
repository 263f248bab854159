/*
 * Shows active listing-type reports grouped by entity, lets the user pick one by expanding it, and
 * asks the API to render it as PDF or CSV. The page is its own binding source: loading fills
 * ListaRelatorios, expanding a report builds the shared _relatorioInfo and a filter control for
 * its entity, and the render commands reuse both. Rendering does nothing until some expander has
 * been opened. Checked handlers uncheck the previously checked entity group or report when another
 * one is checked.
 */
using ApiClient;
using ApiClient.Controllers;
using CommunityToolkit.Mvvm.Input;
using Dominio.Attributes;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Extensions;
using Dominio.Info;
using Dominio.Results;
using Single.ModelView;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using static Single.Extensions.SearchInfoExtensions;

namespace Single.View.Relatorios
{
    [Module(Modules.Relatorios, SubModules.Relatorios)]
    public partial class Relatorios : Page, INotifyPropertyChanged
    {
        /// <summary>
        /// Created in Expander_Expanded and updated again by each Render call; while null, Render
        /// returns without doing anything.
        /// </summary>
        private RelatorioInfo _relatorioInfo;
        /// <summary>
        /// Filter control placed inside the open expander; its search info is serialized to JSON
        /// for the print request.
        /// </summary>
        private Controls.SearchInfoControl _searchInfoControl;
        private ObservableCollection<ListagemRelatorioEntidade> listaRelatorios;
        private RelatorioDTO selectedRelatorio;
        private bool csv;
        private bool pdf;
        private bool loading;

        public Relatorios()
        {
            InitializeComponent();
            // Bindings resolve against this page, so the properties below notify the view through
            // RaisePropertyChanged.
            DataContext = this;
            LoadedPageCommand = new RelayCommand(LoadedPage);
            RenderPdfCommand = new RelayCommand(RenderPdf);
            RenderCsvCommand = new RelayCommand(RenderCsv);
        }
        public RelayCommand LoadedPageCommand { get; set; }
        public RelayCommand RenderPdfCommand { get; set; }
        public RelayCommand RenderCsvCommand { get; set; }

        /// <summary>
        /// Runs from LoadedPageCommand; a failed search returns silently and leaves the current
        /// list untouched, and null Items is treated as an empty array.
        /// </summary>
        private async void LoadedPage()
        {
            var result = await ApiHandler.RelatorioController().Search(new SearchRelatorioInfo
            {
                Tipo = TipoRelatorio.Listagem,
                Status = SearchEntityStatus.Ativo
            });

            if (!result.IsSuccess)
            {
                return;
            }

            var relatorios = ListagemRelatorioEntidade.GetRelatoriosEntidades(result.Value.Items ?? []);
            foreach (var relatorio in relatorios)
            {
                // Handlers are attached before the collection is published, so every check made
                // through the UI reaches them.
                relatorio.Checked += RelatorioEntidade_Checked;
                foreach (var item in relatorio.Relatorios)
                {
                    item.Checked += Relatorio_Checked;
                }
            }
            var relatoriosCollection = new ObservableCollection<ListagemRelatorioEntidade>();
            foreach (var relatorio in relatorios)
            {
                relatoriosCollection.Add(relatorio);
            }

            // The whole collection is replaced, and the setter raises PropertyChanged so the bound
            // list refreshes.
            this.ListaRelatorios = relatoriosCollection;
        }

        private void RenderPdf()
        {
            Render(FormatoRelatorio.Pdf);
        }
        private void RenderCsv()
        {
            Render(FormatoRelatorio.Csv);
        }

        /// <summary>
        /// Exceptions thrown while awaiting the print are caught and shown in a dialog; Loading
        /// stays true for the whole call and is reset in finally even after an error.
        /// </summary>
        private async void Render(FormatoRelatorio formatoRelatorio)
        {
            if (_relatorioInfo == null || SelectedRelatorio == null)
            {
                return;
            }

            try
            {
                Loading = true;
                // The same RelatorioInfo instance is reused across renders, so the name, format
                // and filter are rewritten on every call.
                _relatorioInfo.Relatorio = SelectedRelatorio.Descricao;
                _relatorioInfo.FormatoRelatorio = formatoRelatorio;
                // With no filter control the conditional access yields null and SearchInfo is left
                // null.
                _relatorioInfo.SearchInfo = _searchInfoControl?.GetSearchInfo().ToJson();

                // The print request and the renderer calls run on a thread-pool thread while the
                // page awaits.
                await Task.Run(async () =>
                {
                    var result = await ApiHandler.ReportController().Print(_relatorioInfo, true);

                    if (result.IsSuccess)
                    {
                        // The returned value is stored on the shared info first, and
                        // reportRenderer then receives that info.
                        _relatorioInfo.FileCache = result.Value;
                        reportRenderer.Render(_relatorioInfo);
                    }
                    else
                    {
                        reportRenderer.RenderError(result.Error);
                    }
                });
            }
            catch (Exception ex)
            {
                Helper.DialogHelper.MessageBox(ex.Message);
            }
            finally
            {
                Loading = false;
            }
        }

        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            var expander = (Expander)sender;
            expander.BringIntoView();

            // The expander's DataContext is expected to be a RelatorioDTO; any other type makes
            // this cast throw.
            var relatorio = (RelatorioDTO)expander.DataContext;

            // Each expansion replaces the info and the filter control, so a later render uses
            // whichever report was expanded last.
            _relatorioInfo = new RelatorioInfo
            {
                Entidade = relatorio.Entidade,
                ISearchInfo = GetSearchInfo(relatorio.Entidade),
                Relatorio = relatorio.Descricao,
                Tipo = relatorio.Tipo
            };

            SelectedRelatorio = relatorio;

            _searchInfoControl = _relatorioInfo.ISearchInfo.GetSearchControl(false);

            var border = new Border()
            {
                BorderThickness = new Thickness(1),
                BorderBrush = App.Current.FindResource("DataGridHeaderBackground") as System.Windows.Media.SolidColorBrush,
                Child = _searchInfoControl,
                Margin = new Thickness(-45, 0, 0, 0),
                Padding = new Thickness(5)
            };

            expander.Content = border;
        }

        /// <summary>
        /// Only checking is handled, and unchecking does nothing. The first other checked group is
        /// cleared through SetCheckedNonInvoke. For example, with group A checked, checking group B
        /// clears A.
        /// </summary>
        private void RelatorioEntidade_Checked(EntityDTO entityDTO, bool value)
        {
            if (value)
            {
                var relatorioEntidade = (ListagemRelatorioEntidade)entityDTO;
                var relatorioEntidadeChecked = ListaRelatorios?
                    .Where(x => x.Entidade != relatorioEntidade.Entidade && x.IsChecked)
                    .FirstOrDefault();

                if (relatorioEntidadeChecked == null)
                {
                    return;
                }

                relatorioEntidadeChecked.SetCheckedNonInvoke(false);
            }
        }
        /// <summary>
        /// Reports are flattened across all groups and compared by Id, so checking one clears the
        /// first other checked report in any group.
        /// </summary>
        private void Relatorio_Checked(EntityDTO entityDTO, bool value)
        {
            if (value)
            {
                var relatorio = (RelatorioDTO)entityDTO;
                var relatorioChecked = ListaRelatorios?.SelectMany(x => x.Relatorios)?
                    .Where(x => x.Id != relatorio.Id && x.IsChecked)
                    .FirstOrDefault();

                if (relatorioChecked == null)
                {
                    return;
                }

                relatorioChecked.SetCheckedNonInvoke(false);
            }
        }

        public ObservableCollection<ListagemRelatorioEntidade> ListaRelatorios
        {
            get { return this.listaRelatorios; }
            set
            {
                this.listaRelatorios = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Csv and Pdf copy the selected report's flags and fall back to false when no report is
        /// selected.
        /// </summary>
        public RelatorioDTO SelectedRelatorio
        {
            get { return this.selectedRelatorio; }
            set
            {
                this.selectedRelatorio = value;
                Csv = value?.Csv ?? false;
                Pdf = value?.Pdf ?? false;
                this.RaisePropertyChanged();
            }
        }
        public bool Csv
        {
            get { return this.csv; }
            set
            {
                this.csv = value;
                RaisePropertyChanged();
            }
        }
        public bool Pdf
        {
            get { return this.pdf; }
            set
            {
                this.pdf = value;
                RaisePropertyChanged();
            }
        }
        public bool Loading
        {
            get { return this.loading; }
            set
            {
                this.loading = value;
                RaisePropertyChanged();
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills name with the calling property, so each setter raises a change
        /// for its own name.
        /// </summary>
        protected void RaisePropertyChanged([CallerMemberName] string name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
