/*
 * Checks the string helpers that strip accents, read the first tagged value out of XML text and
 * test for digits.
 */
using Dominio.Extensions;

namespace Dominio.Tests
{
    public class StringExtensionsTests
    {
        [Fact]
        public void RemoveDiacriticsKeepsBaseLetters()
        {
            Assert.Equal("acao Sao Paulo", "ação São Paulo".RemoveDiacritics());
        }

        [Fact]
        public void GetTagContentReadsBetweenTheFirstTags()
        {
            const string xml = "<cStat>100</cStat><cStat>200</cStat>";

            // Only the first cStat is read. An absent tag gives an empty string, and GetTag keeps
            // the tags around the content.
            Assert.Equal("100", xml.GetTagContent("<cStat>", "</cStat>"));
            Assert.Equal("<cStat>100</cStat>", xml.GetTag("<cStat>", "</cStat>"));
            Assert.Equal(string.Empty, xml.GetTagContent("<xMotivo>", "</xMotivo>"));
            Assert.Equal(string.Empty, " ".GetTag("<cStat>", "</cStat>"));
        }

        [Fact]
        public void OnlyNumbersAcceptsAsciiDigitsOnly()
        {
            Assert.True("0123456789".OnlyNumbers());
            Assert.False("".OnlyNumbers());
            // Digits from other scripts are refused, and so is an empty string.
            Assert.False("١٢٣".OnlyNumbers());
        }
    }
}
