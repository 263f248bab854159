using CommunityToolkit.Mvvm.Collections;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Info;
using Single.Extensions;
using Single.Factory;
using Single.Helper;
using Single.Messages;
using Single.Model;
using Single.Services;
using System.Reflection;

namespace Single.ViewModel
{
    public class BuscaBaseViewModel<T> : PaginationBaseViewModel<T> where T : EntityDTO, new()
    {
        protected bool _loaded;

        public BuscaBaseViewModel(ISessionService session) : base(session)
        {
            // GetType returns the runtime subclass, so each derived screen reads its own Module
            // attribute. A class without the attribute gets null, and its three commands are built
            // with null instead of an action record.
            var module = ModuloAcao();
            // The with expression copies Module and SubModule and replaces only UserAction. For
            // example, Cadastros/Cliente/None becomes Cadastros/Cliente/Insert for New.
            NewCommand = new SingleRelayCommand(New, session, module is null ? null : module with { UserAction = UserActions.Insert });
            EditCommand = new SingleRelayCommand(Edit, session, module is null ? null : module with { UserAction = UserActions.Update });
            DeleteCommand = new SingleRelayCommand(Delete, session, module is null ? null : module with { UserAction = UserActions.Delete });
            CleanCommand = new RelayCommand(Clean);
            ExportCommand = new RelayCommand(Export);
            Todos = true;
        }

        /// <summary>
        /// Clean runs after base.Reload, so the search text and status toggles are reset once the
        /// base reload has done its work.
        /// </summary>
        public override void Reload()
        {
            base.Reload();
            Clean();
        }

        /// <summary>
        /// UserActions.None is a placeholder that the constructor swaps for each command's action.
        /// </summary>
        protected AcaoUsuarioRecord ModuloAcao()
        {
            var att = GetType().GetCustomAttribute<Dominio.Attributes.ModuleAttribute>();
            if (att == null)
                return null;
            return new AcaoUsuarioRecord(att.Module, att.SubModule, UserActions.None);
        }

        /// <summary>
        /// Only types that RelatoriosFactory maps to a report entity can be exported, and for any
        /// other type the command does nothing. The listing report reuses GetSearchInfo, so a
        /// subclass's extra filters also shape the export.
        /// </summary>
        protected virtual void Export()
        {
            var entidade = RelatoriosFactory.GetEntidade<T>();
            if (!entidade.HasValue)
                return;
            DialogHelper.Relatorio(new Dominio.Info.RelatorioInfo() { ISearchInfo = GetSearchInfo(), Entidade = entidade, Tipo = Dominio.Enumerations.TipoRelatorio.Listagem });
        }

        [Dominio.Attributes.UserAction(Dominio.Enumerations.UserActions.Update)]
        public SingleRelayCommand EditCommand { get; set; }
        [Dominio.Attributes.UserAction(Dominio.Enumerations.UserActions.Delete)]
        public SingleRelayCommand DeleteCommand { get; set; }
        [Dominio.Attributes.UserAction(Dominio.Enumerations.UserActions.Insert)]
        public SingleRelayCommand NewCommand { get; set; }
        public RelayCommand CleanCommand { get; set; }
        public RelayCommand ExportCommand { get; set; }

        /// <summary>
        /// Default query uses page, free text and status with 30 rows per page. Subclasses override
        /// it to add their own filters.
        /// </summary>
        protected override ISearchInfo GetSearchInfo()
        {
            return new SearchInfo
            {
                Page = CurrentPage,
                Search = SearchText,
                Status = Status,
                Take = 30
            };
        }

        protected override void FillItems()
        {
            Items?.FillItems(15);
        }

        /// <summary>
        /// The search runs after the base loading logic has finished.
        /// </summary>
        protected override void Loaded()
        {
            base.Loaded();
            Search();
        }

        /// <summary>
        /// Sends a message with no entity. It is the new-record counterpart of the one Edit sends
        /// with a loaded entity.
        /// </summary>
        protected virtual void New()
        {
            WeakReferenceMessenger.Default.Send(new CadastroMsg<T>());
        }

        protected virtual void Clean()
        {
            SearchText = string.Empty;
            Todos = true;
        }

        /// <summary>
        /// Skips when nothing is selected or the row is new. The entity is fetched again by Id so
        /// the message carries the controller's copy and not the list row. SelectedItem is replaced
        /// and the message sent only when ProccessResult accepts the result.
        /// </summary>
        protected virtual async void Edit()
        {
            if (SelectedItem is null || SelectedItem.IsNew)
                return;
            var result = await Controller.Get(SelectedItem.Id);
            if (this.ProccessResult(result))
            {
                SelectedItem = result.Value;
                WeakReferenceMessenger.Default.Send(new CadastroMsg<T>(SelectedItem));
            }

        }

        /// <summary>
        /// Filler rows and records with Padrao set are never sent for deletion. The result only
        /// chooses which notification is shown.
        /// </summary>
        protected virtual async void Delete()
        {
            if (SelectedItem is null || SelectedItem.Filler)
                return;
            if (SelectedItem.Padrao == true)
                return;
            var result = await Controller.Delete(SelectedItem.Id);
            if (result.IsSuccess)
                Notification("Registro excluído com sucesso");
            else
                Notification("Não foi possível excluir o registro", NotificationMsg.NotificationType.Error);
        }

        private SearchEntityStatus status;
        /// <summary>
        /// Sent by GetSearchInfo. It is normally written by the three toggles below rather than
        /// bound directly.
        /// </summary>
        public SearchEntityStatus Status
        {
            get => status;
            set
            {
                status = value;
                RaisePropertyChanged("Status");
            }
        }

        private bool todos;
        public bool Todos
        {
            get => todos;
            set
            {
                todos = value;
                if (value == true)
                    Status = SearchEntityStatus.Todos;
                RaisePropertyChanged("Todos");
            }
        }

        private bool ativos;
        public bool Ativos
        {
            get => ativos;
            set
            {
                ativos = value;
                if (value == true)
                    Status = SearchEntityStatus.Ativo;
                RaisePropertyChanged("Ativos");
            }
        }

        private bool inativos;
        public bool Inativos
        {
            get => inativos;
            set
            {
                inativos = value;
                if (value == true)
                    Status = SearchEntityStatus.Inativo;
                RaisePropertyChanged("Inativos");
            }
        }
    }
}
