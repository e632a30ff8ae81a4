using System;

namespace AlraLio
{
    /// <summary>
    /// User state of a progress report of the test execution thread: what the test plan window
    /// must do (EState) and its parameters (test name, line).
    /// </summary>
    public class TProgressChangedUserState
    {
        public enum EState
        {
            /// <summary> Highlight a line of a test: parameters test name, row (-1 for none) </summary>
            E_STATE_HIGHLIGHT_LINE_RICHEDIT_TEST = 0,
        }

        public EState State { get; private set; }

        /// <summary> Parameters following the state </summary>
        public object[] Params { get; private set; }

        public TProgressChangedUserState()
        {
            Params = new object[0];
        }

        /// <summary>
        /// First the state, then its parameters
        /// </summary>
        public void setParam(params object[] param)
        {
            State = (EState)param[0];
            Params = new object[param.Length - 1];
            Array.Copy(param, 1, Params, 0, param.Length - 1);
        }
    }
}
