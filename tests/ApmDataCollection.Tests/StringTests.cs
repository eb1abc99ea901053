/*
 * ComputeSha256Hash must give lowercase hex and return "" for a whitespace-only input.
 * SubstringSafe must never throw and instead clamps to the string.
 */
using Xunit;

namespace ApmDataCollection.Tests
{
    public class StringTests
    {
        [Theory]
        [InlineData("abc", "ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad")]
        [InlineData(" ", "")]
        public void ComputeSha256HashGivesTheHexDigest(string rawData, string expected)
        {
            Assert.Equal(expected, ApmDataHelper.ComputeSha256Hash(rawData));
        }

        /// <summary>
        /// Traced: a negative start counts as 0, a start at the end gives "", and start 4 with
        /// length 5 in "abcdef" is cut to "ef".
        /// </summary>
        [Theory]
        [InlineData(null, 0, 3, "")]
        [InlineData("abcdef", -2, 3, "abc")]
        [InlineData("abcdef", 1, 0, "")]
        [InlineData("abcdef", 6, 1, "")]
        [InlineData("abcdef", 4, 5, "ef")]
        [InlineData("abcdef", 1, 3, "bcd")]
        public void SubstringSafeStaysInsideTheString(string str, int startIndex, int length, string expected)
        {
            Assert.Equal(expected, str.SubstringSafe(startIndex, length));
        }
    }
}
