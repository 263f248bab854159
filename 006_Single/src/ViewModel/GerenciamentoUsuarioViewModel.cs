/*
 * Manages users for the current company: it lists active users, lets one be selected to edit its
 * profile and role, creates new users by e-mail and, when the session holds more than one company,
 * links the selected user to other companies with a profile. Loaded runs first: it sets
 * MultiEmpresa, loads the active profiles (running Search only if that succeeds) and fills the
 * role list. Selecting a user rebuilds two lists: Empresas, the companies still available to link,
 * and EmpresasSelecionadas, the ones already linked. Setting SelectedEmpresa starts a profile load
 * for that company. AddEmpresa and RemoveEmpresa move entries between the two lists only after the
 * server call succeeds.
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
using Single.Extensions;
using Single.Helper;
using Single.Messages;
using Single.Services;
using System.Collections.ObjectModel;
using System.Windows;

namespace Single.ViewModel
{
    [Module(Modules.Configuracoes, SubModules.Usuario)]
    public class GerenciamentoUsuarioViewModel : ViewModelBase
    {
        /// <summary>
        /// Created once in the constructor and shared by every user-related API call in this class.
        /// </summary>
        private readonly UsuariosController _controller;

        /// <summary>
        /// Profile to preselect when a company's profile list loads. AddEmpresa sets it so the next
        /// company offers the same profile, and SelectUsuario sets it to the user's own profile. It
        /// is matched by Id in LoadSelectedPerfisUsuario.
        /// </summary>
        private PerfilUsuarioDTO _lastPerfilAdded;

        /// <summary>
        /// The commands have no CanExecute predicate, so each handler checks its own preconditions
        /// and returns early when they fail.
        /// </summary>
        public GerenciamentoUsuarioViewModel(ISessionService sessionService) :
            base(sessionService, null)
        {
            _controller = ApiHandler.UsuariosController();
            SearchCommand = new RelayCommand(Search);
            SelectUsuarioCommand = new RelayCommand<UsuarioDTO>(SelectUsuario);
            NewCommand = new RelayCommand(New);
            SaveNewUserCommand = new RelayCommand(SaveNewUser);
            SaveUserCommand = new RelayCommand(SaveUser);
            RemoveUsuarioCommand = new RelayCommand<UsuarioDTO>(RemoveUsuario);
            AddEmpresaCommand = new RelayCommand(AddEmpresa);
            RemoveEmpresaCommand = new RelayCommand<EmpresaUsuarioDTO>(RemoveEmpresa);
        }

        public RelayCommand SearchCommand { get; set; }
        public RelayCommand<UsuarioDTO> SelectUsuarioCommand { get; set; }
        public RelayCommand NewCommand { get; set; }
        public RelayCommand SaveNewUserCommand { get; set; }
        public RelayCommand SaveUserCommand { get; set; }
        public RelayCommand<UsuarioDTO> RemoveUsuarioCommand { get; set; }
        public RelayCommand AddEmpresaCommand { get; set; }
        public RelayCommand<EmpresaUsuarioDTO> RemoveEmpresaCommand { get; set; }

        /// <summary>
        /// Defaults the new user's profile to the first loaded profile, which is null when Perfis
        /// is not loaded or is empty.
        /// </summary>
        private void New()
        {
            NewUserPerfil = Perfis?.FirstOrDefault();
            Inserting = true;
        }

        private async void SaveNewUser()
        {
            // Email is already lower-cased by its setter, so the lower-cased value is both
            // validated and sent.
            if (!Email.IsValidEmail())
            {
                Notification("E-mail inválido", NotificationMsg.NotificationType.Error);
                return;
            }
            var result = await _controller.SaveNewUser(new NewUserInfo { Email = Email, IdPerfilUsuario = NewUserPerfil?.Id });
            // On success it leaves insert mode and reloads the list. On failure Inserting stays
            // true, so the entered data remains for correction.
            if (this.ProccessResult(result))
            {
                Inserting = false;
                Search();
            }
        }

        /// <summary>
        /// Sends no IdEmpresa. PerfilUsuario and Role read and write straight through to
        /// SelectedUsuario, so the bound edits are already on the DTO being sent.
        /// </summary>
        private async void SaveUser()
        {
            if (SelectedUsuario is null)
                return;
            var result = await _controller.EditUserEmpresa(new EditUserEmpresaInfo
            {
                IdUsuario = SelectedUsuario.Id,
                IdPerfilUsuario = PerfilUsuario?.Id,
                Role = Role
            });
            if (this.ProccessResult(result))
            {
                Notification("Salvo com sucesso", NotificationMsg.NotificationType.None);
                // Search clears SelectedUsuario before reloading, so the edit panel deselects
                // after a save.
                Search();
            }
        }

        private async void RemoveUsuario(UsuarioDTO usuario)
        {
            if (usuario is null)
                return;

            // Unlinks the user from the session's current company after confirmation. The
            // DeleteEmpresa result is not inspected, and the list is reloaded either way.
            if (DialogHelper.YesOrNo("Deseja realmente remover este usuário da empresa?"))
            {
                await _controller.DeleteEmpresa(new UsuarioEmpresaInfo
                {
                    IdEmpresa = Session.Empresa.Id,
                    IdUsuario = usuario.Id
                });
                Search();
            }
        }

        private async void AddEmpresa()
        {
            // All three selections are required. The user's current Role is sent unchanged with
            // the new link.
            if (SelectedEmpresa is null || SelectedUsuario is null || SelectedPerfilUsuario is null)
                return;

            var result = await _controller.EditUserEmpresa(new EditUserEmpresaInfo
            {
                IdEmpresa = SelectedEmpresa.Id,
                IdUsuario = SelectedUsuario.Id,
                IdPerfilUsuario = SelectedPerfilUsuario?.Id,
                Role = SelectedUsuario.Role
            });
            if (this.ProccessResult(result))
            {
                // Remembered so that the profile load for the next selected company preselects the
                // same profile when that company has one with the same Id.
                _lastPerfilAdded = SelectedPerfilUsuario;
                EmpresasSelecionadas?.Add(new EmpresaUsuarioDTO()
                {
                    Empresa = SelectedEmpresa,
                    PerfilUsuario = SelectedPerfilUsuario
                });
                // Setting SelectedEmpresa to the new first entry triggers
                // LoadSelectedPerfisUsuario. If the list becomes empty, SelectedEmpresa keeps the
                // company just added.
                Empresas?.Remove(SelectedEmpresa);
                if (Empresas?.Count > 0)
                    SelectedEmpresa = Empresas.First();
            }
        }

        private async void RemoveEmpresa(EmpresaUsuarioDTO empresa)
        {
            if (empresa is null || empresa.Empresa is null || SelectedUsuario is null)
                return;

            if (DialogHelper.YesOrNo("Deseja realmente remover este usuário desta empresa?"))
            {
                // The local lists are updated only when the delete succeeds.
                var result = await _controller.DeleteEmpresa(new UsuarioEmpresaInfo
                {
                    IdEmpresa = empresa.Empresa.Id,
                    IdUsuario = SelectedUsuario.Id
                });
                if (!this.ProccessResult(result))
                    return;
                // The company becomes available again. A count of 1 means the list was empty
                // before, so it is selected; otherwise the current selection is kept.
                Empresas?.Add(empresa.Empresa);
                EmpresasSelecionadas?.Remove(empresa);
                if (Empresas?.Count == 1)
                    SelectedEmpresa = Empresas.First();
            }
        }

        private async void SelectUsuario(UsuarioDTO usuario)
        {
            // Entries flagged Filler cannot be selected.
            if (usuario is null || usuario.Filler)
                return;

            // IsSelected is kept on the DTO itself, so the previous user's flag is cleared before
            // the new one is set.
            if (SelectedUsuario is not null)
                SelectedUsuario.IsSelected = false;

            SelectedUsuario = usuario;
            SelectedUsuario.IsSelected = true;

            if (MultiEmpresa)
            {
                // Preselects the user's own profile for the per-company profile lists.
                _lastPerfilAdded = usuario.PerfilUsuario;
                var empresas = new ObservableCollection<EmpresaDTO>();
                // Available companies start as every session company except the current one.
                // Example: session companies A, B, C with current A give B, C; if the user is
                // already linked to C, C is removed below, leaving B, which is then selected.
                foreach (var empresa in Session.Empresas
                                               .Where(x => x.Id != Session.Empresa.Id))
                {
                    empresas.Add(empresa);
                }
                // Assigned before the await, so the full candidate list is shown while the user's
                // links load.
                Empresas = empresas;
                var result = await _controller.GetEmpresasUsuario(usuario.Id);

                if (this.ProccessResult(result))
                {
                    var empresasUsuario = result.Value;
                    var empresasSelecionadas = new ObservableCollection<EmpresaUsuarioDTO>();
                    // The current company is kept out of the linked list, since this screen
                    // already works within it.
                    foreach (var empresa in empresasUsuario
                                               .Where(x => x.Empresa?.Id != Session.Empresa?.Id))
                    {
                        empresasSelecionadas.Add(empresa);
                    }
                    EmpresasSelecionadas = empresasSelecionadas;

                    // ObservableCollection.Remove compares using EmpresaDTO's Equals. A company is
                    // dropped from Empresas only if the API's instance compares equal to the
                    // session's.
                    foreach (var empresa in empresasUsuario.Select(x => x.Empresa))
                        if (empresa != null)
                            Empresas.Remove(empresa);
                    // When no company remains, SelectedEmpresa is left at its previous value.
                    if (Empresas.Count > 0)
                        SelectedEmpresa = Empresas[0];
                }
            }
        }

        /// <summary>
        /// Started without awaiting from the SelectedEmpresa setter, so SelectedPerfis is filled
        /// after the selection changes. A null company sends a null IdEmpresa. A null Items list
        /// yields an empty collection.
        /// </summary>
        private async void LoadSelectedPerfisUsuario()
        {
            var result = await ApiHandler.PerfilUsuarioController().Search(new SearchInfo
            {
                Status = SearchEntityStatus.Ativo,
                IdEmpresa = SelectedEmpresa?.Id
            });
            if (this.ProccessResult(result))
            {
                var list = result.Value;
                var perfis = new ObservableCollection<PerfilUsuarioDTO>();
                foreach (var item in list?.Items ?? new List<PerfilUsuarioDTO>())
                {
                    perfis.Add(item);
                }
                SelectedPerfis = perfis;
                // Preference order is the remembered profile (matched by Id, but the stored
                // instance is what gets assigned), then the first loaded profile. With an empty
                // list SelectedPerfilUsuario is left unchanged.
                if (SelectedPerfis.Any(x => x.Id == _lastPerfilAdded?.Id))
                {
                    SelectedPerfilUsuario = _lastPerfilAdded;
                }
                else if (SelectedPerfis.Count > 0)
                {
                    SelectedPerfilUsuario = SelectedPerfis[0];
                }
            }
        }

        /// <summary>
        /// Initial load: the multi-company flag, then the profiles, then the user list, then the
        /// roles.
        /// </summary>
        protected override async void Loaded()
        {
            // Company linking in SelectUsuario runs only when this is true, i.e. the session has
            // at least two companies.
            MultiEmpresa = Session.Empresas.Count > 1;
            var result = await ApiHandler.PerfilUsuarioController().Search(new SearchInfo
            {
                Status = SearchEntityStatus.Ativo
            });
            if (this.ProccessResult(result))
            {
                var list = result.Value;
                var perfis = new ObservableCollection<PerfilUsuarioDTO>();
                foreach (var item in list?.Items ?? [])
                {
                    perfis.Add(item);
                }
                Perfis = perfis;
                // The user list loads only when the profile load succeeded, while roles are filled
                // in either case.
                Search();
            }
            var roles = new ObservableCollection<string>();
            foreach (var role in Dominio.Enumerations.Roles.GetRoles())
            {
                roles.Add(role);
            }
            Roles = roles;
            // CanChangeRole is computed rather than stored, so its change has to be raised by hand
            // once loading finishes.
            RaisePropertyChanged(nameof(CanChangeRole));
        }

        private async void Search()
        {
            // Clearing the selection first also refreshes PerfilUsuario, UserImage and Role
            // through the setter.
            SelectedUsuario = null;
            var result = await _controller.Search(new SearchPessoaInfo
            {
                Status = SearchEntityStatus.Ativo,
                Search = SearchText
            });
            // The result is not passed to ProccessResult. A null Value or null Items produces an
            // empty list.
            var list = result.Value;
            var usuarios = new ObservableCollection<UsuarioDTO>();
            foreach (var item in list?.Items ?? [])
            {
                usuarios.Add(item);
            }
            Usuarios = usuarios;
            // FillItems(12) is applied to each new collection. SelectUsuario ignores entries whose
            // Filler flag is set.
            Usuarios.FillItems(12);
        }

        public ObservableCollection<UsuarioDTO> Usuarios
        {
            get => usuarios;
            set
            {
                usuarios = value;
                RaisePropertyChanged(nameof(Usuarios));
            }
        }

        /// <summary>
        /// Also raises PerfilUsuario, UserImage and Role, because those read through
        /// SelectedUsuario and would otherwise show stale values.
        /// </summary>
        public UsuarioDTO SelectedUsuario
        {
            get => selectedUsuario;
            set
            {
                selectedUsuario = value;
                RaisePropertyChanged(nameof(SelectedUsuario));
                RaisePropertyChanged(nameof(PerfilUsuario));
                RaisePropertyChanged(nameof(UserImage));
                RaisePropertyChanged(nameof(Role));
            }
        }

        public ObservableCollection<EmpresaDTO> Empresas
        {
            get => empresas;
            set
            {
                empresas = value;
                RaisePropertyChanged(nameof(Empresas));
            }
        }

        /// <summary>
        /// The profile load is started before the change notification and completes asynchronously,
        /// so SelectedPerfis may still hold the previous company's profiles briefly.
        /// </summary>
        public EmpresaDTO SelectedEmpresa
        {
            get => selectedEmpresa;
            set
            {
                selectedEmpresa = value;
                LoadSelectedPerfisUsuario();
                RaisePropertyChanged(nameof(SelectedEmpresa));
            }
        }

        public ObservableCollection<EmpresaUsuarioDTO> EmpresasSelecionadas
        {
            get => empresasSelecionadas;
            set
            {
                empresasSelecionadas = value;
                RaisePropertyChanged(nameof(EmpresasSelecionadas));
            }
        }

        public bool MultiEmpresa
        {
            get => multiEmpresa;
            set
            {
                multiEmpresa = value;
                RaisePropertyChanged(nameof(MultiEmpresa));
            }
        }

        public ObservableCollection<PerfilUsuarioDTO> Perfis
        {
            get => perfis;
            set
            {
                perfis = value;
                RaisePropertyChanged(nameof(Perfis));
            }
        }

        public ObservableCollection<PerfilUsuarioDTO> SelectedPerfis
        {
            get => selectedPerfis;
            set
            {
                selectedPerfis = value;
                RaisePropertyChanged(nameof(SelectedPerfis));
            }
        }

        public PerfilUsuarioDTO SelectedPerfilUsuario
        {
            get => selectedPerfilUsuario;
            set
            {
                selectedPerfilUsuario = value;
                RaisePropertyChanged(nameof(SelectedPerfilUsuario));
            }
        }

        /// <summary>
        /// The setter writes to SelectedUsuario directly, so a user must be selected before it is
        /// assigned.
        /// </summary>
        public PerfilUsuarioDTO PerfilUsuario
        {
            get => SelectedUsuario?.PerfilUsuario;
            set
            {
                SelectedUsuario.PerfilUsuario = value;
                RaisePropertyChanged(nameof(PerfilUsuario));
            }
        }

        /// <summary>
        /// True only when both IsSingle and IsSuperUser hold. The setter ignores its value and only
        /// re-raises the notification.
        /// </summary>
        public bool CanChangeRole
        {
            get => IsSingle && IsSuperUser;
            set => RaisePropertyChanged(nameof(CanChangeRole));
        }

        public ObservableCollection<string> Roles
        {
            get => roles;
            set
            {
                roles = value;
                RaisePropertyChanged(nameof(Roles));
            }
        }

        /// <summary>
        /// Like PerfilUsuario, it writes onto the selected user's DTO and needs a selected user.
        /// The change is sent by SaveUser.
        /// </summary>
        public string Role
        {
            get => SelectedUsuario?.Role;
            set
            {
                SelectedUsuario.Role = value;
                RaisePropertyChanged(nameof(Role));
            }
        }

        /// <summary>
        /// Falls back to the application resource "UserImageOpen", cast to string, when there is no
        /// user or the image is blank or whitespace.
        /// </summary>
        public string UserImage
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(SelectedUsuario?.ImagemProfile))
                {
                    return SelectedUsuario.ImagemProfile;
                }
                else
                {
                    return (string)Application.Current.Resources["UserImageOpen"];
                }
            }
        }
        public string SearchText { get => searchText; set { searchText = value; RaisePropertyChanged(nameof(SearchText)); } }
        public bool Inserting { get => inserting; set { inserting = value; RaisePropertyChanged(nameof(Inserting)); } }
        /// <summary>
        /// Stored lower-cased; null stays null because of the null-conditional call.
        /// </summary>
        public string Email { get => email; set { email = value?.ToLower(); RaisePropertyChanged(nameof(Email)); } }
        public PerfilUsuarioDTO NewUserPerfil { get => newUserPerfil; set { newUserPerfil = value; RaisePropertyChanged(nameof(NewUserPerfil)); } }

        private ObservableCollection<UsuarioDTO> usuarios;
        private UsuarioDTO selectedUsuario;
        private ObservableCollection<EmpresaDTO> empresas;
        private EmpresaDTO selectedEmpresa;
        private ObservableCollection<EmpresaUsuarioDTO> empresasSelecionadas;
        private bool multiEmpresa;
        private ObservableCollection<PerfilUsuarioDTO> perfis;
        private ObservableCollection<PerfilUsuarioDTO> selectedPerfis;
        private PerfilUsuarioDTO selectedPerfilUsuario;
        private ObservableCollection<string> roles;
        private string searchText;
        private bool inserting;
        private string email;
        private PerfilUsuarioDTO newUserPerfil;
    }
}
