/*
 * Edits a user profile: its description, its administrator flag and, for non-administrators, a
 * four-level tri-state permission tree built from the action catalog. SetTitle builds the tree
 * through SetAcoesUsuario. SetChecked then loads the profile's saved permissions into the tree by
 * matching keys shaped as Module|SubModule|Action. Checking a node pushes the value down to its
 * children through their handlers, while the Check helpers recompute each ancestor without raising
 * its handler and give null when siblings disagree. Save flattens the tree back into AcoesUsuario,
 * with one View entry per submodule and one entry per other action, then calls the base save.
 */
using Dominio.DTO;
using Dominio.Enumerations;
using Single.Factory;
using Single.Model;
using Single.ModelView;
using Single.Services;
using System.Collections.ObjectModel;
using System.Data;

namespace Single.ViewModel;
public class CadastroPerfilUsuarioViewModel : CadastroBaseViewModel<PerfilUsuarioDTO> {
    /// <summary>
    /// Catalog of module, submodule and action triples that SetAcoesUsuario groups into the tree;
    /// its order decides where each module and submodule first appears.
    /// </summary>
    private readonly List<AcaoUsuarioRecord> _acoesUsuario = AcaoUsuarioFactory.GetAcoesUsuario();
    private ObservableCollection<ModuloSistema> modulos;
    #region Construtor

    public CadastroPerfilUsuarioViewModel(ISessionService session) : base(session) {
    }
    #endregion

    #region Methods

    /// <summary>
    /// Besides setting the title, this builds the permission tree, but only for non-administrators.
    /// With a null Entity the title is null and the tree is still built.
    /// </summary>
    protected override void SetTitle() {
        if (Entity?.IsNew ?? false)
            Title = "Novo Cadastro";
        else
            Title = Entity?.Descricao;

        if (!(Entity?.Administrador ?? false)) {
            SetAcoesUsuario();
        }
    }

    protected override void Clone() {
        base.Clone();
    }

    private void SetAcoesUsuario() {
        // Replaces any earlier tree, so each SetTitle call rebuilds it from scratch.
        Modulos = [];

        var moduloGerencial = new ModuloSistema() {
            Descricao = "Gerencial",
        };
        moduloGerencial.CheckedNullable += ModuloSistema_CheckedNullable;
        // Sets the initial state without raising the handler just attached, so nothing is pushed
        // down to the still-empty Modulos.
        moduloGerencial.SetCheckedNullableNonInvoke(false);

        var moduloPdv = new ModuloSistema() {
            Descricao = "PDV"
        };
        moduloPdv.CheckedNullable += ModuloSistema_CheckedNullable;
        moduloPdv.SetCheckedNullableNonInvoke(false);

        var modulosSistema = new List<ModuloAcaoUsuario>();
        // Each triple lands in one of three cases: new module, new submodule of a known module, or
        // new action of a known submodule. For example, View then A for module M and submodule S
        // gives M holding S, with leaves [A].
        foreach (var acao in _acoesUsuario ?? []) {
            if (!modulosSistema.Any(x => x.Module == acao.Module)) {
                var moduloAcao = new ModuloAcaoUsuario() {
                    Module = acao.Module,
                    IsCheckedNullable = false,
                };

                var subModuloAcao = new SubModuloAcaoUsuario() {
                    SubModule = acao.SubModule,
                    Modulo = moduloAcao,
                    IsCheckedNullable = false
                };

                moduloAcao.CheckedNullable += Modulo_Checked;
                subModuloAcao.CheckedNullable += SubModulo_Checked;

                moduloAcao.SubModulos = [subModuloAcao];

                modulosSistema.Add(moduloAcao);

                // View gets no leaf of its own, because the submodule's check stands for the View
                // permission; only other actions become leaves.
                if (acao.UserAction != UserActions.View) {
                    var acaoUsuario = new ModelView.AcaoUsuario() {
                        UserAction = acao.UserAction,
                        SubModulo = subModuloAcao,
                        IsCheckedNullable = false
                    };

                    acaoUsuario.CheckedNullable += AcaoUsuario_Checked;

                    subModuloAcao.AcaoUsuario = [acaoUsuario];
                }

                // Every module except PDV hangs under the Gerencial root.
                if (acao.Module != Modules.PDV) {
                    moduloAcao.ModuloSistema = moduloGerencial;
                }
                else {
                    moduloAcao.ModuloSistema = moduloPdv;
                }
            }
            else {
                var modulo = modulosSistema.FirstOrDefault(x => x.Module == acao.Module);

                if (!(modulo?.SubModulos.Any(x => x.SubModule == acao.SubModule) ?? false)) {
                    var subModuloAcao = new SubModuloAcaoUsuario() {
                        SubModule = acao.SubModule,
                        Modulo = modulosSistema.FirstOrDefault(x => x.Module == acao.Module),
                        IsCheckedNullable = false
                    };

                    subModuloAcao.CheckedNullable += SubModulo_Checked;

                    modulo?.SubModulos.Add(subModuloAcao);

                    if (acao.UserAction != UserActions.View) {
                        var acaoUsuario = new ModelView.AcaoUsuario() {
                            UserAction = acao.UserAction,
                            SubModulo = subModuloAcao,
                            IsCheckedNullable = false
                        };

                        acaoUsuario.CheckedNullable += AcaoUsuario_Checked;

                        subModuloAcao.AcaoUsuario = [acaoUsuario];
                    }
                }
                else {
                    // Submodule already exists, so only a non-View action is added, as another
                    // leaf.
                    if (acao.UserAction != UserActions.View) {
                        var modulo2 = modulosSistema.FirstOrDefault(x => x.Module == acao.Module);
                        var subModuloAcao = modulo2?.SubModulos.FirstOrDefault(x => x.SubModule == acao.SubModule);

                        var acaoUsuario = new ModelView.AcaoUsuario() {
                            UserAction = acao.UserAction,
                            SubModulo = subModuloAcao,
                            IsCheckedNullable = false
                        };

                        acaoUsuario.CheckedNullable += AcaoUsuario_Checked;

                        subModuloAcao?.AcaoUsuario.Add(acaoUsuario);

                        if (subModuloAcao != null)
                            subModuloAcao.AcaoUsuario = [.. subModuloAcao.AcaoUsuario.OrderBy(x => x.UserAction)];
                    }
                }
            }
        }

        moduloGerencial.Modulos = modulosSistema.Where(x => x.Module != Modules.PDV).ToList();
        moduloPdv.Modulos = modulosSistema.Where(x => x.Module == Modules.PDV).ToList();

        Modulos.Add(moduloGerencial);
        Modulos.Add(moduloPdv);

        // Must run after both roots hold their modules, since it walks Modulos.
        SetChecked();
    }

