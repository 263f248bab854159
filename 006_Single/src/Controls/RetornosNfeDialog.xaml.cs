/*
 * A dialog for editing the stored return records of one NF-e and its movimento. Authorization,
 * event and inutilização returns are fetched from the API when it opens and kept in observable
 * collections that the view binds to. Rows can be added locally or deleted on the server. Added
 * rows and changes to the Nfe stay in memory until SaveRetornos sends everything in one
 * NfeRetornoInfo and closes the window, while deletions reach the server at once. The Autorizar
 * command marks the NF-e as authorized with status 100 and ensures a matching authorization return
 * exists.
 */
namespace Single.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Input;
    using CommunityToolkit.Mvvm.Input;
    using Dominio.DTO;
    using Dominio.Enumerations;
    using Dominio.Extensions;
    using Dominio.Info;
    using Helper;

    public partial class RetornosNfeDialog : Window, INotifyPropertyChanged
    {
        public RelayCommand<RetornoAutorizacaoNfeDTO> DeleteRetornoAutorizacaoCommand { get; set; }
        public RelayCommand<RetornoEventoNfeDTO> DeleteRetornoEventoCommand { get; set; }
        public RelayCommand<RetornoInutilizacaoNfeDTO> DeleteRetornoInutilizacaoCommand { get; set; }
        public RelayCommand AddRetornoAutorizacaoCommand { get; set; }
        public RelayCommand AddRetornoEventoCommand { get; set; }
        public RelayCommand AddRetornoInutilizacaoCommand { get; set; }
        public RelayCommand SaveRetornosCommand { get; set; }
        public RelayCommand AutorizarCommand { get; set; }

        /// <summary>
        /// Kept for new inutilização rows, which are tied to the movimento rather than to the NF-e
        /// key.
        /// </summary>
        private Guid _idMovimento;
        private NfeDTO nfe;
        private ObservableCollection<RetornoAutorizacaoNfeDTO> retornosAutorizacao;
        private ObservableCollection<RetornoInutilizacaoNfeDTO> retornosInutilizacao;
        private ObservableCollection<RetornoEventoNfeDTO> retornosEvento;

        public RetornosNfeDialog(NfeDTO nfe, Guid idMovimento)
        {
            InitializeComponent();
            double height = System.Windows.SystemParameters.PrimaryScreenHeight;
            double width = System.Windows.SystemParameters.PrimaryScreenWidth;
            // The window takes 60% of the primary screen's height and 65% of its width, for
            // example 648 by 1248 on a 1920×1080 screen.
            this.Height = height * 0.60;
            this.Width = width * 0.65;
            this.DataContext = this;
            _idMovimento = idMovimento;
            Nfe = nfe;
            // Each list holds the values of one enum and is filled once here; the setters raise no
            // change notification, so a later reassignment would not reach the bindings.
            ListaIdentificadorLocalDestinoOperacao = EnumExtensions.GetListEnum<IdentificadorLocalDestinoOperacao>(typeof(IdentificadorLocalDestinoOperacao));
            ListaIndicadorPagamento = EnumExtensions.GetListEnum<IndicadorPagamento>(typeof(IndicadorPagamento));
            ListaFinalidadeEmissaoNfe = EnumExtensions.GetListEnum<FinalidadeEmissaoNfe>(typeof(FinalidadeEmissaoNfe));
            ListaTipoEmissaoNfe = EnumExtensions.GetListEnum<TipoEmissaoNfe>(typeof(TipoEmissaoNfe));
            ListaIndicadorPresencaComprador = EnumExtensions.GetListEnum<IndicadorPresencaComprador>(typeof(IndicadorPresencaComprador));
            ListaProcessoEmissaoNfe = EnumExtensions.GetListEnum<ProcessoEmissaoNfe>(typeof(ProcessoEmissaoNfe));
            ListaFormatoImpressaoDanfe = EnumExtensions.GetListEnum<FormatoImpressaoDanfe>(typeof(FormatoImpressaoDanfe));
            ListaOperacaoConsumidor = EnumExtensions.GetListEnum<OperacaoConsumidor>(typeof(OperacaoConsumidor));
            ListaCodigoRegimeTributario = EnumExtensions.GetListEnum<CodigoRegimeTributario>(typeof(CodigoRegimeTributario));
            
            SaveRetornosCommand = new RelayCommand(SaveRetornos);
            AddRetornoAutorizacaoCommand = new RelayCommand(AddRetornoAutorizacao);
            AddRetornoEventoCommand = new RelayCommand(AddRetornoEvento);
            AddRetornoInutilizacaoCommand = new RelayCommand(AddRetornoInutilizacao);
            AutorizarCommand = new RelayCommand(Autorizar);
            
            // The delete commands receive the row to remove as their command parameter.
            DeleteRetornoAutorizacaoCommand = new RelayCommand<RetornoAutorizacaoNfeDTO>(DeleteRetornoAutorizacao);
            DeleteRetornoEventoCommand = new RelayCommand<RetornoEventoNfeDTO>(DeleteRetornoEvento);
            DeleteRetornoInutilizacaoCommand = new RelayCommand<RetornoInutilizacaoNfeDTO>(DeleteRetornoInutilizacao);
            
            // Load is async void, so the constructor returns before the data arrives; until then
            // the collections are null, and the Add commands, which use ?., do nothing.
            Load(idMovimento);
        }

        private async void Load(Guid idMovimento)
        {
            // Without an access key nothing can be looked up, so empty collections replace the
            // null ones and rows can still be added.
            if (string.IsNullOrWhiteSpace(Nfe?.Chave))
            {
                RetornosAutorizacao = [];
                RetornosInutilizacao = [];
                RetornosEvento = [];
                return;
            }

            { // Retornos de Autorização da Nf-e e Retornos de Eventos
                // Authorization and event returns come back together, looked up by the key; on
                // failure the current collections are left as they are.
                var result = await ApiClient.ApiHandler.MovimentoController().GetRetornos(Nfe?.Chave);
                if (result.IsSuccess)
                {
                    var retornosAutorizacao = new ObservableCollection<RetornoAutorizacaoNfeDTO>();
                    // A missing list is treated as empty, and the collection is filled first and
                    // assigned once, so the view gets a single PropertyChanged for the whole set.
                    foreach (var retornoAutorizacao in result.Value.RetornosAutorizacao ?? [])
                        retornosAutorizacao.Add(retornoAutorizacao);
                    RetornosAutorizacao = retornosAutorizacao;

                    var retornosEvento = new ObservableCollection<RetornoEventoNfeDTO>();
                    foreach (var retornoEvento in result.Value.RetornosEvento ?? [])
                        retornosEvento.Add(retornoEvento);
                    RetornosEvento = retornosEvento;
                }
            }
            { // Retornos de Inutilização
                // Inutilização returns are looked up by the movimento id instead of the key.
                var result = await ApiClient.ApiHandler.MovimentoController().GetRetornoInutilizacao(idMovimento);
                if (result.IsSuccess)
                {
                    var retornosInutilizacao = new ObservableCollection<RetornoInutilizacaoNfeDTO>();
                    foreach (var retornoInutilizacao in result.Value)
                        retornosInutilizacao.Add(retornoInutilizacao);
                    RetornosInutilizacao = retornosInutilizacao;
                }
            }
        }

        private async void SaveRetornos()
        {
            // Each collection is copied into a new list, with a null collection sent as an empty
            // one, so the request holds its own copies rather than the bound collections.
            var result = await ApiClient.ApiHandler.MovimentoController().SaveNfeRetornos(new NfeRetornoInfo
            {
                Nfe = Nfe,
                RetornosAutorizacao = [.. RetornosAutorizacao ?? []],
                RetornosEvento = [.. RetornosEvento ?? []],
                RetornosInutilizacao = [.. RetornosInutilizacao ?? []]
            });
            // The window stays open on failure, so the edits are kept and saving can be retried.
            if (!result.IsSuccess)
                DialogHelper.MessageBox("Não foi possível salvar os retornos/Nf-e");
            else Close();
        }

        private void AddRetornoAutorizacao()
        {
            // New rows start as an authorization return for this NF-e's key with status 100, and
            // they exist only locally until saved.
            RetornosAutorizacao?.Add(new RetornoAutorizacaoNfeDTO
            {
                chNFe = Nfe?.Chave,
                cStat = 100,
                xMotivo = "Autorizado o uso da NF-e"
            });
        }

        /// <summary>
        /// Marks the NF-e itself as authorized and adds an authorization return only if none with
        /// cStat 100 exists, so using it again adds no duplicates. With a null collection, ?.Any
        /// gives null, null != true holds, and AddRetornoAutorizacao runs but adds nothing.
        /// </summary>
        private void Autorizar()
        {
            if (Nfe is not null)
                Nfe.Status = 100;
            if (Nfe is not null)
                Nfe.xMotivo = "Autorizado o uso da NF-e";

            if (RetornosAutorizacao?.Any(x => x.cStat == 100) != true)
                AddRetornoAutorizacao();
        }

        private void AddRetornoEvento()
        {
            // Event rows carry only the key; their other fields keep their defaults.
            RetornosEvento?.Add(new RetornoEventoNfeDTO
            {
                chNFe = Nfe?.Chave
            });
        }

        private void AddRetornoInutilizacao()
        {
            // Inutilização rows are linked by movimento id, not by the NF-e key.
            RetornosInutilizacao?.Add(new RetornoInutilizacaoNfeDTO
            {
                MovimentoId = _idMovimento
            });
        }

        /// <summary>
        /// After confirmation, deletes the row on the server by Id and removes it from the
        /// collection only when the call succeeds, so the list keeps matching what is stored; a
        /// null parameter is ignored.
        /// </summary>
        private async void DeleteRetornoAutorizacao(RetornoAutorizacaoNfeDTO retornoAutorizacao)
        {
            if (retornoAutorizacao is null)
                return;

            if (!DialogHelper.YesOrNo("Excluir o retorno?"))
                return;
            
            var result = await ApiClient.ApiHandler.MovimentoController().DeleteRetornoAutorizacao(retornoAutorizacao.Id);
            if (!result.IsSuccess)
                DialogHelper.MessageBox("Não foi possível excluir o retorno");
            else RetornosAutorizacao?.Remove(retornoAutorizacao);
        }

        private async void DeleteRetornoEvento(RetornoEventoNfeDTO retornoEvento)
        {
            if (retornoEvento is null)
                return;

            if (!DialogHelper.YesOrNo("Excluir o retorno?"))
                return;
            
            // Follows the same sequence as DeleteRetornoAutorizacao: confirm, delete by Id on the
            // server, then remove locally only on success.
            var result = await ApiClient.ApiHandler.MovimentoController().DeleteRetornoEvento(retornoEvento.Id);
            if (!result.IsSuccess)
                DialogHelper.MessageBox("Não foi possível excluir o retorno");
            else RetornosEvento?.Remove(retornoEvento);
        }

        private async void DeleteRetornoInutilizacao(RetornoInutilizacaoNfeDTO retornoInutilizacao)
        {
            if (retornoInutilizacao is null)
                return;

            if (!DialogHelper.YesOrNo("Excluir o retorno?"))
                return;

            var result = await ApiClient.ApiHandler.MovimentoController().DeleteRetornoInutilizacao(retornoInutilizacao.Id);
            if (!result.IsSuccess)
                DialogHelper.MessageBox("Não foi possível excluir o retorno");
            else RetornosInutilizacao?.Remove(retornoInutilizacao);
        }

        /// <summary>
        /// Reassigning Nfe notifies the view, but changes made to its members, as in Autorizar, do
        /// not pass through this setter.
        /// </summary>
        public NfeDTO Nfe
        {
            get => nfe;
            set
            {
                nfe = value;
                RaisePropertyChanged(nameof(Nfe));
            }
        }

        /// <summary>
        /// The setter notifies when the whole collection is replaced, as Load does, while adds and
        /// removes are reported by the ObservableCollection itself.
        /// </summary>
        public ObservableCollection<RetornoAutorizacaoNfeDTO> RetornosAutorizacao
        {
            get => retornosAutorizacao;
            set
            {
                retornosAutorizacao = value;
                RaisePropertyChanged(nameof(RetornosAutorizacao));
            }
        }

        public ObservableCollection<RetornoInutilizacaoNfeDTO> RetornosInutilizacao
        {
            get => retornosInutilizacao;
            set
            {
                retornosInutilizacao = value;
                RaisePropertyChanged(nameof(RetornosInutilizacao));
            }
        }

        public ObservableCollection<RetornoEventoNfeDTO> RetornosEvento
        {
            get => retornosEvento;
            set
            {
                retornosEvento = value;
                RaisePropertyChanged(nameof(RetornosEvento));
            }
        }

        public List<IdentificadorLocalDestinoOperacao> ListaIdentificadorLocalDestinoOperacao { get; set; }
        public List<IndicadorPagamento> ListaIndicadorPagamento { get; set; }
        public List<FinalidadeEmissaoNfe> ListaFinalidadeEmissaoNfe { get; set; }
        public List<TipoEmissaoNfe> ListaTipoEmissaoNfe { get; set; }
        public List<IndicadorPresencaComprador> ListaIndicadorPresencaComprador { get; set; }
        public List<ProcessoEmissaoNfe> ListaProcessoEmissaoNfe { get; set; }
        public List<FormatoImpressaoDanfe> ListaFormatoImpressaoDanfe { get; set; }
        public List<OperacaoConsumidor> ListaOperacaoConsumidor { get; set; }
        public List<CodigoRegimeTributario> ListaCodigoRegimeTributario { get; set; }

        public event PropertyChangedEventHandler? PropertyChanged;

        protected void RaisePropertyChanged([CallerMemberName] string name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
        
        /// <summary>
        /// Closing discards unsaved additions and edits, but deletions already made on the server
        /// remain.
        /// </summary>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Escape closes the window the same way as the close button, without saving.
        /// </summary>
        private void window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
                Close();
        }
    }
}
