using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.IO;
using Tools;
using Tools.GNSS;

namespace GNSSStationCore
{
    /// <summary>
    /// Keeps one almanac store per satellite system. Every public call first checks that the system
    /// has a store and returns false, null or -1 when it does not.
    /// </summary>
    public class AlmanachMng
    {
        public AlmanachMng()
        {
            _ConstellationAlmanac = new Dictionary<GNSS.Constellation, TAlmanac>();

            for (GNSS.Constellation iConstell = 0; iConstell <= GNSS.Constellation.GENERIC; iConstell ++)
            {
                TAlmanac _Almanac = new TAlmanac();
                _Almanac.lSatType = iConstell;
                _ConstellationAlmanac.Add(iConstell, _Almanac);
            }
        }

        /// <summary>
        /// Update le DB et met a jour la date d'update
        /// </summary>
        /// <param name="SatId"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        public bool UpdateSatAlmanac(short SatId, short DataLength, string Data)
        {
            // The system is taken from the satellite id, so callers never pass it in. A store is
            // chosen only if that system already has an entry in the dictionary.
            GNSS.Constellation Constellation = SatTypeInfo.SatIdToSatBand(SatId).Constellation;
            if (!_ConstellationAlmanac.ContainsKey(Constellation))
            {
                return false;
            }

            // Whatever AddAlmanach returns is passed straight back to the caller.
            return _ConstellationAlmanac[Constellation].AddAlmanach(SatId, DataLength, Data);
        }

        /// <summary>
        /// Sauve le db dans un fichier
        /// </summary>
        /// <param name="PathDBFile"> Full File path</param>
        /// <returns></returns>
        public bool FlushAlmanacDB(GNSS.Constellation Constellation, string PathDBFile)
        {
            if (!_ConstellationAlmanac.ContainsKey(Constellation))
            {
                return false;
            }

            // Saves only the store for the given system, so each system needs its own file path.
            return _ConstellationAlmanac[Constellation].SaveInFile(PathDBFile);
        }

        /// <summary>
        /// Charge un db a partir d'un fichier xml
        /// </summary>
        /// <param name="PathDBFile"></param>
        /// <returns></returns>
        public bool LoadAlmanacDB(GNSS.Constellation Constellation, string PathDBFile)
        {
            
            // A missing file is reported as false before any store is touched, so the current data
            // stays as it is.
            if (!File.Exists(PathDBFile))
            {
                return false;
            }
            if (!_ConstellationAlmanac.ContainsKey(Constellation))
            {
                return false;
            }

            // The store itself refuses a file saved for a different system.
            return _ConstellationAlmanac[Constellation].LoadFromFile(PathDBFile);
        }

        /// <summary>
        /// construit la liste des commandes à envoyer
        /// </summary>
        /// <returns></returns>
        public List<string> BuildAlmanacCommands(GNSS.Constellation Constellation)
        {
            if (!_ConstellationAlmanac.ContainsKey(Constellation))
            {
                // Null here means the system is unknown. An empty store also gives null, from
                // BuildALMANACHNMEACommand.
                return null;
            }
            return _ConstellationAlmanac[Constellation].BuildALMANACHNMEACommand();
        }

        /// <summary>
        /// détermine combien de sat sont presentes dans le modele d'almanac
        /// </summary>
        /// <returns></returns>
        public int IsConstellationAvailable(GNSS.Constellation Constellation)
        {
            // Despite the name, this returns a count of satellites: -1 for an unknown system and 0
            // for a known but empty one.
            if (!_ConstellationAlmanac.ContainsKey(Constellation))
            {
                return -1;
            }
            return (_ConstellationAlmanac[Constellation].LSatId.Count());
        }

        /// <summary>
        /// Determine si la ref de l'almanac est toujours valide
        /// elle expire au bout de six jours
        /// </summary>
        /// <param name="DT"></param>
        /// <returns></returns>
        public bool CheckTime(GNSS.Constellation Constellation, DateTime DT)
        {
            if (!_ConstellationAlmanac.ContainsKey(Constellation))
            {
                return false;
            }
            // An empty store counts as expired here. TAlmanac.CheckTime alone would return true
            // for an empty list.
            if (_ConstellationAlmanac[Constellation].LSatId.Count == 0)
            {
                return false;
            }
            return _ConstellationAlmanac[Constellation].CheckTime(DT);
        }

        /// <summary>
        /// Puts in a brand-new TAlmanac instead of calling Clear. Anyone still holding the old
        /// instance keeps its data and its lock object.
        /// </summary>
        public bool ClearAlmanacCache(GNSS.Constellation Constellation)
        {
           
            try {
                if (_ConstellationAlmanac.ContainsKey(Constellation))
                {
                    _ConstellationAlmanac.Remove(Constellation);
                }

               TAlmanac _Almanac = new TAlmanac();
                _Almanac.lSatType = Constellation;
                _ConstellationAlmanac.Add(Constellation, _Almanac);

            } catch (System.Exception)
            {
                return false;
            }

            return true;
        }

