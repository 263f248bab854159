namespace Dominio.Extensions
{
    /// <summary>
    /// CPF and CNPJ checks and the stripping of their punctuation.
    /// </summary>
    public static class DocumentoExtensions
    {
        /// <summary>
        /// Keeps letters and digits only, so "123.456.789-09" becomes "12345678909".
        /// </summary>
        public static string RemoveSpecialChars(this string? value)
        {
            return value == null ? string.Empty : new string(value.Where(char.IsLetterOrDigit).ToArray());
        }

        /// <summary>
        /// 11 digits, not all the same, with both check digits right. Punctuation is ignored.
        /// </summary>
        public static bool IsCpf(this string? cpf)
        {
            string digitos = new string((cpf ?? string.Empty).Where(char.IsDigit).ToArray());
            if (digitos.Length != 11 || digitos.Distinct().Count() == 1)
                return false;

            return digitos[9] - '0' == DigitoVerificador(digitos[..9], 10)
                && digitos[10] - '0' == DigitoVerificador(digitos[..10], 11);
        }

        /// <summary>
        /// 14 digits, not all the same, with both check digits right. Punctuation is ignored.
        /// </summary>
        public static bool IsCnpj(this string? cnpj)
        {
            string digitos = new string((cnpj ?? string.Empty).Where(char.IsDigit).ToArray());
            if (digitos.Length != 14 || digitos.Distinct().Count() == 1)
                return false;

            return digitos[12] - '0' == DigitoCnpj(digitos[..12])
                && digitos[13] - '0' == DigitoCnpj(digitos[..13]);
        }

        private static int DigitoVerificador(string digitos, int pesoInicial)
        {
            int soma = 0;
            for (int i = 0; i < digitos.Length; i++)
                soma += (digitos[i] - '0') * (pesoInicial - i);

            int resto = soma % 11;
            return resto < 2 ? 0 : 11 - resto;
        }

        private static int DigitoCnpj(string digitos)
        {
            // Weights run 2..9 from the right and then start again at 2.
            int soma = 0;
            for (int i = 0; i < digitos.Length; i++)
                soma += (digitos[digitos.Length - 1 - i] - '0') * (2 + i % 8);

            int resto = soma % 11;
            return resto < 2 ? 0 : 11 - resto;
        }
    }
}
