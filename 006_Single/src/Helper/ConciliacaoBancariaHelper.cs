/*
 * Supports bank reconciliation. OpenOfxFile reads an OFX statement the user picks, matches it to
 * one of the given bank accounts and groups its transactions by day for display. AddLancamento
 * produces the financial entries that account for one statement line, based on the reconciliation
 * type. A quick entry is saved through the API, a transfer is only edited in a dialog, and a
 * settlement of matching open titles is saved through the API. Cancelled dialogs and unknown types
 * return a failure with a default Error.
 */
namespace Single.Helper
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Resources;
    using System.Threading.Tasks;
    using Dominio.DTO;
    using Dominio.Extensions;
    using Dominio.Results;
    using Single.Extensions;
    using Single.Model;
    using Single.ModelView;
    using Single.Services;

    public class ConciliacaoBancariaHelper
    {
        public static Result<List<ConciliacaoBancariaView>> OpenOfxFile(ISessionService session, List<ContaBancariaDTO> contasPossiveis)
        {
            var path = DialogHelper.File(DialogHelper.FilterFile.Ofx, session.Settings?.UltimoCaminhoOfx);
            // A blank or empty path from the file dialog is treated as a cancel.
            if (string.IsNullOrWhiteSpace(path))
                return Result<List<ConciliacaoBancariaView>>.Fail(new Error());

            if (session.Settings != null)
            {
                // The chosen file's folder is stored in the settings and saved, so the next dialog
                // opens there.
                session.Settings.UltimoCaminhoOfx = Directory.GetParent(path)?.ToString();
                LocalFileHelper.SaveSettings(session.Settings);
            }

            using var fileStream = File.OpenRead(path);
            using var streamReader = new StreamReader(fileStream);
            var extract = OFXParser.Parser.GenerateExtract(streamReader);

            // Both numbers pass through RemoveSpecialChars, and the file's account code must end
            // with the account's number. If those come out as "0012345" and "12345", they match.
            // An account whose result is null uses the empty string, which matches any file. The
            // first match in list order wins.
            var conta = contasPossiveis.FirstOrDefault(x => extract.BankAccount.AccountCode.RemoveSpecialChars()!.EndsWith(x.Conta.RemoveSpecialChars() ?? string.Empty));
            if (conta == null) return Result<List<ConciliacaoBancariaView>>.Fail(new Error(108, "Conta bancária do arquivo diferente das contas carregadas"));

            var transactions = extract.GetTransactions();
            // Builds one view per calendar day, with the time of day dropped and days kept in
            // order of first appearance. Each view holds that day's transactions sorted by value,
            // ascending, so negative amounts come first.
            return transactions
               .GroupBy(x => x.Date.Date)
               .Select(x => new ConciliacaoBancariaView
               {
                   Data = x.Key,
                   ContaBancaria = conta,
                   Transactions = new System.Collections.ObjectModel.ObservableCollection<BankTransactionView>(x
                       .Select(m => new BankTransactionView { Transaction = m })
                       .OrderBy(o => o.Transaction?.Value))
               }).ToList();
        }

        public static async Task<Result<List<LancamentoFinanceiroDTO>>> AddLancamento(ISessionService session, TipoLancamentoConciliacao tipoLancamentoConciliacao, DateTime data, decimal? valor, ContaBancariaDTO conta, string descricao)
        {
            if (tipoLancamentoConciliacao == TipoLancamentoConciliacao.Lancamento)
            {
                // The quick-entry dialog is prefilled with the statement line, and only a
                // confirmed entry is saved; the entry returned by the API is what gets returned.
                var lancamentoFinanceiro = DialogHelper.CadastroRapidoLancamentoFinanceiro(data, valor, conta, descricao);
                if (lancamentoFinanceiro == null) return Result<List<LancamentoFinanceiroDTO>>.Fail(new Error());

                var resultLancamentoFinanceiro = await ApiClient.ApiHandler.LancamentoFinanceiroController().Save(lancamentoFinanceiro);
                if (resultLancamentoFinanceiro.IsSuccess)
                {
                    return Result<List<LancamentoFinanceiroDTO>>.Success(new List<LancamentoFinanceiroDTO>(1) { resultLancamentoFinanceiro.Value! });
                }
                else
                {
                    return Result<List<LancamentoFinanceiroDTO>>.Fail(resultLancamentoFinanceiro.Error);
                }
            }
            else if (tipoLancamentoConciliacao == TipoLancamentoConciliacao.Transferencia)
            {
                // The transfer amount is always positive, and the statement value's sign places
                // this account on one side. A value of -150 makes it the origin of a 150 transfer.
                // A value of zero, a positive value or null, which becomes 0, makes it the
                // destination.
                var transferencia = new TransferenciaDTO { Data = data, Valor = Math.Abs(valor ?? 0) };
                if (valor < 0)
                {
                    transferencia.LancamentoFinanceiroOrigem = new LancamentoFinanceiroDTO
                    {
                        TipoLancamentoFinanceiro = session.ConfiguracaoFinanceiro?.TipoLancamentoFinanceiroTransferenciaOrigemConta,
                        Valor = Math.Abs(transferencia.Valor),
                        ContaBancaria = conta,
                    };
                }
                else
                {
                    transferencia.LancamentoFinanceiroDestino = new LancamentoFinanceiroDTO
                    {
                        TipoLancamentoFinanceiro = session.ConfiguracaoFinanceiro?.TipoLancamentoFinanceiroTransferenciaDestinoConta,
                        Valor = Math.Abs(transferencia.Valor),
                        ContaBancaria = conta,
                    };
                }

                var transferenciaDialog = DialogHelper.CadastroDialog(transferencia);
                if (transferenciaDialog == null) return Result<List<LancamentoFinanceiroDTO>>.Fail(new Error());

                // The destination is picked only if its account is the very same object as conta;
                // an equal but separate instance falls through to the origin. Nothing is saved to
                // the API in this branch.
                var lancamentoFinanceiro = ReferenceEquals(transferenciaDialog.LancamentoFinanceiroDestino?.ContaBancaria, conta) ? transferenciaDialog.LancamentoFinanceiroDestino : transferenciaDialog.LancamentoFinanceiroOrigem;
                if (lancamentoFinanceiro == null) return Result<List<LancamentoFinanceiroDTO>>.Fail(new Error());

                return Result<List<LancamentoFinanceiroDTO>>.Success(new List<LancamentoFinanceiroDTO>(1)
                {
                    lancamentoFinanceiro
                });
            }
            else if (tipoLancamentoConciliacao == TipoLancamentoConciliacao.BaixaTitulo)
            {
                // The search looks for titles of exactly the absolute amount with Faturados set to
                // false. A positive value searches receivables; zero, a negative value or null
                // searches payables.
                var valorAbs = Math.Abs(valor ?? 0);
                var itensBaixaTitulo = DialogHelper.SelectTitulo(session,
                    new Dominio.Info.SearchTituloInfo()
                    {
                        ValorMinimo = valorAbs,
                        ValorMaximo = valorAbs,
                        TipoTitulo = valor > 0 ? Dominio.Enumerations.TipoTitulo.Receber : Dominio.Enumerations.TipoTitulo.Pagar,
                        Faturados = false
                    });
                // A null or empty selection is treated as a cancel.
                if (itensBaixaTitulo == null || itensBaixaTitulo.Count == 0) return Result<List<LancamentoFinanceiroDTO>>.Fail(new Error());

                var baixaTitulo = DialogHelper.BaixaTitulo(session, itensBaixaTitulo, data, conta);
                if (baixaTitulo == null) return Result<List<LancamentoFinanceiroDTO>>.Fail(new Error());

                var baixaTituloResult = await ApiClient.ApiHandler.BaixaTituloController().Save(baixaTitulo);
                if (baixaTituloResult.IsSuccess)
                {
                    baixaTitulo = baixaTituloResult.Value;
                    // The settlement returned by the API supplies one entry per item, null ones
                    // included. A null settlement or item list gives an empty list.
                    return Result<List<LancamentoFinanceiroDTO>>.Success(baixaTitulo?.Itens?.Select(x => x.LancamentoFinanceiro).ToList() ?? []);
                }
                return Result<List<LancamentoFinanceiroDTO>>.Fail(baixaTituloResult.Error);
            }

            // Any other reconciliation type fails with a default Error.
            return Result<List<LancamentoFinanceiroDTO>>.Fail(new Error());
        }
    }
}
