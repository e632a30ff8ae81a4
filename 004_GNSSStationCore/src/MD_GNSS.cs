/*
 * Holds the latest PVT and satellite snapshot for one device, each behind its own lock, and raises
 * CALL_METADATA_EVT_GNSS with the matching REQUEST_TYPE after each store so subscribers can pull
 * the new value.
 */
using Tools;


namespace GNSSStationCore
{
    public class MD_GNSS : IMD_GNSS
    {
        private static ErrorIO log = new ErrorIO(10, 10, Vortex.Collect);

        private string DeviceName;

        private TPVT _TPVT;
        private AllSatInfo _AllSatInfo;
        private object LockPVT = new object();
        private object LockSats = new object();

        /// <summary>
        /// Starts with a no-op handler, so raising the event needs no null check even with no
        /// subscribers.
        /// </summary>
        public event INTERNAL_METADATA_EVT_GNSS CALL_METADATA_EVT_GNSS = (sender, evt) => { };
        public delegate void INTERNAL_METADATA_EVT_GNSS(object sender, MD_EVT_GNSS evt);

        public enum REQUEST_TYPE
        {
            PVT = 0,
            SAT_INFO
        };

        public MD_GNSS(string devicename) {   DeviceName = devicename; }

        /// <summary>
        /// One for all the decoders of the device; the positioning view sets its reference.
        /// </summary>
        public TPositionAccuracy PositionAccuracy { get; } = new TPositionAccuracy("4055.04798", "01416.55162", "88.4330700090124");

        public virtual TPVT GetPVT()
        {
            lock (LockPVT)
            {
                // Requires a prior SetPVT, since _TPVT starts null; the copy is memberwise, so it
                // shares the stored object's value lists.
                return _TPVT.ShallowCopy();
            }
        }

        public virtual AllSatInfo GetAllInfoSat()
        {
            lock (LockSats)
            {
                // Returns the stored reference itself, not a copy; the lock only orders this read
                // against SetAllSatInfo.
                return _AllSatInfo;
            }
        }

        public virtual void SetPVT(TPVT tpvt)
        {
            lock (LockPVT)
            {
                _TPVT = tpvt;
            }
            // Raised after the lock is released, so no lock is held while subscriber code runs.
            this.CALL_METADATA_EVT_GNSS(this, new MD_EVT_GNSS(REQUEST_TYPE.PVT));
        }

        public virtual void SetAllSatInfo(AllSatInfo ASI)
        {
            lock (LockSats)
            {
                _AllSatInfo = ASI;
            }
            this.CALL_METADATA_EVT_GNSS(this, new MD_EVT_GNSS(REQUEST_TYPE.SAT_INFO));
        }

    }
} 
