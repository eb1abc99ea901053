/*
 * A substring that clamps out-of-range arguments and returns an empty string instead of throwing.
 */
namespace ApmDataCollection
{
    public static class StringExtension
    {
        public static string SubstringSafe(this string str, int startIndex, int length)
        {
            // Whitespace-only input also returns empty, even though it has characters.
            if (string.IsNullOrWhiteSpace(str))
            {
                return string.Empty;
            }

            if (startIndex < 0)
            {
                startIndex = 0;
            }

            if (length <= 0)
            {
                return string.Empty;
            }

            var strLen = str.Length;
            if (startIndex >= strLen)
            {
                return string.Empty;
            }

            // A length that runs past the end is cut back, e.g. ("abcdef", 4, 6) returns "ef".
            if (startIndex + length > strLen)
            {
                return str.Substring(startIndex);
            }

            return str.Substring(startIndex, length);
        }
    }
}
