using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace Flasher
{
    /// <summary>
    /// Bridge to the native flasher library (TeseoProgrammer_tool_dll.dll) that loads, erases and
    /// dumps the firmware of the receivers. Only what the main window, the loader windows and the
    /// firmware upgrade window use is here; without the native library no operation starts.
    /// One operation runs at a time, in its own thread; its progress arrives through LoadProgress.
    /// </summary>
    public class FlashBridge
    {
        public const string LIBRARY_NAME = "TeseoProgrammer_tool_dll.dll";

        public enum TARGET { STA8088, STA8090, STA8100, TARGET_TESEO_II = STA8088, TARGET_TESEO_III_TLF = STA8090, TARGET_TESEO_V = STA8100 }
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
            try
            {
                return Marshal.PtrToStringAnsi(tp_version());
            }
            catch (Exception)
            {
                return "not available";
            }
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
        /// Default value of an option (memory address, settings size) of the target; false when the
        /// library has none
        /// </summary>
        public bool GetOption(TARGET target, OPTION option, ref uint value)
        {
            int result = 0;
            try
            {
                if (tp_option((int)target, (int)option, ref result) == 0)
                    return false;
            }
            catch (Exception)
            {
                return false;
            }
            value = (uint)result;
            return true;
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
            return Start(false, binaryFile, logFile, port, softwareBaudRate, flasherBaudRate, CMD.LOAD,
                         nvmAddressOffset, nvmSize, eraseNVM, false, !recovery, true);
        }

        /// <summary> Load or erase of a Teseo II (STA8088); 0 when the operation started </summary>
        public int Teseo2(string binaryFile, string logFile, string port, int baudRate, int cmd, int destination,
                          int entryPointOffset, int memoryType, int entryPoint, int nvmSize, int nvmOffset,
                          bool eraseNVM, bool programOnly, bool eraseOnly, bool debug, bool resetSecArea)
        {
            return Start(true, binaryFile, logFile, port, baudRate, baudRate, (CMD)cmd, nvmOffset, nvmSize, eraseNVM, programOnly, false, false);
        }

        /// <summary> Load or erase of a Teseo III (STA8089/90); 0 when the operation started </summary>
        public int Teseo3(string binaryFile, string logFile, string publicKey, string privateKey, string port, int baudRate, int cmd,
                          int destination, int entryPointOffset, int memoryType, int entryPoint, int nvmSize, int nvmOffset,
                          bool eraseNVM, bool programOnly, bool eraseOnly, bool debug, bool resetSecArea)
        {
            return Start(true, binaryFile, logFile, port, baudRate, baudRate, (CMD)cmd, nvmOffset, nvmSize, eraseNVM, programOnly, false, false);
        }

        /// <summary> Load or erase of a Teseo V (STA8100); 0 when the operation started </summary>
        public int Teseo5(string binaryFile, string logFile, string publicKey, string privateKey, string port, int baudRate, int cmd,
                          int destination, int entryPointOffset, int memoryType, int entryPoint, int nvmSize, int nvmOffset,
                          bool eraseNVM, bool programOnly, bool eraseOnly, bool debug, bool resetSecArea)
        {
            return Start(true, binaryFile, logFile, port, baudRate, baudRate, (CMD)cmd, nvmOffset, nvmSize, eraseNVM, programOnly, false, false);
        }

        /// <summary> Debug command (dump of the memory) of a Teseo II; 0 when it started </summary>
        public int DebugTeseo2(string file, string logFile, string port, int baudRate, CMD cmd, int address, int size, int value, bool debug)
        {
            return Start(true, file, logFile, port, baudRate, baudRate, cmd, address, size, false, false, false, false);
        }

        /// <summary> Debug command (dump of the memory) of a Teseo III; 0 when it started </summary>
        public int DebugTeseo3(string file, string logFile, string port, int baudRate, CMD cmd, int address, int size, int value, bool debug)
        {
            return Start(true, file, logFile, port, baudRate, baudRate, cmd, address, size, false, false, false, false);
        }

        /// <summary> Debug command (dump of the memory) of a Teseo V; 0 when it started </summary>
        public int DebugTeseo5(string file, string logFile, string port, int baudRate, CMD cmd, int address, int size, int value, bool debug)
        {
            return Start(true, file, logFile, port, baudRate, baudRate, cmd, address, size, false, false, false, false);
        }

        /// <summary>
        /// Stops the running operation; the library reports the abort through LoadProgress
        /// </summary>
        public void AbortProcess()
        {
            try
            {
                tp_abort();
            }
            catch (Exception)
            {
                if (LoadProgress != null)
                    LoadProgress(STATUS_ITEM.COMPLETE, STATUS_STATE.ABORTED, 0);
            }
        }

        #region Native library

        // Phases the library reports, turned into the states of the loader windows (loader) or of
        // the upgrade window
        private const int PHASE_RUNNING = 0;
        private const int PHASE_DONE = 1;
        private const int PHASE_ERROR = 2;

        private static int _running;
        private NativeProgress _progress;

        /// <summary>
        /// Runs one operation of the library in a thread; -1 when another one is in progress
        /// </summary>
        private int Start(bool loader, string file, string logFile, string port, int softwareBaudRate, int baudRate, CMD cmd,
                          int nvmOffset, int nvmSize, bool eraseNVM, bool programOnly, bool announce, bool resetAfter)
        {
            if (Interlocked.CompareExchange(ref _running, 1, 0) != 0)
                return -1;
            _progress = (item, phase, percent) =>
            {
                STATUS_STATE state;
                if (phase == PHASE_RUNNING)
                    state = loader ? STATUS_STATE.IN_PROGRESS : STATUS_STATE.RUNNING;
                else if (phase == PHASE_DONE)
                    state = loader ? STATUS_STATE.OK : STATUS_STATE.SUCCESS;
                else if (phase == PHASE_ERROR)
                    state = STATUS_STATE.ERROR;
                else
                    state = loader ? STATUS_STATE.ABORTED : STATUS_STATE.ABORT;
                if (LoadProgress != null)
                    LoadProgress((STATUS_ITEM)item, state, percent);
            };
            Thread worker = new Thread(() =>
            {
                try
                {
                    tp_run(file, logFile, port, softwareBaudRate, baudRate, (int)cmd, nvmOffset, nvmSize, eraseNVM ? 1 : 0,
                           programOnly ? 1 : 0, announce ? 1 : 0, _resetRTS ? 1 : 0, _resetDTR ? 1 : 0, _resetTiming,
                           resetAfter ? 1 : 0, _progress);
                }
                catch (Exception)
                {
                    if (LoadProgress != null)
                        LoadProgress(STATUS_ITEM.SET, STATUS_STATE.ERROR, 0);
                }
                finally
                {
                    Interlocked.Exchange(ref _running, 0);
                }
            });
            worker.IsBackground = true;
            worker.Start();
            return 0;
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void NativeProgress(int item, int phase, int percent);

        [DllImport(LIBRARY_NAME, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr tp_version();

        [DllImport(LIBRARY_NAME, CallingConvention = CallingConvention.Cdecl)]
        private static extern int tp_option(int target, int option, ref int value);

        [DllImport(LIBRARY_NAME, CallingConvention = CallingConvention.Cdecl)]
        private static extern void tp_abort();

        [DllImport(LIBRARY_NAME, CallingConvention = CallingConvention.Cdecl)]
        private static extern int tp_run(string file, string log, string port, int softwareBaud, int baud, int cmd,
                                         int nvmOffset, int nvmSize, int eraseNVM, int programOnly, int announce,
                                         int rts, int dtr, int resetTiming, int resetAfter, NativeProgress progress);

        #endregion
    }
}