        // private data
        Dictionary< GNSS.Constellation, TAlmanac > _ConstellationAlmanac;
    }

    /// <summary>
    /// Structure interne contenant tous les almanacs
    /// </summary>
    [Serializable()]
    public class TAlmanac
    {
        /// <summary>
        /// LElement and LSatId are parallel lists: index n in one matches index n in the other.
        /// Every add, replace and load must keep them aligned.
        /// </summary>
        public List<Element> LElement;
        /// <summary>
        /// Lock object used by Clear, AddAlmanach and BuildALMANACHNMEACommand.
        /// </summary>
        public object LO;
        public DateTime DT;
        public List<Int16> LSatId;

        ///The element type
        [Serializable()]
        public class Element
        {
            ///The satellite ID
            public Int16 SatId { get; set; }

            ///The data length (0-255)
            public Int16 DataLength {get; set;}

            ///The data
            public string Data{ get; set; }

            ///The satellite constellation
            public GNSS.Constellation Constellation { get; set; }

            ///Time that the almanac was added/updated in the database
            public DateTime DT;
        }


        /// <summary>
        /// Constructeur
        /// </summary>
        public TAlmanac()
        {
            LElement = new List<Element>();
            LSatId = new List<short>();
            LO = new object();
            DT = DateTime.Now;
        }



        /// <summary>
        /// Efface le db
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
        /// Checks the almanac for validity
        /// </summary>
        /// <param name="DT"></param>
        /// <returns></returns>
        public bool CheckTime(DateTime DT)
        {
            // One stale satellite makes the whole store stale. For example, an entry stamped day 0
            // is still valid at exactly day 6 (Compare returns 0) and fails just after it.
            foreach (Element _Element in LElement)
            {
                if (TimeSpan.Compare(DT - _Element.DT, TimeSpan.FromDays(6)) > 0) //an almanac is valid for between 4 and 6 days
                {
                    return false;
                }
            }
            return true;
        }

       /// <summary>
        /// Update the almanach DB
        /// </summary>
        /// <param name="SatId"></param>
        /// <param name="DataLength"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        public bool AddAlmanach(Int16 SatId, Int16 DataLength, string Data)
        {
            lock (LO)
            {
                try
                {
                    // The element takes the store's system, not one derived from SatId.
                    Element _Element = new Element();

                    _Element.Data = Data;
                    _Element.SatId = SatId;
                    _Element.Constellation = lSatType;
                    _Element.DataLength = DataLength;
                    //calcud de l'heure a laquelle a ete generee l'almanac
                    if (!TranslateWeekToa(Data, SatId, ref _Element.DT))
                    {
                        _Element.DT = DateTime.Now;
                    }
                    // The satellite's position in LSatId is also its index in LElement.
                    int _Index = LSatId.IndexOf(SatId);
                    if (_Index >= 0)
                    {
                        // on remplace l'ancien par le nouveau si il est plus recent
                        if (LElement[_Index].DT < _Element.DT)
                        {
                            LElement[_Index] = _Element;
                        }
                    }
                    else
                    {
                        // Both lists are added to together so the indexes stay paired.
                        LSatId.Add(SatId);
                        LElement.Add(_Element);
                    }

                }
                catch (Exception ex)
                {
                    log.SetError("AddALMANACH :" + ex.ToString());
                }
            }

            return true;

        }


        /// <summary>
        /// sauve le db dans un fichier xml
        /// </summary>
        /// <param name="PathDBFile"></param>
        /// <returns></returns>
        public bool SaveInFile(string PathDBFile)
        {
            log.SetInfo("Almanac: savec in file " + PathDBFile);
            // The folder must exist before StreamWriter opens the file, so it is created here
            // first.
            if (!Directory.Exists(Path.GetDirectoryName(PathDBFile)))
            {
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(PathDBFile));
                }
                catch (Exception)
                {
                    log.SetError("Cannot create output directory : " + Path.GetDirectoryName(PathDBFile));
                    return false;
                }
            }

