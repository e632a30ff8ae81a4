using System;

namespace MenuLib
{
    /// <summary>
    /// Raised by an element of a menu when its value changes.
    /// </summary>
    public class ElementFormatEventArgs : EventArgs
    {
        /// <summary>
        /// The element changed.
        /// </summary>
        public MenuElementInterface MEI { get; private set; }
        /// <summary>
        /// Whether the menu the element leads to is fulfilled, as it stood after the change.
        /// </summary>
        public bool Fullfilled { get; private set; }

        public ElementFormatEventArgs(MenuElementInterface mei, bool fullfilled)
        {
            MEI = mei;
            Fullfilled = fullfilled;
        }
    } // class
} // namespace
