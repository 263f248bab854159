/*
 * Format checks for email addresses and phone numbers that return false instead of throwing.
 */
using System.Net.Mail;
using System.Text.RegularExpressions;

namespace Dominio.Extensions
{
    public static class TelefoneEmailExtensions
    {
        public static bool IsValidEmail(this string email)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(email))
                    return false;

                email = email.Trim();

                // MailAddress throws on text it can't parse, and that throw is what becomes false.
                var _ = new MailAddress(email);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool IsValidPhone(this string phone)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(phone))
                    return false;

                // Common separators are removed first: "+55 (11) 91234-5678" becomes
                // "5511912345678", which has 13 digits and passes the 5-to-15-digit check.
                phone = phone.Trim()
                    .Replace(" ", "")
                    .Replace("+", "")
                    .Replace("-", "")
                    .Replace("(", "")
                    .Replace(")", "");

                return Regex.Match(phone, @"^\d{5,15}$").Success;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