            try
            {
                // use xml serialize
                XmlSerializer x = new XmlSerializer(typeof(TAlmanac));
                StreamWriter _ms = new StreamWriter(PathDBFile);
                x.Serialize(_ms, this);
                _ms.Close();

            }
            catch (Exception ex)
            {

                log.SetError("SaveInFile error  :" + ex.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// charge un db a partir d'un fichier
        /// </summary>
        /// <param name="PathDBFile"></param>
        /// <returns></returns>
        public bool LoadFromFile(string PathDBFile)
        {
            if (!File.Exists(PathDBFile))
            {
                return false;
            }

            TAlmanac _NewData = null;
            try
            {
                XmlSerializer x = new XmlSerializer(typeof(TAlmanac));
                StreamReader _ms = new StreamReader(PathDBFile);
                _NewData = (TAlmanac)x.Deserialize(_ms);
                _ms.Close();
                // A file saved for another system is rejected, and the current contents stay
                // untouched.
                if (this.lSatType != _NewData.lSatType)
                {
                    return false;
                }

                // The lists are replaced as a whole, not merged, so after this the store holds
                // exactly what the file held.
                this.LElement = _NewData.LElement;
                this.DT = _NewData.DT;
                this.LSatId = _NewData.LSatId;
                this.lSatType = _NewData.lSatType;

            }
            catch (Exception ex)
            {
                log.SetError("LoadFromFile :" + ex.ToString());
                return false;
            }

            return true;

        }

        /// <summary>
        /// construit la liste des commandes à envoyer
        /// </summary>
        /// <returns></returns>
        public List<string> BuildALMANACHNMEACommand()
        {
            // An empty store gives null, not an empty list.
            if (LElement.Count == 0)
            {
                return null;
            }

            List<string> _LStr = null;
            lock (LO)
            {
                try
                {
                    _LStr = new List<string>();
                    foreach (Element _Element in this.LElement)
                    {
                        // One command per satellite, in store order. For example, SatId 5 with
                        // DataLength 40 gives "$PSTMALMANAC,5,40," followed by the raw data.
                        _LStr.Add("$PSTMALMANAC," + _Element.SatId.ToString() + "," + _Element.DataLength.ToString() + "," + _Element.Data);
                    }


                }
                catch (Exception ex)
                {
                    log.SetError("BuildALMANACHNMEACommand :" + ex.ToString());
                    return null;
                }
            }

            return _LStr;
        }

        /// <summary>
        /// Convertit la semaine GPS en date
        /// </summary>
        /// <remarks> OK </remarks>
        /// <param name="RawData"></param>
        /// <param name="SatId"></param>
        /// <param name="DT"></param>
        /// <returns></returns>
        private bool TranslateWeekToa(string RawData, int SatId, ref DateTime DT)
        {
            //on prend les didgets 2 a 6 et 6 a 7 pour obtenir la semaine
            int week;
            long Toa;
           
            int[] days_month = new int[] { 0, 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
            bool b;
            int i, j, year, month, day, k, i0, m;
            DateTime result;

            GNSS.Constellation Constellation = SatTypeInfo.SatIdToSatBand(SatId).Constellation;

            switch (Constellation)
            {
                case GNSS.Constellation.GPS:
                    // Week = byte at chars 2-3 plus the byte at chars 4-5 shifted left by 8. For
                    // example, "1A" and "07" give 0x1A + 0x0700 = 1818.
                    week = Convert.ToInt32(RawData.Substring(2, 2), 16) + (Convert.ToInt32(RawData.Substring(4, 2), 16) << 8);
                    // GPS time-of-almanac is one byte scaled by 4096 seconds.
                    Toa = (Convert.ToInt64(RawData.Substring(6, 2), 16)) << 12;
                    break;
                case GNSS.Constellation.GLONASS:
                    week = Convert.ToInt32(RawData.Substring(2, 2), 16) + (Convert.ToInt32(RawData.Substring(4, 2), 16) << 8);
                    // GLONASS takes five hex chars as a raw value with no scaling. RawData must be
                    // at least 11 chars long here, or Substring throws.
                    Toa = (Convert.ToInt64(RawData.Substring(6, 5), 16));
                    break;
                default:
                    return false;
            }

            // convert the GPS elapsed TOW and tCode to a Y, M, D and compute actual GPS time (i.e., do the GPS-to-UTC conversion)
            log.SetInfo("date_time_convert_from_gps_time");

            // Whole days into the week, counting from 1. Seconds below 86400 stay on day 1.
            m = (int)(Toa + 0.005) / 86400 + 1; // get week day (1-7)         
            day = (int)week * 7 + 5 + (m - 1) - 366; // compute absolute day
            // A four-year cycle has 1461 days. k is the day within the current cycle.
            k = (day % 1461);
            i0 = k / 365;
            // The fourth year of the cycle has 366 days, so its last day (k/365 == 4) still
            // belongs to year index 3. i == 3 marks the leap year in the month walk below.
            if (i0 == 4) i = 3; else i = i0;
            j = k - i * 365 + 1;

            // Worked example: week 100 and Toa 0 give day 339, k 339, i 0, j 340, year 1981. The
            // month walk then ends on 6 December 1981.
            year = (int)day / 1461 * 4 + i + 1981; // year
            day = j;
            month = 1; b = true;

            // Subtracts month lengths until the day fits. February of the leap year is treated as
            // 29 days by hand, because days_month holds 28.
            while (b && day > days_month[month])
            {
                if (month == 2 && i == 3)
                {
                    if (day == 29) //leap year
                    {
                        b = false;
                    }
                    else if (day > 29)
                    {
                        month++; day -= 29; //correct month and day
                    }
                }
                else
                {
                    day -= days_month[month];
                    month++;
                };
            }

            // Only the date is kept. The hour within the day is lost.
            result = new DateTime(year, month, day);

            DT = result;
            return true;
        }

        public GNSS.Constellation lSatType { get; set; }

        /// <summary>
        /// One shared logger for all stores.
        /// </summary>
        private static ErrorIO log = new ErrorIO((int)ApplicationSystem.GroupID.MANAGER, (int)ApplicationSystem.ID.ALMANACH, Vortex.Collect);
    }
}
