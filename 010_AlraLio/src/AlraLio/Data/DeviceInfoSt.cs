using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using AlraLio.Utils;
using VersionNumber = Tools.VersionNumber;

namespace AlraLio.Data
{
    /// <summary>
    /// Minimum support for NMEA and binary when connected
    /// </summary>
    [Serializable]
    public class DeviceInfoSt
    {
        /// <summary>
        /// Dictionary of VesionInfo. Key is the product.
        /// </summary>
        public Dictionary<string, VersionNumber> Versions { get; set; }
        
        /// <summary>
        /// Shortcut for the GNSSLIB information
        /// </summary>
        public VersionNumber GNSSLIB { get { return TryGetVersion("GNSSLIB"); } }
        /// <summary>
        /// Shortcut for the OS20LIB information
        /// </summary>
        public VersionNumber OS20LIB { get { return TryGetVersion("OS20LIB"); } }
        /// <summary>
        /// Lookups return null when the product is absent. Note that the WASSLIB property reads the
        /// key "WAASLIB".
        /// </summary>
        public VersionNumber GPSAPP { get { return TryGetVersion("GPSAPP"); } }    
        public VersionNumber WASSLIB { get { return TryGetVersion("WAASLIB"); } }
        public VersionNumber STAGPSLIB { get { return TryGetVersion("STAGPSLIB"); } }
        public VersionNumber DRLIB { get { return TryGetVersion("DRLIB"); } }

        [Obsolete("Use BINIMG property instead.")]
        public string BIN_IMG_INFO;

        public VersionNumber BINIMG { get { return TryGetVersion("BINIMG"); } }
        public VersionNumber FreeRTOS { get { return TryGetVersion("FreeRTOS"); } }

        /// <summary>
        /// Shortcut for the tranlucent Hardware ID. Search STA808X in Versions and return it.
        /// </summary>
        public VersionNumber Hardware
        {
            // The checks run in order STA8088, STA8089, STA8090, so if several hardware keys exist
            // the first match wins. With none, the result is null.
            get
            {
                if (IsSTA8088)
                {
                    return Versions["STA8088"];
                }
                else if (IsSTA8089)
                {
                    return Versions["STA8089"];
                }
                else if (IsSTA8090)
                {
                    return Versions["STA8090"];
                }
                else
                {
                    return null;
                }
            }
        }
        public VersionNumber SWCFG { get { return TryGetVersion("SWCFG"); } }
        
        /// <summary>
        /// Test if HW is Teseo2
        /// </summary>
        public bool IsSTA8088 { get { return Versions.ContainsKey("STA8088"); } }
        /// <summary>
        /// Test if HW is Teseo3 (Monoshot or GlobalShot)
        /// </summary>
        public bool IsSTA8089 { get { return Versions.ContainsKey("STA8089"); } }
        /// <summary>
        /// Test if HW is STA8090 (or STA8090 LowPower)
        /// </summary>
        public bool IsSTA8090 { get { return Versions.ContainsKey("STA8090"); } }
        /// <summary>
        /// Test if HW is Teseo2
        /// </summary>
        public bool IsTeseo2 { get { return IsSTA8088; } }
        /// <summary>
        /// Test if HW is Teseo3 or 3 LowPower
        /// </summary>
        public bool IsTeseo3 { get { return (IsSTA8089 || IsSTA8090); } }
        /// <summary>
        /// Test if HW is detected
        /// </summary>
        public bool IsHWTypeDetected { get { return (IsTeseo2 || IsTeseo3); } }
        
        /// <summary>
        /// This tests only the presence of the key. IsSWCfgBinImgPresent tests the same keys
        /// through null-returning lookups.
        /// </summary>
        public bool IsBINIMG { get { return Versions.ContainsKey("BINIMG"); } }
        public bool IsSWCFG { get { return Versions.ContainsKey("SWCFG"); } }
        public bool IsSWInfoDetected { get { return (IsBINIMG || IsSWCFG); } }
        /// <summary>
        /// At least BINIMG or SWCFG have to be present.
        /// </summary>
        public bool IsSWCfgBinImgPresent { get { return ((BINIMG != null) || (SWCFG != null)); } }
        
        [Obsolete("Use GNSSLIB property instead.")]
        public string LIB_INFO;
        [Obsolete("Use Hardware property instead.")]
        public string HW_INFO;

        public DeviceInfoSt()
        {
            Versions = new Dictionary<string, VersionNumber>();
        }

        public DeviceInfoSt(string[] raw)
        {
            Versions = new Dictionary<string, VersionNumber>();
            UpdateFromRaw(raw);
        }

        /// <summary>
        /// The dictionary is rebuilt from scratch, but the legacy string fields are only
        /// overwritten, not cleared, so they can keep values from an earlier call.
        /// </summary>
        public void UpdateFromRaw(string[] raw)
        {
            VersionNumber temp = null;
            Versions.Clear();

            for (int i = 0; i < raw.Length; i++)
            {
                #region Legacy stuff
                if (raw[i].Contains("GNSSLIB"))
                {
                    // This keeps the text after "GNSSLIB_" up to an optional '*' checksum marker.
                    // For example, "$PSTMVER,GNSSLIB_8.4.9*5A" gives "8.4.9".
                    LIB_INFO = Regex.Replace(raw[i], "^.*GNSSLIB_([^*]+)\\*?.*$", "$1");
                }
                if (raw[i].Contains("BINIMG"))
                {
                    BIN_IMG_INFO = Regex.Replace(raw[i], "^.*BINIMG_([^*]+)\\*?.*$", "$1");
                }
                if (raw[i].Contains("STA80"))
                {
                    HW_INFO = Regex.Replace(raw[i], "^.*(STA80\\d{2}_[^*]+)\\*?.*$", "$1");
                }
                #endregion
                temp = new VersionNumber(raw[i]);

                // Entries are keyed by the parsed product, so a later line for the same product
                // replaces an earlier one.
                Versions[temp.Product] = temp;
            }
        }

        public VersionNumber SetValue(string raw)
        {
            VersionNumber tmp = new VersionNumber(raw);
            Versions[tmp.Product] = tmp;
            return tmp;
        }

        public VersionNumber TryGetVersion(string product)
        {
            // A null or empty name, or a null dictionary, yields null rather than throwing.
            if ((product != null) && (product != ""))
            {
                if ((Versions != null) && (Versions.ContainsKey(product)))
                {
                    return Versions[product];
                }
            }
            return null;
        }

        public void Clear()
        {
            Versions.Clear();
        }
    }
}
