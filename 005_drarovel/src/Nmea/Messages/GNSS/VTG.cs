/*
 * Reads a VTG sentence's track and speed values and writes them back with unit letters. Parse
 * takes only the values at indices 1, 3, 5 and 7 and skips the unit letters that follow each one.
 * GetParameters puts fixed "T", "M", "N" and "K" letters back after those values.
 */
using drarovel.Gnss;
using System.Globalization;

namespace drarovel.Nmea.Messages.GNSS
{
    public class VTG : Message
    {
        public double TMGT { get; set; }
        public double TMGM { get; set; }
        public double SoGN { get; set; }
        public double SoGK { get; set; }
        /// <summary>
        /// Converts km/h to metres per second, for example 36 km/h / 3.6 = 10 m/s.
        /// </summary>
        public double SoGMPS { get { return SoGK / 3.6; } }
        public EFAAMode Mode { get; set; }

        #region implemented abstract members of Message

        public override void Parse(string[] pieces)
        {
            TMGT = ParserUtils.ParseDouble(pieces[1]);
            TMGM = ParserUtils.ParseDouble(pieces[3]);
            SoGN = ParserUtils.ParseDouble(pieces[5]);
            SoGK = ParserUtils.ParseDouble(pieces[7]);
            // When there is no field 9, Mode keeps its previous value.
            if (pieces.Length > 9)
                Mode = EFAAModeUtils.Parse(pieces[9]);
        }

        public override object[] GetParameters()
        {
            return new object[] {
                TMGT.ToString(CultureInfo.InvariantCulture), "T",
                TMGM.ToString(CultureInfo.InvariantCulture), "M",
                SoGN.ToString(CultureInfo.InvariantCulture), "N",
                SoGK.ToString(CultureInfo.InvariantCulture), "K",
                EFAAModeUtils.ToChar(Mode).ToString()
            };
        }

        #endregion
    }
}
