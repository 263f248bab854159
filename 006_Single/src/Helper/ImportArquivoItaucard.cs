using ExcelDataReader;
using Single.Interfaces;
using Single.Model;
using Single.Services;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Single.Helper
{
    /// <summary>
    /// Reads an Itaucard corporate statement exported as a spreadsheet (.xlsx), first sheet only:
    /// a row holding "Vencimento" and a date gives the due date; a row holding "final NNNN" starts
    /// the entries of that card; a row holding "Encargos" starts the statement charges; every row
    /// whose first cell is a date and whose last filled cell is a number is an entry (date,
    /// description, value). Entries before any section are charges.
    /// </summary>
    public class ImportArquivoItaucard : IImportArquivoCartaoCorporativo
    {
        private static readonly CultureInfo PtBr = CultureInfo.GetCultureInfo("pt-BR");

        public FaturaCartaoCorporativo? Importar(ISessionService session)
        {
            var path = DialogHelper.File(DialogHelper.FilterFile.Xlsx, session?.Settings?.UltimoCaminhoArquivo ?? "");
            if (string.IsNullOrWhiteSpace(path))
                return null;

            using var stream = File.OpenRead(path);
            using var reader = ExcelReaderFactory.CreateReader(stream);

            var fatura = new FaturaCartaoCorporativo { Cartoes = [], Encargos = [] };
            List<LancamentoCartaoCorporativo> atual = fatura.Encargos;

            while (reader.Read())
            {
                var cells = Enumerable.Range(0, reader.FieldCount).Select(reader.GetValue).Where(x => x != null && !string.IsNullOrWhiteSpace(x.ToString())).ToList();
                if (cells.Count == 0)
                    continue;

                var texto = string.Join(" ", cells);
                var final = Regex.Match(texto, @"final\s*(\d{4})", RegexOptions.IgnoreCase);

                if (texto.Contains("vencimento", StringComparison.OrdinalIgnoreCase))
                {
                    fatura.Data ??= cells.Select(ToDate).FirstOrDefault(x => x != null);
                }
                else if (final.Success)
                {
                    var cartao = new CartaoCorporativoFatura { Final = final.Groups[1].Value, Lancamentos = [] };
                    fatura.Cartoes.Add(cartao);
                    atual = cartao.Lancamentos;
                }
                else if (texto.Contains("encargos", StringComparison.OrdinalIgnoreCase))
                {
                    atual = fatura.Encargos;
                }
                else if (cells.Count >= 2 && ToDate(cells[0]) is DateTime data && ToDecimal(cells[^1]) is decimal valor)
                {
                    atual.Add(new LancamentoCartaoCorporativo
                    {
                        Data = data,
                        Descricao = string.Join(" ", cells.Skip(1).Take(cells.Count - 2)).Trim(),
                        Valor = valor
                    });
                }
            }

            if (fatura.Data == null)
                throw new InvalidDataException("Vencimento da fatura não encontrado no arquivo");

            return fatura;
        }

        private static DateTime? ToDate(object cell) => cell switch
        {
            DateTime date => date,
            string text when DateTime.TryParse(text.Trim(), PtBr, DateTimeStyles.None, out var date) => date,
            _ => null
        };

        private static decimal? ToDecimal(object cell) => cell switch
        {
            double number => (decimal)number,
            decimal number => number,
            string text when decimal.TryParse(text.Replace("R$", "").Trim(), NumberStyles.Number, PtBr, out var number) => number,
            _ => null
        };
    }
}
