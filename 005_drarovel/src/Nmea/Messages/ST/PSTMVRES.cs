using System.Collections.Generic;

namespace drarovel.Nmea.Messages.ST
{
    /// <summary>
    /// Velocity residuals: pieces[1] is the RMS value, followed by one residual per satellite.
    /// </summary>
    public class PSTMVRES : Message
    {
        public PSTMVRES()
        {
            this.VelocityResiduals = new List<double>();
        }

        public double RMSvel { get; set; }
        public int NbSats { get; private set; }
        public List<double> VelocityResiduals { get; set; }

        public override void Parse(string[] pieces)
        {
            this.RMSvel = ParserUtils.ParseDouble(pieces[1]);

            // Same layout as PSTMPRES: the residuals are the non-empty pieces after the RMS one.
            foreach (string piece in pieces)
            {
                if (piece.Length != 0)
                {
                    this.NbSats++;
                }
            }
            this.NbSats -= 2;
            for (int index = 2; index < (2 + this.NbSats); ++index)
            {
                this.VelocityResiduals.Add(ParserUtils.ParseDouble(pieces[index]));
            }
        }

        public override object[] GetParameters()
        {
            object[] parameters = new object[this.NbSats + 1];
            parameters[0] = RMSvel.ToString();
            for (int i = 0; i < this.NbSats; i++)
            {
                parameters[i + 1] = this.VelocityResiduals[i].ToString();
            }
            return parameters;
        }
    }
}
