/*
 * Holds the settings for a predictive run in a serializable form: serial port and baud rate, seed
 * and NMEA folders, the constellation list, the seed time, the retry delay, date and time flags,
 * and the protocol version.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters;
using static AlraLio.CYRIVEL.AGPSConverter;


namespace AlraLio.CYRIVEL
{
    [Serializable]
    public class PredictiveConfig
    {
        public ProcotolVersion Version;
        public enum ProcotolVersion
        {
            V7, V8
        }

        public String ComPort { get; set; }
        public int BaudRate { get; set; }
        public int Option { get; set; }
        public String SeedFolderPath { get; set; }
        public String NmeaFolderPath { get; set; }
        public List<Constellation> Constellations { get; set; }
        public bool DefaultConstellations { get; set; }
        public DateTime SeedTime { get; set; }
        public int RetryDelay { get; set; }
        public bool UseCurrentDate { get; set; }
        public bool UseCurrentTime { get; set; }

        /// <summary>
        /// Each read builds a new instance, so a caller can change it without affecting the next
        /// read. Unlike the constructor, it also fills Constellations with GPS and GLONASS and sets
        /// Option to 7.
        /// </summary>
        public static PredictiveConfig Default
        {
            get
            {
                PredictiveConfig conf = new PredictiveConfig();
                conf.Constellations = new List<Constellation>();
                conf.Constellations.Add(Constellation.GPS);
                conf.Constellations.Add(Constellation.GLONASS);
                conf.DefaultConstellations = true;
                conf.Option = 7;
                conf.RetryDelay = 5;
                conf.UseCurrentDate = true;
                conf.UseCurrentTime = true;
                conf.Version = ProcotolVersion.V7;
                return conf;
            }
        }

        /// <summary>
        /// The constructor leaves Constellations null, Option 0 and ComPort, BaudRate and the
        /// folders unset. SeedTime comes from the local clock at construction.
        /// </summary>
        public PredictiveConfig()
        {
            SeedTime = DateTime.Now;
            RetryDelay = 5;
            UseCurrentDate = true;
            UseCurrentTime = true;
            Version = ProcotolVersion.V7;
        }
    }
}
