/*
 * A WPF tab that shows the NF-e of the bound Movimento and lets the user edit it along with its
 * authorization, event and inutilização returns. Setting Movimento while the tab is selected, or
 * selecting the tab, copies the Nfe from the movement's MovimentoFiscal and calls Load. Load
 * fetches the returns from the API and sets CanEdit from the session. The commands add rows to the
 * local collections, mark the Nfe as authorized, save everything in one request, or delete single
 * returns on the server after the user confirms. The control is its own DataContext, so XAML
 * bindings resolve against the properties declared here.
 */
using CommunityToolkit.Mvvm.Input;
using Dominio.DTO;
using Dominio.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Dominio.Enumerations;
using Single.Helper;

namespace Single.Controls
{
    public partial class NfeTab : TabItem, INotifyPropertyChanged
    {
        /// <summary>
        /// Recorded by Load so that AddRetornoInutilizacao can stamp MovimentoId on new rows
        /// without reading Movimento again.
        /// </summary>
        private Guid _idMovimento;

        private ObservableCollection<RetornoAutorizacaoNfeDTO>? retornosAutorizacao;
        /// <summary>
        /// Null until the first Load, and the Add commands do nothing while it is null. Load
        /// replaces the whole instance, so the setter must raise the change notification for
        /// bindings to pick up the new collection.
        /// </summary>
        public ObservableCollection<RetornoAutorizacaoNfeDTO>? RetornosAutorizacao
        {
            get => retornosAutorizacao;
            set
            {
                retornosAutorizacao = value;
                RaisePropertyChanged("RetornosAutorizacao");
            }
        }

        private ObservableCollection<RetornoInutilizacaoNfeDTO>? retornosInutilizacao;
        public ObservableCollection<RetornoInutilizacaoNfeDTO>? RetornosInutilizacao
        {
            get => retornosInutilizacao;
            set
            {
                retornosInutilizacao = value;
                RaisePropertyChanged("RetornosInutilizacao");
            }
        }

        private ObservableCollection<RetornoEventoNfeDTO>? retornosEvento;
        public ObservableCollection<RetornoEventoNfeDTO>? RetornosEvento
        {
            get => retornosEvento;
            set
            {
                retornosEvento = value;
                RaisePropertyChanged("RetornosEvento");
            }
        }

        private NfeDTO? nfe;
        public NfeDTO? Nfe
        {
            get => nfe;
            set
            {
                nfe = value;
                RaisePropertyChanged("Nfe");
            }
        }

