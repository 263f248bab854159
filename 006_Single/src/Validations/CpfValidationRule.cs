/*
 * A WPF validation rule that accepts a bound value only when it is a string that passes the IsCpf
 * extension check.
 */
using System.Globalization;
using System.Windows.Controls;
using Dominio.Extensions;

namespace Single.Validations
{
    public class CpfValidationRule :ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // Non-string values, including null, become null here and so fail.
            string texto = value as string;
            if (texto is null) 
                return new ValidationResult(false, "Cpf inválido");

            if (!texto.IsCpf()) 
                return new ValidationResult(false, "Cpf inválido");

            return new ValidationResult(true, string.Empty);
        }
    }
}
