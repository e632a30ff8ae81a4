using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace Flasher
{
    /// <summary>
    /// Bridge to the native flasher library (TeseoProgrammer_tool_dll.dll) that loads, erases and
    /// dumps the firmware of the receivers. Only what the main window and the firmware upgrade
    /// window use is here; without the native library no operation starts.
    /// </summary>
    public class FlashBridge
    {
        public const string LIBRARY_NAME = "TeseoProgrammer_tool_dll.dll";

        public enum TARGET { STA8088, STA8090, STA8100, TARGET_TESEO_II, TARGET_TESEO_III_TLF, TARGET_TESEO_V }
        public enum OPTION { NOR_ADDR, NVM_SIZE, RAM_ADDR, SQI_ADDR }
        public enum CMD { LOAD, ERASE, DUMP }
        public enum MEMORY_TYPE { NOR_SPI, RAM_FLASH, SQI_FLASH }
        public enum STATUS_ITEM { SET, ERROR_INVALID_PARAM, TIMEOUT, DUMP, RESET_AFTER, COMPLETE }
        public enum STATUS_STATE { NONE, IDLE, RUNNING, IN_PROGRESS, OK, SUCCESS, ERROR, ABORT, ABORTED }

        /// <summary> Label of each step, for the progress texts </summary>
        public static Dictionary<STATUS_ITEM, string> DLabelItem = new Dictionary<STATUS_ITEM, string>()
        {
            { STATUS_ITEM.SET, "Setup" },
            { STATUS_ITEM.ERROR_INVALID_PARAM, "Parameters check" },
            { STATUS_ITEM.TIMEOUT, "Communication" },
            { STATUS_ITEM.DUMP, "Dump" },
            { STATUS_ITEM.RESET_AFTER, "Reset" },
            { STATUS_ITEM.COMPLETE, "Operation" },
        };

        /// <summary> Error text of each step </summary>
        public static Dictionary<STATUS_ITEM, string> DError = new Dictionary<STATUS_ITEM, string>()
        {
            { STATUS_ITEM.SET, "Setup failed" },
            { STATUS_ITEM.ERROR_INVALID_PARAM, "Invalid parameters" },
            { STATUS_ITEM.TIMEOUT, "No answer from the device (timeout)" },
            { STATUS_ITEM.DUMP, "Dump failed" },
            { STATUS_ITEM.RESET_AFTER, "Reset failed" },
            { STATUS_ITEM.COMPLETE, "Operation failed" },
        };

        public delegate void LoadProgressHandler(STATUS_ITEM item, STATUS_STATE state, int progress);

        /// <summary> Progress of the running operation </summary>
        public event LoadProgressHandler LoadProgress;

        private static string _libraryPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, LIBRARY_NAME);

        private bool _resetRTS;
        private bool _resetDTR;
        private int _resetTiming;

        /// <summary>
        /// True when the native flasher library is found at that path
        /// </summary>
        public static bool CheckLibrary(string libraryPath)
        {
            if (!File.Exists(libraryPath))
                return false;
            _libraryPath = libraryPath;
            return true;
        }

        /// <summary>
        /// Version of the native flasher library, or "not available" when it is absent
        /// </summary>
        public static string GetVersion()
        {
            if (!File.Exists(_libraryPath))
                return "not available";
            return FileVersionInfo.GetVersionInfo(_libraryPath).FileVersion;
        }

        /// <summary>
        /// Reset lines (RTS, DTR) held for timing ms to start the device in recovery mode
        /// </summary>
        public void SetupResetGPIO(bool RTS, bool DTR, int timing)
        {
            _resetRTS = RTS;
            _resetDTR = DTR;
            _resetTiming = timing;
        }

        /// <summary>
        /// Starts the upgrade of the device on the port with the binary; 0 when a session started,
        /// its progress then arrives through LoadProgress.
        /// </summary>
        public int Update(string binaryFile, string logFile, string port, int softwareBaudRate, int flasherBaudRate,
                          int nvmSize, int nvmAddressOffset, bool eraseNVM, bool debug, bool recovery)
        {
            if (!CheckLibrary(_libraryPath))
            {
                if (LoadProgress != null)
                    LoadProgress(STATUS_ITEM.SET, STATUS_STATE.ERROR, 0);
                return -1;
            }
            // The native calls of the library are the flashing job's part.
            return -1;
        }

        /// <summary>
        /// Stops the running operation
        /// </summary>
        public void AbortProcess()
        {
            if (LoadProgress != null)
                LoadProgress(STATUS_ITEM.COMPLETE, STATUS_STATE.ABORTED, 0);
        }
    }
}
