using Single.Extensions;

namespace Single.Tests
{
    /// <summary>
    /// ConciliacaoBancariaHelper.OpenOfxFile takes its path from an open-file dialog (WPF), so the
    /// import is run here from the step after it: the statement read by the OFX stand-in, then
    /// turned into the program's transactions by GetTransactions.
    /// </summary>
    public class ConciliacaoTests
    {
        [Fact]
        public void ImportOfx_TurnsEachStatementEntryIntoATransaction()
        {
            const string ofx = """
                <OFX><BANKACCTFROM><ACCTID>1234-5</BANKACCTFROM><BANKTRANLIST>
                <STMTTRN><TRNTYPE>DEBIT<DTPOSTED>20240105<TRNAMT>-150.25<MEMO>Tarifa</STMTTRN>
                <STMTTRN><TRNTYPE>CREDIT<DTPOSTED>20240106<TRNAMT>1000.00<MEMO>Cliente A</STMTTRN>
                </BANKTRANLIST></OFX>
                """;
            using var reader = new StreamReader(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(ofx)));

            var transacoes = OFXParser.Parser.GenerateExtract(reader).GetTransactions();

            Assert.Equal([(-150.25m, "Tarifa", "DEBIT", new DateTime(2024, 1, 5)), (1000m, "Cliente A", "CREDIT", new DateTime(2024, 1, 6))],
                transacoes.Select(x => (x.Value, x.Description, x.Type, x.Date)));
        }
    }
}