        private bool canEdit;
        /// <summary>
        /// The notification name comes from CallerMemberName, so it is "CanEdit" here.
        /// </summary>
        public bool CanEdit
        {
            get => canEdit;
            set
            {
                canEdit = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The enum lists are filled once in the constructor. Their setters raise no notification,
        /// so assigning a new list later would not refresh controls already bound to them.
        /// </summary>
        public List<IdentificadorLocalDestinoOperacao> ListaIdentificadorLocalDestinoOperacao { get; set; }
        public List<IndicadorPagamento> ListaIndicadorPagamento { get; set; }
        public List<FinalidadeEmissaoNfe> ListaFinalidadeEmissaoNfe { get; set; }
        public List<TipoEmissaoNfe> ListaTipoEmissaoNfe { get; set; }
        public List<IndicadorPresencaComprador> ListaIndicadorPresencaComprador { get; set; }
        public List<ProcessoEmissaoNfe> ListaProcessoEmissaoNfe { get; set; }
        public List<FormatoImpressaoDanfe> ListaFormatoImpressaoDanfe { get; set; }
        public List<OperacaoConsumidor> ListaOperacaoConsumidor { get; set; }
        public List<CodigoRegimeTributario> ListaCodigoRegimeTributario { get; set; }


        public MovimentoDTO? Movimento
        {
            get => (MovimentoDTO)GetValue(MovimentoProperty);
            set => SetValue(MovimentoProperty, value);
        }

        /// <summary>
        /// Movimento_Set is registered as the change callback, so it runs on every new value,
        /// including values pushed through a binding.
        /// </summary>
        public static readonly DependencyProperty MovimentoProperty = DependencyProperty.Register(nameof(Movimento),
            typeof(MovimentoDTO), typeof(NfeTab), new PropertyMetadata(Movimento_Set));

        private static void Movimento_Set(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            NfeTab tab = (NfeTab)d;
            // A tab that is not selected skips the load here, so hidden tabs make no API calls.
            // OnSelected performs the load when the user opens the tab.
            if (!tab.IsSelected || tab.Movimento == null) return;

            tab.Nfe = tab.Movimento.MovimentoFiscal?.Nfe;
            tab.Load(tab.Movimento.Id);
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// The default parameter lets setters call this with no argument and still report their own
        /// property name.
        /// </summary>
        protected void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string name = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        public NfeTab()
        {
            InitializeComponent();

            ListaIdentificadorLocalDestinoOperacao = EnumExtensions.GetListEnum<IdentificadorLocalDestinoOperacao>(typeof(IdentificadorLocalDestinoOperacao));
            ListaIndicadorPagamento = EnumExtensions.GetListEnum<IndicadorPagamento>(typeof(IndicadorPagamento));
            ListaFinalidadeEmissaoNfe = EnumExtensions.GetListEnum<FinalidadeEmissaoNfe>(typeof(FinalidadeEmissaoNfe));
            ListaTipoEmissaoNfe = EnumExtensions.GetListEnum<TipoEmissaoNfe>(typeof(TipoEmissaoNfe));
            ListaIndicadorPresencaComprador = EnumExtensions.GetListEnum<IndicadorPresencaComprador>(typeof(IndicadorPresencaComprador));
            ListaProcessoEmissaoNfe = EnumExtensions.GetListEnum<ProcessoEmissaoNfe>(typeof(ProcessoEmissaoNfe));
            ListaFormatoImpressaoDanfe = EnumExtensions.GetListEnum<FormatoImpressaoDanfe>(typeof(FormatoImpressaoDanfe));
            ListaOperacaoConsumidor = EnumExtensions.GetListEnum<OperacaoConsumidor>(typeof(OperacaoConsumidor));
            ListaCodigoRegimeTributario = EnumExtensions.GetListEnum<CodigoRegimeTributario>(typeof(CodigoRegimeTributario));

            // The Delete commands take the row as their parameter. The other commands take none
            // and act on the current Nfe and collections.
            SaveRetornosCommand = new RelayCommand(SaveRetornos);
            AddRetornoAutorizacaoCommand = new RelayCommand(AddRetornoAutorizacao);
            AddRetornoEventoCommand = new RelayCommand(AddRetornoEvento);
            AddRetornoInutilizacaoCommand = new RelayCommand(AddRetornoInutilizacao);
            AutorizarCommand = new RelayCommand(Autorizar);
            DeleteRetornoAutorizacaoCommand = new RelayCommand<RetornoAutorizacaoNfeDTO>(DeleteRetornoAutorizacao);
            DeleteRetornoEventoCommand = new RelayCommand<RetornoEventoNfeDTO>(DeleteRetornoEvento);
            DeleteRetornoInutilizacaoCommand = new RelayCommand<RetornoInutilizacaoNfeDTO>(DeleteRetornoInutilizacao);

            // Without this line the XAML bindings to Nfe, the collections, the enum lists and the
            // commands would have no source.
            DataContext = this;
        }

        protected override void OnSelected(RoutedEventArgs e)
        {
            base.OnSelected(e);

            // Nfe and the returns are reloaded on every selection, so edits that were not saved
            // are replaced by server data when the tab is reselected.
            if (Movimento == null) return;

            Nfe = Movimento?.MovimentoFiscal?.Nfe;
            Load(Movimento.Id);
        }

        /// <summary>
        /// This is async void, so callers return before the API calls finish. _idMovimento is set
        /// first, so it is valid even when the method exits early.
        /// </summary>
        private async void Load(Guid idMovimento)
        {
            _idMovimento = idMovimento;

            // With no chave there is nothing to query, so the three collections start empty and no
            // request is sent. The early return also skips the CanEdit assignment at the end, so
            // CanEdit keeps its previous value.
            if (string.IsNullOrWhiteSpace(Nfe?.Chave))
            {
                RetornosAutorizacao = new();
                RetornosInutilizacao = new();
                RetornosEvento = new();

                return;
            }

            // One request by chave returns both the authorization and the event returns. If it
            // fails, both collections keep whatever they held before.
            var retornosNfe = await ApiClient.ApiHandler.MovimentoController().GetRetornos(Nfe?.Chave);
            if (retornosNfe.IsSuccess)
            {
                RetornosAutorizacao = new ObservableCollection<RetornoAutorizacaoNfeDTO>();
                // A null list in the response is treated as empty, so the collection still ends up
                // as a new, empty instance.
                foreach (var i in retornosNfe.Value.RetornosAutorizacao ?? new())
                {
                    RetornosAutorizacao.Add(i);
                }

                RetornosEvento = new ObservableCollection<RetornoEventoNfeDTO>();
                foreach (var i in retornosNfe.Value.RetornosEvento ?? new())
                {
                    RetornosEvento.Add(i);
                }
            }

            // Inutilização returns are queried by movement id, not by chave. The request runs
            // whether or not the previous call succeeded.
            var retornosInutilizacao = await ApiClient.ApiHandler.MovimentoController().GetRetornoInutilizacao(idMovimento);
            if (retornosInutilizacao.IsSuccess)
            {
                RetornosInutilizacao = new ObservableCollection<RetornoInutilizacaoNfeDTO>();
                foreach (var i in retornosInutilizacao.Value)
                {
                    RetornosInutilizacao.Add(i);
                }
            }

            // In design mode there is no session, so CanEdit is left unchanged.
            if (!App.InDesignMode())
            {
                // Editing is allowed when the session is a support session or when the user's role
                // counts as superuser. A missing session or user gives false.
                CanEdit = SessionHelper.GetSession()?.IsSuporte == true ||
                    Roles.IsSuperUser(SessionHelper.GetSession()?.Usuario?.Role);
            }
        }

        public RelayCommand<RetornoAutorizacaoNfeDTO>? DeleteRetornoAutorizacaoCommand { get; set; }
        public RelayCommand<RetornoEventoNfeDTO>? DeleteRetornoEventoCommand { get; set; }
        public RelayCommand<RetornoInutilizacaoNfeDTO>? DeleteRetornoInutilizacaoCommand { get; set; }
        public RelayCommand? AddRetornoAutorizacaoCommand { get; set; }
        public RelayCommand? AddRetornoEventoCommand { get; set; }
        public RelayCommand? AddRetornoInutilizacaoCommand { get; set; }
        public RelayCommand? SaveRetornosCommand { get; set; }
        public RelayCommand? AutorizarCommand { get; set; }

        /// <summary>
        /// The Nfe and all three collections are sent in a single request, and a null collection is
        /// sent as an empty list. Only a failure is reported to the user, and the local data is
        /// kept either way.
        /// </summary>
        private async void SaveRetornos()
        {
            var response = (await ApiClient.ApiHandler.MovimentoController().SaveNfeRetornos(new()
            {
                Nfe = Nfe,
                RetornosAutorizacao = RetornosAutorizacao?.ToList() ?? new(),
                RetornosEvento = RetornosEvento?.ToList() ?? new(),
                RetornosInutilizacao = RetornosInutilizacao?.ToList() ?? new(),
            }));

            if (!response.IsSuccess)
            {
                DialogHelper.MessageBox("Não foi possível salvar os retornos/Nf-e");
            }
        }

        private void AddRetornoAutorizacao()
        {
            // The row is created with cStat 100 and the current chave. It exists only locally
            // until SaveRetornos sends it.
            RetornosAutorizacao?.Add(new()
            {
                chNFe = Nfe?.Chave,
                cStat = 100,
                xMotivo = "Autorizado o uso da NF-e",
            });
        }

        private void Autorizar()
        {
            // Status, xMotivo and any added row change only in memory, so they are persisted only
            // by SaveRetornos.
            if (Nfe == null) return;

            Nfe.Status = 100;
            Nfe.xMotivo = "Autorizado o uso da NF-e";

            // A row is added only when no return with cStat 100 exists yet. If the collection is
            // null, Any yields null, the ?? turns it into true and AddRetornoAutorizacao is
            // called, but its null-conditional Add does nothing.
            if (!RetornosAutorizacao?.Any(x => x.cStat == 100) ?? true)
                AddRetornoAutorizacao();
        }

        private void AddRetornoEvento()
        {
            RetornosEvento?.Add(new()
            {
                chNFe = Nfe?.Chave,
            });
        }

        private void AddRetornoInutilizacao()
        {
            // Inutilização rows are linked to the movement through _idMovimento, not to the chave.
            RetornosInutilizacao?.Add(new()
            {
                MovimentoId = _idMovimento,
            });
        }

        /// <summary>
        /// The confirmation prompt comes before the server call. The row leaves the local
        /// collection only after the server reports success, so a failed delete leaves the grid
        /// unchanged.
        /// </summary>
        private async void DeleteRetornoAutorizacao(RetornoAutorizacaoNfeDTO retornoAutorizacao)
        {
            if (retornoAutorizacao == null) return;

            if (!DialogHelper.YesOrNo("Excluir o retorno?")) return;

            var response = await ApiClient.ApiHandler.MovimentoController().DeleteRetornoAutorizacao(retornoAutorizacao.Id);
            if (!response.IsSuccess)
            {
                DialogHelper.MessageBox("Não foi possível excluir o retorno");
            }
            else
            {
                RetornosAutorizacao?.Remove(retornoAutorizacao);
            }
        }
        /// <summary>
        /// This follows the same confirm, server delete, then local removal order as
        /// DeleteRetornoAutorizacao.
        /// </summary>
        private async void DeleteRetornoEvento(RetornoEventoNfeDTO retornoEvento)
        {
            if (retornoEvento == null) return;

            if (!DialogHelper.YesOrNo("Excluir o retorno?")) return;

            var response = await ApiClient.ApiHandler.MovimentoController().DeleteRetornoEvento(retornoEvento.Id);
            if (!response.IsSuccess)
            {
                DialogHelper.MessageBox("Não foi possível excluir o retorno");
            }
            else
            {
                RetornosEvento?.Remove(retornoEvento);
            }
        }
        /// <summary>
        /// This follows the same confirm, server delete, then local removal order, with the row's
        /// Id sent to DeleteRetornoInutilizacao.
        /// </summary>
        private async void DeleteRetornoInutilizacao(RetornoInutilizacaoNfeDTO retornoInutilizacao)
        {
            if (retornoInutilizacao == null) return;

            if (!DialogHelper.YesOrNo("Excluir o retorno?")) return;

            var response = await ApiClient.ApiHandler.MovimentoController().DeleteRetornoInutilizacao(retornoInutilizacao.Id);
            if (!response.IsSuccess)
            {
                DialogHelper.MessageBox("Não foi possível excluir o retorno");
            }
            else
            {
                RetornosInutilizacao?.Remove(retornoInutilizacao);
            }
        }
    }
}
