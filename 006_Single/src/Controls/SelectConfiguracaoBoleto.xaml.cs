/*
 * Dialog window that lists boleto configurations and returns the user's pick through DialogResult
 * and SelectedConfiguracao. The constructor sizes the window from the primary screen, wires two
 * relay commands and loads the list, either from the caller or, when the caller passes null, from
 * the API. SelectItemCommand moves the single highlight, and SelectConfiguracaoCommand confirms
 * the choice and closes the dialog. Escape and the close button cancel the dialog.
 */
using ApiClient;
using ApiClient.Controllers;
using CommunityToolkit.Mvvm.Input;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Info;
using Single.Extensions;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;

namespace Single.Controls
{
    /// <summary>
    /// Interação lógica para SelectConfiguracaoBoleto.xam
    /// </summary>
    public partial class SelectConfiguracaoBoleto : Window, INotifyPropertyChanged
    {
        public SelectConfiguracaoBoleto(List<ConfiguracaoBoletoDTO> configuracoes)
        {
            InitializeComponent();

            var height = SystemParameters.PrimaryScreenHeight;
            var width = SystemParameters.PrimaryScreenWidth;
            // Example: on a 1920x1080 screen the window is 768 wide and 378 high.
            var h = height * 0.35;
            var w = width * 0.40;
            Height = h;
            Width = w;

            DataContext = this;
            SelectConfiguracaoCommand = new RelayCommand<ConfiguracaoBoletoDTO>(SelectConfiguracao);
            SelectItemCommand = new RelayCommand<ConfiguracaoBoletoDTO>(SelectItem);
            SetConfiguracoes(configuracoes);
        }

        /// <summary>
        /// Called from the constructor as async void, so an API-loaded list arrives after the
        /// constructor returns. Only active configurations are requested.
        /// </summary>
        private async void SetConfiguracoes(List<ConfiguracaoBoletoDTO> configuracoes)
        {
            if(configuracoes == null)
            {
                var result = await ApiHandler.ConfiguracaoBoletoController().Search<SearchInfo>(new SearchInfo
                {
                    Status = SearchEntityStatus.Ativo
                });
                configuracoes = result.Value.Items;
            }

            var collection = new ObservableCollection<ConfiguracaoBoletoDTO>();
            // A null list, whether from the caller or from the API result, leaves the collection
            // empty.
            foreach (var config in configuracoes ?? new List<ConfiguracaoBoletoDTO>())
                collection.Add(config);

            Configuracoes = collection;
            Configuracoes.FillItems(5);
        }

        public RelayCommand<ConfiguracaoBoletoDTO> SelectConfiguracaoCommand { get; set; }
        public RelayCommand<ConfiguracaoBoletoDTO> SelectItemCommand { get; set; }

        /// <summary>
        /// With an item, it selects that item and confirms. Without one, it confirms the current
        /// SelectedConfiguracao. If neither is set, the dialog stays open.
        /// </summary>
        private void SelectConfiguracao(ConfiguracaoBoletoDTO configuracaoBoleto)
        {
            if (configuracaoBoleto == null && SelectedConfiguracao == null)
                return;

            if(configuracaoBoleto != null)
                SelectedConfiguracao = configuracaoBoleto;

            // Setting DialogResult closes a window opened with ShowDialog, and ShowDialog then
            // returns true.
            DialogResult = true;
        }

        private void SelectItem(ConfiguracaoBoletoDTO configuracaoBoleto)
        {
            if (configuracaoBoleto == null)
                return;

            // Clears the previous highlight before the new one is marked, so the list shows one
            // highlighted item.
            var config = Configuracoes?.Where(x => x.IsSelected).FirstOrDefault();
            if (config != null)
                config.IsSelected = false;

            // Filler entries cannot be chosen: clicking one removes the highlight and leaves
            // SelectedConfiguracao null.
            if (!configuracaoBoleto.Filler)
            {
                configuracaoBoleto.IsSelected = true;
                SelectedConfiguracao = configuracaoBoleto;
            }
            else
            {
                SelectedConfiguracao = null;
            }
        }

        private ObservableCollection<ConfiguracaoBoletoDTO> configuracoes;
        public ObservableCollection<ConfiguracaoBoletoDTO> Configuracoes
        {
            get => configuracoes;
            set
            {
                configuracoes = value;
                RaisePropertyChanged("Configuracoes");
            }
        }

        private ConfiguracaoBoletoDTO selectedConfiguracao;
        public ConfiguracaoBoletoDTO SelectedConfiguracao
        {
            get => selectedConfiguracao;
            set
            {
                selectedConfiguracao = value;
                RaisePropertyChanged("SelectedConfiguracao");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged([CallerMemberName] string name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Escape cancels the dialog, so ShowDialog returns false.
            if (e.Key == Key.Escape)
                DialogResult = false;
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
