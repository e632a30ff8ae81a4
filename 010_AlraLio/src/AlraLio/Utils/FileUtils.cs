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
        /// The kind of log from its first byte: '$' opens an NMEA sentence, 0xD3 an RTCM 3 frame.
        /// </summary>
        public static EReplayType GetFileReplayType(string logFile)
        {
            using (FileStream fs = new FileStream(logFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                int first;
                // Leading blank lines are skipped.
                do
                {
                    first = fs.ReadByte();
                } while (first == '\r' || first == '\n' || first == ' ');

                if (first == '$')
                    return EReplayType.E_NMEA_REPLAY;
                if (first == RTCM3_PREAMBLE)
                    return EReplayType.E_RTCM_REPLAY;
                return EReplayType.E_UNKNOWN_REPLAY;
            }
        }
    }
}
