/*
 * Static entry points that fill and clear the logged-in session held by the ISessionService from
 * App.Current.Services and, where one resolves, the ISessionService from
 * App.Current.ServicesDialog, so both containers see the same company, user, profile, PDV, cash
 * register and configuration. StartSession sets the company and then the user, then loads the
 * employee and the remaining configuration from the API one awaited call after another, writing
 * each result only when the response succeeds. EndSession wipes persisted login data first and
 * then clears the in-memory user, company list and company. The per-item setters resolve both
 * services on every call and skip whichever cannot be resolved.
 */
using ApiClient;
using CommunityToolkit.Mvvm.Messaging;
using Dominio.DTO;
using Dominio.Extensions;
using Dominio.Results;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Extensions.DependencyInjection;
using Single.Controls;
using Single.Messages;
using Single.Model;
using Single.Services;
using Single.Themes;

namespace Single.Helper
{
    public class SessionHelper
    {
        /// <summary>
        /// Returns null in design mode or when the service provider is not available, so callers
        /// must handle a missing session.
        /// </summary>
        public static ISessionService? GetSession()
        {
            if (App.InDesignMode())
                return null;

            var provider = App.Current.Services;
            if (provider == null)
                return null;
            return provider.GetService<ISessionService>();
        }

        /// <summary>
        /// Loads the full session after login and returns at once if either argument is null. Each
        /// API step awaits the previous one, and a failed response just leaves that session item as
        /// it was.
        /// </summary>
        public static async Task StartSession(EmpresaDTO empresa, UsuarioDTO usuario)
        {
            if (usuario == null || empresa == null)
                return;

            var provider = App.Current.Services;
            var session = provider?.GetService<ISessionService>();

            // The company is set before the user because SetUsuario requests the profile only when
            // session.Empresa is already set, so this order loads the profile for this user and
            // company pair.
            await SetEmpresa(empresa);
            await SetUsuario(usuario);

            // The employee is looked up by the user's document. With a blank document or a failed
            // lookup, no employee is set.
            if (!string.IsNullOrWhiteSpace(usuario.DocIdentificacao))
            {
                var resultFuncionario = await ApiHandler.FuncionariosController().GetByDoc(usuario.DocIdentificacao);
                if (resultFuncionario.IsSuccess)
                    SetFuncionario(resultFuncionario.Value);
            }

            // A missing name or document makes the messenger ask the UI to open user editing, and
            // session loading carries on regardless.
            if (string.IsNullOrWhiteSpace(usuario.Nome) || string.IsNullOrWhiteSpace(usuario.DocIdentificacao))
                CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default.Send(new ForceEditUserMsg());

            await SetConfiguracaoNfe();
            await SetPdv();
            await SetConsumidorPadrao();
            await SetConfiguracaoPix();
            await SetConfiguracaoFinanceiro();
            // With no session, the comparison with false fails and no notice is shown. The
            // delinquency notice appears only for a non-support session whose company is flagged.
            if (session?.IsSuporte == false && empresa.Inadimplente)
                DialogHelper.Comunicado(Comunicado.TipoComunicado.Inadimplencia);
        }

        /// <summary>
        /// Logs out, and does nothing when no session service resolves.
        /// </summary>
        public async static void EndSession()
        {
            var provider = App.Current.Services;
            var session = provider?.GetService<ISessionService>();
            if (session == null)
                return;

            // Persisted login data is cleared and saved before the in-memory state.
            // ManterConectado is set to false first, so the SetEmpresa(null) call below skips its
            // write of UltimaEmpresa to disk.
            session?.Settings?.Usuario = null;
            session?.Settings?.ManterConectado = false;
            session?.Settings?.UltimaEmpresa = null;
            LocalFileHelper.SaveSettings(session!.Settings);
            LocalFileHelper.ClearCredentials();
            
            // The user is cleared before the company. With the user already null, SetEmpresa(null)
            // makes no profile request.
            await SetUsuario(null);
            SetEmpresas(new());
            await SetEmpresa(null);
        }

        /// <summary>
        /// Fetches the company's NF-e configuration. On failure the session keeps its previous
        /// value.
        /// </summary>
        private async static Task SetConfiguracaoNfe()
        {
            var responseConfiguracaoNfe = await ApiHandler.ConfiguracaoNfeController().GetByEmpresa();
            if (responseConfiguracaoNfe.IsSuccess)
                SetConfiguracaoNfe(responseConfiguracaoNfe.Value);
        }

        /// <summary>
        /// Fetches the default consumer customer, stored only when the request succeeds.
        /// </summary>
        private async static Task SetConsumidorPadrao()
        {
            var responseCliente = await ApiHandler.ClientesController().GetConsumidorPadrao();
            if (responseCliente.IsSuccess)
                SetConsumidorPadrao(responseCliente.Value);
        }

