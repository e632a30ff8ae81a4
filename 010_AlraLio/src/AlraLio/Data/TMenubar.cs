using System;

namespace AlraLio.Data
{
    /// <summary>
    /// Indexes of the buttons of the main tool bar (toolStripMain.Items), separators counted.
    /// </summary>
    public static class TMenubar
    {
        /// <summary>
        /// Position of each device button in toolStripMain
        /// </summary>
        public enum ToolbarMain
        {
            TSMAIN_MONITOR_NMEA = 6,
            TSMAIN_MONITOR_DEBUG = 7,
            TSMAIN_VIEW_POSITIOING = 9,
            TSMAIN_VIEW_SIGNAL_LEVEL = 10,
            TSMAIN_VIEW_SKY_VIEW = 11,
            TSMAIN_RECORD_NMEA = 13,
            TSMAIN_RECORD_DEBUG = 14,
            TSMAIN_SEND_COMMAND = 17,
            TSMAIN_VIEW_SEARCH_DB = 19,
        }
    }
}
