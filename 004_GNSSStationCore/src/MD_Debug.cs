using System;
using System.Text;

namespace GNSSStationCore
{
    /// <summary>
    /// Fournit une structure pour la liste des données copiées.
    /// </summary>
    /// 
    public class MD_Debug : IMD_Debug
    {

        public MD_Debug(string devicename)
        {
            DeviceName = devicename;
        }

        /// <summary>
        /// Starts with an empty handler so raising the event never needs a null check.
        /// </summary>
        public event INTERNAL_METADATA_EVT_DEBUG CALL_METADATA_EVT_DEBUG = (sender, evt) => { };
        public delegate void INTERNAL_METADATA_EVT_DEBUG(object sender, MD_EVT_Debug evt);

        private string DeviceName { get; set; }

        StringBuilder sb = new StringBuilder();

        private object LockRW = new object();

        /// <summary>
        /// Ecrit des données à la fin de la liste.
        /// </summary>
        /// <param name="data">
        /// Tableau d'octets contenant les informations à rajouter dans la liste.
        /// </param>
        /// <param name="length">
        /// Nombre d'octets valides à lire dans le tableau de données.
        /// </param>
        public void
            Write(byte[] data, ulong length)
        {
            lock (LockRW)
            {
                    if (data != null)
                        sb.Append(Encoding.ASCII.GetString(data, 0, (int)length));
            }
        
            // Raised outside the lock so handlers can call ReadDebugStack without blocking
            // writers.
            this.CALL_METADATA_EVT_DEBUG(this, new MD_EVT_Debug(""));
        }

        /// <summary>
        /// Lit les données dans la liste et la vide.
        /// </summary>
        /// <returns>
        /// Texte accumulé depuis la dernière lecture.
        /// </returns>
        public string
            ReadDebugStack()
        {

            StringBuilder sbTemp = new StringBuilder();
            
            lock (LockRW)
            {
                    sbTemp.Append(sb.ToString());
                    sb.Clear();
            }

            return sbTemp.ToString();
        }



        public void Flush()
        {
            lock (LockRW)
            {
                sb.Clear();
            }
        }
    }

    /// <summary>
    /// Fournit une structure pour la liste des données copiées.
    /// </summary>
    public class MD_EVT_Debug : EventArgs
    {
        /// <summary>
        /// Tag de l'événement.
        /// </summary>

        public string Tag { get; private set; }

        /// <summary>
        /// Initialise une instance de la classe MD_EVT_Debug.
        /// </summary>
        /// <param name="tag">
        /// Tag de l'événement.
        /// </param>
        public MD_EVT_Debug(string tag = "")
        {
            this.Tag = tag;
        }
    }
}
