/*
 * Turns the parsed OFX extract's transactions into BankTransaction models, copying date,
 * description and type and casting the value to decimal.
 */
using OFXParser.Entities;
using Single.Model;

namespace Single.Extensions;

public static class OfxExtensions
{
    public static List<BankTransaction> GetTransactions(this Extract extract)
    {
        return extract.Transactions.Select(x => new BankTransaction
        {
            Date = x.Date,
            Description = x.Description,
            Type = x.Type,
            Value = (decimal)x.TransactionValue
        }).ToList();
    }
}
