using CsvHelper;
using CsvHelper.Configuration;
using Dominio.DTO;
using Single.Extensions;
using Single.Model;
using System.Globalization;

namespace Single.Helper
{
    /// <summary>
    /// Reads the lines of a corporate card statement from a CSV chosen by the user (";" separated,
    /// pt-BR numbers and dates) with the header columns Data, Descricao, Valor and Final. Final is
    /// matched to the card's last digits; a line without a known card is a charge of the statement,
    /// and a line without a date takes the statement due date.
    /// </summary>
    public class ImportCsvFaturaCartaoCorporativo
    {
        private static readonly CultureInfo PtBr = CultureInfo.GetCultureInfo("pt-BR");

        public List<LancamentoCsvCartaoCorporativo> Importar(DateTime? vencimento, List<ItemCartaoCorporativoDTO> itensCartao)
        {
            var itens = new List<LancamentoCsvCartaoCorporativo>();
            var path = DialogHelper.File(DialogHelper.FilterFile.Csv);
            if (string.IsNullOrWhiteSpace(path))
                return itens;

            using var reader = new StreamReader(path);
            using var csv = new CsvReader(reader, new CsvConfiguration(PtBr) { Delimiter = ";", HasHeaderRecord = true });

            csv.Read();
            csv.ReadHeader();
            var header = csv.HeaderRecord!.Select(x => x.Trim().ToLowerInvariant().RemoveDiacritics()).ToList();
            int iData = header.IndexOf("data"), iDescricao = header.IndexOf("descricao"), iValor = header.IndexOf("valor"), iFinal = header.IndexOf("final");

            while (csv.Read())
            {
                string? Field(int index) => index >= 0 ? csv.GetField(index)?.Trim() : null;

                if (!decimal.TryParse(Field(iValor)?.Replace("R$", ""), NumberStyles.Number, PtBr, out var valor))
                    continue;

                var final = Field(iFinal);
                itens.Add(new LancamentoCsvCartaoCorporativo
                {
                    Data = DateTime.TryParse(Field(iData), PtBr, DateTimeStyles.None, out var data) ? data : vencimento,
                    Descricao = Field(iDescricao),
                    Valor = valor,
                    ItemCartaoId = string.IsNullOrWhiteSpace(final) ? null : itensCartao?.FirstOrDefault(x => x?.Final == final)?.Id
                });
            }

            return itens;
        }
    }
}
