using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AlraLio;

namespace DataTestPlan
{
    /// <summary>

    /// The T test.

    /// </summary>

    public static class TUtility
    {

        /// <summary>

        /// The log.

        /// </summary>

        private static Tools.ErrorIO log = new Tools.ErrorIO(10, 60, Tools.Vortex.Collect);
        /// <summary>

        /// The almanach available.

        /// </summary>

        /// <param name="DB_Directory">

        /// The db directory.

        /// </param>

        /// <param name="DT">

        /// The dt.

        /// </param>

        /// <returns>

        /// The <see cref="string"/>.

        /// </returns>

        public static string AlmanachAvailable(string DB_Directory, DateTime DT)
        {
            if (!Directory.Exists(DB_Directory))
            {
                return null;
            }

            var Directories = Directory.GetFiles(DB_Directory, "*.Alm", SearchOption.TopDirectoryOnly);

            if (Directories.Length == 0)
            {
                return null;
            }

            var IsResult = false;
            // The starting limit of 100 days 23:59:59 is larger than the 20-day acceptance window,
            // so it never limits the result by itself.
            var TS = new TimeSpan(100, 23, 59, 59);
            var FileFind = "";
            foreach (var FullPathFilename in Directories)
            {
                var Filename = Path.GetFileName(FullPathFilename);

                var sepFilename = Filename.Split('_');
                // A usable name splits on '_' into at least six parts; parts after the sixth, such
                // as a suffix before ".Alm", are ignored.
                if (sepFilename.Length < 6)
                {
                    continue;
                }

                try
                {
                    // Rebuilds the name parts as "p1/p0/p2 p3:p4:p5" and lets DateTime.Parse read
                    // it with the current culture, so the date order depends on that culture;
                    // names that fail to parse are skipped by the empty catch.
                    var DTFile = DateTime.Parse(
                        sepFilename[1] + "/" + sepFilename[0] + "/" + sepFilename[2] + " " + sepFilename[3] + ":" + sepFilename[4]
                        + ":" + sepFilename[5]);
                    // The difference is negative when the file is dated after DT; such files are
                    // skipped.
                    var TimeSpan = DT - DTFile;

                    // TS only shrinks, so each accepted file must be closer than every file seen
                    // before it; the directory listing order decides ties.
                    if (TimeSpan.Ticks >= 0 && TimeSpan < TS)
                    {
                        TS = TimeSpan;
                        // A closer file is only taken when it is less than 20 whole days older
                        // than DT; TS still shrinks for a closer file at 25 days, so a later file
                        // at 30 days cannot win.
                        if (TS.Days < 20)
                        {
                            FileFind = FullPathFilename;
                            IsResult = true;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            // Returns null when the folder is missing, holds no .Alm files, or none of its files
            // passed the parse and 20-day test.
            if (!IsResult)
            {
                return null;
            }

            return FileFind;
        }

        /// <summary>

        /// The almanachis available.

        /// </summary>

        /// <param name="DB_Directory">

        /// The db directory.

        /// </param>

        /// <param name="Date_Time">

        /// The date_ time.

        /// </param>

        /// <returns>

        /// The <see cref="string"/>.

        /// </returns>

        public static string AlmanachisAvailable(string DB_Directory, string Date_Time)
        {
            if (!Directory.Exists(DB_Directory))
            {
                return null;
            }

            // Date_Time is used as a file name prefix, so any file whose name begins with it
            // matches; the first entry returned by GetFiles is taken, in the order GetFiles gives.
            string[] Directories = Directory.GetFiles(DB_Directory, Date_Time + "*.Alm", SearchOption.TopDirectoryOnly);

            if (Directories.Length == 0)
            {
                return null;
            }

            return Directories[0];
        }

        /// <summary>

        /// The send almanach.

        /// </summary>

        /// <param name="CheckTime">

        /// The check time.

        /// </param>

        /// <param name="Constellation">

        /// The constellation.

        /// </param>

        /// <param name="PathDBFile">

        /// The path db file.

        /// </param>

        /// <param name="DeviceName">

        /// The device name.

        /// </param>

        /// <returns>

        /// The <see cref="bool"/>.

        /// </returns>

        public static bool SendAlmanach(
            bool CheckTime, 
            Tools.GNSS.GNSS.Constellation Constellation, 
            string PathDBFile, 
            string DeviceName)
        {
            var MetaDataTriggers =
                GNSSStationCore.GSM.Manager.GetRoverInterface(DeviceName).GetMetaDataTriggers();

            // With CheckTime set, nothing is sent unless the receiver reports its RTC time and the
            // almanac accepts that time for the constellation.
            if (CheckTime)
            {
                var RTCTime = new DateTime();
                var result =
                    GNSSStationCore.GSM.Manager.GetRoverInterface(DeviceName).GetMetaData().GetProduct().IsRTCTime(
                        ref RTCTime);
                if (result)
                {
                    var Check =
                        MetaDataTriggers.AlmanachOnLive.CheckTime(
                            Constellation, 
                            RTCTime);
                    if (!Check)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            var AlmanacCommands = MetaDataTriggers.AlmanachOnLive.BuildAlmanacCommands(Constellation);
            // A null or empty command list is logged and reported as failure, so true always means
            // at least one command was handed to the send loop.
            if (AlmanacCommands == null || AlmanacCommands.Count == 0)
            {
                log.SetError("Empty Almanach ");
                return false;
            }

            foreach (var nitem in AlmanacCommands)
            {
                // The null-conditional calls let a missing manager or rover skip the send without
                // error, and the method still returns true.
                GNSSStationCore.GSM.Manager?.GetRoverInterface(DeviceName)?.GetProductInterface().SendCtrlCommand(nitem);
            }

            return true;
        }

        /// <summary>

        /// The almanac clear.

        /// </summary>

        /// <param name="DeviceName">

        /// The device name.

        /// </param>

        /// <returns>

        /// The <see cref="bool"/>.

        /// </returns>

        public static bool AlmanacClear(string DeviceName)
        {
            try
            {
                // A missing manager or rover skips the send without an exception, so this path
                // also returns true; false means only that the send threw.
                GNSSStationCore.GSM.Manager?.GetRoverInterface(DeviceName)?.GetProductInterface().SendCtrlCommand(
                    "$PSTMCLRALMS");
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>

        /// The ephemeris clear.

        /// </summary>

        /// <param name="DeviceName">

        /// The device name.

        /// </param>

        /// <returns>

        /// The <see cref="bool"/>.

        /// </returns>

        public static bool EphemerisClear(string DeviceName)
        {
            try
            {
                GNSSStationCore.GSM.Manager?.GetRoverInterface(DeviceName)?.GetProductInterface().SendCtrlCommand(
                    "$PSTMCLREPHS");
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>

        /// The set rtc time.

        /// </summary>

        /// <param name="Date_Time">

        /// The date_ time.

        /// </param>

        /// <param name="DeviceName">

        /// The device name.

        /// </param>

        /// <returns>

        /// The <see cref="bool"/>.

        /// </returns>

        public static bool SetRTCTime(string Date_Time, string DeviceName)
        {
            try
            {
                // Date_Time must hold exactly six '_'-separated fields; they are passed to the
                // command in the same order without checking their values.
                var Items = Date_Time.Split('_');
                if (Items.Length == 6)
                {
                    var Command = "$PSTMINITTIME," + Items[0] + "," + Items[1] + "," + Items[2] + ","
                                  + Items[3] + "," + Items[4] + "," + Items[5];

                    // As with the clear commands, a missing manager or rover sends nothing and
                    // still returns true.
                    GNSSStationCore.GSM.Manager?.GetRoverInterface(DeviceName)?.GetProductInterface().SendCtrlCommand(
                        Command);
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>

    /// The label management.

    /// </summary>

    public static class LabelManagement
    {
        /// <summary>

        /// The label warning.

        /// </summary>

        public static List<string> labelWarning;

        /// <summary>

        /// The label error.

        /// </summary>

        public static List<string> labelError;

        /// <summary>

        /// The label called.

        /// </summary>

        public static List<string> labelCalled;

        /// <summary>

        /// The label declared.

        /// </summary>

        public static List<string> labelDeclared;

        /// <summary>

        /// Gets a value indicating whether is error.

        /// </summary>

        public static bool IsError
        {
            get
            {
                // labelError is null until Prepare or one of the Add or Check methods has run, so
                // reading this first throws.
                return labelError.Count() > 0;
            }
        }

        /// <summary>

        /// The load working environnement.

        /// </summary>

        private static void LoadWorkingEnvironnement()
        {
            // Creates each list lazily so that any entry point works without calling Prepare
            // first.
            if (labelWarning == null)
            {
                labelWarning = new List<string>();
            }

            if (labelError == null)
            {
                labelError = new List<string>();
            }

            if (labelCalled == null)
            {
                labelCalled = new List<string>();
            }

            if (labelDeclared == null)
            {
                labelDeclared = new List<string>();
            }
        }

        /// <summary>

        /// The prepare.

        /// </summary>

        public static void Prepare()
        {
            // Call before checking a new script: the lists are static and otherwise keep labels
            // and messages from earlier scripts.
            LoadWorkingEnvironnement();

            labelWarning.Clear();
            labelError.Clear();
            labelCalled.Clear();
            labelDeclared.Clear();
        }

        /// <summary>

        /// The add declared.

        /// </summary>

        /// <param name="DeclaredLabel">

        /// The declared label.

        /// </param>

        /// <returns>

        /// The <see cref="bool"/>.

        /// </returns>

        public static bool AddDeclared(string DeclaredLabel)
        {
            LoadWorkingEnvironnement();

            // A duplicate declaration records an error and leaves the list unchanged, so the first
            // declaration remains.
            if (labelDeclared.Contains(DeclaredLabel))
            {
                labelError.Add(string.Format("Label {0} is already declared", DeclaredLabel));
                return false;
            }

            labelDeclared.Add(DeclaredLabel);
            return true;
        }

        /// <summary>

        /// The add called.

        /// </summary>

        /// <param name="CalledLabel">

        /// The called label.

        /// </param>

        /// <returns>

        /// The <see cref="bool"/>.

        /// </returns>

        public static bool AddCalled(string CalledLabel)
        {
            LoadWorkingEnvironnement();

            // Calls are stored once each, so one undeclared label gives a single error however
            // often it is used.
            if (!labelCalled.Contains(CalledLabel))
            {
                labelCalled.Add(CalledLabel);
            }

            return true;
        }

        /// <summary>

        /// The check integrity.

        /// </summary>

        /// <returns>

        /// The <see cref="bool"/>.

        /// </returns>

        public static bool CheckIntegrity()
        {
            LoadWorkingEnvironnement();

            // Au moins un label (Goto) n'a pas de corresponsdance.
            foreach (var item in labelCalled)
            {
                // Stops at the first undeclared label, so only that one is reported; the
                // unused-label warnings below are then not produced.
                if (!labelDeclared.Contains(item))
                {
                    labelError.Add(string.Format("label [{0}] is unknown", item));
                    return false;
                }
            }

            // Au moins un label (:) n'est pas utilisé
            foreach (var item in labelDeclared)
            {
                // Unused labels only add warnings and never make the check fail.
                if (!labelCalled.Contains(item))
                {
                    labelWarning.Add(string.Format("label [{0}] is not called into your test", item));
                }
            }

            return true;
        }
    }
}
