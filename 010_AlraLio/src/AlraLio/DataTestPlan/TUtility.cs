/*
 * Static helpers that find almanac files in a folder, either by the date in the file name or by a
 * name prefix. Others send almanac, clear and time-set commands to a device through its control
 * port. The helpers share no state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AlraLio.Data;
namespace AlraLio.DataTestPlan
{
    public static class TUtility
    {
        /// <summary>
        /// Returns the .Alm file whose name date is closest to DT without being after it, but only
        /// when that gap is under 20 days. Otherwise it returns null, as it also does when the
        /// folder is missing or holds no such file.
        /// </summary>
        public static string AlmanachAvailable(string DB_Directory, DateTime DT)
        {
            if (!Directory.Exists(DB_Directory))
            {
                return null;
            }
            string[] Files = Directory.GetFiles(DB_Directory, "*.Alm", SearchOption.TopDirectoryOnly);
            if (Files.Length == 0)
            {
                return null;
            }
            bool found=false;
            string fileFound = "";
            // Starts larger than any gap that can pass the 20-day test.
            TimeSpan MinDelay = new TimeSpan(100, 23, 59, 59);
            foreach (string file in Files)
            {
                string []fileInfos=Path.GetFileName(file).Split('_');
                if (fileInfos.Length < 6)
                {
                    continue;
                }
                try
                {
                    // Name parts p0_p1_p2_p3_p4_p5 are parsed as "p1/p0/p2 p3:p4:p5" with the
                    // current culture. Names that fail to parse throw and are skipped by the empty
                    // catch.
                    DateTime fileDT = DateTime.Parse(fileInfos[1] + "/" + fileInfos[0] + "/" + fileInfos[2] + " " + fileInfos[3] + ":" + fileInfos[4] + ":" + fileInfos[5]);
                    TimeSpan deltaTS = DT - fileDT;
                    // A file dated after DT gives a negative span and is not considered.
                    if (deltaTS >= TimeSpan.Zero && deltaTS < MinDelay)
                    {
                        MinDelay = deltaTS;
                        // MinDelay shrinks even for gaps of 20 days or more, so an older file
                        // never replaces a closer one. A file is recorded only when the new
                        // minimum is under 20 days.
                        if (MinDelay.Days < 20)
                        {
                            fileFound = file;
                            found = true;
                        }
                    }
                }
                catch (Exception)
                { }
            }
            if (!found)
            {
                return null;
            }
            return fileFound;
        }
        /// <summary>
        /// Returns the first *.Alm file whose name starts with Date_Time, in the order GetFiles
        /// gives, or null.
        /// </summary>
        public static string AlmanachisAvailable(string DB_Directory, string Date_Time)
        {
            if (!Directory.Exists(DB_Directory))
            {
                return null;
            }
            string[] Files = Directory.GetFiles(DB_Directory, Date_Time+"*.Alm", SearchOption.TopDirectoryOnly);
            if (Files.Length == 0)
            {
                return null;
            }
            return Files[0];

        }
        /// <summary>
        /// Returns false without sending when CheckTime is set and the device's time check fails.
        /// Otherwise it sends each built command in order and returns true, or logs an empty
        /// almanac and returns false. Exceptions from sending are not caught here.
        /// </summary>
        public static bool SendAlmanach(bool CheckTime, TDataSupervisor.SatType Constellation, string PathDBFile, TDevice Device)
        {
            if (CheckTime)
            {
                if (Device.AlmanachOnLive.CheckTime(Constellation, Device.RTCTime) == false)
                {
                    return false;
                }
            }
            List<string> vAlmCommands;
            bool bReturn;
            vAlmCommands = Device.AlmanachOnLive.BuildAlmanacCommands(Constellation);
            if ((vAlmCommands == null)||(vAlmCommands.Count == 0))
            {
                AppSettings.News(AppEnv.AppModule.TEST_PLAN, "Empty Almanach ");
                bReturn = false;
            }
            else
            {

                foreach (string Command in vAlmCommands)
                {
                    Device.SendPortCtrl(Command);
                }
                bReturn = true;
            }
          return bReturn;
        }
        public static bool AlmanacClear(TDevice Device)
        {
            try
            {
                // Sends a fixed command string and returns false only if sending throws.
                string Command = "$PSTMCLRALMS";
                Device.SendPortCtrl(Command);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        public static bool EphemerisClear(TDevice Device)
        {
            try
            {
                string Command = "$PSTMCLREPHS";
                Device.SendPortCtrl(Command);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        public static bool SetRTCTime(string Date_Time, TDevice Device)
        {
            try
            {
                // Date_Time must split on '_' into exactly six parts, which follow the command
                // text comma-separated: "a_b_c_d_e_f" sends the command followed by
                // ",a,b,c,d,e,f". Any other count returns false without sending.
                string []tokens=Date_Time.Split('_');
                if (tokens.Length == 6)
                {
                    string Command = "$PSTMINITTIME," + tokens[0] + "," + tokens[1] + "," + tokens[2] + "," + tokens[3] + "," + tokens[4] + "," + tokens[5];
                    Device.SendPortCtrl(Command);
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
}
