/*
 * Records the latest error code for one Group/ID pair and reports messages as Information objects
 * through an optional callback. SetError(int) turns a numeric code into text with LastErrorLabel,
 * which reads a code-to-label table that LoadErrorModel fills from a text file. The table must
 * therefore be loaded before codes are raised if readable comments are wanted. The string-based
 * setters skip the table and send their formatted text directly. Every setter raises the shared
 * error flag and nothing here lowers it, so IsError stays true once any message, even an info one,
 * has been sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using static Tools.ApplicationSystem;

namespace Tools
{
    public class ErrorIO : IErrorIO
    {
        /// <summary>
        /// Maps error codes to labels; when a code appears more than once, the first label loaded
        /// is kept.
        /// </summary>
        Dictionary<int, string> DErrorLabel;
        bool CurrentErrorSet;
        int CurrentError;
        /// <summary>
        /// Blocks only SetError(int); the string-based setters ignore it.
        /// </summary>
        bool NotWriteAccess;

        Action<Information> PopulateInformation;
        Int32 Group;
        Int32 ID;

        /// <summary>
        /// DErrorLabel starts empty with this constructor, so SetError(int) sends an empty comment
        /// until LoadErrorModel adds labels.
        /// </summary>
        public ErrorIO(int group, int id, Action<Information> populate = null)
        {
            NotWriteAccess = false;
            DErrorLabel = new Dictionary<int, string>();
            PopulateInformation = populate;
            Group = group;
            ID = id;
        }

        /// <summary>
        /// A null table becomes an empty one so LoadErrorModel can add to it. No callback is set
        /// here, so the message setters only raise the flag and return false. While NotWriteAccess
        /// is true, SetError(int) does nothing and returns false.
        /// </summary>
        public ErrorIO(Dictionary<int, string> Derrorlabel, bool NotWriteAccess = true)
        {
            this.NotWriteAccess = NotWriteAccess;
            if (Derrorlabel != null)
                DErrorLabel = Derrorlabel;
            else
                DErrorLabel = new Dictionary<int, string>();
        }

        public bool IsError()
        {
            return CurrentErrorSet;
        }

        public string LastErrorLabel()
        {
            string ErrorDescription = "No error raised";
            // With the flag unset, the default text is returned. Otherwise a known code returns
            // its label, and an unknown one such as 42 gives "Error 42 raised".
            if (CurrentErrorSet && DErrorLabel != null && !DErrorLabel.TryGetValue(CurrentError, out ErrorDescription))
                ErrorDescription = string.Format("Error {0} raised", CurrentError.ToString());
            return ErrorDescription;
        }

        public bool SetError(int ErrorNo, InformationLevel level = InformationLevel.ERROR)
        {
            if (NotWriteAccess)
                return false;

            CurrentError = ErrorNo;
            CurrentErrorSet = true;
            if (PopulateInformation != null)
            {
                Information info = new Information(Group, ID, level, "");
                // An empty table could only produce the generic "Error N raised" text, so the
                // comment stays empty instead.
                if (DErrorLabel != null && DErrorLabel.Count() != 0)
                    info.Comment = LastErrorLabel();
                PopulateInformation(info);
            }
            return true;
        }

        public bool SetError(String format, params object[] arg)
        {
            // Only the flag is raised; CurrentError keeps the last numeric code, so LastErrorLabel
            // still reports that earlier code.
            CurrentErrorSet = true;
            if (PopulateInformation != null)
            {
                Information info;
                // Formatting happens only when arguments are given, so a message containing
                // braces, such as exception text, passes through unchanged instead of throwing
                // FormatException.
                if (arg.Count() > 0)
                    info = new Information(Group, ID, InformationLevel.ERROR, string.Format(format, arg));
                else
                    info = new Information(Group, ID, InformationLevel.ERROR, format);
                PopulateInformation(info);
                return true;
            }
            return false;
        }

        public bool SetError(Exception ex)
        {
            // The exception text goes in as the format with no arguments, so it is sent verbatim
            // at ERROR level.
            return SetError(ex.ToString());
        }

        public bool SetWarning(String format, params object[] arg)
        {
            CurrentErrorSet = true;
            if (PopulateInformation != null)
            {
                Information info;
                if (arg.Count() > 0)
                    info = new Information(Group, ID, InformationLevel.WARNING, string.Format(format, arg));
                else
                    info = new Information(Group, ID, InformationLevel.WARNING, format);
                PopulateInformation(info);
                return true;
            }
            return false;
        }

        public bool SetFatal(String format, params object[] arg)
        {
            CurrentErrorSet = true;
            if (PopulateInformation != null)
            {
                Information info;
                if (arg.Count() > 0)
                    info = new Information(Group, ID, InformationLevel.FATAL, string.Format(format, arg));
                else
                    info = new Information(Group, ID, InformationLevel.FATAL, format);
                PopulateInformation(info);
                return true;
            }
            return false;
        }
        public bool SetInfo(String format, params object[] arg)
        {
            // Info messages also raise the error flag, so IsError turns true after SetInfo.
            CurrentErrorSet = true;
            if (PopulateInformation != null)
            {
                Information info;
                if (arg.Count() > 0)
                    info = new Information(Group, ID, InformationLevel.INFO, string.Format(format, arg));
                else
                    info = new Information(Group, ID, InformationLevel.INFO, format);
                PopulateInformation(info);
                return true;
            }
            return false;
        }

        public bool LoadErrorModel(string FilePath, string HandlerName)
        {
            // For "cfg" and "Gps" the file read is cfg\Gps.txt on Windows; a missing file returns
            // false.
            string FileName = Path.Combine(FilePath, HandlerName + ".txt");
            if (File.Exists(FileName))
            {
                if (File.Exists(FileName))
                {
                    List<String> ListElement = File.ReadAllLines(FileName).ToList();
                    foreach (String el in ListElement)
                    {
                        // Only lines with exactly one comma are used, so blank lines and labels
                        // containing a comma are skipped. The label is not trimmed: "12, Timeout"
                        // stores " Timeout" under 12.
                        String[] Couple = el.Split(',');
                        if (Couple.Length == 2)
                        {
                            int id;
                            // A non-numeric code stops loading and returns false, but labels
                            // already added from earlier lines stay in the table.
                            if (!Int32.TryParse(Couple[0].Trim(), out id))
                                return false;
                            if (!DErrorLabel.ContainsKey(id))
                                DErrorLabel.Add(id, Couple[1]);
                        }
                    }
                }
            }
            else
            {
                return false;
            }
            return true;
        }
    }
}