    /// <summary>
    /// Keys are rebuilt from the tree and looked up in Entity.AcoesUsuario. Each submodule's value
    /// is written before its leaves, so the saved per-action values are applied last. The matching
    /// entry's Id is kept for Save.
    /// </summary>
    private void SetChecked() {
        foreach (var modulo in Modulos?.SelectMany(x => x.Modulos ?? []) ?? []) {
            foreach (var subModulo in modulo.SubModulos) {
                var acaoSubModulo = Entity?.AcoesUsuario?.FirstOrDefault(x => x.IdUserAction == $"{modulo.Module}|{subModulo.SubModule}|{nameof(UserActions.View)}");
                if (acaoSubModulo != null) {
                    subModulo.IsCheckedNullable = acaoSubModulo.Allowed;
                    subModulo.Id = acaoSubModulo.Id;
                }
                else {
                    // With no saved View entry, the submodule stays unchecked and its leaves keep
                    // the false they were built with.
                    subModulo.IsCheckedNullable = false;
                    continue;
                }

                foreach (var acaoUsuario in subModulo.AcaoUsuario) {
                    var acao = Entity?.AcoesUsuario?.FirstOrDefault(x => x.IdUserAction == $"{modulo.Module}|{subModulo.SubModule}|{acaoUsuario.UserAction}");
                    if (acao != null) {
                        acaoUsuario.IsCheckedNullable = acao.Allowed;
                        acaoUsuario.Id = acao.Id;
                    }
                }
            }
        }
    }

    /// <summary>
    /// When no tree exists (Modulos null, as for an administrator whose tree was never built),
    /// AcoesUsuario becomes an empty list.
    /// </summary>
    public override Task<PerfilUsuarioDTO> Save() {
        Entity ??= new PerfilUsuarioDTO();
        // Null counts as allowed here. A submodule with one of two leaves checked is null, so its
        // View entry saves Allowed true.
        Entity.AcoesUsuario = (Modulos?.SelectMany(x => x.Modulos ?? []).SelectMany(x => x.SubModulos).Select(x => new AcaoUsuarioDTO() {
            IdUserAction = $"{x.Modulo?.Module}|{x.SubModule}|{nameof(UserActions.View)}",
            Allowed = x.IsCheckedNullable != false,
            Id = x.Id
        }) ?? []).ToList();

        // Leaves save null as false. Id is whatever SetChecked copied from a matching saved entry.
        Entity.AcoesUsuario.AddRange(Modulos?.SelectMany(x => x.Modulos ?? [])
            .SelectMany(x => x.SubModulos)
            .SelectMany(x => x.AcaoUsuario)
            .Select(x => new AcaoUsuarioDTO() {
                IdUserAction = $"{x.SubModulo?.Modulo?.Module}|{x.SubModulo?.SubModule}|{x.UserAction}",
                Allowed = x.IsCheckedNullable ?? false,
                Id = x.Id
            }) ?? []
        );

        return base.Save();
    }

