/*
 * Holds a position-residual report. Parse takes the RMS value from field 1 and one residual for
 * each further non-empty field, and GetParameters writes the RMS value first, then each residual.
 */
using System.Collections.Generic;

namespace drarovel.Nmea.Messages.ST
{
    public class PSTMPRES : Message
    {
        public PSTMPRES()
        {
            this.PositionResiduals = new List<double>();
        }

        public double RMSpos { get; set; }
        public int NbSats { get; private set; }
        public List<double> PositionResiduals { get; set; }

        public override void Parse(string[] pieces)
        {
            this.RMSpos = ParserUtils.ParseDouble(pieces[1]);

            foreach (string piece in pieces)
            {
                if (piece.Length != 0)
                {
                    this.NbSats++;
                }
            }
            // Subtracts field 0 and the RMS field from the non-empty count. For example, with
            // fields "X","1.5","0.2","0.3","" the count is 4 - 2 = 2 residuals, read from indexes
            // 2 and 3.
            this.NbSats -= 2;
            for (int index = 2; index < (2 + this.NbSats); ++index)
            {
                this.PositionResiduals.Add(ParserUtils.ParseDouble(pieces[index]));
            }
        }

        public override object[] GetParameters()
        {
            object[] parameters = new object[this.NbSats + 1];
            parameters[0] = RMSpos.ToString();
            for (int i = 0; i < this.NbSats; i++)
            {
                parameters[i + 1] = this.PositionResiduals[i].ToString();
            }
            return parameters;
        }
    }
}