        /// <summary>
        /// Fetches the PIX configuration, with the same rule of storing only on success.
        /// </summary>
        private async static Task SetConfiguracaoPix()
        {
            var responseConfiguracaoPix = await ApiHandler.ConfiguracaoPixController().GetByEmpresa();
            if (responseConfiguracaoPix.IsSuccess)
                SetConfiguracaoPix(responseConfiguracaoPix.Value);
        }

        /// <summary>
        /// Fetches the financial configuration, with the same rule of storing only on success.
        /// </summary>
        private async static Task SetConfiguracaoFinanceiro()
        {
            var responseConfiguracaoFinanceiro = await ApiHandler.ConfiguracaoFinanceiroController().GetByEmpresa();
            if (responseConfiguracaoFinanceiro.IsSuccess)
                SetConfiguracaoFinanceiro(responseConfiguracaoFinanceiro.Value);
        }

        /// <summary>
        /// Works out which PDV this machine is. Support sessions get no PDV or cash register and
        /// skip the device lookup.
        /// </summary>
        private async static Task SetPdv()
        {
            var provider = App.Current.Services;
            var session = provider?.GetService<ISessionService>();

            if (session?.IsSuporte == true)
            {
                session.SetPdv(null);
                session.SetPdv(null);
                SetCaixa(null);
                return;
            }

            // The PDV is looked up by this device's identifier. When the lookup fails, nothing
            // changes and no reload message is sent.
            var deviceId = DeviceIdHelper.GetDeviceId();
            var responsePdv = await ApiHandler.PdvController().GetByIdentifier(deviceId);
            if (responsePdv.IsSuccess)
            {
                SetPdv(responsePdv.Value);

                // Reads session.Pdv back instead of the response, so a null PDV skips the cash
                // register request. A failed cash register lookup still lets the reload message go
                // out.
                if (session?.Pdv != null)
                {
                    var responseCaixa = await ApiHandler.PdvController().GetCaixa(session.Pdv.Id);
                    if (responseCaixa.IsSuccess)
                        SetCaixa(responseCaixa.Value);
                }
                WeakReferenceMessenger.Default.Send(new ReloadPdvMsg());
            }
        }

        /// <summary>
        /// Sets the user in both containers and switches the theme: dark only when the user's
        /// DarkTheme is true, light otherwise, which includes a null user.
        /// </summary>
        public static async Task SetUsuario(UsuarioDTO? usuario)
        {
            var provider = App.Current.Services;
            var session = provider?.GetService<ISessionService>();

            var providerDialog = App.Current.ServicesDialog;
            var sessionDialog = providerDialog?.GetService<ISessionService>();

            ThemeSelector.ChangeTheme(usuario?.UserSettings?.DarkTheme is true ? ThemePath.Dark : ThemePath.Light);

            session?.SetUsuario(usuario);
            sessionDialog?.SetUsuario(usuario);

            // The profile depends on both user and company, so it is requested only once a company
            // is set. A failed or null result keeps the current profile.
            if (session?.Empresa is not null)
            {
                var resultPerfil = await ApiHandler.UsuariosController().GetPerfil(usuario?.Id, session?.Empresa?.Id);
                if (resultPerfil.IsSuccess && resultPerfil.Value is not null)
                {
                    session?.SetPerfilUsuario(resultPerfil.Value);
                    sessionDialog?.SetPerfilUsuario(resultPerfil.Value);
                }
            }
        }

        /// <summary>
        /// Sets the company in both containers, remembers it for automatic login, and reloads the
        /// user's profile for it.
        /// </summary>
        public static async Task SetEmpresa(EmpresaDTO? empresa)
        {
            var provider = App.Current.Services;
            var session = provider?.GetService<ISessionService>();
            var providerDialog = App.Current.ServicesDialog;
            var sessionDialog = providerDialog?.GetService<ISessionService>();

            session?.SetEmpresa(empresa);
            sessionDialog?.SetEmpresa(empresa);

            // The last company id is persisted only when the user chose to stay connected and the
            // session is not support. A null company stores a null id.
            if (session?.Settings?.ManterConectado is true && session.IsSuporte == false)
            {
                session.Settings.UltimaEmpresa = empresa?.Id;
                LocalFileHelper.SaveSettings(session.Settings);
            }

            // The profile is requested only when a user is set. Unlike SetUsuario, a successful
            // response is applied even if its value is null.
            if (session?.Usuario is not null)
            {
                var resultPerfil = await ApiHandler.UsuariosController().GetPerfil(session.Usuario.Id, empresa?.Id);
                if (resultPerfil.IsSuccess)
                {
                    session?.SetPerfilUsuario(resultPerfil.Value);
                    sessionDialog?.SetPerfilUsuario(resultPerfil.Value);
                }
            }
        }

