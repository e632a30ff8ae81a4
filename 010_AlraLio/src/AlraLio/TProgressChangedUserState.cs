using System;

namespace AlraLio
{
    /// <summary>
    /// Payload of the test plan worker's ReportProgress: what to show in FormTestPlan and its
    /// parameters. E_STATE_HIGHLIGHT_LINE_RICHEDIT_TEST takes the test name and the line index to
    /// highlight in that test's script (-1 clears the highlight).
    /// </summary>
    public class TProgressChangedUserState
    {
        public enum EState
        {
            E_STATE_HIGHLIGHT_LINE_RICHEDIT_TEST = 0
        };

        public EState State { get; private set; }

        public object[] VecParam { get; private set; }

        public TProgressChangedUserState()
        {
            VecParam = new object[0];
        }

        /// <summary>
        /// The first parameter is the state, the rest are its parameters.
        /// </summary>
        public void setParam(params object[] vecParamIn)
        {
            State = (EState)vecParamIn[0];
            VecParam = new object[vecParamIn.Length - 1];
            Array.Copy(vecParamIn, 1, VecParam, 0, VecParam.Length);
        }
    }
}
