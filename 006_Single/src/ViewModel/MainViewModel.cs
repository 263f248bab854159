/*
 * Main-window view model for a WPF shell. It tracks the open module menu, the open tabs, the
 * company list, notifications, emails, the user profile editor, and the theme and pin state,
 * mirroring changes into Session and sending them to the API through ApiClient. The constructor
 * wires every bound command to a private handler. It also registers messenger handlers so other
 * view models can reload tabs, open a menu item or an entity page, refresh the window or log out.
 * Loaded builds the company list and marks the session's company, and Refresh re-runs it after
 * adjusting the fixed tabs. Most handlers that call the API are async void and update local state
 * around the awaited call.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Dominio;
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Extensions;
using Dominio.Info;
using Dominio.ModelFile;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Data;
using Single.Converters;
using Single.Extensions;
using Single.Factory;
using Single.Helper;
using Single.Messages;
using Single.Model;
using Single.ModelView;
using Single.Services;
using Single.Themes;

namespace Single.ViewModel
{
    public class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// Email cursor passed to GetEmails on every fetch; SelectEmpresa resets it to null so a
        /// new company starts from the first page of results.
        /// </summary>
        private long? _lastSeenEmail = null;
        private Modules moduloSelected;
        public Modules ModuloSelected
        {
            get { return moduloSelected; }
            set
            {
                moduloSelected = value;
                RaisePropertyChanged("ModuloSelected");
            }
        }

        private Modules moduloMouseOver;
        public Modules ModuloMouseOver
        {
            get { return moduloMouseOver; }
            set
            {
                moduloMouseOver = value;
                RaisePropertyChanged("ModuloMouseOver");
            }
        }

        /// <summary>
        /// Falls back to false when no settings have been loaded.
        /// </summary>
        public bool Teste => Session.Settings?.Teste ?? false;

        public string Version => UpdateHelper.GetVersion();

        private string inicioSuporte;
        public string InicioSuporte
        {
            get { return inicioSuporte; }
            set
            {
                inicioSuporte = value;
                RaisePropertyChanged("InicioSuporte");
            }
        }

        public bool DarkTheme
        {
            get
            {
                return Session.Usuario?.UserSettings?.DarkTheme ?? false;
            }
            // The assigned value is ignored and the stored flag is toggled instead: false becomes
            // true, and true becomes false. IfNotNull skips the change when there is no user or no
            // UserSettings. SaveTheme then reads the already flipped DarkTheme.
            set
            {
                (Session.Usuario?.UserSettings).IfNotNull(x => x.DarkTheme = Session.Usuario?.UserSettings?.DarkTheme == false);
                SaveTheme();
                RaisePropertyChanged("DarkTheme");
            }
        }

        private MainMode mode;
        public MainMode Mode
        {
            get { return mode; }
            set
            {
                mode = value;
                RaisePropertyChanged("Mode");
                // ImageMainMode is derived from Mode, so its change is raised here as well.
                RaisePropertyChanged("ImageMainMode");
            }
        }

        private bool canPdv;
        public bool CanPdv
        {
            get { return canPdv; }
            set
            {
                canPdv = value;
                RaisePropertyChanged("CanPdv");
            }
        }

        private bool canGerencial;
        public bool CanGerencial
        {
            get { return canGerencial; }
            set
            {
                canGerencial = value;
                RaisePropertyChanged("CanGerencial");
            }
        }

        /// <summary>
        /// Derived value, so it is not raised by the CanGerencial or CanPdv setters.
        /// CanOpenWindowMode and StartSuporte raise it explicitly after those inputs change.
        /// </summary>
        public bool CanChangeMainMode => (CanGerencial && CanPdv) || IsSuporte;

        /// <summary>
        /// Shows the icon of the mode you would switch to. In Gerencial mode the pdv image is
        /// returned, and in any other mode the gerencial image is returned.
        /// </summary>
        public string ImageMainMode => Mode == MainMode.Gerencial ? "/Resources/pdv.png" : "/Resources/gerencial.png";

        public string UserImage
        {
            get
            {
                // A non-blank profile URL wins; otherwise the default image path is read from the
                // application resource named UserImage.
                if (!string.IsNullOrWhiteSpace(Session.Usuario?.ImagemProfile))
                    return Session.Usuario.ImagemProfile;

                return (string)App.Current.Resources["UserImage"];
            }
        }

        private string tempUserImage;
        public string TempUserImage
        {
            get { return tempUserImage; }
            set
            {
                tempUserImage = value;
                RaisePropertyChanged("TempUserImage");
            }
        }


        public string UserImageOpen
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(Session.Usuario?.ImagemProfile))
                    return Session.Usuario.ImagemProfile;

                // Same fallback as UserImage, but uses the UserImageOpen resource for the expanded
                // user panel.
                return (string)App.Current.Resources["UserImageOpen"];
            }
        }

        /// <summary>
        /// When Session.Usuario is null, each read returns a fresh empty DTO, so bindings and
        /// callers never see null.
        /// </summary>
        public UsuarioDTO Usuario => Session.Usuario ?? new UsuarioDTO();

        private string nomeUsuario;
        public string NomeUsuario
        {
            get { return nomeUsuario; }
            set
            {
                nomeUsuario = value;
                RaisePropertyChanged("NomeUsuario");
            }
        }

        private bool editingUsuario;
        public bool EditingUsuario
        {
            get { return editingUsuario; }
            set
            {
                editingUsuario = value;
                // Opening or closing the user editor also sets Modal, so the modal overlay follows
                // the editor's state.
                Modal = value;
                RaisePropertyChanged("EditingUsuario");
            }
        }

        private bool readOnlyDocIdentificacaoUsuario;
        public bool ReadOnlyDocIdentificacaoUsuario
        {
            get { return readOnlyDocIdentificacaoUsuario; }
            set
            {
                readOnlyDocIdentificacaoUsuario = value;
                RaisePropertyChanged("ReadOnlyDocIdentificacaoUsuario");
            }
        }

        /// <summary>
        /// Like Usuario, this yields a new empty DTO on every read when the session has no company.
        /// </summary>
        public EmpresaDTO Empresa => Session.Empresa ?? new EmpresaDTO();

        private ObservableCollection<EmpresaDTO> empresas;
        public ObservableCollection<EmpresaDTO> Empresas
        {
            get { return empresas; }
            set
            {
                empresas = value;
                RaisePropertyChanged("Empresas");
            }
        }

        private ObservableCollection<ItemMenuGroup> itemsMenu;
        public ObservableCollection<ItemMenuGroup> ItemsMenu
        {
            get { return itemsMenu; }
            set
            {
                itemsMenu = value;
                RaisePropertyChanged("ItemsMenu");
            }
        }

        private ObservableCollection<TabItem> tabs;
        public ObservableCollection<TabItem> Tabs
        {
            get { return tabs; }
            set
            {
                tabs = value;
                RaisePropertyChanged("Tabs");
            }
        }

        private TabItem selectedTab;
        public TabItem SelectedTab
        {
            get { return selectedTab; }
            set
            {
                selectedTab = value;
                RaisePropertyChanged("SelectedTab");
            }
        }

        private bool pinned;
        public bool Pinned
        {
            get { return pinned; }
            set
            {
                pinned = value;
                RaisePropertyChanged("Pinned");
            }
        }

        private ObservableCollection<Notification> notifications;
        public ObservableCollection<Notification> Notifications
        {
            get { return notifications; }
            set
            {
                notifications = value;
                RaisePropertyChanged("Notifications");
            }
        }

        private ObservableCollection<EmailMessageDTO> emails;
        public ObservableCollection<EmailMessageDTO> Emails
        {
            get { return emails; }
            set
            {
                emails = value;
                RaisePropertyChanged("Emails");
            }
        }

        private bool hasNewNotification;
        public bool HasNewNotification
        {
            get { return hasNewNotification; }
            set
            {
                hasNewNotification = value;
                // NotificationCount has no backing field, so it is re-raised whenever the
                // new-notification flag changes to refresh the badge.
                RaisePropertyChanged("NotificationCount");
                RaisePropertyChanged("HasNewNotification");
            }
        }

        public int NotificationCount
        {
            // Counts notifications not yet viewed, for example 3 items with 1 viewed gives 2. The
            // setter ignores its value and only raises the change.
            get { return Notifications?.Count(x => !x.Viewed) ?? 0; }
            set { RaisePropertyChanged("NotificationCount"); }
        }

        private bool notificationOpen;
        public bool NotificationOpen
        {
            get { return notificationOpen; }
            set
            {
                notificationOpen = value;
                RaisePropertyChanged("NotificationOpen");
            }
        }

        private bool emailsOpen;
        public bool EmailsOpen
        {
            get { return emailsOpen; }
            set
            {
                emailsOpen = value;
                RaisePropertyChanged("EmailsOpen");
            }
        }

        private bool isLoadingEmails;
        public bool IsLoadingEmails
        {
            get { return isLoadingEmails; }
            set
            {
                isLoadingEmails = value;
                RaisePropertyChanged("IsLoadingEmails");
            }
        }

        private bool selectingUserImage;
        public bool SelectingUserImage
        {
            get { return selectingUserImage; }
            set
            {
                selectingUserImage = value;
                RaisePropertyChanged("SelectingUserImage");
            }
        }

        /// <summary>
        /// Needs an ISessionService, which is handed to the base class that supplies Session. Each
        /// RelayCommand forwards its bound parameter to the matching private handler.
        /// </summary>
        public MainViewModel(ISessionService session) : base(session)
        {
            MouseEnterCommand = new RelayCommand<string>(MouseEnter);
            MouseLeaveCommand = new RelayCommand(MouseLeave);
            SelectModuloCommand = new RelayCommand<string>(SelectModulo);
            SelectItemMenuCommand = new RelayCommand<ItemMenu>(SelectItemMenu);
            CloseTabCommand = new RelayCommand<TabItem>(CloseTab);
            SelectEmpresaCommand = new RelayCommand<EmpresaDTO>(SelectEmpresa);
            AtalhoCommand = new RelayCommand<ItemMenu>(Atalho);
            DeleteAtalhoCommand = new RelayCommand<ItemMenu>(DeleteAtalho);
            PinCommand = new RelayCommand(Pin);
            ChangeMainModeCommand = new RelayCommand(ChangeMainMode);
            ViewEmailsCommand = new RelayCommand(ViewEmails);
            ClearEmailsCommand = new RelayCommand(ClearEmails);
            ViewNotificationsCommand = new RelayCommand(ViewNotifications);
            RemoveNotificationCommand = new RelayCommand<Notification>(RemoveNotification);
            ClearNotificationsCommand = new RelayCommand(ClearNotifications);
            SelectUserImageCommand = new RelayCommand(SelectUserImage);
            ConcludeSelectUserImageCommand = new RelayCommand<bool>(ConcludeSelectUserImage);
            EditUsuarioCommand = new RelayCommand(EditUsuario);
            SaveUsuarioCommand = new RelayCommand(SaveUsuario);
            StopSuporteCommand = new RelayCommand(StopSuporte);
            CheckUpdatesCommand = new RelayCommand(CheckUpdates);

            // The Dashboard tab is created pinned at index 0, so ClearTabs and CloseTab never
            // remove it. Refresh inserts the control-panel tab at index 1, right after it.
            Tabs = new ObservableCollection<TabItem>()
            {
                new TabItem(new ItemMenu { Page = Pages.Dashboard }){ IsPinned = true }
            };
            Notifications = new ObservableCollection<Notification>();

            // WeakReferenceMessenger holds recipients weakly, so these registrations do not keep
            // the view model alive. Each message is forwarded to the handler of the same purpose.
            WeakReferenceMessenger.Default.Register<ReloadMsg>(this, (r, m) =>
            {
                ReloadTabs();
            });

            WeakReferenceMessenger.Default.Register<SelectItemMenuMsg>(this, (r, m) =>
            {
                SelectItemMenu(m.ItemMenu);
            });

            WeakReferenceMessenger.Default.Register<OpenItemMenuViewModelMsg>(this, (r, m) =>
            {
                // Open-entity requests without an entity are ignored.
                if (m.Entity != null)
                    SelectItemMenuFromType(m.Type, m.Entity);
            });

            WeakReferenceMessenger.Default.Register<OpenMainWindowMsg>(this, (r, m) =>
            {
                Refresh();
            });

            WeakReferenceMessenger.Default.Register<QuitMsg>(this, (r, m) =>
            {
                Sair();
            });
        }

        /// <summary>
        /// The bound string is turned into a Modules value through GetEnumFromDescription.
        /// MouseLeave resets the hover state to Nenhum.
        /// </summary>
        private void MouseEnter(string modulo)
        {
            ModuloMouseOver = modulo.GetEnumFromDescription<Modules>();
        }

        private void MouseLeave()
        {
            ModuloMouseOver = Modules.Nenhum;
        }

        public RelayCommand<string> MouseEnterCommand { get; set; }

        public RelayCommand MouseLeaveCommand { get; set; }

        public RelayCommand<string> SelectModuloCommand { get; set; }

        public RelayCommand<ItemMenu> SelectItemMenuCommand { get; set; }

        public RelayCommand<TabItem> CloseTabCommand { get; set; }

        public RelayCommand<EmpresaDTO> SelectEmpresaCommand { get; set; }

        public RelayCommand<ItemMenu> AtalhoCommand { get; set; }

        public RelayCommand<ItemMenu> DeleteAtalhoCommand { get; set; }

        public RelayCommand PinCommand { get; set; }

        public RelayCommand ChangeMainModeCommand { get; set; }

        public RelayCommand ViewNotificationsCommand { get; set; }

        public RelayCommand<Notification> RemoveNotificationCommand { get; set; }

        public RelayCommand ClearNotificationsCommand { get; set; }

        public RelayCommand ViewEmailsCommand { get; set; }

        public RelayCommand ClearEmailsCommand { get; set; }

        public RelayCommand SelectUserImageCommand { get; set; }

        public RelayCommand<bool> ConcludeSelectUserImageCommand { get; set; }

        public RelayCommand EditUsuarioCommand { get; set; }

        public RelayCommand SaveUsuarioCommand { get; set; }

        public RelayCommand StopSuporteCommand { get; set; }

        public RelayCommand CheckUpdatesCommand { get; set; }

        /// <summary>
        /// The local flag flips first, so the UI updates even without a user. With a user, the flag
        /// is stored in UserSettings (created if missing) and then sent to the API.
        /// </summary>
        private async void Pin()
        {
            Pinned = !Pinned;
            if (Session.Usuario == null)
                return;

            Session.Usuario.UserSettings ??= new UserSettingsDTO();
            Session.Usuario.UserSettings.Pinned = Pinned;
            await ApiClient.ApiHandler.UsuariosController().Pin(new PinInfo { Pin = Pinned, IdUsuario = Session.Usuario.Id });
        }

        /// <summary>
        /// Applies the theme that the DarkTheme setter just toggled. Each tab's ImageSource is
        /// recomputed from its page, and each tab is refreshed before the choice is persisted.
        /// Nothing happens without a user.
        /// </summary>
        private async void SaveTheme()
        {
            if (Session.Usuario == null)
                return;

            ThemeSelector.ChangeTheme(DarkTheme ? ThemePath.Dark : ThemePath.Light);

            foreach (var tab in Tabs ?? new ObservableCollection<TabItem>())
                tab.ImageSource = ItemMenuFactory.GetImageSourceFromPage(tab.Page);

            foreach (var tab in Tabs ?? new ObservableCollection<TabItem>())
                tab.Refresh();

            await ApiClient.ApiHandler.UsuariosController().Theme(new ThemeInfo { DarkTheme = DarkTheme, IdUsuario = Session.Usuario.Id });
        }

        /// <summary>
        /// Selecting the module already open closes it, because a second click on the same module
        /// sets Nenhum. The menu is then rebuilt from ItemMenuFactory.GetItems for whatever module
        /// is now selected, including Nenhum.
        /// </summary>
        private void SelectModulo(string modulo)
        {
            var novoModulo = modulo.GetEnumFromDescription<Modules>();
            if (ModuloSelected == novoModulo)
                ModuloSelected = Modules.Nenhum;
            else
                ModuloSelected = novoModulo;

            if (ModuloSelected == Modules.Sair)
            {
                // The selection returns to Nenhum whether or not the user confirms logging out.
                if (DialogHelper.YesOrNo("Deseja realmente Sair?"))
                    Sair();

                ModuloSelected = Modules.Nenhum;
                return;
            }

            // Navegar opens no menu of its own and only clears the selection.
            if (ModuloSelected == Modules.Navegar)
            {
                ModuloSelected = Modules.Nenhum;
                return;
            }

            // A new collection is built and assigned in one step, so the binding sees a single
            // ItemsMenu change rather than one per group.
            var itens = new ObservableCollection<ItemMenuGroup>();
            foreach (var itemMenuGroup in ItemMenuFactory.GetItems(ModuloSelected, Session))
                itens.Add(itemMenuGroup);

            ItemsMenu = itens;
        }

        private void Sair()
        {
            // LogoutMsg is sent before the tabs are cleared and the session ends, so listeners
            // still see the current session.
            WeakReferenceMessenger.Default.Send(new LogoutMsg());

            ModuloSelected = Modules.Nenhum;
            ClearTabs();

            SessionHelper.EndSession();
        }

        private void StopSuporte()
        {
            WeakReferenceMessenger.Default.Send(new SuporteMsg(false));
        }

        private async void CheckUpdates()
        {
            await UpdateHelper.CheckUpdates();
        }

        private void ClearTabs()
        {
            // The list is snapshotted with ToList because removing items from an
            // ObservableCollection while enumerating it throws. Pinned tabs stay open.
            foreach (var tab in Tabs?.Where(x => !x.IsPinned).ToList() ?? new List<TabItem>())
                Tabs?.Remove(tab);
        }

        private void CloseTab(TabItem tabItem)
        {
            if (tabItem == null)
                return;

            // Pinned tabs ignore close requests, and a null tab is ignored.
            if (!tabItem.IsPinned)
                Tabs?.Remove(tabItem);
        }

        private void SelectItemMenu(ItemMenu itemMenu)
        {
            // Choosing any item closes the open module menu.
            ModuloSelected = Modules.Nenhum;

            // Digital certificates open a dialog instead of a tab.
            if (itemMenu?.SubModule == SubModules.CertificadosDigitais)
            {
                DialogHelper.Certificado(Session);
                return;
            }

            // A tab with the same Page is reused and reselected, so each page has at most one tab
            // opened through this path.
            var tab = Tabs?.FirstOrDefault(x => x.ItemMenu?.Page == itemMenu?.Page);
            if (tab == null)
            {
                tab = new TabItem(itemMenu);
                Tabs?.Add(tab);
            }

            SelectedTab = tab;
        }

        private void SelectItemMenuFromType(Type type, EntityDTO entity)
        {
            var itemMenu = ItemMenuFactory.GetItemMenuFromType(type);

            // The existing tab for the page is removed first. SelectItemMenu then finds no match
            // and creates a new TabItem carrying the link page and entity instead of reusing the
            // old one.
            var tab = Tabs?.FirstOrDefault(x => x.ItemMenu?.Page == itemMenu?.Page);
            if (tab != null)
                Tabs?.Remove(tab);

            if (itemMenu != null)
            {
                itemMenu.LinkPage = ItemMenuFactory.GetLinkPageFromType(type);
                itemMenu.LinkEntity = entity;

                SelectItemMenu(itemMenu);
            }
        }

        private async void Atalho(ItemMenu itemMenu)
        {
            if (itemMenu != null)
            {
                // The API call comes first, and only afterwards are the local flag and shortcut
                // list updated. A null Page is sent as 0, and a missing user id is sent as
                // Guid.Empty.
                await ApiClient.ApiHandler.UsuariosController().SaveShortcut(new ShortcutInfo { Page = (int?)itemMenu.Page ?? 0, IdUsuario = Session.Usuario?.Id ?? Guid.Empty });

                itemMenu.Atalho = true;

                if (Session.Usuario != null)
                {
                    // When UserSettings is missing it is created with an empty shortcut list. If
                    // UserSettings exists but Shortcuts is null, the Add is skipped.
                    Session.Usuario.UserSettings ??= new UserSettingsDTO() { Shortcuts = new List<ShortcutDTO>() };
                    Session.Usuario.UserSettings.Shortcuts?.Add(new ShortcutDTO { Page = (int?)itemMenu.Page ?? 0 });
                }
            }
        }

        private async void DeleteAtalho(ItemMenu itemMenu)
        {
            if (itemMenu != null)
            {
                await ApiClient.ApiHandler.UsuariosController().SaveShortcut(new ShortcutInfo { Page = (int?)itemMenu.Page ?? 0, Delete = true, IdUsuario = Session.Usuario?.Id ?? Guid.Empty });

                itemMenu.Atalho = false;

                // The item is also taken out of the menu group that holds it. A group left with no
                // items is removed, and the default collection view is refreshed so the menu
                // redraws.
                var itemMenuGroup = ItemsMenu?.Where(x => x.Items?.Contains(itemMenu) == true).FirstOrDefault();
                if (itemMenuGroup != null)
                {
                    itemMenuGroup.Items?.Remove(itemMenu);

                    if (itemMenuGroup.Items?.Count == 0)
                        ItemsMenu?.Remove(itemMenuGroup);

                    CollectionViewSource.GetDefaultView(ItemsMenu).Refresh();
                }

                // Only the first local shortcut with a matching page is removed.
                var shortcut = Session.Usuario?.UserSettings?.Shortcuts?.Where(x => x.Page == (int?)itemMenu.Page).FirstOrDefault();
                if (Session.Usuario != null && shortcut != null)
                    Session.Usuario.UserSettings?.Shortcuts?.Remove(shortcut);
            }
        }

        private async void SelectEmpresa(EmpresaDTO empresa)
        {
            // Null or already-selected companies are ignored. The IsSelected flag moves to the
            // chosen entry before the session restarts, so the list reflects the choice while
            // StartSession is awaited.
            if (empresa != null && !empresa.IsSelected)
            {
                Empresas?.Where(x => x.IsSelected).FirstOrDefault()?.Adjust(x => x.IsSelected = false);
                Empresas?.Where(x => x.Id == empresa.Id).FirstOrDefault()?.Adjust(x => x.IsSelected = true);

                // After the new session is started, the open tabs reload for the new company.
                // ForceGoBackMsg is sent to other listeners, and the email cursor is cleared.
                await SessionHelper.StartSession(empresa, Session.Usuario);

                ReloadTabs();

                WeakReferenceMessenger.Default.Send(new ForceGoBackMsg());

                _lastSeenEmail = null;
                RaisePropertyChanged("Empresa");
            }
        }

        private async void ReloadTabs()
        {
            // The tab reloads run on the UI thread through Dispatcher.Invoke, because Tabs is
            // bound to the view. The background task only waits for that dispatch.
            await Task.Run(() =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    Tabs?.ToList().ForEach(x => x.Reload());
                });
            });
        }

        protected override async void Loaded()
        {
            if (Session.Usuario != null)
            {
                var empresas = Session.Empresas;
                // Outside support mode, the companies are fetched from the API for the user and
                // stored in the session. In support mode the session's existing list is used as
                // is.
                if (!IsSuporte)
                {
                    var result = await ApiClient.ApiHandler.UsuariosController().GetEmpresas(Session.Usuario.Id);
                    empresas = result.Value;

                    SessionHelper.SetEmpresas(result.Value);
                }

                var empresasCollection = new ObservableCollection<EmpresaDTO>();
                // A null list yields an empty collection. The entry whose Id equals the current
                // session company is then marked as selected.
                foreach (var item in empresas ?? new List<EmpresaDTO>())
                    empresasCollection.Add(item);

                Empresas = empresasCollection;

                Empresas.Where(x => x.Id == Empresa.Id).FirstOrDefault().Adjust(x => x.IsSelected = true);

                // The pinned state is restored from the user's saved settings and defaults to
                // false.
                Pinned = Session.Usuario.UserSettings?.Pinned ?? false;

                RaisePropertyChanged("Empresa");
                RaisePropertyChanged("Empresas");
                RaisePropertyChanged("IsSuperUser");
                RaisePropertyChanged("IsSuporteOrSuperUser");
                RaisePropertyChanged("Teste");

                RaisePropertyChangedUsuario();
            }
        }

        private void RaisePropertyChangedUsuario()
        {
            RaisePropertyChanged("Usuario");
            RaisePropertyChanged("UserImage");
            RaisePropertyChanged("UserImageOpen");
        }

        private void ChangeMainMode()
        {
            ModuloSelected = Modules.Nenhum;

            // Any mode other than Gerencial switches to Gerencial, and the new mode is broadcast
            // after the menu is closed.
            Mode = Mode == MainMode.Gerencial ? MainMode.Pdv : MainMode.Gerencial;

            WeakReferenceMessenger.Default.Send(new ChangeMainModeMsg(Mode));
        }

        private void SelectUserImage()
        {
            // A chosen file is only staged in TempUserImage and shown for confirmation.
            // ConcludeSelectUserImage uploads it or discards it.
            var file = DialogHelper.File(DialogHelper.FilterFile.IMG);
            if (!string.IsNullOrWhiteSpace(file))
            {
                SelectingUserImage = true;
                TempUserImage = file;
            }
        }

        private async void ConcludeSelectUserImage(bool replace)
        {
            // The upload happens only when the user confirmed and the staged file still exists.
            // The staging state is cleared afterwards in every case.
            if (System.IO.File.Exists(TempUserImage) && replace)
            {
                var extension = Path.GetExtension(TempUserImage);
                // The stored name combines RemoveSpecialChars of the user's document, the user id
                // and the original extension. For example, a .png file gives a name ending in
                // "{Id}-profile.png" under the document folder.
                var file = new Dominio.ModelFile.File
                {
                    Name = $"{Usuario.DocIdentificacao.RemoveSpecialChars()}/{Usuario.Id}-profile{extension}",
                    Type = FileType.Imagem,
                    Stream = System.IO.File.ReadAllBytes(TempUserImage)
                };

                var result = await ApiClient.ApiHandler.FilesController().UploadFile(file);
                string url = result.Value;
                // The profile is updated and persisted only when the upload returned a URL. The
                // image properties are raised either way.
                if (url != null)
                {
                    Usuario.ImagemProfile = url;

                    await ApiClient.ApiHandler.UsuariosController().EditUser(new EditUserInfo { IdUsuario = Usuario.Id, Imagem = Usuario.ImagemProfile });
                }

                RaisePropertyChanged("UserImage");
                RaisePropertyChanged("UserImageOpen");
            }

            SelectingUserImage = false;
            TempUserImage = null;
        }

        public void EditUsuario()
        {
            // The name is copied into NomeUsuario so the dialog edits a separate value, and
            // Usuario.Nome changes only on save. The document becomes read-only once it has a
            // value.
            NomeUsuario = Usuario.Nome;
            EditingUsuario = true;
            ReadOnlyDocIdentificacaoUsuario = !string.IsNullOrWhiteSpace(Usuario.DocIdentificacao);
        }

        private async void SaveUsuario()
        {
            // The checks run in order: the name, then whether the document has any characters
            // after RemoveSpecialChars, then IsCpf on those characters. Each failure shows an
            // error notification and leaves the editor open.
            if(string.IsNullOrWhiteSpace(NomeUsuario))
            {
                Notification("Nome não informado", NotificationMsg.NotificationType.Error);
                return;
            }

            if (string.IsNullOrWhiteSpace(Usuario.DocIdentificacao) || string.IsNullOrWhiteSpace(Usuario.DocIdentificacao.RemoveSpecialChars()))
            {
                Notification("Cpf não informado", NotificationMsg.NotificationType.Error);
                return;
            }

            if (!Usuario.DocIdentificacao.RemoveSpecialChars().IsCpf())
            {
                Notification("Cpf inválido", NotificationMsg.NotificationType.Error);
                return;
            }

            // The name is written locally before the API call. The dialog closes only after
            // EditUser is awaited and the user bindings are raised.
            Usuario.Nome = NomeUsuario;

            await ApiClient.ApiHandler.UsuariosController().EditUser(new EditUserInfo
            {
                IdUsuario = Usuario.Id,
                Imagem = Usuario.ImagemProfile,
                DocIdentificacao = Usuario.DocIdentificacao,
                Nome = NomeUsuario
            });

            RaisePropertyChangedUsuario();
            EditingUsuario = false;
        }

        private void Refresh()
        {
            // Users who pass IsSuperUserOrAdministrativoOrSuporte get a pinned control-panel tab
            // at index 1, or the existing one is reloaded. For other users that tab is removed.
            var paginaInicial = Tabs?.FirstOrDefault(x => x.Page == Pages.PainelControle);
            if (IsSuperUserOrAdministrativoOrSuporte)
            {
                if (paginaInicial == null)
                    Tabs?.Insert(1, new TabItem(new ItemMenu { Page = Pages.PainelControle }) { IsPinned = true });
                else paginaInicial.Reload();
            }
            else
            {
                if (paginaInicial != null)
                    Tabs?.Remove(paginaInicial);
            }

            // The Dashboard icon is recomputed, and Loaded then rebuilds the company list and user
            // bindings.
            Tabs?.FirstOrDefault(x => x.Page == Pages.Dashboard).Adjust(x => x.ImageSource = ItemMenuFactory.GetImageSourceFromPage(Pages.Dashboard));

            Loaded();
        }

        protected override void StartSuporte()
        {
            // Records the support start time as a plain HH:mm:ss string. The first tab (normally
            // the pinned Dashboard) is then selected, and the bindings that depend on support
            // state are raised.
            InicioSuporte = DateTime.Now.ToString("HH:mm:ss");

            SelectItemMenu(Tabs?.FirstOrDefault()?.ItemMenu);
            RaisePropertyChanged("Empresa");
            RaisePropertyChanged("IsSuporte");
            RaisePropertyChanged("IsSuperUser");
            RaisePropertyChanged("IsSuporteOrSuperUser");
            RaisePropertyChanged("Empresas");
            RaisePropertyChanged("CanChangeMainMode");
        }

        protected override async void EndSuporte()
        {
            // The support flag is cleared before the session restarts, and the unpinned tabs
            // opened during support are closed.
            Session.SetIsSuporte(false);
            ClearTabs();

            // The session restarts on the user's first company, or null if the user has none. The
            // company list is then rebuilt from the user's own companies.
            await SessionHelper.StartSession(Session?.Usuario?.Empresas?.FirstOrDefault(), Session?.Usuario);

            SessionHelper.SetEmpresas(Session?.Usuario?.Empresas ?? new List<EmpresaDTO>());
            var empresas = new ObservableCollection<EmpresaDTO>();
            foreach (var item in Session?.Empresas ?? new List<EmpresaDTO>())
                empresas.Add(item);

            Empresas = empresas;

            Empresas.Where(x => x.Id == Empresa.Id).FirstOrDefault().Adjust(x => x.IsSelected = true);

            // If the current menu contains the control-panel item, it is opened as a tab.
            ItemsMenu?.SelectMany(x => x.Items ?? new List<ItemMenu>())
                .FirstOrDefault(x => x.Page == Pages.PainelControle)
                .Adjust(x => SelectItemMenu(x));

            RaisePropertyChanged("IsSuporte");
            RaisePropertyChanged("IsSuporteOrSuperUser");
            RaisePropertyChanged("Empresa");
            RaisePropertyChanged("Empresas");
        }

        public void AddNotification(Notification notification)
        {
            Notifications?.Add(notification);
            // Setting HasNewNotification also raises NotificationCount, so the badge updates.
            HasNewNotification = true;
        }

        private void RemoveNotification(Notification notification)
        {
            if (notification == null)
                return;

            Notifications?.Remove(notification);
        }

        private void ClearNotifications()
        {
            Notifications?.Clear();
        }

        private void ViewNotifications()
        {
            // The two popups are mutually exclusive, so opening notifications closes the email
            // panel. Opening marks every notification viewed, which brings NotificationCount to 0
            // once HasNewNotification re-raises it.
            EmailsOpen = false;
            NotificationOpen = !NotificationOpen;

            if (NotificationOpen)
            {
                foreach (var item in Notifications ?? new ObservableCollection<Notification>())
                    item.Viewed = true;

                HasNewNotification = false;
            }
        }

        private async void ViewEmails()
        {
            // The email panel toggles and the notifications close. Emails are fetched even when
            // the toggle closes the panel.
            EmailsOpen = !EmailsOpen;
            NotificationOpen = false;
            IsLoadingEmails = true;
            var result = await ApiClient.ApiHandler.EmailController().GetEmails(Session.Usuario?.Id ?? Guid.Empty, _lastSeenEmail);
            // Emails is replaced only when ProccessResult accepts the result. The loading flag is
            // cleared in both cases.
            if(this.ProccessResult(result))
            {
                var emails = new ObservableCollection<EmailMessageDTO>();
                foreach (var item in result.Value)
                {
                    emails.Add(item);
                }
                Emails = emails;
            }

            IsLoadingEmails = false;
        }

        private async void ClearEmails()
        {
            // After the server call, only emails with status Lido are kept in the local list. A
            // null list becomes empty through the collection expression.
            await ApiClient.ApiHandler.EmailController().ClearEmails(Session.Usuario?.Id ?? Guid.Empty);

            var emails = new ObservableCollection<EmailMessageDTO>();
            foreach (var item in Emails?.Where(x => x.StatusEmail == StatusEmail.Lido) ?? [])
                emails.Add(item);
            Emails = emails;
        }

        public void FullScreen(bool fullscreen)
        {
            // Without loaded settings nothing is stored; otherwise the full-screen choice is
            // written to the local settings file.
            if (Session.Settings == null)
                return;

            Session.Settings.Fullscreen = fullscreen;
            LocalFileHelper.SaveSettings(Session.Settings);
        }

        public void SaveMode(MainMode mainMode)
        {
            // Mode is applied even without settings, but it is persisted as LastMode only when
            // settings exist.
            Mode = mainMode;

            if (Session.Settings == null)
                return;

            Session.Settings.LastMode = this.mode;
            LocalFileHelper.SaveSettings(Session.Settings);
        }

        public bool CanOpenWindowMode(MainMode mainMode)
        {
            // The Gerencial mode is always allowed, while PDV requires the "PDV|Caixa|View"
            // action. CanChangeMainMode is raised because it derives from both flags. The result
            // is the permission for the requested mode.
            CanGerencial = true;
            CanPdv = Session.CanAcaoUsuario("PDV|Caixa|View");
            RaisePropertyChanged("CanChangeMainMode");

            return mainMode == MainMode.Gerencial ? CanGerencial : CanPdv;
        }
    }
}
