/*
 * A WPF validation rule that fails null, empty or whitespace-only input with a Portuguese message
 * and accepts any other text.
 */
using System.Globalization;
using System.Windows.Controls;

namespace Single.Validations
{
    /// <summary>
    /// Fails for empty or whitespace-only text.
    /// </summary>
    public class TextEmptyValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // A non-string value becomes null through "as", so it fails too; "  " fails, while "
            // a" passes.
            if (string.IsNullOrWhiteSpace(value as string))
                return new ValidationResult(false, "Campo deve ser preenchido");

            return ValidationResult.ValidResult;
        }
    }
}
