using System;
using System.IO;
using System.Windows.Forms;

namespace AlraLio.Utils
{
    public static class FileUtils
    {
        /// <summary> Kind of log a replay reads </summary>
        public enum EReplayType { E_UNKNOWN_REPLAY, E_NMEA_REPLAY, E_RTCM_REPLAY }

        /// <summary> First byte of an RTCM 3 frame </summary>
        private const byte RTCM3_PREAMBLE = 0xD3;

        /// <summary> Bytes read from the head of a log to tell its kind </summary>
        private const int HEAD_SIZE = 4096;

        /// <summary>
        /// Asks for a log file; file and folder are empty when the user cancels.
        /// </summary>
        public static void SelectLogFile(out string logFile, out string logFolder)
        {
            logFile = "";
            logFolder = "";
            OpenFileDialog ofd = new OpenFileDialog();
            string lastPath = Tools.AppSettings.Settings.User.LastNMEALogPath;
            if (lastPath != null && lastPath != "" && Directory.Exists(lastPath))
                ofd.InitialDirectory = lastPath;
            ofd.Title = "Select a log file to replay";
            ofd.Filter = "Log files (*.txt;*.log;*.nmea;*.rtcm)|*.txt;*.log;*.nmea;*.rtcm|All files (*.*)|*.*";
            ofd.FilterIndex = 1;
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                logFile = ofd.FileName;
                logFolder = Path.GetDirectoryName(ofd.FileName);
                Tools.AppSettings.Settings.User.LastNMEALogPath = logFolder;
            }
        }

        /// <summary>
        /// The kind of log from the head of the file. A recording starts wherever the stream was,
        /// often inside a sentence or a frame, so the head is searched: a '$' opening a line starts
        /// an NMEA sentence; 0xD3 with its reserved bits clear, followed by a second 0xD3 right
        /// after the frame it announces (or by the end of the file), is an RTCM 3 stream.
        /// </summary>
        public static EReplayType GetFileReplayType(string logFile)
        {
            byte[] head = new byte[HEAD_SIZE];
            int n;
            using (FileStream fs = new FileStream(logFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                n = fs.Read(head, 0, HEAD_SIZE);
            }

            for (int i = 0; i < n; i++)
            {
                if (head[i] == '$' && (i == 0 || head[i - 1] == '\n' || head[i - 1] == '\r'))
                    return EReplayType.E_NMEA_REPLAY;

                if (head[i] == RTCM3_PREAMBLE && i + 2 < n && (head[i + 1] & 0xFC) == 0)
                {
                    // preamble, 10-bit length, payload, 24-bit CRC
                    int next = i + 3 + (((head[i + 1] & 0x03) << 8) | head[i + 2]) + 3;
                    if (next == n || (next < n && head[next] == RTCM3_PREAMBLE))
                        return EReplayType.E_RTCM_REPLAY;
                }
            }
            return EReplayType.E_UNKNOWN_REPLAY;
        }
    }
}
