using Dominio.DTO;
using Dominio.Enumerations;

namespace Dominio.Extensions
{
    /// <summary>
    /// Instalments, titles, import and cancelling of payments.
    /// </summary>
    public static class PagamentoExtensions
    {
        /// <summary>
        /// Fills Parcelas from the payment form: the item's value split as TituloDTO.GerarParcelas
        /// splits it, counted from today.
        /// </summary>
        public static void GerarParcelas(this ItemPagamentoDTO itemPagamento)
        {
            TituloDTO titulo = new()
            {
                Valor = itemPagamento.Valor,
                DataEmissao = DateTime.Today,
                FormaPagamento = itemPagamento.FormaPagamento
            };

            itemPagamento.Parcelas = titulo.GerarParcelas()
                .Select(x => new ParcelaDTO { Parcela = x.Parcela, DataVencimento = x.DataVencimento, Valor = x.Valor, Referencia = x.Referencia })
                .ToList();
        }

        /// <summary>
        /// Creates the item's title. For a receivable the company issues it to the person; for a
        /// payable the person issues it to the company. Instalments the user set are kept when
        /// their count matches the payment form.
        /// </summary>
        public static void GerarTitulo(this ItemPagamentoDTO itemPagamento, PessoaDTO? pessoa, EmpresaDTO? empresa, NaturezaTituloDTO natureza)
        {
            PessoaDTO? pessoaEmpresa = empresa?.GetPessoaDTO();
            bool receber = natureza.TipoTitulo == TipoTitulo.Receber;

            TituloDTO titulo = new()
            {
                Natureza = natureza,
                FormaPagamento = itemPagamento.FormaPagamento,
                Valor = itemPagamento.Valor,
                DataEmissao = DateTime.Today,
                Bem = itemPagamento.Bem,
                Emitente = receber ? pessoaEmpresa : pessoa,
                Destinatario = receber ? pessoa : pessoaEmpresa
            };

            titulo.GerarParcelas(itemPagamento.Parcelas);
            itemPagamento.Titulo = titulo;
        }

        /// <summary>
        /// Cancels the titles of every item.
        /// </summary>
        public static void Cancelar(this PagamentoDTO pagamento)
        {
            foreach (ItemPagamentoDTO item in pagamento.Itens ?? [])
                item.Titulo?.Cancelar();
        }

        /// <summary>
        /// A new payment with new items of the same kind and value, for use in another document.
        /// The items keep their title as it is.
        /// </summary>
        public static PagamentoDTO Importar(this PagamentoDTO pagamento)
        {
            return new PagamentoDTO
            {
                ValorPago = pagamento.ValorPago,
                Itens = pagamento.Itens?.Select(x => new ItemPagamentoDTO
                {
                    TipoPagamento = x.TipoPagamento,
                    FormaPagamento = x.FormaPagamento,
                    Valor = x.Valor,
                    Troco = x.Troco,
                    Cartao = x.Cartao,
                    CartaoCorporativo = x.CartaoCorporativo,
                    CodigoAutorizacaoCartao = x.CodigoAutorizacaoCartao,
                    Carteira = x.Carteira,
                    ContaBancariaPix = x.ContaBancariaPix,
                    Bem = x.Bem,
                    Parcelas = x.Parcelas,
                    Titulo = x.Titulo
                }).ToList() ?? []
            };
        }
    }
}
