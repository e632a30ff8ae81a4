/*
 * Chooses a folder of payload files for a legacy TDevice from its mode and from a version/revision
 * pair. SelectPayloadPath reads the pair from BINIMG.VersionNumbers when IsBINIMG is set, and
 * otherwise from the dotted BIN_IMG_INFO string. When neither source gives a pair it falls back to
 * 4 and 5. The folders come from Settings.User. IsNMEAProtocol tests the same text-mode condition
 * that SelectPayloadPath uses to choose between the NMEA and STBIN folders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using AlraLio.CYRIVEL;
using System.Drawing;
using AlraLio.DataTestPlan;
using System.Xml.XPath;
using AlraLio.Utils;
using System.Runtime.Serialization.Formatters.Binary;
using System.Globalization;
using System.Threading;
using VersionNumber = Tools.VersionNumber;
using Tools;

namespace AlraLio
{
    /// <summary>
    /// Settings specific for the project: the part that works on the legacy TDevice
    /// </summary>
    public static partial class AppSettings
    {
        /// <summary>
        /// Only text mode counts as NMEA; every other device mode returns false.
        /// </summary>
        public static bool IsNMEAProtocol(Data.TDevice Device)
        {
            if (Device.DeviceMode == Data.TDevice.EDeviceMode.E_DEVICE_MODE_TEXT)
                return true;
            return false;
        }

        /// <summary>
        /// Selection the payload path , NMEA or Binary acording to current way and bin info.
        /// </summary>
        public static string SelectPayloadPath(Data.TDevice objDevice)
        {
            string oPayloadPath;
            System.Int16 VersionNumber;
            System.Int16 Revision;
            if (objDevice.DeviceInfo.IsBINIMG)
            {
                List<int> dwVersionList = objDevice.DeviceInfo.BINIMG.VersionNumbers;
                // Only the first two entries are read and extra ones are ignored. In the default
                // unchecked context the Int16 casts keep the low 16 bits, so 65539 becomes 3.
                if (dwVersionList.Count() >= 2)
                {
                    VersionNumber = (System.Int16)dwVersionList[0];
                    Revision = (System.Int16)dwVersionList[1];                    
                }
                else
                {
                    System.Console.WriteLine("Select Payload path: bin info are not encoded in correct format");
                    // Choose T3 by default (most common)
                    VersionNumber = 4;
                    Revision = 5;
                }
            }
            else if ((objDevice.DeviceInfo.BIN_IMG_INFO != null) &&(objDevice.DeviceInfo.BIN_IMG_INFO != ""))
            {
                // For example, "3.4" gives version 3, revision 4 and so the R8 folders. A string
                // without a dot throws IndexOutOfRangeException at Tokens[1], and a non-numeric
                // token throws FormatException; neither is caught here.
                string[] Tokens = objDevice.DeviceInfo.BIN_IMG_INFO.Split('.');
                VersionNumber = System.Int16.Parse(Tokens[0]);
                Revision = System.Int16.Parse(Tokens[1]);
            }
            else
            {
                System.Console.WriteLine("Select Payload path: bin info not available, use T3 payload by default");
                // Choose T3 by default (most common)
                VersionNumber = 4;
                Revision = 5;
            }


            // Version 3 picks the STA8088 folders: R8 when the revision is above 3 (3.4 and up)
            // and R7 otherwise (3.3 and below). Any other version, including the 4.5 fallback,
            // picks the STA8090 R8 folder.
            if (objDevice.DeviceMode == Data.TDevice.EDeviceMode.E_DEVICE_MODE_TEXT)
            {
                if (VersionNumber == 3)
                {
                    if (Revision > 3)
                        oPayloadPath = Settings.User.STA8088_NMEA_PayloadDirR8;
                    else
                        oPayloadPath = Settings.User.STA8088_NMEA_PayloadDirR7;
                }
                else
                    oPayloadPath = Settings.User.STA8090_NMEA_PayloadDirR8;
            }
            else
            {
                // This applies the same version and revision choice to the STBIN folders for every
                // non-text mode.
                if (VersionNumber == 3)
                {
                    if (Revision > 3)
                        oPayloadPath = Settings.User.STA8088_STBIN_PayloadDirR8;
                    else
                        oPayloadPath = Settings.User.STA8088_STBIN_PayloadDirR7;
                }
                else
                    oPayloadPath = Settings.User.STA8090_STBIN_PayloadDirR8;
            }
            
            return oPayloadPath;
        }
    }
}
