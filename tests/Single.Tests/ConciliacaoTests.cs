using Single.Extensions;

namespace Single.Tests
{
    /// <summary>
    /// ConciliacaoBancariaHelper.OpenOfxFile takes its path from an open-file dialog (WPF), so the
    /// import is run here from the step after it: the statement read and turned into transactions.
    /// </summary>
    public class ConciliacaoTests
    {
        [Fact]
        public void ImportOfx_ReadsTheAccountAndSignedTransactions()
        {
            const string ofx = """
                OFXHEADER:100
                DATA:OFXSGML

                <OFX><BANKMSGSRSV1><STMTTRNRS><STMTRS><CURDEF>BRL
                <BANKACCTFROM><BANKID>0341<ACCTID>1234-5</BANKACCTFROM>
                <BANKTRANLIST>
                <STMTTRN><TRNTYPE>DEBIT<DTPOSTED>20240105093000[-3:BRT]<TRNAMT>-150,25<MEMO>Tarifa &amp; juros</STMTTRN>
                <STMTTRN><TRNTYPE>CREDIT<DTPOSTED>20240105<TRNAMT>1000.00<NAME>Cliente A</STMTTRN>
                </BANKTRANLIST></STMTRS></STMTTRNRS></BANKMSGSRSV1></OFX>
                """;
            using var reader = new StreamReader(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(ofx)));

            var extract = OFXParser.Parser.GenerateExtract(reader);
            var transacoes = extract.GetTransactions();

            Assert.Equal("1234-5", extract.BankAccount.AccountCode);
            Assert.Equal([-150.25m, 1000m], transacoes.Select(x => x.Value));
            Assert.Equal(["Tarifa & juros", "Cliente A"], transacoes.Select(x => x.Description));
            Assert.Equal(["DEBIT", "CREDIT"], transacoes.Select(x => x.Type));
            Assert.Equal([new DateTime(2024, 1, 5, 9, 30, 0), new DateTime(2024, 1, 5)], transacoes.Select(x => x.Date));
        }
    }
}