        /// <summary>
        /// This setter and the ones after it resolve both session services on each call and pass
        /// the value to every one that exists, keeping the main and dialog containers in step.
        /// </summary>
        public static void SetEmpresas(List<EmpresaDTO> empresas)
        {
            var provider = App.Current.Services;
            var session = provider?.GetService<ISessionService>();
            var providerDialog = App.Current.ServicesDialog;
            var sessionDialog = providerDialog?.GetService<ISessionService>();
            session?.SetEmpresas(empresas);
            sessionDialog?.SetEmpresas(empresas);
        }

        public static void SetConfiguracaoNfe(ConfiguracaoNfeDTO? configuracaoNfe)
        {
            var provider = App.Current.Services;
            var session = provider?.GetService<ISessionService>();
            var providerDialog = App.Current.ServicesDialog;
            var sessionDialog = providerDialog?.GetService<ISessionService>();
            session?.SetConfiguracaoNfe(configuracaoNfe);
            sessionDialog?.SetConfiguracaoNfe(configuracaoNfe);
        }

        public static void SetConfiguracaoPix(ConfiguracaoPixDTO? configuracaoPix)
        {
            var provider = App.Current.Services;
            var session = provider?.GetService<ISessionService>();
            var providerDialog = App.Current.ServicesDialog;
            var sessionDialog = providerDialog?.GetService<ISessionService>();
            session?.SetConfiguracaoPix(configuracaoPix);
            sessionDialog?.SetConfiguracaoPix(configuracaoPix);
        }

        public static void SetConsumidorPadrao(ClienteDTO cliente)
        {
            var provider = App.Current.Services;
            var session = provider?.GetService<ISessionService>();
            var providerDialog = App.Current.ServicesDialog;
            var sessionDialog = providerDialog?.GetService<ISessionService>();
            session?.SetConsumidorPadrao(cliente);
            sessionDialog?.SetConsumidorPadrao(cliente);
        }

        public static void SetConfiguracaoFinanceiro(ConfiguracaoFinanceiroDTO? configuracaoFinanceiro)
        {
            var provider = App.Current.Services;
            var session = provider?.GetService<ISessionService>();
            var providerDialog = App.Current.ServicesDialog;
            var sessionDialog = providerDialog?.GetService<ISessionService>();
            session?.SetConfiguracaoFinanceiro(configuracaoFinanceiro);
            sessionDialog?.SetConfiguracaoFinanceiro(configuracaoFinanceiro);
        }

        public static void SetPdv(PdvDTO? pdv)
        {
            var provider = App.Current.Services;
            var session = provider?.GetService<ISessionService>();
            var providerDialog = App.Current.ServicesDialog;
            var sessionDialog = providerDialog?.GetService<ISessionService>();
            session?.SetPdv(pdv);
            sessionDialog?.SetPdv(pdv);
        }

        public static void SetCaixa(CaixaDTO? caixa)
        {
            var provider = App.Current.Services;
            var session = provider?.GetService<ISessionService>();
            var providerDialog = App.Current.ServicesDialog;
            var sessionDialog = providerDialog?.GetService<ISessionService>();
            session?.SetCaixa(caixa);
            sessionDialog?.SetCaixa(caixa);
        }

        public static void SetConfiguracaoPdv(ConfiguracaoPdvDTO? configuracaoPdv)
        {
            var provider = App.Current.Services;
            var session = provider?.GetService<ISessionService>();
            var providerDialog = App.Current.ServicesDialog;
            var sessionDialog = providerDialog?.GetService<ISessionService>();
            session?.SetConfiguracaoPdv(configuracaoPdv);
            sessionDialog?.SetConfiguracaoPdv(configuracaoPdv);
        }

        public static void SetFuncionario(FuncionarioDTO funcionario)
        {
            var provider = App.Current.Services;
            var session = provider?.GetService<ISessionService>();
            var providerDialog = App.Current.ServicesDialog;
            var sessionDialog = providerDialog?.GetService<ISessionService>();
            session?.SetFuncionario(funcionario);
            sessionDialog?.SetFuncionario(funcionario);
        }

        public static void SetSettings(Settings settings)
        {
            var provider = App.Current.Services;
            var session = provider?.GetService<ISessionService>();
            var providerDialog = App.Current.ServicesDialog;
            var sessionDialog = providerDialog?.GetService<ISessionService>();
            session?.SetSettings(settings);
            sessionDialog?.SetSettings(settings);
        }

        /// <summary>
        /// Reads settings from the main container only, and returns null when no session service
        /// resolves.
        /// </summary>
        public static Settings? Settings()
        {
            var provider = App.Current.Services;
            var session = provider?.GetService<ISessionService>();
            return session?.Settings;
        }
    }
}
