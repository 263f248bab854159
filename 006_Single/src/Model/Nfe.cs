/*
 * List row for an electronic invoice: code, recipient, access key, status code and reason, and
 * property pairs for an expandable detail view.
 */
namespace Single.Model
{
    public class Nfe
    {
        public long? Codigo { get; set; }
        public string? Destinatario { get; set; }
        public string? Chave { get; set; }
        public int cStat { get; set; }
        public string? xMotivo { get; set; }
        public List<PropertiesNfe>? Properties { get; set; }
        public bool IsExpanded { get; set; } = false;

        /// <summary>
        /// Sets the status code and reason and returns the same instance, so a failure can be built
        /// and returned in one expression.
        /// </summary>
        public Nfe Error(int cStat, string error)
        {
            this.cStat = cStat;
            this.xMotivo = error;
            return this;
        }
        /// <summary>
        /// Shows code and recipient, and adds the key after a colon when it is not blank, as in "12
        /// - Name: key".
        /// </summary>
        public override string ToString()
        {
            string teste = $"{Codigo} - {Destinatario}";

            if (!string.IsNullOrWhiteSpace(Chave))
            {
                teste += $": {Chave}";
            }

            return teste;
        }

        public class PropertiesNfe
        {
            public string? Property { get; set; }
            public string? Value { get; set; }
        }
    }
}
