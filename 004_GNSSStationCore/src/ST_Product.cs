/*
 * Sends commands to a GNSS receiver through the IStreamPort given to LoadControleInterface, mostly
 * proprietary NMEA sentences starting with $PSTM. SendCtrlCommand appends a checksum and CRLF to
 * text that starts with "$" and has no "*". The byte-array overloads write their data unchanged.
 * Each SendCtrlCommand and SendCtrlCaracter overload returns false when no port is loaded or the
 * port is closed. The helper region builds parameter reads and writes and configuration and
 * version requests. Most of these are sent through the product that GSM.GetProduct returns for
 * DeviceName rather than through this instance, so that product must be registered and have its
 * port loaded. Most members are virtual, and GetProductID returns GENERIC unless it is overridden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Tools;
using System.Threading;

namespace GNSSStationCore
{
    [Serializable]
    public class ST_Product : IProduct
    {
        /// <summary>
        /// Sent as the argument of $PSTMGETSWVER by SendNMEAReadSWVersion. Value 0x05 is skipped,
        /// so Hardware_Version is 7 and FW_Cfg_Version is 11.
        /// </summary>
        public enum LIB_ID
        {
            GNSS_Library_Version = 0x00,
            OS20_Version,
            SDK_App_version ,
            OS20_Service_Version,
            WAAS_Version,
            Binary_Image_Version = 0x06,
            Hardware_Version ,
            CYRIVEL_Plugin_Version,
            RTCM_Plugin_Version,
            DR_Plugin_Version,
            FW_Cfg_Version,
            Configuration_Data_Block = 0xFE,
            All_Version_Strings = 0xFF,
        }
        /// <summary>
        /// The numeric value becomes the first digit of the parameter field in $PSTMGETPAR
        /// requests: NVM with Id 200 gives "$PSTMGETPAR,3200".
        /// </summary>
        public enum STORAGE_TYPE
        {
            CURRENT = 1,
            DEFAULT = 2,
            NVM = 3
        }
        public enum product
        {
            TESEO2_STA8088,
            TESEO3_STA8089,
            TESEO3_STA8090,
            TESEO3_LIV,
            TESEO5,
            GENERIC
        }
        private string DeviceName;
        /// <summary>
        /// This table and DProduct2String are inverse lookups between product names and the enum. A
        /// new enum member needs an entry in both.
        /// </summary>
        [NonSerialized]
        public static Dictionary<string, product> DString2Product = new Dictionary<string, product>
        {
            { "TESEO2_STA8088", product.TESEO2_STA8088},
            { "TESEO3_STA8089", product.TESEO3_STA8089},
            { "TESEO3_STA8090", product.TESEO3_STA8090},
            { "TESEO3_LIV", product.TESEO3_LIV},
            { "TESEO5", product.TESEO5 },
            { "GENERIC", product.GENERIC}
        };
        [NonSerialized]
        public static Dictionary<product, string> DProduct2String = new Dictionary<product, string>
        {
            { product.TESEO2_STA8088,"TESEO2_STA8088"},
            { product.TESEO3_STA8089, "TESEO3_STA8089"},
            { product.TESEO3_STA8090, "TESEO3_STA8090"},
            { product.TESEO3_LIV, "TESEO3_LIV"},
            { product.TESEO5, "TESEO5"},
            { product.GENERIC , "GENERIC"}
        };
        private static ErrorIO log = new ErrorIO((int)ApplicationSystem.GroupID.MANAGER, (int)ApplicationSystem.ID.NMEA, Vortex.Collect);
        [NonSerialized]
        private Dictionary<string, VersionNumber> DVersion = new Dictionary<string, VersionNumber>();

        /// <summary>
        /// Set by registerNMEAConfiguration and returned by GetNmeaConfiguration.
        /// </summary>
        NMEASettings NmeaConfiguration {get; set;}
        TeseoInfo teseoinfo { get; set;  }
        [NonSerialized]
        IStreamPort ISP = null;
        public ST_Product(string Devicename, TeseoInfo TI)
        {
            DeviceName = Devicename;
            teseoinfo = TI;
        }
        #region IProduct virtual methods
        /// <summary>
        /// Stores the port that every SendCtrl overload and the RTS/DTR hooks use. Until this is
        /// called, those sends return false, and ResetRTS and ResetDTR have no port to call.
        /// </summary>
        public virtual void LoadControleInterface(IStreamPort isp)
        {
            ISP = isp;
        }
        /// <summary>
        /// Specific produt no overdrived so return generic product
        /// </summary>
        /// <returns></returns>
        public virtual product GetProductID()
        {
            return product.GENERIC;
        }

        /// <summary>
        ///  this method with code & format NMEA next to the command 
        /// </summary>
        public virtual bool SendCtrlCommand(string Command)
        {
            if (ISP != null && ISP.IsStreamOpen())
            {
                // The length test leaves "$" and "$X" unframed. A command already containing "*"
                // is taken as carrying its checksum and is written unchanged, as is any text not
                // starting with "$".
                if (Command.StartsWith("$") && !Command.Contains("*") && Command.Length > 2)
                {
                    StringBuilder sb = new StringBuilder(Command.TrimEnd('\r', '\n'));
                    // Callers passing a trailing "\n", such as ColdStart, have it removed before
                    // the checksum is computed and the "*" is appended.
                    sb.Append(String.Format("*{0}\r\n", TDecodeNmea.calcCrc(Command.TrimEnd('\r', '\n').Substring(1))));
                    ISP.Write(sb.ToString());
                }
                else
                {
                    ISP.Write(Command);
                }


                // True only means the text was handed to the port, not that the receiver accepted
                // it.
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Writes length bytes of data as they are, with no checksum framing.
        /// </summary>
        public virtual bool SendCtrlCommand(byte[] data, ulong length)
        {
            if (ISP != null && ISP.IsStreamOpen())
            {
                ISP.Write(data, length);
                return true;
            }
            else
                return false;
        }
        public virtual bool SendCtrlCommand(byte[] data, ulong offset, ulong length)
        {
            if (ISP != null && ISP.IsStreamOpen())
            {
                // Length counts from offset: with a 10-byte array, offset 4 and length 6 write
                // bytes 4 to 9.
                var e = data.Skip((int)offset);
                ISP.Write(e.ToArray(), length);
                return true;
            }
            else
                return false;
        }

        public virtual bool SendCtrlCaracter(string str, ulong delay)
        {

            if (ISP != null && ISP.IsStreamOpen())
            {
                // Each character is cast to a byte, which keeps only its low 8 bits, and is
                // written alone with delay ms after it. A 5-character string at delay 20 therefore
                // takes at least 100 ms.
                foreach (char c in str)
                {
                    byte[] data = new byte[1];
                    data[0] = (byte)c;
                    ISP.Write(data, 1);
                    Thread.Sleep((int)delay);
                }
                return true;
            }
            else
                return false;
        }

        public virtual bool SendCtrlCaracter(byte[] data, ulong offset, ulong delay)
        {
            if (ISP != null && ISP.IsStreamOpen())
            {
                // Sends from offset to the end of the array, one byte at a time, with the same
                // pause after each byte.
                for (int i = (int)offset; i < data.Length; i++)
                {

                    byte[] databyte = new byte[1];
                    databyte[0] = data[i];
                    ISP.Write(databyte, 1);
                    Thread.Sleep((int)delay);
                }
                return true;
            }
            else
                return false;
        }

        public virtual bool SendCtrlFile(string FileLocation)
        {
            System.IO.TextReader tr;
            try
            {
                // A file that cannot be opened yields false. Otherwise the whole text goes to
                // SendCtrlCommand as one command, so a single checksum covers all of it when it
                // starts with "$" and holds no "*".
                tr = System.IO.File.OpenText(FileLocation);
            }
            catch (Exception)
            {

                return false;
            }

            return (this.SendCtrlCommand(tr.ReadToEnd()));
        }


        public virtual bool ResetRTS(bool set)
        {
            // Unlike the send methods, this does not test ISP, so LoadControleInterface must have
            // run first. The line name "RTS" is passed to the port's Hook.
            return (ISP.Hook("RTS", set));
        }

        public virtual bool ResetDTR(bool set)
        {
            return (ISP.Hook("DTR", set));
        }
        public virtual bool ColdStart(string option = "F")
        {
            return (SendCtrlCommand(string.Format("$PSTMCOLD,{0}\n", option)));
        }
        /// <summary>
        /// The option argument does not change the sentence: "$PSTMHOT\n" is sent, and
        /// SendCtrlCommand strips the newline and adds the checksum.
        /// </summary>
        public virtual bool HotStart(string option)
        {
            return (SendCtrlCommand("$PSTMHOT\n"));
        }

        public virtual bool WarmStart(string option)
        {
            return (SendCtrlCommand("$PSTMWARM\n"));
        }
        public virtual bool GetVersion(string option)
        {
            return (true);
        }
        public virtual bool ResetSoftware(string option)
        {
            return (SendCtrlCommand(string.Format("$PSTMSRR\n", option)));
        }
        public virtual bool IsDRProduct()
        {
            return false;
        }

        public virtual bool AddVersion(string key, string Value)
        {
            return (true);
        }
        public virtual NMEASettings GetNmeaConfiguration()
        {
            return NmeaConfiguration;
        }
        /// <summary>
        /// Returns null rather than throwing for a key that was never added.
        /// </summary>
        public virtual VersionNumber GetVersionNumber(string key)
        {
            if (DVersion.ContainsKey(key) == false)
            {
                return null;
            }
            else
            {
                return DVersion[key];
            }
        }
        public virtual TeseoInfo GetInfo()
        {
            return teseoinfo;
        }

        #endregion
        #region helper
        /// <summary>
        /// The "1" prefix selects CURRENT storage, and the value is written in uppercase hex: Id
        /// 200 and value 31 give "$PSTMSETPAR,1200,1F". The registered product's string
        /// SendCtrlCommand then adds the checksum.
        /// </summary>
        public virtual bool SendNMEAWriteCommand(ushort Id, uint value)
        {
            StringBuilder sb = new StringBuilder("$PSTMSETPAR,");
            sb.Append("1").Append(Id.ToString()).Append(",").Append(value.ToString("X"));
            log.SetInfo(">{0}", sb.ToString());
            return (GSM.GetProduct(DeviceName).SendCtrlCommand(sb.ToString()));
        }

        /// <summary>
        /// Unlike the uint overload, the value is appended as given and the text goes through
        /// Write, which sends bytes, so no checksum is added.
        /// </summary>
        public virtual bool SendNMEAWriteCommand(ushort Id, string value)
        {
            StringBuilder sb = new StringBuilder("$PSTMSETPAR,");
            sb.Append("1").Append(Id.ToString()).Append(",").Append(value);
            log.SetInfo(">{0}", sb.ToString());


            return (Write(sb.ToString()));

        }
        public virtual bool SendNMEAWriteCommand(string cmd)
        {
            log.SetInfo(">{0}", cmd);
            return (Write(cmd));
        }
        /// <summary>
        /// Same as the uint overload with ",mode" appended, and without logging.
        /// </summary>
        public virtual bool SendNMEAWriteCommand(ushort Id, uint value, ushort mode)
        {
            StringBuilder sb = new StringBuilder("$PSTMSETPAR,");
            sb.Append("1").Append(Id.ToString()).Append(",").Append(value.ToString("X")).Append(",").Append(mode.ToString());
            return (GSM.GetProduct(DeviceName).SendCtrlCommand(sb.ToString()));
        }

        public virtual bool SendNMEAReadCommand(ushort Id)
        {
            StringBuilder sb = new StringBuilder("$PSTMGETPAR,");
            sb.Append("1").Append(Id.ToString());
            return (GSM.GetProduct(DeviceName).SendCtrlCommand(sb.ToString()));

        }
        /// <summary>
        /// Only builds the text; GetNMEAReadCommand sends the same text.
        /// </summary>
        public virtual string GetNMEAReadCommandString(ushort Id, STORAGE_TYPE storage)
        {
            return (String.Format("$PSTMGETPAR,{0}{1}\n", ((int)storage).ToString(), Id.ToString()));
        }
        public virtual bool GetNMEAReadCommand(ushort Id, STORAGE_TYPE storage)
        {
            return (GSM.GetProduct(DeviceName).SendCtrlCommand(String.Format("$PSTMGETPAR,{0}{1}\n", ((int)storage).ToString(), Id.ToString())));
        }
        /// <summary>
        /// Puts "00" after the storage digit: DEFAULT gives "$PSTMGETPAR,200".
        /// </summary>
        public virtual bool GetNMEAReadAllSectionExcludedDR(STORAGE_TYPE storage)
        {
            return (GSM.GetProduct(DeviceName).SendCtrlCommand(String.Format("$PSTMGETPAR,{0}00\n", ((int)storage).ToString())));
        }
        public virtual bool SendSaveParCommand()
        {
            return (GSM.GetProduct(DeviceName).SendCtrlCommand("$PSTMSAVEPAR"));
        }
        public virtual bool SendResetCommand()
        {
            return (GSM.GetProduct(DeviceName).SendCtrlCommand("$PSTMSRR"));
        }

        public virtual bool SendRequestConfigurationBlocks()
        {
            return (GSM.GetProduct(DeviceName).SendCtrlCommand("$PSTMGETCONFIG,1\n"));
        }
        public virtual bool SendRequestConfigurationBlocks(int Mode)
        {
            return (GSM.GetProduct(DeviceName).SendCtrlCommand(String.Format("$PSTMGETCONFIG,{0}\n", Mode.ToString())));
        }


        /// <summary>
        /// Asks twice: once with argument 255, the All_Version_Strings value, and once with no
        /// argument.
        /// </summary>
        public virtual bool SendRequestSWVersion()
        {
            bool ret = true;
            ret |= GSM.GetProduct(DeviceName).SendCtrlCommand("$PSTMGETSWVER,255\n");
            ret |= GSM.GetProduct(DeviceName).SendCtrlCommand("$PSTMGETSWVER\n");
            return ret;
        }

        public virtual bool SendNMEAReadSWVersion(LIB_ID id)
        {
            try
            {

                int iid = (int)id;
                StringBuilder sb = new StringBuilder();
                sb.Append("$PSTMGETSWVER,").Append(iid.ToString());
                byte[] data = Encoding.ASCII.GetBytes(sb.ToString() + "\n");
                TSConsole.WriteLine(String.Format("FW config; Send {0} cmd", sb.ToString()));
                // Sent as bytes, so no checksum is appended. Any exception is logged and gives
                // false.
                return (GSM.GetProduct(DeviceName).SendCtrlCommand(data, (ulong)data.Length));
            }
            catch (Exception e)
            {
                log.SetError("FW config SendNMEAReadSWVersion :" + e.ToString());
            }
            return (false);
        }


        /// <summary>
        /// Appends "\n" and passes bytes to the byte overload of the registered product, so the
        /// command is written without a checksum. Exceptions are logged and give false.
        /// </summary>
        bool Write(String cmd)
        {
            byte[] data = Encoding.ASCII.GetBytes(cmd + "\n");
            try
            {
                TSConsole.WriteLine(String.Format("Send cmd: {0} to {1}", cmd, DeviceName));
                return (GSM.GetProduct(DeviceName).SendCtrlCommand(data, (ulong)data.Length));
            }
            catch (Exception e)
            {
                log.SetError("cmd :" + e.ToString());
            }
            return (false);
        }

        #endregion
        /// <summary>
        /// GetNmeaConfiguration returns null until this has been called.
        /// </summary>
        public void registerNMEAConfiguration(NMEASettings nmearsetup)
        {
            NmeaConfiguration = nmearsetup;
        }
    }
}
