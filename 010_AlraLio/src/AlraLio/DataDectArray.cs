/*
 * Shared table of delimiter strings, each looked up by an EnumData member's position.
 */
namespace AlraLio
{
    public static class DataDectArray
    {
        /// <summary>
        /// Order must match EnumData, since casting a member to int gives its string's index here.
        /// </summary>
        public static string[] vecData = {"$", "*", "\n", "\r", ",",};

        //constanti indici per array
        public enum EnumData
        {
            E_STRING_DOLLAR,
            E_STRING_ASTERISK,
            E_STRING_NEW_LINE,
            E_STRING_CAR_RETURN,
            E_MES_FIELD_SEPARATOR,
        }
    }
}
