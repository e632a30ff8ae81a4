/*
 * Extension helpers that test whether a character, or an int holding a character code, is an ASCII
 * digit, and whether a character equals any of a given set.
 */
namespace drarovel
{
    internal static class CharUtils
    {
        public static bool IsNumeric(this char ch)
        {
            return '0' <= ch && ch <= '9';
        }

        public static bool IsNumeric(this int ch)
        {
            // Codes 48 to 57 are the characters '0' to '9'.
            return 48 <= ch && ch <= 57;
        }

        public static bool IsOneOfAny(this char ch, params char[] any)
        {
            for (int i = 0; i < any.Length; i++)
            {
                if (ch == any[i])
                    return true;
            }
            return false;
        }


    }
}
