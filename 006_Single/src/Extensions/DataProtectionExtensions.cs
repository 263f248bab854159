/*
 * Encrypts and decrypts strings with Windows DPAPI through ProtectedData and moves the ciphertext
 * as Base64 text. Decryption needs the same entropy string and scope that were used when
 * protecting.
 */
using System.Security.Cryptography;
using System.Text;

namespace Single.Extensions
{
    public static class DataProtectionExtensions
    {
        public static string Protect(this string clearText, string optionalEntropy = null, DataProtectionScope scope = DataProtectionScope.CurrentUser)
        {
            ArgumentNullException.ThrowIfNull(clearText, nameof(clearText));

            var clearBytes = Encoding.UTF8.GetBytes(clearText);

            // Blank or whitespace entropy is treated the same as no entropy.
            var optionalEntropyBytes = string.IsNullOrWhiteSpace(optionalEntropy)
                                                    ? null
                                                    : Encoding.UTF8.GetBytes(optionalEntropy);

            // With CurrentUser scope, only the same Windows user can decrypt the result.
            var protectedBytes = ProtectedData.Protect(clearBytes, optionalEntropyBytes, scope);

            return Convert.ToBase64String(protectedBytes);
        }

        public static string Unprotect(this string encryptedText, string optionalEntropy = null, DataProtectionScope scope = DataProtectionScope.CurrentUser)
        {
            ArgumentNullException.ThrowIfNull(encryptedText);

            // Text that is not valid Base64 throws FormatException before decryption is attempted.
            var encryptedBytes = Convert.FromBase64String(encryptedText);
            var optionalEntropyBytes = string.IsNullOrWhiteSpace(optionalEntropy) ? null : Encoding.UTF8.GetBytes(optionalEntropy);
            // Throws CryptographicException if the entropy, scope or user differs from the one
            // used to protect.
            var clearBytes = ProtectedData.Unprotect(encryptedBytes, optionalEntropyBytes, scope);
            return Encoding.UTF8.GetString(clearBytes);
        }
    }

}
