// Stand-in for the OFX parser, written from 006_Single's callers (Helper/ConciliacaoBancariaHelper.cs).
using System.Globalization;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using OFXParser.Entities;

namespace OFXParser
{
    public static class Parser
    {
        // An OFX tag with the text after it. In the SGML form (OFX 1.x) leaf elements have no end
        // tag, in the XML form (OFX 2.x) they do; reading the text up to the next tag covers both.
        private static readonly Regex Tag = new Regex(@"<(/?)([A-Za-z0-9.]+)>([^<]*)", RegexOptions.Compiled);

        /// <summary>Reads the account code and the transactions of an OFX statement (SGML or XML form).</summary>
        public static Extract GenerateExtract(StreamReader reader)
        {
            string content = reader.ReadToEnd();
            int start = content.IndexOf("<OFX>", StringComparison.OrdinalIgnoreCase);
            if (start < 0)
                throw new FormatException("The file is not an OFX statement: no <OFX> element.");

            var extract = new Extract();
            Transaction? current = null;
            foreach (Match match in Tag.Matches(content, start))
            {
                bool isEnd = match.Groups[1].Value == "/";
                string name = match.Groups[2].Value.ToUpperInvariant();
                string value = WebUtility.HtmlDecode(match.Groups[3].Value.Trim());

                if (name == "STMTTRN")
                {
                    if (current != null)
                        extract.Transactions.Add(current);
                    current = isEnd ? null : new Transaction();
                    continue;
                }
                if (isEnd || value.Length == 0)
                    continue;

                if (name == "ACCTID" && extract.BankAccount.AccountCode.Length == 0)
                    extract.BankAccount.AccountCode = value;
                else if (current != null)
                    SetField(current, name, value);
            }
            if (current != null)
                extract.Transactions.Add(current);
            return extract;
        }

        private static void SetField(Transaction transaction, string name, string value)
        {
            switch (name)
            {
                case "TRNTYPE":
                    transaction.Type = value;
                    break;
                case "DTPOSTED":
                    transaction.Date = ParseDate(value);
                    break;
                case "TRNAMT":
                    transaction.TransactionValue = ParseAmount(value);
                    break;
                case "MEMO":
                    transaction.Description = value;
                    break;
                case "NAME":
                    if (transaction.Description.Length == 0)
                        transaction.Description = value;
                    break;
            }
        }

        /// <summary>OFX date: YYYYMMDD, optionally followed by HHMMSS, milliseconds and a [zone] (not applied).</summary>
        private static DateTime ParseDate(string value)
        {
            string digits = new string(value.TakeWhile(char.IsDigit).ToArray());
            if (digits.Length < 8)
                throw new FormatException($"Invalid OFX date '{value}'.");
            string format = digits.Length >= 14 ? "yyyyMMddHHmmss" : "yyyyMMdd";
            return DateTime.ParseExact(digits[..format.Length], format, CultureInfo.InvariantCulture);
        }

        /// <summary>OFX amount: signed, with '.' or (as some banks write) ',' as decimal separator.</summary>
        private static decimal ParseAmount(string value)
        {
            string normalized = value.Contains('.') ? value.Replace(",", string.Empty) : value.Replace(',', '.');
            return decimal.Parse(normalized, NumberStyles.Number, CultureInfo.InvariantCulture);
        }
    }
}
