/*
 * Holds the state of one session: the selected Empresa and its list, Pdv, Caixa, Usuario,
 * Funcionario, default customer, Settings and several configuration objects, each replaced through
 * its own setter so outside code can read but not assign them. ConfiguracaoPdv has no storage of
 * its own and lives inside Pdv, so SetPdv must run before SetConfiguracaoPdv. Likewise, the user
 * profile lives inside Usuario, so SetUsuario must run before SetPerfilUsuario. CanAcaoUsuario
 * reads IsSuporte and the stored user to decide permissions.
 */
using Single.Interfaces;
using Single.Model;
using Dominio.DTO;
using System.Collections.Generic;
using Dominio.Enumerations;
using System.Linq;

namespace Single.Services
{
    public class SessionService : ISessionService
    {
        public SessionService() { }
        public PdvDTO Pdv { get; private set; }
        /// <summary>
        /// The getter yields null while Pdv is null, and the setter then drops the value silently,
        /// so a configuration set before SetPdv is lost.
        /// </summary>
        public ConfiguracaoPdvDTO ConfiguracaoPdv { get => Pdv?.ConfiguracaoPdv; private set { if (Pdv != null) Pdv.ConfiguracaoPdv = value; } }
        public IPdvBus PdvBus { get; private set; }
        public ClienteDTO ConsumidorPadrao { get; private set; }
        public ConfiguracaoNfeDTO ConfiguracaoNfe { get; private set; }
        public ConfiguracaoPixDTO ConfiguracaoPix { get; private set; }
        public ConfiguracaoFinanceiroDTO ConfiguracaoFinanceiro { get; private set; }
        public CaixaDTO Caixa { get; private set; }
        public UsuarioDTO Usuario { get; private set; }
        public FuncionarioDTO Funcionario { get; private set; }
        public EmpresaDTO Empresa { get; private set; }
        public List<EmpresaDTO> Empresas { get; private set; }
        public Settings Settings { get; private set; }

        public bool IsSuporte { get; private set; }

        /// <summary>
        /// Support sessions, super-user roles and administrator profiles pass every action id.
        /// Otherwise the first action whose IdUserAction equals id must have Allowed true. A null
        /// user, profile or action list, or no match, yields false.
        /// </summary>
        public bool CanAcaoUsuario(string id)
        {
            if (IsSuporte == false)
            {
                if (Roles.IsSuperUser(Usuario?.Role) == false)
                {
                    if (Usuario?.PerfilUsuario?.Administrador != true)
                    {
                        return Usuario?.PerfilUsuario?.AcoesUsuario?.FirstOrDefault(x => x.IdUserAction == id)?.Allowed == true;
                    }
                }
            }
			
			return true;
        }

        public void SetEmpresa(EmpresaDTO empresa)
        {
            Empresa = empresa;
            // Also hands the company to ApiClient.ApiHandler, keeping it in step with Empresa.
            ApiClient.ApiHandler.SetEmpresa(empresa);
        }

        public void SetPdv(PdvDTO pdv)
        {
            Pdv = pdv;
        }

        public void SetPdvBus(IPdvBus pdvBus)
        {
            PdvBus = pdvBus;
        }

        public void SetConfiguracaoPdv(ConfiguracaoPdvDTO configuracaoPdv)
        {
            ConfiguracaoPdv = configuracaoPdv;
        }

        public void SetConfiguracaoNfe(ConfiguracaoNfeDTO configuracaoNfe)
        {
            ConfiguracaoNfe = configuracaoNfe;
        }

        public void SetConfiguracaoPix(ConfiguracaoPixDTO configuracaoPix)
        {
            ConfiguracaoPix = configuracaoPix;
        }

        public void SetConfiguracaoFinanceiro(ConfiguracaoFinanceiroDTO configuracaoFinanceiro)
        {
            ConfiguracaoFinanceiro = configuracaoFinanceiro;
        }

        public void SetCaixa(CaixaDTO caixa)
        {
            Caixa = caixa;
        }

        public void SetEmpresas(List<EmpresaDTO> empresas)
        {
            Empresas = empresas;
        }

        public void SetUsuario(UsuarioDTO usuario)
        {
            Usuario = usuario;
        }

        public void SetPerfilUsuario(PerfilUsuarioDTO perfilUsuario)
        {
            // With no user there is nowhere to store the profile, so the call is ignored.
            if (Usuario == null) { return; }
            Usuario.PerfilUsuario = perfilUsuario;
        }

        public void SetConsumidorPadrao(ClienteDTO consumidorPadrao)
        {
            ConsumidorPadrao = consumidorPadrao;
        }

        public void SetFuncionario(FuncionarioDTO funcionario)
        {
            Funcionario = funcionario;
        }

        public void SetSettings(Settings settings)
        {
            Settings = settings;

        }

        public void SetIsSuporte(bool isSuporte)
        {
            IsSuporte = isSuporte;
        }

        public bool IsVelvirex()
        {
            // A missing company or group makes the left side null, which never equals the Guid.
            // The && then stops before Empresa.Single is read, so a null Empresa cannot throw
            // here.
            return Empresa?.GrupoEmpresarial?.Id == new System.Guid("c0927b4f-ff22-4ac6-80d8-0da36230247e") && Empresa.Single == false;
        }
    }
}
