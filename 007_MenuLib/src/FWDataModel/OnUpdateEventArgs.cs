using System;

namespace FWDataModel
{
    /// <summary>
    /// Raised by the data model when an element value has been changed.
    /// </summary>
    public class OnUpdateEventArgs : EventArgs
    {
        public UUID uuid;
        public string text;

        public OnUpdateEventArgs(UUID uuid, string text)
        {
            this.uuid = uuid;
            this.text = text;
        }
    }
}
