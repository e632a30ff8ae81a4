/*
 * Decodes block 130, whose low byte selects a CPU clock setting, and turns it into a frequency or
 * display text. The result depends on the chip type TT and the IsDR flag, which callers set;
 * neither is read from the log.
 */
using System;
using drarovel.Nmea.Messages.ST;

namespace drarovel.Diagnosis.Report
{
    internal class SWConfigID130 : SWConfigBlock
    {
        public enum TeseoType
        {
            TESEO_UNKNOWN = 0,
            TESEO_II = 1,
            TESEO_III = 2,
        };
        
        public SWConfigID130() : base(130, 1)
        {
            TT = TeseoType.TESEO_UNKNOWN;
            IsDR = false;
        }

        /// <summary>
        /// Returns NaN unless TT is known and IsDR is set. Otherwise it maps the byte: for example,
        /// TESEO_III with 0x30 gives 48, and any byte other than 0x00 or 0x30 gives NaN.
        /// </summary>
        public double frequency()
        {
            if( TT == TeseoType.TESEO_UNKNOWN || !IsDR ) { // Not applicable
                return Double.NaN;
            }
            
            switch ( TT )
            {
                case TeseoType.TESEO_II:
                        switch ( word )
                        {
                                case 0x00 : return 52;
                                case 0x30 : return 208;
                        }
                        break;
                case TeseoType.TESEO_III:
                        switch (word)
                        {
                                case 0x00 : return 196;
                                case 0x30 : return 48;
                        }
                        break;
            }            
            
            return double.NaN;
        }
        
        /// <summary>
        /// Unlike frequency, this answers without IsDR; IsDR only turns the 52 MHz and 48 MHz
        /// answers into a red warning. An unknown chip type or an unmapped byte falls back to the
        /// raw hex. The closing text is reached only for a TT value outside the declared members.
        /// </summary>
        public string cpuclockspeed()
        {
            switch ( TT )
            {
                case TeseoType.TESEO_UNKNOWN:
                    return ToHexString();
                case TeseoType.TESEO_II:
                    switch ( word )
                    {
                        case 0x00 : 
                            return IsDR ? "<font color=\"red\"><b>52 MHz, not compliant with DR </b></font>" : "52 MHz";
                        case 0x30 : return "208 MHz";
                    }
                    return ToHexString();
                case TeseoType.TESEO_III:
                    switch ( word )
                    {
                        case 0x00 : return "196 MHz";
                        case 0x30 : return IsDR ? "<font color=\"red\"><b>48 MHz, not compliant with DR </b></font>" : "48 MHz";
                    }
                    return ToHexString();
            }
            
            return "Information not in log";
        }
        
        public TeseoType TT { get; set; }
        public bool IsDR { get; set; }

        public override void InitializeIndexDictionary()
        {
            IndexDictionary.Add("CPU clock speed", new SWConfigBitDescriptor(0, 8));
        }
    }
}
