using System;
using System.Collections.Generic;
using Tools;

namespace AlraLio
{
    /// <summary>
    /// Class that stores a set of ephemeris
    /// </summary>
    [Serializable]
    public class TEphemeris
    {
        /// <summary>
        /// Holds one satellite's data as given, with no parsing; Data goes into the command text
        /// verbatim.
        /// </summary>
        [Serializable]
        public class Element
        {
            public Int16    SatId { get; set; }
            public Int16    DataLength { get; set; }
            public String   Data { get; set; }

            public Element()
            {
            }
        }

        /// <summary> Defines log and error Vortex handler </summary>
        private static ErrorIO log = new ErrorIO((int)ApplicationSystem.GroupID.MANAGER, (int)ApplicationSystem.ID.EPHEMERIS, Vortex.Collect);

        public List<Element> LElement;
        /// <summary>
        /// Lock object shared by Clear, AddEphemeris and BuildEphemerisNMEACommand; DT is also set
        /// outside the lock.
        /// </summary>
        public object LO;
        public DateTime DT;
        /// <summary>
        /// Mirrors the SatIds in LElement so that duplicates can be rejected quickly.
        /// </summary>
        public List<Int16> LSatId;

        /// <summary>
        /// Non parametered constructor
        /// </summary>
        public TEphemeris( )
        {
            LElement = new List<Element>();
            LSatId = new List<Int16>();
            LO = new object();
            DT = DateTime.Now;
        }

        /// <summary>
        /// Clears all stored data.
        /// </summary>
        public void Clear()
        {
            lock (LO)
            {
                LElement.Clear();
                LSatId.Clear();
                DT = DateTime.Now;
            }
        }

        /// <summary>
        /// Puts current datetime (computer)
        /// </summary>
        public void DateEphemeris()
        {
            DT = DateTime.Now;
        }
        /// <summary>
        /// Gets datetime
        /// </summary>
        public DateTime GetDateTime()
        {
            return DT;
        }

        /// <summary>
        /// update PC DataTime with GPS-board DataTime
        /// </summary>
        /// <returns>true if success</returns>
        public bool SetDateTime(DateTime DateTimeBoard) {
            try
            {
                DT = DateTimeBoard;
            }
            catch (Exception x) { log.SetError("SetDateTime :" + x.ToString()); return false; }

            return true;
        }

        /// <summary>
        /// Adds a set of ephemeris
        /// </summary>
        /// <param name="SatId">Satellite Id</param>
        /// <param name="DataLength">Length of ephemeris data</param>
        /// <param name="Data">Ephemeris data</param>
        public bool AddEphemeris(Int16 SatId, Int16 DataLength, String Data)
        {
            lock (LO)
            {
                try
                {
                    // Only the first data given for a satellite is kept; later data for the same
                    // SatId is rejected with false.
                    if (LSatId.Contains(SatId))
                    {
                        //This satellite is already present
                       return false;
                    }
                    LSatId.Add(SatId);
                    LElement.Add(new Element { SatId = SatId, DataLength = DataLength, Data = Data });
                }
                catch (Exception x) { log.SetError("AddEphemeris :" + x.ToString()); }
            }
            // Returns true even when the add threw and only logged the error.
            return true;
        }

        /// <summary>
        /// Builds a list of ephemeris commands
        /// </summary>
        public List<String> BuildEphemerisNMEACommand()
        {
            // This count is read before the lock is taken. Null is returned for an empty set, not
            // an empty list.
            if (LElement.Count == 0)
                return null;

            List<String> CmdList = null;

            lock (LO)
            {
                try
                {
                    CmdList = new List<String>();

                    foreach (Element E in LElement)
                    {
                        // One command per satellite, in the order added. Example: SatId 5, length
                        // 64 and data D give "$PSTMEPHEM,5,64,D", with no checksum and no line
                        // ending added.
                        CmdList.Add("$PSTMEPHEM," + E.SatId.ToString() + "," + E.DataLength.ToString() + "," + E.Data);
                    }
                }
                catch (Exception x) { log.SetError("BuildEphemerisNMEACommand :" + x.ToString()); 
                                      return null; }
                                      
            }
            return CmdList;
        }
    }
}
