using System;

namespace Tools
{
    /// <summary>
    /// The process-wide TVariableCollection, shared by the trigger captures and the test-plan
    /// commands.
    /// </summary>
    public class TVariablePool : TVariableCollection
    {
        private static TVariablePool _Inst = null;
        private static object _LockInst = new object();

        private TVariablePool()
        {
        }

        public static TVariablePool Inst()
        {
            lock (_LockInst)
            {
                if (_Inst == null)
                    _Inst = new TVariablePool();
                return _Inst;
            }
        }
    }
}
