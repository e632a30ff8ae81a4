namespace FWDataModel
{
    /// <summary>
    /// Structures shared by the data model and its users.
    /// </summary>
    public class USettingsStruct
    {
        /// <summary>
        /// Type of an element value. The data model stores four kinds of value: TYPE_INTEGER
        /// (boxed as UInt64), TYPE_BITMAP (boxed as Int64), TYPE_LITTERAL (string) and TYPE_FLOAT
        /// (double). The other names are the ones the menus and the builders use for the same
        /// kinds: UNSIGNED, ENUM and UINT64 are integers, SIGNED and INT are bitmaps, STRING is
        /// a litteral and FLOAT a float. BOOL, UINT and UINT32 are kinds of their own that the
        /// data-model file may name; they are stored like integers (UINT32 as Int64).
        /// </summary>
        public enum TYPE
        {
            TYPE_INTEGER = 0,
            TYPE_BITMAP = 1,
            TYPE_LITTERAL = 2,
            TYPE_FLOAT = 3,
            BOOL = 4,
            UINT = 5,
            UINT32 = 6,

            UNSIGNED = TYPE_INTEGER,
            ENUM = TYPE_INTEGER,
            UINT64 = TYPE_INTEGER,
            SIGNED = TYPE_BITMAP,
            INT = TYPE_BITMAP,
            STRING = TYPE_LITTERAL,
            FLOAT = TYPE_FLOAT,
        }
    }
}
