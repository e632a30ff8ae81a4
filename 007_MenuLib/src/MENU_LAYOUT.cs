using System;
using System.Collections.Generic;

namespace MenuLib
{
    /// <summary>
    /// This class defines the graphic layout of an element of the Wizard menu.
    /// </summary>
    [Serializable()]
    public class MENU_LAYOUT
    {
        /// <summary>
        /// Parsed from the menu files through DLAYOUT. Unknown keywords become NATIVE.
        /// </summary>
        public LAYOUT Layout { get; set; }

        /// <summary>
        /// Layout keywords accepted in the menu files.
        /// </summary>
        public static Dictionary<string, LAYOUT> DLAYOUT = new Dictionary<string, LAYOUT>()
        {
            { "NATIVE", LAYOUT.NATIVE },
            { "NATIV", LAYOUT.NATIVE },
            { "CHECKBOX", LAYOUT.CHECKBOX },
            { "RADIOBOX", LAYOUT.RADIOBOX },
            { "CHECK_BOX", LAYOUT.CHECKBOX },
            { "RADIO_BOX", LAYOUT.RADIOBOX },
            { "STRING", LAYOUT.STRING },
            { "TEXT", LAYOUT.TEXT },
            { "IMAGE_IN_LINE", LAYOUT.IMAGE_IN_LINE },
            { "IMAGE_COMBO_BOX", LAYOUT.IMAGE_COMBO_BOX },
            { "IMAGE_RADIO_BOX", LAYOUT.IMAGE_RADIO_BOX },
            { "IMAGE_BACKGROUND", LAYOUT.IMAGE_BACKGROUND }
        };

        /// <summary>
        /// This enum defines the kind of widget used for an element.
        /// </summary>
        public enum LAYOUT
        {
            NATIVE = 0,

            CHECKBOX = 1,

            RADIOBOX = 2,

            IMAGE_IN_LINE = 3,

            IMAGE_COMBO_BOX = 4,

            IMAGE_RADIO_BOX = 5,

            IMAGE_BACKGROUND = 6,

            STRING = 7,

            TEXT = 8,
        }
    } // class
} // namespace