    #endregion

    #region Events
    /// <summary>
    /// A leaf change only recalculates its ancestors; sibling leaves are left alone.
    /// </summary>
    private void AcaoUsuario_Checked(EntityDTO entityDTO, bool? value) {
        CheckSubModulo(((ModelView.AcaoUsuario)entityDTO).SubModulo, value);
    }

    /// <summary>
    /// Pushes the value down to every leaf, then recalculates the module above.
    /// </summary>
    private void SubModulo_Checked(EntityDTO entityDTO, bool? value) {
        var subModuloAcao = (SubModuloAcaoUsuario)entityDTO;
        subModuloAcao.AcaoUsuario.ForEach(x => x.IsCheckedNullable = value);
        CheckModulo(subModuloAcao.Modulo, value);
    }

    /// <summary>
    /// Pushes the value down to every submodule, then recalculates the root above.
    /// </summary>
    private void Modulo_Checked(EntityDTO entityDTO, bool? value) {
        var modulo = (ModuloAcaoUsuario)entityDTO;
        modulo.SubModulos.ForEach(x => x.IsCheckedNullable = value);
        CheckModuloSistema(modulo.ModuloSistema, value);
    }

    /// <summary>
    /// Top level: it only pushes down, since there is no parent to recalculate.
    /// </summary>
    private void ModuloSistema_CheckedNullable(EntityDTO entityDTO, bool? value) {
        var modulo = (ModuloSistema)entityDTO;
        modulo.Modulos?.ForEach(x => x.IsCheckedNullable = value);
    }

    /// <summary>
    /// The parent takes value only when every leaf now equals it. For example, checking the second
    /// of two leaves whose first is already true sets the submodule to true; if the first is false,
    /// the submodule becomes null.
    /// </summary>
    private void CheckSubModulo(SubModuloAcaoUsuario? subModuloAcao, bool? value) {
        if (
            subModuloAcao != null &&
            subModuloAcao.AcaoUsuario.All(x => x.IsCheckedNullable == value)
        ) {
            subModuloAcao.SetCheckedNullableNonInvoke(value);
            CheckModulo(subModuloAcao.Modulo, value);
        }
        else {
            subModuloAcao?.SetCheckedNullableNonInvoke(null);
            // Null is passed upward here. CheckModulo and CheckModuloSistema then end up null
            // whatever the other children hold, so a mixed child always makes every ancestor
            // mixed.
            CheckModulo(subModuloAcao?.Modulo, null);
        }
    }

    private void CheckModulo(ModuloAcaoUsuario? modulo, bool? value) {
        if (
           modulo != null &&
           modulo.SubModulos.All(x => x.IsCheckedNullable == value)
       ) {
            modulo.SetCheckedNullableNonInvoke(value);
            CheckModuloSistema(modulo.ModuloSistema, value);
        }
        else {
            modulo?.SetCheckedNullableNonInvoke(null);
            CheckModuloSistema(modulo?.ModuloSistema, null);
        }
    }

    /// <summary>
    /// An empty Modulos list makes All true, so the root takes value. A null list sets the root to
    /// null.
    /// </summary>
    private void CheckModuloSistema(ModuloSistema? modulo, bool? value) {
        if (
           modulo?.Modulos?.All(x => x.IsCheckedNullable == value) == true
       ) {
            modulo.SetCheckedNullableNonInvoke(value);
        }
        else {
            modulo?.SetCheckedNullableNonInvoke(null);
        }
    }
    #endregion

    #region Props
    public string? Descricao {
        get => Entity?.Descricao;
        set {
            // The setter requires Entity to be non-null; otherwise it throws
            // NullReferenceException.
            Entity!.Descricao = value!;
            RaisePropertyChanged(nameof(Descricao));
        }
    }

    public bool Administrador {
        get => Entity?.Administrador ?? false;
        set {
            // Changing the flag here neither rebuilds nor clears Modulos; only SetTitle does, and
            // Save writes whatever tree currently exists.
            Entity!.Administrador = value;
            RaisePropertyChanged(nameof(Administrador));
        }
    }

    public ObservableCollection<ModuloSistema>? Modulos { get => modulos; set { modulos = value; RaisePropertyChanged(nameof(Modulos)); } }
    #endregion
}
