/*
 * Gives the test plan commands a shared base for logging and for querying the rover stations under
 * test. Build messages go to a TextBox on tab page 0, and run messages go to a ListBox on tab page
 * 1. Both writes do nothing until setTabControlLog supplies a non-null TabControl. Run messages
 * are also copied to the static ErrorIO log and are marshalled to the UI thread when needed,
 * because the commands' executeCommand calls report from the objThreadExecTest worker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GNSSStationCore;
using Tools;

/**
* @file   TLogTestPlan.cs
* @date   17/03/2013
* @brief  Implementation of:
*            -writeRunLog()
*
*/

namespace DataTestPlan
{
    public class TLogTestPlan
    {

        //-----------------------------------
        private TabControl objTabControlLog;
        /// <summary>
        /// Static, so every command instance writes to the same ErrorIO object; writeRunLog feeds
        /// each formatted line to it through SetInfo.
        /// </summary>
        protected static Tools.ErrorIO log = new Tools.ErrorIO(Tools.ErrorIO.ELogLevel.ERROR, 10, Tools.Vortex.Collect);

        public enum ETypeLog
        {
            E_TYPELOG_INFO = 0,
            E_TYPELOG_WARNING,
            E_TYPELOG_ERROR,
            E_TYPELOG_EXC
        };

        /// <summary>
        /// Indexed by (int)ETypeLog, so its order must match the enum: E_TYPELOG_EXC (3) maps to
        /// "EXCEPTION".
        /// </summary>
        private static String[] vecTypeLog = new String[] { "INFO", "WARNING", "ERROR", "EXCEPTION" };

        private int runLogMaxLine = 150;

        private delegate void DelWriteRunLog(String strLog);
        private DelWriteRunLog delWriteRunLog;

        //-----------------------------------
        /**
         * @brief   Constructor
         * @date    05/10/2012
         * @param   None
         * @return  None
         */
        public TLogTestPlan()
        {
            objTabControlLog = null;

            // Built once here so writeRunLog can hand it to BeginInvoke without allocating a
            // delegate per message.
            delWriteRunLog = new DelWriteRunLog(writeRunLogDel);
        }

        /**
         * @brief   Set tab control log
         * @date    05/10/2012
         * @param   tabControlIn  : Tab control name
         * @return  None
         */
        public void setTabControlLog(TabControl tabControlIn)
        {
            objTabControlLog = tabControlIn;
        }

        /**
         * @brief   Clean DeviceTTFFErrorCounter for all devices selected for test
         * Clean the associated DeviceTTFF Margin data
         * @date    07/07/2014
         * @param   none
         */
        protected void CleanDeviceTTFFFailure()
        {
            // Only rovers whose trigger metadata is selected for test are reset; unselected ones
            // keep their counter and margin.
            foreach (MetaDataTriggers devtemp in GSM.Manager.GetRoverInterfaces()
                                            .Where(Irovers => (((IGNSSStation)Irovers).GetMetaDataTriggers().IsSelectedForTest))
                                            .Select(Irovers => (((IGNSSStation)Irovers).GetMetaDataTriggers())))
            {
                devtemp.ResetTTFFErrorCounter();
                devtemp.SetTTFFMargin(65535);
            }
        }

        protected List<string> RefreshDeviceAvailable()
        {
            // Prints every rover's station name and selection flag to the console before
            // filtering, including rovers that are not selected.
            foreach (IGNSSStationRover device in GSM.Manager.GetRoverInterfaces())
            {
                TSConsole.WriteLine("{0} {1}", device.GetInformation().StationName, ((IGNSSStation)device).GetMetaDataTriggers().IsSelectedForTest);
            }
            // Keeps rovers that are selected for test and not flagged TestPlanFailure, returning
            // their station names. TComIf and TComLabel treat an empty list as a run error.
            return GSM.Manager.GetRoverInterfaces()
                        .Where(Irovers => ((IGNSSStation)Irovers).GetMetaDataTriggers().IsSelectedForTest && !((IGNSSStation)Irovers).GetMetaDataTriggers().TestPlanFailure)
                        .Select(Irovers => Irovers.GetInformation().StationName)
                        .ToList();

        }

        /**
         * @brief    Write log
         * @date     05/10/2012
         * @param   eTypeLogIn   : Type log
         * @param   strContentIn : Content message
         * @param   bAddCarRet   : Add CR to end of log string
         * @return  None
         *
         */
        public void writeBuildLog(ETypeLog eTypeLogIn, String strContentIn, bool bAddCarRet = true)
        {
            // -Check not null */  
            if (objTabControlLog != null)
            {
                String strFormat;
                if (bAddCarRet == true)
                {
                    strFormat = "[{0}] - [{1}] - {2}" + "\r\n";
                }
                else
                {
                    strFormat = "[{0}] - [{1}] - {2}";
                }
                // Switches to the first tab and casts its first control to TextBox; any other
                // control there throws InvalidCastException.
                objTabControlLog.SelectedIndex = 0;
                ((TextBox)objTabControlLog.TabPages[0].Controls[0]).AppendText(String.Format(strFormat, DateTime.Now.ToString("dd_MMM_HH_mm_ss"), TLogTestPlan.vecTypeLog[(int)eTypeLogIn], strContentIn));
            }
        }

        public void writeRunLog(ETypeLog eTypeLogIn, String strContentIn, bool bAddCarRet = true)
        {
            // -Check not null */
            // -Prevent crash caused by non-UI thread attempt to write run log
            if (objTabControlLog != null)
            {
                String strFormat;
                if (bAddCarRet == true)
                {
                    strFormat = "[{0}] - [{1}] - {2}" + "\r\n";
                }
                else
                {
                    strFormat = "[{0}] - [{1}] - {2}";
                }

                String strLog = String.Format(strFormat, DateTime.Now.ToString("dd_MMM_HH_mm_ss"), TLogTestPlan.vecTypeLog[(int)eTypeLogIn], strContentIn);

                // Called on the caller's thread before any marshalling, so the ErrorIO copy is
                // written even while the UI update is still queued.
                log.SetInfo(strLog);

                // True when called from the worker thread; BeginInvoke queues writeRunLogDel on
                // the UI thread and returns without waiting for it.
                if (objTabControlLog.InvokeRequired == true)
                {
                    objTabControlLog.BeginInvoke(delWriteRunLog, strLog);
                }
                else
                {
                    // Direct writing
                    writeRunLogDel(strLog);
                }
            }
        }

        private void writeRunLogDel(String strLogIn)
        {
            objTabControlLog.SelectedIndex = 1;
            var listBox = (ListBox)objTabControlLog.TabPages[1].Controls[0];

            // Suppression du log s'il dépasse la limite autorisée
            var numberOfLogsOutOfBound = listBox.Items.Count;
            // Trims the oldest entries before the add. For example, with 152 items, 2 are removed
            // and the new line is appended, giving 151. The list therefore holds at most
            // runLogMaxLine + 1 lines.
            if (numberOfLogsOutOfBound > this.runLogMaxLine)
            {
                numberOfLogsOutOfBound -= this.runLogMaxLine;
                for (; numberOfLogsOutOfBound > 0; numberOfLogsOutOfBound--)
                {
                    listBox.Items.RemoveAt(0);
                }
            }
            // Ajout de la nouvelle ligne
            listBox.Items.Add(strLogIn);
        }

        public TabControl TabControlLog
        {
            // Null until setTabControlLog is called.
            get { return this.objTabControlLog; }
        }
    }
}
