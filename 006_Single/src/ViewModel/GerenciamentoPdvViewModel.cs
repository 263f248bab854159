using ApiClient.Controllers;
using CommunityToolkit.Mvvm.Input;
using Dominio.Attributes;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Info;
using Single.Extensions;
using Single.Helper;
using Single.Messages;
using Single.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Single.ViewModel
{
    [Module(Modules.Configuracoes, SubModules.Pdv)]
    public class GerenciamentoPdvViewModel : ViewModelBase
    {
        private readonly PdvController _controller;
        public GerenciamentoPdvViewModel(ISessionService session) : base(session)
        {
            _controller = ApiClient.ApiHandler.PdvController();
            SearchCommand = new RelayCommand(Search);
            SelectPdvCommand = new RelayCommand<PdvDTO>(SelectPdv);
            NewCommand = new RelayCommand(New);
            SaveNewPdvCommand = new RelayCommand(SaveNewPdv);
            SavePdvCommand = new RelayCommand(SavePdv);
            RemovePdvCommand = new RelayCommand<PdvDTO>(RemovePdv);
            ListaStatus = EnumExtensions.GetEnumList<Status>(typeof(Status));
            ListaSearchStatus = EnumExtensions.GetEnumList<SearchEntityStatus>(typeof(SearchEntityStatus));

            // This goes through the setter, which calls Search, so a request is sent while the
            // view model is being constructed.
            SearchEntityStatus = Dominio.Enumerations.SearchEntityStatus.Todos;
        }

        public RelayCommand SearchCommand { get; set; }
        public RelayCommand<PdvDTO> SelectPdvCommand { get; set; }
        public RelayCommand NewCommand { get; set; }
        public RelayCommand SaveNewPdvCommand { get; set; }
        public RelayCommand SavePdvCommand { get; set; }
        public RelayCommand<PdvDTO> RemovePdvCommand { get; set; }

        private void New()
        {
            // Only switches into insert mode; the New fields keep whatever values they last held.
            Inserting = true;
        }

        private async void SaveNewPdv()
        {
            // All three inputs are required. If any is missing, the method returns without a
            // notification and Inserting stays true.
            if (string.IsNullOrWhiteSpace(DescricaoNew) || ConfiguracaoPdvNew == null || SerieDocumentoFiscalNew == null)
                return;

            var pdv = new PdvDTO
            {
                ConfiguracaoPdv = ConfiguracaoPdvNew,
                SerieDocumentoFiscal = SerieDocumentoFiscalNew,
                Descricao = DescricaoNew
            };

            var result = await _controller.Save(pdv);

            // Insert mode ends and the list refreshes only when ProccessResult returns true;
            // otherwise the form stays open with its values.
            if (result.ProccessResult(this))
            {
                Inserting = false;
                Search();
            }
        }

        private async void SavePdv()
        {
            // On success SelectedPdv is replaced by the saved copy. Search runs in both cases,
            // however, and begins by clearing SelectedPdv, so the editor ends with no selection.
            var result = await _controller.Save(SelectedPdv);

            if (!result.IsSuccess)
                Notification("Erro ao salvar", NotificationMsg.NotificationType.Error, $"{result.Error}");
            else
                SelectedPdv = result.Value;

            Search();
        }

        private async void RemovePdv(PdvDTO pdv)
        {
            if (pdv == null)
                return;

            // Nothing is sent unless the user confirms. If the removed PDV is the one held in the
            // session, the session PDV is cleared before the list refreshes.
            if (DialogHelper.YesOrNo("Deseja realmente desvincular este Pdv?"))
            {
                var result = await _controller.RemoveIdentifier(pdv.Id);

                if (result.ProccessResult(this))
                {
                    if (Session.Pdv?.Id == pdv.Id)
                        SessionHelper.SetPdv(null);

                    Search();
                }
            }
        }

        private void SelectPdv(PdvDTO pdv)
        {
            // Null and Filler rows are ignored. The previous row's IsSelected is cleared before
            // the new row is marked, so through this path at most one row carries the flag.
            if (pdv == null || pdv.Filler) return;

            if (SelectedPdv != null)
                SelectedPdv.IsSelected = false;

            SelectedPdv = pdv;
            SelectedPdv.IsSelected = true;
        }

        protected override void Loaded()
        {
            Estacao = Environment.MachineName;
            Search();
        }

        private async void Search()
        {
            // The selection is cleared before the await, so it is gone even if the search then
            // fails.
            SelectedPdv = null;
            var pdvs = await _controller.Search<SearchInfo>(new SearchInfo { Status = SearchEntityStatus, Search = SearchText });
            if (!pdvs.IsSuccess)
            {
                Notification("Erro ao pesquisar", NotificationMsg.NotificationType.Error, $"{pdvs.Error}");
                return;
            }
            // A null item list becomes an empty collection; pdvs.Value is read only after a
            // successful search.
            Pdvs = new ObservableCollection<PdvDTO>(pdvs.Value.Items ?? new());
            Pdvs.FillItems(12);
        }


        private ObservableCollection<PdvDTO> pdvs;
        public ObservableCollection<PdvDTO> Pdvs
        {
            get { return pdvs; }
            set
            {
                pdvs = value;
                RaisePropertyChanged("Pdvs");
            }
        }

        private PdvDTO selectedPdv;
        public PdvDTO SelectedPdv
        {
            get { return selectedPdv; }
            set
            {
                selectedPdv = value;
                if(value != null)
                {
                    // Because && binds tighter than ||, each service nature counts only when it is
                    // both Fiscal and Mercadoria, while the sale and quote natures need only
                    // OperacaoFiscal. The flag is only ever set to true here, so a null or
                    // non-fiscal PDV keeps the earlier value.
                    if (value.ConfiguracaoPdv?.NaturezaVenda?.OperacaoFiscal == true ||
                        value.ConfiguracaoPdv?.NaturezaOrcamento?.OperacaoFiscal == true ||
                        value.ConfiguracaoPdv?.NaturezaServicoVenda?.Fiscal == true && value.ConfiguracaoPdv?.NaturezaServicoVenda?.Mercadoria == true ||
                        value.ConfiguracaoPdv?.NaturezaServicoOrcamento?.Fiscal == true && value.ConfiguracaoPdv?.NaturezaServicoOrcamento?.Mercadoria == true)
                    {
                        SelectedShowSerieDocumentoFiscal = true;
                    }
                }
                RaisePropertyChanged("SelectedPdv");
            }
        }

        private bool selectedShowSerieDocumentoFiscal;
        public bool SelectedShowSerieDocumentoFiscal
        {
            get { return selectedShowSerieDocumentoFiscal; }
            set
            {
                selectedShowSerieDocumentoFiscal = value;
                RaisePropertyChanged("SelectedShowSerieDocumentoFiscal");
            }
        }



        private SearchEntityStatus? searchEntityStatus;
        public SearchEntityStatus? SearchEntityStatus
        {
            get { return searchEntityStatus; }
            set
            {
                // Search runs on every assignment, before the change notification is raised.
                searchEntityStatus = value;
                Search();
                RaisePropertyChanged("SearchEntityStatus");
            }
        }

        public List<SearchEntityStatus> ListaSearchStatus { get; set; }
        public List<Status> ListaStatus { get; set; }


        private string searchText;
        /// <summary>
        /// Changing the text does not search on its own, unlike the status; SearchCommand has to
        /// run.
        /// </summary>
        public string SearchText
        {
            get => searchText;
            set
            {
                searchText = value;
                RaisePropertyChanged("SearchText");
            }
        }

        private bool inserting;
        public bool Inserting
        {
            get => inserting;
            set
            {
                inserting = value;
                RaisePropertyChanged("Inserting");
            }
        }

        private string descricaoNew;
        public string DescricaoNew
        {
            get => descricaoNew;
            set
            {
                descricaoNew = value;
                RaisePropertyChanged("DescricaoNew");
            }
        }

        private bool showSerieDocumentoFiscalNew;
        public bool ShowSerieDocumentoFiscalNew
        {
            get { return showSerieDocumentoFiscalNew; }
            set
            {
                showSerieDocumentoFiscalNew = value;
                RaisePropertyChanged("ShowSerieDocumentoFiscalNew");
            }
        }

        private SerieDocumentoFiscalDTO serieDocumentoFiscalNew;
        public SerieDocumentoFiscalDTO SerieDocumentoFiscalNew
        {
            get => serieDocumentoFiscalNew;
            set
            {
                serieDocumentoFiscalNew = value;
                RaisePropertyChanged("SerieDocumentoFiscalNew");
            }
        }

        private ConfiguracaoPdvDTO configuracaoPdvNew;
        public ConfiguracaoPdvDTO ConfiguracaoPdvNew
        {
            get => configuracaoPdvNew;
            set
            {
                configuracaoPdvNew = value;
                if (value != null)
                {
                    // Here a service nature counts with Fiscal alone. A configuration whose
                    // service-sale nature is Fiscal but not Mercadoria shows the series on the new
                    // form, but the same configuration on a selected PDV leaves
                    // SelectedShowSerieDocumentoFiscal unset. Nothing here sets the flag back to
                    // false.
                    if (value.NaturezaVenda?.OperacaoFiscal == true ||
                        value.NaturezaOrcamento?.OperacaoFiscal == true ||
                        value.NaturezaServicoVenda?.Fiscal == true || value.NaturezaServicoOrcamento?.Fiscal == true)
                    {
                        ShowSerieDocumentoFiscalNew = true;
                    }
                }
                RaisePropertyChanged("ConfiguracaoPdvNew");
            }
        }

        private string estacao;
        /// <summary>
        /// Set to the machine name on each Loaded, just before the search.
        /// </summary>
        public string Estacao
        {
            get { return estacao; }
            set
            {
                estacao = value;
                RaisePropertyChanged("Estacao");
            }
        }
    }
}
