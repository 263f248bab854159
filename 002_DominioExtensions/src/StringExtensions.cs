/*
 * Small string helpers for stripping accents, pulling text between two markers and checking for
 * digit-only input.
 */
using System.Globalization;
using System.Text;

namespace Dominio.Extensions
{
    public static class StringExtensions
    {
        #region Métodos Públicos

        /// <summary>
        /// FormD splits an accented letter into its base letter plus combining marks. Those marks
        /// are dropped before recomposing, so "São" becomes "Sao".
        /// </summary>
        public static string RemoveDiacritics(this string str)
        {
            string normalizedString = str.Normalize(NormalizationForm.FormD);
            StringBuilder stringBuilder = new StringBuilder();

            foreach (char c in normalizedString)
            {
                UnicodeCategory unicodeCategory = CharUnicodeInfo.GetUnicodeCategory(c);
                if (unicodeCategory != UnicodeCategory.NonSpacingMark)
                {
                    stringBuilder.Append(c);
                }
            }

            return stringBuilder.ToString().Normalize(NormalizationForm.FormC);
        }

        public static string GetTagContent(this string value, string startTag, string endTag)
        {
            if (string.IsNullOrWhiteSpace(value) || string.IsNullOrWhiteSpace(startTag) || string.IsNullOrWhiteSpace(endTag))
                return string.Empty;

            // Only the first occurrence of each marker is used: "<a>x</a>" with "<a>" and "</a>"
            // gives "x". Blank input or a missing marker returns an empty string.
            if (value.Contains(startTag) && value.Contains(endTag))
            {
                int startIndex = value.IndexOf(startTag) + startTag.Length;
                return value.Substring(startIndex, value.IndexOf(endTag) - startIndex);
            }

            return string.Empty;
        }

        public static string GetTag(this string value, string startTag, string endTag)
        {
            if (string.IsNullOrWhiteSpace(value) || string.IsNullOrWhiteSpace(startTag) || string.IsNullOrWhiteSpace(endTag))
                return string.Empty;

            if (value.Contains(startTag) && value.Contains(endTag))
            {
                // Uses the same lookup as GetTagContent but keeps the markers, giving "<a>x</a>".
                int startIndex = value.IndexOf(startTag);
                return value.Substring(startIndex, value.IndexOf(endTag) + endTag.Length - startIndex);
            }

            return string.Empty;
        }

        public static bool OnlyNumbers(this string str)
        {
            if (string.IsNullOrWhiteSpace(str))
                return false;

            foreach (char c in str)
            {
                // Only ASCII 0-9 pass, so "12 3" or "-1" fails; blank input is also false.
                if (c < '0' || c > '9')
                    return false;
            }

            return true;
        }

        #endregion
    }
}
