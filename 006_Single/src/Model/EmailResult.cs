/*
 * Outcome of sending an email: a success flag and an optional message.
 */
namespace Single.Model
{
    public class EmailResult
    {
        public bool Success { get; set; }
        public string? Message { get; set; }
    }
}
