/*
 * Holds a GNSS receiver's settings: enabled constellations and output routing as bit-flag enums,
 * plus the debug mode and the TCXO frequency as single enum values. Write-only properties either
 * OR a flag into the current set or clear it, so several flags can be set one after another
 * without replacing earlier ones. The Is* methods test whether every bit of the given flag is
 * present. The reset methods restore the defaults for their own section only.
 */
using System;

namespace AlraLio.GNSSConfig
{
    public class GNSSConfiguration
    {
        #region GNSS Constellations flags
        [Flags]
        public enum CONSTELLATION
        {
            E_NONE                  = 0,
            E_GPS_ENABLE            = (1 << 0),
            E_SBAS_ENABLE           = (1 << 1),
            E_GALILEO_ENABLE        = (1 << 2),
            E_BEIDOU_ENABLE         = (1 << 3),
            E_QZSS_ENABLE           = (1 << 4),
            E_GLONASS_ENABLE        = (1 << 5),
        };

        public CONSTELLATION GNSSConstellations;

        /// <summary>
        /// Adding GPS (1) and then GALILEO (4) leaves the value at 5.
        /// </summary>
        public CONSTELLATION SetConstFlag   { set { this.GNSSConstellations = this.GNSSConstellations | value; } }

        public CONSTELLATION UnSetConstFlag { set { this.GNSSConstellations = this.GNSSConstellations & (~value); } }

        public bool IsConstSet(CONSTELLATION flag)
        {
            // A combined flag is true only if all of its bits are set, and E_NONE is always true
            // because anything ANDed with 0 equals 0.
            return (((this.GNSSConstellations) & (flag)) == (flag));
        }

        public void ResetConstFlags()
        {
            this.GNSSConstellations = CONSTELLATION.E_NONE;
        }
        #endregion GNSS Constellations flags

        #region Debug Messages (E_DEBUG_MESSAGES_ON/E_DEBUG_MESSAGES_OFF)
        public enum DEBUG_MODE
        {
            /// <summary>
            /// ON is 0, so default(DEBUG_MODE) means ON; the field below sets OFF explicitly.
            /// </summary>
            E_DEBUG_MESSAGES_ON   = 0,
            E_DEBUG_MESSAGES_OFF  = 1
        }

        public DEBUG_MODE Debug_mode = DEBUG_MODE.E_DEBUG_MESSAGES_OFF;
        public DEBUG_MODE SetDebugMessages { set { this.Debug_mode = value; } }
        #endregion Debug Messages (E_DEBUG_MESSAGES_ON/E_DEBUG_MESSAGES_OFF)

        #region Output Redirection (UART/USB/SDCard)
        [Flags]
        public enum OUTPUT_REDIRECTION
        {
            E_DEBUG_TO_UART = (1 << 0),
            E_DEBUG_TO_USB  = (1 << 1),
            E_DEBUG_TO_SDCARD = (1 << 2),

            /// <summary>
            /// Bit 3 is never used, so NMEA flags start at bit 4.
            /// </summary>
            E_NMEA_TO_UART  = (1 << 4),
            E_NMEA_TO_USB   = (1 << 5),
            E_NMEA_TO_SDCARD = (1 << 6)
        }

        /// <summary>
        /// Defaults to 0x11 (17), sending both debug and NMEA output to UART.
        /// </summary>
        public OUTPUT_REDIRECTION Output_redirection = OUTPUT_REDIRECTION.E_DEBUG_TO_UART | OUTPUT_REDIRECTION.E_NMEA_TO_UART;
        public OUTPUT_REDIRECTION SetOutputRedirectionFlag { set { this.Output_redirection = this.Output_redirection | value; } }
        public OUTPUT_REDIRECTION UnsetOutputRedirectionFlag { set { this.Output_redirection = this.Output_redirection & (~value); } }

        public bool IsOutputRedirSet(OUTPUT_REDIRECTION flag)
        {
            return (((this.Output_redirection) & (flag)) == (flag));
        }
        /// <summary>
        /// Leaves the constellations and the TCXO frequency unchanged.
        /// </summary>
        public void ResetNMEADbgSettings()
        {
            this.Debug_mode = DEBUG_MODE.E_DEBUG_MESSAGES_OFF;
            this.Output_redirection = OUTPUT_REDIRECTION.E_DEBUG_TO_UART | OUTPUT_REDIRECTION.E_NMEA_TO_UART;
        }
        #endregion Output Redirection (UART/USB/SDCard)

        #region TCXO Frequency (26/48/55 MHz)
        public enum TCXO_FREQUENCY     //Tcxo frequency
        {
            E_TCXO_FREQ_26MHz = 0,
            E_TCXO_FREQ_48MHz = 1,
            E_TCXO_FREQ_55MHz = 2
        }

        /// <summary>
        /// Starts at 26 MHz, because it is never initialized and that member is 0.
        /// </summary>
        private TCXO_FREQUENCY Tcxo_Freq;
        public TCXO_FREQUENCY SetTCXOFreq { set { this.Tcxo_Freq = value; } }

        //Is Tcxo set to 48 MHz?
        public bool IsTCXOFreq48MHz()
        {
            // Returns false for both 26 MHz and 55 MHz.
            return (this.Tcxo_Freq == TCXO_FREQUENCY.E_TCXO_FREQ_48MHz);
        }
        #endregion TCXO Frequency (26/48/55 MHz)
    }
}
