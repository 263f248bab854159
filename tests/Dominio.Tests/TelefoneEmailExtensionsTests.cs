/*
 * Checks e-mail and phone validation on plain strings.
 */
using Dominio.Extensions;

namespace Dominio.Tests
{
    public class TelefoneEmailExtensionsTests
    {
        [Fact]
        public void IsValidEmailTrimsAndRejectsMalformed()
        {
            Assert.True(" contato@empresa.com.br ".IsValidEmail());
            Assert.False("contato.empresa.com.br".IsValidEmail());
            Assert.False(" ".IsValidEmail());
        }

        [Fact]
        public void IsValidPhoneIgnoresCommonSeparatorsAndNeedsFiveToFifteenDigits()
        {
            // The plus sign, spaces, parentheses and hyphens are dropped, leaving 13 digits, while
            // 1234 has only four.
            Assert.True("+55 (11) 98765-4321".IsValidPhone());
            Assert.False("1234".IsValidPhone());
            Assert.False("".IsValidPhone());
        }
    }
}
