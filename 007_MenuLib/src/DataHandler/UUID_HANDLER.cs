using System;

namespace DataHandler
{
    /// <summary>
    /// Names the handler run for a menu, a group or an element: "UUID_NO_HANDLER" or empty for
    /// none, "EXCLUDED", or a handler expression (see Handler).
    /// </summary>
    [Serializable()]
    public class UUID_HANDLER
    {
        public string ID { get; set; }

        public UUID_HANDLER()
        {
        }
    } // class
} // namespace
