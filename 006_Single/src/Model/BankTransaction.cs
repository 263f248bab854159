/*
 * Plain data holder for one bank transaction: amount, date, description and type.
 */
namespace Single.Model
{
    public class BankTransaction
    {
        public decimal Value { get; set; }

        public DateTime Date { get; set; }

        public string? Description { get; set; }
        public string? Type { get; set; }
    }
}
