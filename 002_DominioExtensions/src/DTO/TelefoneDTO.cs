namespace Dominio.DTO
{
    public class TelefoneDTO : EntityDTO
    {
        public string DDD { get; set; }
        public string Numero { get; set; }
        public string Observacao { get; set; }

        /// <summary>
        /// Area code and number, without the note.
        /// </summary>
        public string ToStringSemObs() => $"({DDD}) {Numero}";

        /// <summary>
        /// Digits only, area code first, as the NF-e phone field takes them.
        /// </summary>
        public long? ToFoneNfe() => long.TryParse(new string($"{DDD}{Numero}".Where(char.IsDigit).ToArray()), out long fone) ? fone : null;

        public override string ToString() => string.IsNullOrWhiteSpace(Observacao) ? ToStringSemObs() : $"{ToStringSemObs()} - {Observacao}";
    }
}
