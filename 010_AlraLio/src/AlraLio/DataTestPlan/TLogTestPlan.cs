/*
 * Base class that gives test plan commands two log outputs on a shared TabControl. The build log
 * is written to a TextBox on the first tab. The run log is written to a ListBox on the second tab
 * and is also traced through AppSettings.Trace. Both outputs stay silent while no TabControl has
 * been set. The run log is marshalled to the UI thread when needed, while the build log is written
 * on the calling thread.
 */
using System;
using System.Windows.Forms;

namespace AlraLio.DataTestPlan
{
    public class TLogTestPlan
    {
        private TabControl objTabControlLog;

        /// <summary>
        /// Each value is an index into vecTypeLog, so the two must keep the same order.
        /// </summary>
        public enum ETypeLog
        {
            E_TYPELOG_INFO = 0,
            E_TYPELOG_WARNING,
            E_TYPELOG_ERROR,
            E_TYPELOG_EXC
        }

        private static string[] vecTypeLog = new string[] 
        {
            "INFO",     // E_TYPELOG_INFO = 0,
            "WARNING",  // E_TYPELOG_WARNING,
            "ERROR",    // E_TYPELOG_ERROR,
            "EXCEPTION"    // E_TYPELOG_EXC
        };

        public TLogTestPlan()
        {
            objTabControlLog = null;
            // The delegate is built once and reused by every BeginInvoke in writeRunLog.
            delWriteRunLog=new DelWriteRunLog(writeRunLogDel);
        }

        public void setTabControlLog(TabControl tabControlIn)
        {
            objTabControlLog = tabControlIn;
        }

       
        public void writeBuildLog(ETypeLog eTypeLogIn,string strContentIn,bool bAddCarRet = true)
        {
            if (objTabControlLog != null)
            {
                string strFormat;
                if (bAddCarRet)
                    strFormat = "[{0}] - [{1}] - {2}\r\n";
                else
                    strFormat = "[{0}] - [{1}] - {2}";
                // Switches the view to the build tab and assumes its first control is a TextBox.
                // Lines are timestamped in the "dd_MMM_HH_mm_ss" format.
                objTabControlLog.SelectedIndex = 0;
                ((TextBox)objTabControlLog.TabPages[0].Controls[0]).AppendText(string.Format(strFormat, DateTime.Now.ToString("dd_MMM_HH_mm_ss"), vecTypeLog[(int)eTypeLogIn], strContentIn));
            }
        }

        /// <summary>
        /// Trim threshold for the run log list.
        /// </summary>
        private int runLogMaxLine = 150;

        private delegate void DelWriteRunLog(string strLog);
        DelWriteRunLog delWriteRunLog;
        public void writeRunLog(ETypeLog eTypeLogIn, string strContentIn, bool bAddCarRet = true)
        {
            if (objTabControlLog != null)
            {
                string strFormat;
                if (bAddCarRet)
                    strFormat = "[{0}] - [{1}] - {2}\r\n";
                else
                    strFormat = "[{0}] - [{1}] - {2}";
                string strLog = string.Format(strFormat, DateTime.Now.ToString("dd_MMM_HH_mm_ss"), vecTypeLog[(int)eTypeLogIn], strContentIn);
                // The trace sits inside the null check, so nothing is traced while no TabControl
                // is set.
                AppSettings.Trace(AppEnv.AppModule.NOT_AFFECTED, strLog);
                
                if (objTabControlLog.InvokeRequired)
                {
                    // BeginInvoke queues the write on the UI thread without waiting for it.
                    objTabControlLog.BeginInvoke(delWriteRunLog, new object[] {strLog});
                }
                else
                    writeRunLogDel(strLog);
            }
        }
     
        
        private void writeRunLogDel(string strLogIn)
        {
            objTabControlLog.SelectedIndex = 1;
            ListBox listBoxLog = ((ListBox) objTabControlLog.TabPages[1].Controls[0]);
          
            // Example: with 160 items, 10 are removed from the top, leaving 150, and the new line
            // makes 151. This method therefore leaves at most 151 entries.
            int nNumLineToDelete = listBoxLog.Items.Count;
            if (nNumLineToDelete > runLogMaxLine)
            {
                nNumLineToDelete -= runLogMaxLine;
                for (; nNumLineToDelete > 0; nNumLineToDelete--)
                {
                    listBoxLog.Items.RemoveAt(0);
                }
            }
            listBoxLog.Items.Add(strLogIn);
        }
        public TabControl TabControlLog
        {
            get { return objTabControlLog; }
        }
    }
}
