/*
 * Maps a DTO type to the EntidadeRelatorio used for reports. The check is exact type equality, so
 * a subclass of a listed DTO does not match and gets null.
 */
using Dominio;
using Dominio.DTO;
using Dominio.Enumerations;
using System;

namespace Single.Factory
{
    public class RelatoriosFactory
    {

        /// <summary>
        /// Checks run in order and the first exact match wins. Each DTO maps to its own entity
        /// except two pairs: TituloDTO and ItemTituloFluxoDTO both give Titulo, and EstoqueDTO and
        /// ItemEstoqueDTO both give Estoque. Callers must handle the nullable result.
        /// </summary>
        public static EntidadeRelatorio? GetEntidade<T>() where T : EntityDTO
        {
            if (typeof(T) == typeof(MovimentoDTO))
            {
                return EntidadeRelatorio.Movimento;
            }
            if (typeof(T) == typeof(ServicoDTO))
            {
                return EntidadeRelatorio.Servico;
            }
            if (typeof(T) == typeof(TituloDTO))
            {
                return EntidadeRelatorio.Titulo;
            }
            // Fluxo items are reported under the same Titulo entity as the titles themselves.
            if (typeof(T) == typeof(ItemTituloFluxoDTO))
            {
                return EntidadeRelatorio.Titulo;
            }
            if (typeof(T) == typeof(ProdutoDTO))
            {
                return EntidadeRelatorio.Produto;
            }
            if (typeof(T) == typeof(ClienteDTO))
            {
                return EntidadeRelatorio.Cliente;
            }
            if (typeof(T) == typeof(FornecedorDTO))
            {
                return EntidadeRelatorio.Fornecedor;
            }
            if (typeof(T) == typeof(FuncionarioDTO))
            {
                return EntidadeRelatorio.Funcionario;
            }
            if (typeof(T) == typeof(SocioDTO))
            {
                return EntidadeRelatorio.Socio;
            }
            if (typeof(T) == typeof(EstoqueDTO))
            {
                return EntidadeRelatorio.Estoque;
            }
            if (typeof(T) == typeof(BemDTO))
            {
                return EntidadeRelatorio.Bens;
            }
            if (typeof(T) == typeof(CarteiraDTO))
            {
                return EntidadeRelatorio.Carteira;
            }
            if (typeof(T) == typeof(LancamentoFinanceiroDTO))
            {
                return EntidadeRelatorio.LancamentoFinanceiro;
            }
            if (typeof(T) == typeof(TransferenciaDTO))
            {
                return EntidadeRelatorio.Transferencia;
            }
            if (typeof(T) == typeof(MutuoDTO))
            {
                return EntidadeRelatorio.Mutuo;
            }
            if (typeof(T) == typeof(FaturaCartaoCorporativoDTO))
            {
                return EntidadeRelatorio.FaturaCartaoCorporativo;
            }
            if (typeof(T) == typeof(ContratoDTO))
            {
                return EntidadeRelatorio.Contrato;
            }
            // Stock items share the Estoque entity with EstoqueDTO, which is checked earlier.
            if (typeof(T) == typeof(ItemEstoqueDTO))
            {
                return EntidadeRelatorio.Estoque;
            }
            // Any EntityDTO type not listed above, such as a newly added DTO, ends here and gets
            // null.
            return null;
        }
    }
}
