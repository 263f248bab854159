namespace Dominio.Results
{
    /// <summary>
    /// A failure with its code and the message shown to the user.
    /// </summary>
    public class Error
    {
        public Error() { }

        public Error(int code, string description, ErrorDetails? details = null)
        {
            Code = code;
            Description = description;
            Details = details;
        }

        public int Code { get; set; }
        public string Description { get; set; }
        public ErrorDetails? Details { get; set; }

        public override string ToString() => string.IsNullOrWhiteSpace(Description) ? $"Erro {Code}" : $"{Code} - {Description}";
    }

    /// <summary>
    /// The problem details the server answers with an error.
    /// </summary>
    public class ErrorDetails
    {
        public int? status { get; set; }
        public string title { get; set; }
        public string detail { get; set; }
    }
}
