using System;

namespace GNSSStationCore
{
    /// <summary>
    /// Fournit une structure pour la liste des données copiées.
    /// </summary>
    public class MD_DR : IMD_DR
    {

        public MD_DR(string devicename)
        {
            DeviceName = devicename;
        }

        public event INTERNAL_METADATA_EVT_DR CALL_METADATA_EVT_DR = (sender, evt) => { };
        public delegate void INTERNAL_METADATA_EVT_DR(object sender, MD_EVT_DR evt);

        private string DeviceName { get; set; }

        private TDRData DrData;
        private ulong SeqIdxDrData;
        private Object LockDRData = new Object();

        /// <summary>
        /// Returns a clone so callers cannot change the stored data; null until the first SetDR.
        /// </summary>
        public TDRData GetDR()
        {
            lock (LockDRData)
            {
                if (DrData != null)
                    return (TDRData)DrData.Clone();
                else
                    return null;
            }
        }

        /// <summary>
        /// Stamps a rising sequence number on the stored object itself; a null argument throws. The
        /// event is raised while the lock is held.
        /// </summary>
        public void SetDR(TDRData dr)
        {
            lock (LockDRData)
            {
                this.DrData = dr;
                DrData.SeqIdx = ++SeqIdxDrData;
                this.CALL_METADATA_EVT_DR(this, new MD_EVT_DR(""));
            }
        }
    }

    /// <summary>
    /// Fournit une structure pour la liste des données copiées.
    /// </summary>
    public class MD_EVT_DR : EventArgs
    {
        /// <summary>
        /// Tag de l'événement.
        /// </summary>

        public string Tag { get; private set; }

        /// <summary>
        /// Initialise une instance de la classe MD_EVT_DR.
        /// </summary>
        /// <param name="tag">
        /// Tag de l'événement.
        /// </param>
        public MD_EVT_DR(string tag = "")
        {
            this.Tag = tag;
        }
    }
}
