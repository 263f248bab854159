/*
 * Interface for per-session state: fiscal, PDV, Pix and financial configuration, the PDV and its
 * bus, the cash register, the user, the employee, the default customer, companies and settings.
 * Every read-only property has a matching Set method. The perfil can be set, but no property reads
 * it back. Two boolean checks close the interface.
 */
using System.Collections.Generic;
using Dominio.DTO;
using Single.Interfaces;
using Single.Model;

namespace Single.Services
{
	public interface ISessionService
	{
		ConfiguracaoNfeDTO ConfiguracaoNfe { get; }
		ConfiguracaoPdvDTO ConfiguracaoPdv { get; }
		ConfiguracaoPixDTO ConfiguracaoPix { get; }
		ConfiguracaoFinanceiroDTO ConfiguracaoFinanceiro { get; }
		PdvDTO Pdv { get; }
		IPdvBus PdvBus { get; }
		CaixaDTO Caixa { get; }
		UsuarioDTO Usuario { get; }
		FuncionarioDTO Funcionario { get; }
		ClienteDTO ConsumidorPadrao { get; }
		EmpresaDTO Empresa { get; }
		Settings Settings { get; }
		List<EmpresaDTO> Empresas { get; }
        /// <summary>
        /// Paired with SetIsSuporte below.
        /// </summary>
        bool IsSuporte { get; }

        void SetConfiguracaoNfe(ConfiguracaoNfeDTO configuracaoNfe);
        void SetConfiguracaoPix(ConfiguracaoPixDTO configuracaoPix);
        void SetConfiguracaoFinanceiro(ConfiguracaoFinanceiroDTO configuracaoFinanceiro);
        void SetUsuario(UsuarioDTO usuario);
		void SetFuncionario(FuncionarioDTO funcionario);
		void SetConsumidorPadrao(ClienteDTO consumidorPadrao);
		void SetEmpresa(EmpresaDTO empresa);
		void SetPdv(PdvDTO pdv);
		void SetPdvBus(IPdvBus pdvBus);
		void SetCaixa(CaixaDTO caixa);
		void SetConfiguracaoPdv(ConfiguracaoPdvDTO configuracao);
		void SetEmpresas(List<EmpresaDTO> empresa);
		void SetSettings(Settings settings);
        /// <summary>
        /// Accepts a profile, but the interface exposes no getter for it.
        /// </summary>
        void SetPerfilUsuario(PerfilUsuarioDTO perfilUsuario);
        void SetIsSuporte(bool isSuporte);
        /// <summary>
        /// Answers whether the current user may perform the action named by the given string
        /// identifier.
        /// </summary>
        bool CanAcaoUsuario(string idAcao);
        bool IsVelvirex();
	}
}
