/*
 * Provides accent stripping and length truncation for strings.
 */
using System.Text;
using System.Globalization;

namespace Single.Extensions
{
    public static class StringExtensions
    {
        public static string RemoveDiacritics(this string str)
        {
            // FormD splits an accented letter into its base letter plus combining marks, which the
            // loop drops, so "São" becomes "Sao". FormC at the end recomposes whatever remains.
            var normalized = str.Normalize(NormalizationForm.FormD);
            var sb = new StringBuilder();
            foreach (var c in normalized)
            {
                var unicodeCategory = CharUnicodeInfo.GetUnicodeCategory(c);
                if (unicodeCategory != UnicodeCategory.NonSpacingMark)
                {
                    sb.Append(c);
                }
            }
            return sb.ToString().Normalize(NormalizationForm.FormC);
        }

        public static string MaxSize(this string str, int maxLength)
        {

            // Keeps the first maxLength characters, so "abcdef" with 4 gives "abcd". A negative
            // maxLength always passes this test and makes Substring throw.
            if (str.Length > maxLength)
            {
                str = str.Substring(0, maxLength);
            }
         
            return str;
        }
    }
}
