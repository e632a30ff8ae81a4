/*
 * Holds the settings for fetching a daily broadcast ephemeris file from the CDDIS FTP server and
 * for naming the NMEA command file built from it. Callers set Year, the date through SetDate
 * (which fills DayYear), Constellation and the ephemeris hour and minute. They then call
 * BuildFileNames, which derives FileName, ZFileName, File_url and NMEACmdFile from those values.
 */
using System;
using System.Linq;
using System.Text;
using Tools;


namespace AlraLio
{
    public class AutonomousAGPSConfig
    {
        /// <summary>
        /// The order of these values matters, because the cast value indexes NMEA_cmd_file_prefix.
        /// </summary>
        public enum E_CONSTELLATION
        {
            E_GPS,
            E_GLO,
            E_GAL,
            E_BEI
        }

        const String CDDIS_ftp_Server = @"ftp://cddis.gsfc.nasa.gov";
        const String GNSSV2Server = @"/gnss/data/daily/";
        const String Brdc_dir = @"/brdc/";
        const String GNSSV3Server = @"/pub/gps/data/campaign/mgex/daily/rinex3/";
        const String Brdm_dir = @"/brdm/";

        private string[] file_type = { "n", "g" };
        private string[] file_prefix = {
                                            "brdc",  // for path "GNSSV2Server"  + "xxxx/brdc/brdcYYYY" +file_type[0]
                                            "brdc", // for path "GNSSV2Server"  + "xxxx/brdc/brdcYYYY" + file_type[1]
                                            "brdm",// for path "GNSS3rdPath"  +  'YYYY' + Brdm_dir + 'brdm' + 'DayYear' + '0' + 'YY' + file_type[0]
                                            "brdm" // for path "GNSS3rdPath"  +  'YYYY' + Brdm_dir + 'brdm' + 'DayYear' + '0' + 'YY' + file_type[1]
                                       };
        /// <summary>
        /// Indexed by (int)Constellation, so the entries must stay in E_CONSTELLATION order.
        /// </summary>
        private string[] NMEA_cmd_file_prefix = {
                                                        "EphmGps",
                                                        "EphmGlo",
                                                        "EphmGal",
                                                        "EphmCom"
                                                };
        public bool DownloadRinexFile;
        public ProxyConfig.ProxyType ProxyConfig;

        public int Year = 0;
        public int Month = 0;
        private DateTime Date;
        public int DayYear = 0; // day of year
        public int Day = 0;
        public string ResetCmd = null;
        public bool TransferToDevice = false;
        public int Delay;
        public E_CONSTELLATION Constellation = E_CONSTELLATION.E_GPS;

        public UInt16 Ephem_time_hour = 0;
        public UInt16 Ephem_time_min = 0;

        public string ZFileName = null;
        public string FileName = null;
        public string File_url = null;

        public string UserId = null;
        public string UserPwd = null;
        public string ProxyAddress = null;

        public string RinexFileDir = null;
        public string NMEACmdFile = null;
        public string BinaryCmdFile = null;

        public DateTime SetDate
        {
            get { return Date; }

			// Only DayYear follows the new date; Year, Month and Day stay as they were and must be
			// set separately before BuildFileNames.
			set
            {
                Date = value;
                DayYear = Date.DayOfYear;
            }
        }

        public bool RestartEngine;

        public void BuildFileNames()
        {
            StringBuilder build = new StringBuilder();

            // Year needs at least three digits: 2019 gives "19", while the default 0 makes
            // Substring throw.
            string las_2number = Year.ToString().Substring(2);

            FileName = build.Append(@"brdm" + DayYear.ToString("D3") + "0." + las_2number + "p").ToString();
            // The builder is not cleared after FileName, so this is FileName plus ".Z": day 45 of
            // 2019 gives brdm0450.19p and brdm0450.19p.Z.
            ZFileName = build.Append(@".Z").ToString();
            // For that example the URL ends in rinex3/2019/brdm/brdm0450.19p.Z.
            File_url = CDDIS_ftp_Server + GNSSV3Server + Year.ToString() + Brdm_dir + ZFileName;

            build.Clear();

            // For GPS at 08:30 on that day this gives EphmGps-19-045-08-30.txt.
            build.Append(NMEA_cmd_file_prefix[(int)Constellation] + @"-" + las_2number + @"-" + DayYear.ToString("D3") + @"-" + Ephem_time_hour.ToString("D2") + @"-" + Ephem_time_min.ToString("D2") + @".txt");
            NMEACmdFile = build.ToString();

            build.Clear();
        }
    }
}
