using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace FWConfig
{
    /// <summary>
    /// Reads and writes the firmware configuration stored inside a binary image.
    /// The configuration is a fixed-size area of the image: the marker "FWCFGBLK", its capacity
    /// on two bytes (little endian), then that many bytes of text padded with zeros. The text
    /// holds one parameter a line, "CDBID=VALUE" (value in hexadecimal for integer parameters,
    /// as text for float and text parameters), and the lines "[PART1]" and "[PART2]" that split
    /// it into the two parts of the configuration block.
    /// For example "[PART1]\n102=A\n[PART2]\n303=1\n".
    /// </summary>
    public class FWConfigEngine
    {
        public enum FW_CONFIG_AVAILABILITY { DLL_AVAILABLE = 0, DLL_NOT_FOUND }
        public enum OPERATION_RESULT { NO_ERROR = 0, OK = NO_ERROR, DLL_NOT_AVAILABLE, FILE_NOT_FOUND, WRITE_ERROR, READ_ERROR, NO_CONFIG_BLOCK, CONFIG_FILE_ERROR, BLOCK_FULL }

        /// <summary> Marker of the configuration area in the image </summary>
        public const string BLOCK_MARKER = "FWCFGBLK";

        /// <summary> Text of each result </summary>
        public Dictionary<OPERATION_RESULT, string> DLabelError = new Dictionary<OPERATION_RESULT, string>()
        {
            { OPERATION_RESULT.NO_ERROR, "No error" },
            { OPERATION_RESULT.DLL_NOT_AVAILABLE, "The firmware configuration library is not available" },
            { OPERATION_RESULT.FILE_NOT_FOUND, "File not found" },
            { OPERATION_RESULT.WRITE_ERROR, "Cannot write the configuration" },
            { OPERATION_RESULT.READ_ERROR, "Cannot read the configuration" },
            { OPERATION_RESULT.NO_CONFIG_BLOCK, "No configuration block found in the binary image" },
            { OPERATION_RESULT.CONFIG_FILE_ERROR, "The configuration file has a wrong line" },
            { OPERATION_RESULT.BLOCK_FULL, "The configuration does not fit in the configuration block of the binary image" },
        };

        private FW_CONFIG_AVAILABILITY _status;

        public FWConfigEngine()
        {
            // The engine reads and writes the images itself, so it is always available.
            _status = FW_CONFIG_AVAILABILITY.DLL_AVAILABLE;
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

        /// <summary> The engine opens the files itself, so paths with spaces are accepted </summary>
        public bool SpaceInPathNotAllowed
        {
            get { return false; }
        }

        /// <summary>
        /// Reads the configuration values (key: parameter id, value: its text) of the binary image
        /// </summary>
        public OPERATION_RESULT ReadFirwareSettings(string binaryImage, ref Dictionary<string, string> values)
        {
            string text;
            OPERATION_RESULT result = ReadConfigBlock(binaryImage, out text);
            if (result != OPERATION_RESULT.NO_ERROR)
                return result;
            foreach (string line in text.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = line.IndexOf('=');
                if (eq > 0)
                {
                    values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                }
            }
            return OPERATION_RESULT.NO_ERROR;
        }

        /// <summary>
        /// Writes the configuration file into a copy (outputImage) of the binary image.
        /// Each line of the file is "CDBID -> VALUE" (the text patch of the settings report);
        /// empty lines are skipped.
        /// </summary>
        public OPERATION_RESULT WriteFirwareSettings(string binaryImage, string outputImage, string configFile)
        {
            if (_status != FW_CONFIG_AVAILABILITY.DLL_AVAILABLE)
                return OPERATION_RESULT.DLL_NOT_AVAILABLE;
            if (!File.Exists(binaryImage) || !File.Exists(configFile))
                return OPERATION_RESULT.FILE_NOT_FOUND;

            List<KeyValuePair<string, string>> values = new List<KeyValuePair<string, string>>();
            foreach (string line in File.ReadAllLines(configFile))
            {
                if (line.Trim().Length == 0)
                    continue;
                int sep = line.IndexOf("->");
                UInt16 cdbid;
                if (sep <= 0 || !UInt16.TryParse(line.Substring(0, sep).Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out cdbid))
                    return OPERATION_RESULT.CONFIG_FILE_ERROR;
                values.Add(new KeyValuePair<string, string>(cdbid.ToString(), line.Substring(sep + 2).Trim()));
            }
            return WriteConfigValues(binaryImage, outputImage, values);
        }

        /// <summary>
        /// Writes one parameter (id, value in hexadecimal on size bytes) into a copy (outputImage) of the binary image
        /// </summary>
        public OPERATION_RESULT WriteFirwareSettings(string binaryImage, string outputImage, string parameterId, int value, int size)
        {
            if (_status != FW_CONFIG_AVAILABILITY.DLL_AVAILABLE)
                return OPERATION_RESULT.DLL_NOT_AVAILABLE;
            if (!File.Exists(binaryImage))
                return OPERATION_RESULT.FILE_NOT_FOUND;
            return WriteConfigValues(binaryImage, outputImage,
                new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>(parameterId, value.ToString("X" + size.ToString())) });
        }

        #region configuration block
        /// <summary>
        /// Position of the first byte after the marker, or -1 when the image has no configuration block.
        /// </summary>
        private static int FindBlock(byte[] image)
        {
            byte[] marker = Encoding.ASCII.GetBytes(BLOCK_MARKER);
            for (int i = 0; i + marker.Length + 2 <= image.Length; i++)
            {
                int m = 0;
                while (m < marker.Length && image[i + m] == marker[m])
                    m++;
                if (m == marker.Length)
                    return i + marker.Length;
            }
            return -1;
        }

        /// <summary>
        /// Text of the configuration block of the image (the zero padding removed)
        /// </summary>
        internal OPERATION_RESULT ReadConfigBlock(string binaryImage, out string text)
        {
            text = "";
            if (_status != FW_CONFIG_AVAILABILITY.DLL_AVAILABLE)
                return OPERATION_RESULT.DLL_NOT_AVAILABLE;
            if (!File.Exists(binaryImage))
                return OPERATION_RESULT.FILE_NOT_FOUND;
            byte[] image;
            try
            {
                image = File.ReadAllBytes(binaryImage);
            }
            catch (Exception)
            {
                return OPERATION_RESULT.READ_ERROR;
            }
            int pos = FindBlock(image);
            if (pos < 0)
                return OPERATION_RESULT.NO_CONFIG_BLOCK;
            int capacity = image[pos] | (image[pos + 1] << 8);
            if (pos + 2 + capacity > image.Length)
                return OPERATION_RESULT.READ_ERROR;
            text = Encoding.ASCII.GetString(image, pos + 2, capacity).TrimEnd('\0');
            return OPERATION_RESULT.NO_ERROR;
        }

        /// <summary>
        /// Copies the image to outputImage with the given parameters set in its configuration
        /// block: a parameter already in the block keeps its place, a new one is added at the end
        /// (in the last part). The source image is left as is.
        /// </summary>
        internal OPERATION_RESULT WriteConfigValues(string binaryImage, string outputImage, List<KeyValuePair<string, string>> values)
        {
            if (!File.Exists(binaryImage))
                return OPERATION_RESULT.FILE_NOT_FOUND;
            byte[] image;
            try
            {
                image = File.ReadAllBytes(binaryImage);
            }
            catch (Exception)
            {
                return OPERATION_RESULT.READ_ERROR;
            }
            int pos = FindBlock(image);
            if (pos < 0)
                return OPERATION_RESULT.NO_CONFIG_BLOCK;
            int capacity = image[pos] | (image[pos + 1] << 8);
            if (pos + 2 + capacity > image.Length)
                return OPERATION_RESULT.READ_ERROR;

            List<string> lines = Encoding.ASCII.GetString(image, pos + 2, capacity).TrimEnd('\0')
                .Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            foreach (KeyValuePair<string, string> kv in values)
            {
                int index = lines.FindIndex(l => l.Contains("=") && l.Substring(0, l.IndexOf('=')).Trim() == kv.Key);
                string line = kv.Key + "=" + kv.Value;
                if (index >= 0)
                    lines[index] = line;
                else
                    lines.Add(line);
            }

            byte[] text = Encoding.ASCII.GetBytes(string.Join("\n", lines) + "\n");
            if (text.Length > capacity)
                return OPERATION_RESULT.BLOCK_FULL;
            Array.Clear(image, pos + 2, capacity);
            Array.Copy(text, 0, image, pos + 2, text.Length);
            try
            {
                File.WriteAllBytes(outputImage, image);
            }
            catch (Exception)
            {
                return OPERATION_RESULT.WRITE_ERROR;
            }
            return OPERATION_RESULT.NO_ERROR;
        }
        #endregion
    }
}
