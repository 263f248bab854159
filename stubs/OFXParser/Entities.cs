// Stand-in for the OFX parser's entities, written from 006_Single's callers (Extensions/OfxExtensions.cs,
// Helper/ConciliacaoBancariaHelper.cs).
namespace OFXParser.Entities
{
    /// <summary>A bank statement read from an OFX file.</summary>
    public class Extract
    {
        public BankAccount BankAccount { get; } = new BankAccount();

        public List<Transaction> Transactions { get; } = new List<Transaction>();
    }

    /// <summary>The statement's account (ACCTID).</summary>
    public class BankAccount
    {
        public string AccountCode { get; set; } = string.Empty;
    }

    /// <summary>One statement line (STMTTRN).</summary>
    public class Transaction
    {
        /// <summary>Posting date (DTPOSTED).</summary>
        public DateTime Date { get; set; }

        /// <summary>MEMO, or NAME when there is no MEMO.</summary>
        public string Description { get; set; } = string.Empty;

        /// <summary>TRNTYPE, e.g. CREDIT, DEBIT.</summary>
        public string Type { get; set; } = string.Empty;

        /// <summary>Signed amount (TRNAMT): negative for money going out.</summary>
        public decimal TransactionValue { get; set; }
    }
}

namespace DataC.OFXParser
{
    // Namespace only imported by 006_Single; no type of it is used.
    internal static class NamespaceMarker
    {
    }
}
