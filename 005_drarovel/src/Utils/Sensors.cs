/*
 * Builds a sensor summary from an NMEA log. The constructor feeds the log's sequences into a
 * UtilSensors accumulator, then ties the gain, offset or odometer series to their calibration
 * series when those are present. The three flags report which groups of series hold data.
 */
using drarovel.Nmea;
using System;
using Tools;


namespace drarovel.Utils
{
    public class Sensors
    {
        NmeaLog _logs;

        public UtilSensors usensor { get; set; }

        public Boolean IsStep { get { return usensor.AverageGyroVolts.Is || usensor.DeltaCPUTime.Is || usensor.DeltaCPUTime2.Is || usensor.DeltaOdoCount.Is || usensor.GyroNoise.Is; } }
        public Boolean IsState { get { return usensor.GyroOffset.Is || usensor.GyroOVST.Is || usensor.Speed.Is || usensor.Heading.Is || usensor.GyroGain.Is || usensor.OdoScale.Is; } }
        public Boolean IsCalibration { get { return usensor.DRCalib.Is; } }

        public Sensors(NmeaLog log)
        {
            _logs = log;
            this.usensor = new UtilSensors();
            this.BuildReport();


        }

        private void BuildReport()
        {
          // The bound CountSequence - 1 leaves out the last sequence, so a log with zero or one
          // sequence adds nothing.
          for (int j = 0; j < (_logs.CountSequence - 1); j++)
          {
            this.usensor.Add(_logs[j],j);

          }

          if (this.usensor.GyroGainCalib.Is)
              UtilCSDtoHTML.AssociatedBackgroundColorModel(this.usensor.GyroGain, this.usensor.GyroGainCalib);

          if (this.usensor.GyroOffsetCalib.Is)
              UtilCSDtoHTML.AssociatedBackgroundColorModel(this.usensor.GyroOffset, this.usensor.GyroOffsetCalib);

          // Odometer calibration is tied to both the odometer scale and the total odometer step
          // series.
          if (this.usensor.OdoCalib.Is)
          {
              UtilCSDtoHTML.AssociatedBackgroundColorModel(this.usensor.OdoScale, this.usensor.OdoCalib);
              UtilCSDtoHTML.AssociatedBackgroundColorModel(this.usensor.TotalOdoStep, this.usensor.OdoCalib);
          }

        }
    }
}
