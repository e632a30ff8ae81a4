/*
 * Routes log messages to the application news channel and to a FormLogView window, moving the
 * display update onto the form's thread. setFormLogView must be called with a form before
 * logMessage can display anything. It binds two delegates: one to the form's parameterless
 * logMessageDel and one to this class's private overload. logMessage holds a shared lock and
 * stores the text and level on the form's MessageForDel and LogLevelDel properties. It then shows
 * them by a direct call, by BeginInvoke on the rich text box, or by a synchronous Invoke of the
 * private overload when the caller is not on the form's thread.
 */
using System.Threading;


namespace AlraLio.Data
{
    public class TLogView
    {
        FormLogView formLogView;
        private delegate void DELLogViewRE();
        DELLogViewRE delegateLogView;
        private delegate void DelLogMessage(string strMessageIn, AlraLio.FormLogView.ELogLevel eLogLevelIn);
        DelLogMessage delegateLogMes;
        static object objLockWrite;
        public TLogView()
        {
            formLogView = null;
            objLockWrite = new object();
        }
        
        public void setFormLogView(FormLogView formLogViewIn)
        {
            // Only the first non-null form is bound; later calls, including ones passing a
            // different form, are ignored.
            if((formLogView == null) && (formLogViewIn != null))
            {
                formLogView = formLogViewIn;
                // The form's logMessageDel takes no arguments, so it must read the message and
                // level from MessageForDel and LogLevelDel, which are set just before each call.
                delegateLogView = new DELLogViewRE(formLogView.logMessageDel);
                delegateLogMes = new DelLogMessage(logMessageDel);
             } 
        }

        public void logMessage(string strMessageIn, AlraLio.FormLogView.ELogLevel eLogLevelIn)
            {
            try
            {
                // The lock keeps MessageForDel and LogLevelDel from being overwritten by another
                // thread before the form has read them.
                Monitor.Enter(objLockWrite);
                AppSettings.News(AppEnv.AppModule.NOT_AFFECTED,strMessageIn);
                // It is on the same tread that it is launch
                if (!formLogView.InvokeRequired)
                {
                    formLogView.MessageForDel = strMessageIn;
                    formLogView.LogLevelDel = eLogLevelIn;
                    if (formLogView.RichTBLog.InvokeRequired)
                    {
                        formLogView.RichTBLog.BeginInvoke(delegateLogView);
                    }
                    else
                    {
                        formLogView.logMessageDel();
                    }
                }
                    // Call the method on the main form's thread
                else
                {
                    // Invoke blocks until the private overload has run on the form's thread, so
                    // the lock stays held for the whole display step.
                    formLogView.Invoke(delegateLogMes, new object[] { strMessageIn, eLogLevelIn });
                }
                }
            catch { }
            finally
               {
                // Releasing in finally frees the lock even when a null form or a UI exception
                // lands in the empty catch above.
                Monitor.Exit(objLockWrite);
               }
            }
        private void logMessageDel(string strMessageIn, AlraLio.FormLogView.ELogLevel eLogLevelIn)
        {
            formLogView.MessageForDel = strMessageIn;
            formLogView.LogLevelDel = eLogLevelIn;
            if (formLogView.RichTBLog.InvokeRequired)
            {
                formLogView.RichTBLog.BeginInvoke(delegateLogView);
            }
            else
            {
                formLogView.logMessageDel();
            }
        }

        /*** Accesseur ***/
        public FormLogView ObjFormLogView
        {
            get {  return formLogView; }
        }

    }
}
