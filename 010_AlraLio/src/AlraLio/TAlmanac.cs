/*
 * Stores the almanac records of one constellation, keeps the newest record for each satellite and
 * saves the set as XML. AddAlmanach dates each record from its hex payload for GPS and GLONASS, or
 * with the current time for other constellations, and replaces a stored record only with a newer
 * one. LSatId and LElement are parallel lists: the position of a satellite id in LSatId is the
 * position of its record in LElement. BuildALMANACHNMEACommand turns the records back into one
 * command each, and CheckTime tests whether any record is too old.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using SolbeRen;
using System;

namespace AlraLio
{
    [System.Serializable]
    public class TAlmanac
    {
        [System.Serializable]
        public class Element
        {
            TDataSupervisor.SatType constellation;
            public TDataSupervisor.SatType Constellation
            {
                get { return constellation; }
                set { constellation = value; }
            }

            public short SatId { get; set; }

            public short DataLength { get; set; }

            public string Data { get; set; }

            public System.DateTime DT;
        }

        /// <summary>
        /// Kept in step with LSatId. Records stay in the order their satellites first arrived,
        /// which is also the order of the built commands.
        /// </summary>
        public List<Element> LElement;

        /// <summary>
        /// Lock shared by Clear, AddAlmanach and BuildALMANACHNMEACommand; LoadFromFile keeps the
        /// existing instance.
        /// </summary>
        public object LO;

        public System.DateTime DT;

        public List<short> LSatId;

        public TDataSupervisor.SatType lSatType { get; set; }

        public TAlmanac()
        {
            LElement = new List<Element>();
            LSatId = new List<short>();
            LO = new object();
            DT=DateTime.Now;
        }

        public void Clear()
        {
            lock (LO)
            {
                LElement.Clear();
                LSatId.Clear();
                DT=DateTime.Now;
            }
        }
        
        public bool CheckTime(System.DateTime DT)
        {
            int periodDays = 6;
            foreach (Element E in LElement)
            {
                // A single record dated six days or more before the given time makes the whole set
                // stale; with no records the answer is true.
                if (TimeSpan.Compare((DT - E.DT), TimeSpan.FromDays(periodDays)) >= 0)
                {
                    return false;
                }
            }

            return true;
        }

        public bool AddAlmanach(short SatId, short DataLength, string Data)
        {
            
			lock (LO)
            {
				try
            	{
                
                Element E = new Element();
                E.Data = Data;
                E.SatId = SatId;
                E.Constellation = lSatType;
                E.DataLength = DataLength;
                // For constellations other than GPS and GLONASS the date is the time of the update.
                if (!TranslateWeekToa(E.Data,SatId, ref E.DT ))
                    E.DT = DateTime.Now;
                // A satellite already held keeps its record unless the new one is strictly newer,
                // so a record with an equal or older date is dropped.
                int SatInd = LSatId.IndexOf(SatId);

                if (SatInd >= 0)
                {
                    if (LElement[SatInd].DT < E.DT)
                    {
                        LElement[SatInd] = E;
                    }
                }
                else
                {
                    LSatId.Add(SatId);                    
                    LElement.Add(E);
                }
				}
 				catch (Exception AddAlmanachException)  { 
					// A payload that is too short or not hex throws while it is being dated and is
					// logged here; nothing is stored, but the method still returns true.
					AppSettings.News(AppEnv.AppModule.ALMANACH,"AddALMANACH :" + AddAlmanachException.ToString());
				}				
            }
            return true;
        }

        public bool SaveInFile(string PathDBFile)
        {
            AppSettings.News(AppEnv.AppModule.ALMANACH, "Almanac: savec in file " + PathDBFile);

            //Create outputdir if not exist
            if (!Directory.Exists(Path.GetDirectoryName(PathDBFile)))
            {
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(PathDBFile));
                }
                catch (Exception)//Can happen if acces is denied
                {
                    AppSettings.News(AppEnv.AppModule.ALMANACH, "Cannot create output directory : " + Path.GetDirectoryName(PathDBFile));
                    return false;
                }
            }

            try
            {
                // XmlSerializer writes the public fields and properties, so the file holds the
                // records, the satellite ids, DT and lSatType.
                System.Xml.Serialization.XmlSerializer writer = new System.Xml.Serialization.XmlSerializer(typeof(TAlmanac));

                System.IO.StreamWriter file = new System.IO.StreamWriter(PathDBFile);

                writer.Serialize(file, this);
                file.Close();
            }
            catch (System.Exception SaveAlmanachException)
            {
                AppSettings.News(AppEnv.AppModule.ALMANACH, "SaveInFile error  :" + SaveAlmanachException.ToString());
                return false;
            }
            return true;
        }

        public bool LoadFromFile(string PathDBFile)
        {
            if (!File.Exists(PathDBFile))
            {
                return false;
            }
            TAlmanac DB = null;
            try
            {
                System.Xml.Serialization.XmlSerializer reader = new System.Xml.Serialization.XmlSerializer(typeof(TAlmanac));
                System.IO.StreamReader file = new System.IO.StreamReader(PathDBFile);
                DB = (TAlmanac)reader.Deserialize(file);
                file.Close();

                // A file written for another constellation is refused before anything is copied,
                // so the current data stays as it was.
                if (lSatType != DB.lSatType)
                {
                    return false;
                }

                // Loaded lists replace the current ones outright and are not merged with records
                // received earlier.
                LElement =  DB.LElement;
                DT = DB.DT;
                LSatId = DB.LSatId;
                lSatType = DB.lSatType;

            }
            catch (Exception EAlmanachLoad)
            {
                AppSettings.News(AppEnv.AppModule.ALMANACH, "LoadFromFile :" + EAlmanachLoad.ToString());
                return false;
            }

            return true;
        }

        public List<string> BuildALMANACHNMEACommand()
        {
            if (LElement.Count == 0)
            {
                return null;
            }

            List<string> LSNmeacmd=null;

            lock (LO) 
            {
                try
                {

                    LSNmeacmd = new List<string>();

                    foreach (Element E in LElement)
                    {
                        // One line per record: the prefix, satellite id, data length and raw
                        // payload, separated by commas; satellite 5 with length 40 gives
                        // "$PSTMALMANAC,5,40," followed by the payload.
                        LSNmeacmd.Add("$PSTMALMANAC," + E.SatId.ToString() + "," + E.DataLength.ToString() + "," + E.Data);
                    }
                }
                catch (Exception EAlmanachNmeaCommand)
                {
                    AppSettings.News(AppEnv.AppModule.ALMANACH, "BuildALMANACHNMEACommand :" + EAlmanachNmeaCommand.ToString());
                    return null;
                }
            }

            return LSNmeacmd;
        }

        //Conversion vers Gregorien
        bool TranslateWeekToa(string RawData, int SatId, ref DateTime DT)
        {
            int[] julcal = { 0, 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };

            int wn;
            double Toa;
            switch (TDataSupervisor.SatTypeInfo.SatIdToSatType(SatId))
            {
				
                case AlraLio.TDataSupervisor.SatType.SAT_GLONASS :
                    // The week number is little endian: hex characters 2-3 are the low byte and
                    // 4-5 the high byte, so 0A then 01 gives 10 + (1 << 8) = 266.
                    wn=Convert.ToInt32(RawData.Substring(2,2),16)+(Convert.ToInt32(RawData.Substring(4,2),16)<<8);
                    Toa = Convert.ToInt64(RawData.Substring(6, 5), 16);
                    break;

                case AlraLio.TDataSupervisor.SatType.SAT_GPS :
                    wn = Convert.ToInt32(RawData.Substring(2,2),16)+(Convert.ToInt32(RawData.Substring(4,2),16)<<8);
                    // GPS uses only two hex digits shifted left by 12, so 0x10 gives 65536
                    // seconds; GLONASS reads five digits unscaled.
                    Toa = Convert.ToInt64(RawData.Substring(6, 2), 16) << 12;
                    break;

                default:
                    return false;//Pas de conversion particuliere pour les cosntellation non suivante
            }

            int leapyrs, days, yindex, month, day;
            int Wk = 0, j,  year = 1981, DOY;
            bool foundit;

            AppSettings.Trace(AppEnv.AppModule.ALMANACH,"date_time_convert_from_gps_time");


            // Counts full days from 1, with 0.005 pushing a value just under a day boundary over
            // it; Toa 65536 gives 0 full days, so days is 1.
            days = (int)((Toa + 0.005) / 86400.0) + 1;
            Wk = wn * 7 + 5;
            DOY = Wk + (days - 1);               /* correct day of the year */
            // Taking away 366 days makes j count from the start of 1981, in four-year cycles whose
            // last year (yindex 3) is the leap year. With wn 100 and Toa 0: DOY 705, j 339,
            // leapyrs 339, yindex 0, year 1981, and day-of-year 340 is passed to the month loop.
            j = DOY - 366;
            leapyrs = j % 1461;                 /* 1461 = (365 * 4) + 1 */
            yindex = leapyrs / 365;             /* year index */
            // leapyrs 1460 is day 366 of the leap year and would give yindex 4; clamping it to 3
            // keeps it in that year, since days = 1460 - 1095 + 1 = 366.
            if (yindex == 4) yindex = 3;
            days = leapyrs - (yindex * 365) + 1;
            year += ((j / 1461) * 4) + yindex;                  /* and the year is...  */
            day = days;
            month = 1;
            foundit = true;                    /* year found yet? */
            // Subtracts month lengths until the day fits. In the leap year February counts 29
            // days, and a day of exactly 29 ends the loop on that day.
            while (foundit && (day > julcal[month]))
            {
                if ((month == 2) && (yindex == 3))
                {
                    if (day == 29) foundit = false;
                    else if (day > 29)
                    {
                        month += 1;
                        day -= 29;
                    }
                }
                else
                {
                    day -= julcal[month];
                    month += 1;
                }

            }
            DateTime DTAlm = new DateTime(year, month, day);

            DT = DTAlm;
            return true;
        }

    }


}
