using System;

namespace Tools
{
    /// <summary>
    /// The process-wide CancelatorManager that the test-plan waits and delays register with.
    /// </summary>
    public class CancelatorManagerPool : CancelatorManager
    {
        private static CancelatorManagerPool _Inst = null;
        private static object _LockInst = new object();

        private CancelatorManagerPool()
        {
        }

        public static CancelatorManagerPool Inst()
        {
            lock (_LockInst)
            {
                if (_Inst == null)
                    _Inst = new CancelatorManagerPool();
                return _Inst;
            }
        }
    }
}
