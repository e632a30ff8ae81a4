using System;
using System.Collections.Generic;
using System.IO;

namespace FWConfig
{
    /// <summary>
    /// Reads and writes the firmware configuration stored inside a binary image through the
    /// native configuration library. Only what the windows use is here; without the native
    /// library the engine reports it as not available.
    /// </summary>
    public class FWConfigEngine
    {
        public enum FW_CONFIG_AVAILABILITY { DLL_AVAILABLE = 0, DLL_NOT_FOUND }
        public enum OPERATION_RESULT { NO_ERROR = 0, DLL_NOT_AVAILABLE, FILE_NOT_FOUND, WRITE_ERROR, READ_ERROR }

        /// <summary> Text of each result </summary>
        public Dictionary<OPERATION_RESULT, string> DLabelError = new Dictionary<OPERATION_RESULT, string>()
        {
            { OPERATION_RESULT.NO_ERROR, "No error" },
            { OPERATION_RESULT.DLL_NOT_AVAILABLE, "The firmware configuration library is not available" },
            { OPERATION_RESULT.FILE_NOT_FOUND, "File not found" },
            { OPERATION_RESULT.WRITE_ERROR, "Cannot write the configuration" },
            { OPERATION_RESULT.READ_ERROR, "Cannot read the configuration" },
        };

        private FW_CONFIG_AVAILABILITY _status;

        public FWConfigEngine()
        {
            // The native configuration library is not part of this build.
            _status = FW_CONFIG_AVAILABILITY.DLL_NOT_FOUND;
        }

        public FW_CONFIG_AVAILABILITY getFwEngLoadingStatus
        {
            get { return _status; }
        }

        public string getFWEngStatusMsg
        {
            get
            {
                return _status == FW_CONFIG_AVAILABILITY.DLL_AVAILABLE ? "" :
                    "The firmware configuration library is not available on this system";
            }
        }

        /// <summary> The library does not take paths with spaces </summary>
        public bool SpaceInPathNotAllowed
        {
            get { return true; }
        }

        /// <summary>
        /// Reads the configuration values (key: parameter id) of the binary image
        /// </summary>
        public OPERATION_RESULT ReadFirwareSettings(string binaryImage, ref Dictionary<string, string> values)
        {
            if (_status != FW_CONFIG_AVAILABILITY.DLL_AVAILABLE)
                return OPERATION_RESULT.DLL_NOT_AVAILABLE;
            if (!File.Exists(binaryImage))
                return OPERATION_RESULT.FILE_NOT_FOUND;
            // The native calls of the library are the firmware configuration job's part.
            return OPERATION_RESULT.DLL_NOT_AVAILABLE;
        }

        /// <summary>
        /// Writes the configuration file into a copy (outputImage) of the binary image
        /// </summary>
        public OPERATION_RESULT WriteFirwareSettings(string binaryImage, string outputImage, string configFile)
        {
            if (_status != FW_CONFIG_AVAILABILITY.DLL_AVAILABLE)
                return OPERATION_RESULT.DLL_NOT_AVAILABLE;
            if (!File.Exists(binaryImage) || !File.Exists(configFile))
                return OPERATION_RESULT.FILE_NOT_FOUND;
            return OPERATION_RESULT.DLL_NOT_AVAILABLE;
        }

        /// <summary>
        /// Writes one parameter (id, value on size bytes) into a copy (outputImage) of the binary image
        /// </summary>
        public OPERATION_RESULT WriteFirwareSettings(string binaryImage, string outputImage, string parameterId, int value, int size)
        {
            if (_status != FW_CONFIG_AVAILABILITY.DLL_AVAILABLE)
                return OPERATION_RESULT.DLL_NOT_AVAILABLE;
            if (!File.Exists(binaryImage))
                return OPERATION_RESULT.FILE_NOT_FOUND;
            return OPERATION_RESULT.DLL_NOT_AVAILABLE;
        }
    }
}
