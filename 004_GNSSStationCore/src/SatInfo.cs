/*
 * Describes one tracked satellite: identifiers, signal and geometry values, most paired with an Is
 * flag marking whether it was filled, plus a memberwise Clone and an AsIs test that compares PRN,
 * C/N0, fix use, elevation and azimuth.
 */
using System;
using Tools.GNSS;

namespace GNSSStationCore
{ 

    public class SatInfo : ICloneable
    {
        public int Channel               { get; set; }
        public int PRN                   { get; set; }
        public int SatID                 { get; set; }
        public int elevation             { get; set; }
        public int azimuth               { get; set; }
        public int Cno                   { get; set; }
        public bool Used4Fix             { get; set; }
        public bool IsValues             { get; set; }
        public GNSS.BandDefinition Sattype { get; set; }
        public int EphemerisAge          { get; set; }
        public double PsR                { get; set; }
        public double Freq               { get; set; }
        public double Velx               { get; set; }
        public double Vely               { get; set; }
        public double Velz               { get; set; }
        public double Satx               { get; set; }
        public double Saty               { get; set; }
        public double Satz               { get; set; }
        public double PhaseN             { get; set; }
        public int TimeReceived          { get; set; }
        public int TimeFracReceived      { get; set; }

        /// <summary>
        /// Validity flags paired with the values above; within this class only EphemerisAges sets
        /// one.
        /// </summary>
        public bool IsChannel            { get; set; }
        public bool IsCNO                { get; set; }
        public bool IsUse4Fix            { get; set; }
        public bool Iselevation          { get; set; }
        public bool Isazimuth            { get; set; }
        public bool IsEphemerisAge       { get; set; }
        public bool IsPsR                { get; set; }
        public bool IsFreq               { get; set; }
        public bool IsVelx               { get; set; }
        public bool IsVely               { get; set; }
        public bool IsVelz               { get; set; }
        public bool IsSatx               { get; set; }
        public bool IsSaty               { get; set; }
        public bool IsSatz               { get; set; }
        public bool IsPhaseN             { get; set; }

        void
            SatTypeIs(int PRN)
        {

            // The band is looked up from the PRN, so PRN must be assigned before this runs, as
            // both PRN constructors do.
            Sattype = SatTypeInfo.SatIdToSatBand(PRN);
        }

        public SatInfo(int prn)
        {
            PRN = prn;
            SatTypeIs(PRN);
        }

        public SatInfo(int prn, int satid)
        {
            PRN = prn;
            SatID = satid;
            SatTypeIs(PRN);
        }

        /// <summary>
        /// Used when the band is already known: PRN stays 0 and no lookup is done.
        /// </summary>
        public SatInfo(GNSS.BandDefinition sattype, int satid)
        {
            PRN = 0;
            SatID = satid;
            Sattype = sattype;

        }

        public void
            EphemerisAges(int RawPrn)
        {
            // Keeps bits 6 and 7 of RawPrn as a value from 0 to 3; bit 5 passes the 224 mask but
            // is shifted out. Example: RawPrn 229 gives 229 & 224 = 224, then 224 >> 6 = 3.
            EphemerisAge = (RawPrn & 224) >> 6;
            IsEphemerisAge = true;
        }

        public object
            Clone()
        {
            return (SatInfo)this.MemberwiseClone();
        }

        public bool
            AsIs(SatInfo y)
        {
            // True only when PRN, the four values and their four flags all match; values are
            // compared even when their flag is false, Channel, SatID, band and the measurement
            // fields are ignored, and a null y throws.
            if (this.PRN == y.PRN &&
                this.IsCNO == y.IsCNO &&
                this.IsUse4Fix == y.IsUse4Fix &&
                this.Iselevation == y.Iselevation &&
                this.Isazimuth == y.Isazimuth &&
                this.Cno == y.Cno &&
                this.Used4Fix == y.Used4Fix &&
                this.elevation == y.elevation &&
                this.azimuth == y.azimuth
                )
                return true;
            else
                return false;
        }



    }

}
