using System;

namespace FWDataModel
{
    /// <summary>
    /// Raised by the data model when a value is refused or a file cannot be read.
    /// </summary>
    public class OnErrorEventArgs : EventArgs
    {
        public EVENT_TYPE EventType;
        public UUID uuid;
        public string text;

        public OnErrorEventArgs(EVENT_TYPE type, UUID uuid, string text)
        {
            this.EventType = type;
            this.uuid = uuid;
            this.text = text;
        }
    }
}
