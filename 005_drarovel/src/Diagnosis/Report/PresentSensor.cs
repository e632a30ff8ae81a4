/*
 * Records which sensor families appear in a log. AddMsg folds each known message code into a bit
 * set, and SumUp then sorts the seven family labels into present and absent lists. Codes missing
 * from the association table are ignored, and one code can mark several families at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace drarovel.Diagnosis.Report
{
    public class PresentSensor
    {
        public bool ODOMETER { get; set; }
        public bool REVERSE { get; set; }
        public bool GYRO { get; set; }
        public bool ACC { get; set; }
        public bool SPEED { get; set; }
        public bool TEMPERATURE { get; set; }
        public bool PRESSURE { get; set; }

        /// <summary>
        /// Each family is a single bit so codes can combine them; END is the first bit past the
        /// last family and stops SumUp's loop.
        /// </summary>
        private enum SensorFamily
        {
            ODOMETER = 1,
            REVERSE = 2,
            GYRO = 4,
            ACC = 8,
            SPEED = 0X10,
            TEMPERATURE = 0X20,
            PRESSURE = 0X40,
            END = 0X80,
        };

        /// <summary>
        /// Starts as zero, meaning no family is present, and only gains bits; nothing in the class
        /// clears it.
        /// </summary>
        SensorFamily Now;
        Dictionary<SensorFamily, string> DSensorLabel;
        Dictionary<int, SensorFamily> dSensorAssociation;

        public PresentSensor()
        {
            dSensorAssociation = new Dictionary<int, SensorFamily>();
            dSensorAssociation.Add(0X01, SensorFamily.ODOMETER); // PUBX 
            dSensorAssociation.Add(0X02, SensorFamily.REVERSE); // STI  (reverse sensor)
            dSensorAssociation.Add(0X03, SensorFamily.ODOMETER | SensorFamily.REVERSE); // STS (mixed)
            dSensorAssociation.Add(0X04, SensorFamily.GYRO); // STC (gyro)
            dSensorAssociation.Add(0X05, SensorFamily.ODOMETER | SensorFamily.REVERSE | SensorFamily.GYRO); // UCA 
            dSensorAssociation.Add(0X09, SensorFamily.ODOMETER); // PSTMRWM
            dSensorAssociation.Add(10, SensorFamily.ODOMETER | SensorFamily.REVERSE); // PSTMDLM
            dSensorAssociation.Add(11, SensorFamily.ODOMETER); // PSTMODOM
            dSensorAssociation.Add(12, SensorFamily.ODOMETER | SensorFamily.REVERSE); // PSTMGYROMETER
            dSensorAssociation.Add(14, SensorFamily.SPEED); // MTU1
            dSensorAssociation.Add(18, SensorFamily.SPEED); // PSTMGPS
            dSensorAssociation.Add(19, SensorFamily.REVERSE | SensorFamily.SPEED); // PSTMINTERNALSTATUS
            dSensorAssociation.Add(21, SensorFamily.SPEED); // PSTMGET
            dSensorAssociation.Add(22, SensorFamily.REVERSE | SensorFamily.SPEED); // PSTMGETISTATUSS
            dSensorAssociation.Add(24, SensorFamily.TEMPERATURE); //MTU_CFGPRT
            dSensorAssociation.Add(30, SensorFamily.ACC); //MTL_MGA  (acceleration mean)
            dSensorAssociation.Add(31, SensorFamily.GYRO); //MTL_YRM  (gyroscope mean)
            dSensorAssociation.Add(32, SensorFamily.PRESSURE); // MTAT  (other values)

            // Display labels for each family; gyroscope and accelerometer are spelled out in full.
            DSensorLabel = new Dictionary<SensorFamily, string>();
            DSensorLabel.Add(SensorFamily.ODOMETER, "ODOMETER");
            DSensorLabel.Add(SensorFamily.REVERSE, "REVERSE");
            DSensorLabel.Add(SensorFamily.GYRO, "GYROSCOPE");
            DSensorLabel.Add(SensorFamily.ACC, "ACCELEROMETER");
            DSensorLabel.Add(SensorFamily.SPEED, "SPEED");
            DSensorLabel.Add(SensorFamily.TEMPERATURE, "TEMPERATURE");
            DSensorLabel.Add(SensorFamily.PRESSURE, "PRESSURE");
        }

        public void AddMsg(int Msg)
        {
            if (dSensorAssociation.Keys.Contains(Msg))
            {
                // OR-ing makes repeats harmless: codes 0x03 and then 0x04 leave ODOMETER, REVERSE
                // and GYRO set.
                Now |= dSensorAssociation[Msg];
            }
        }

        /// <summary>
        /// Walks the bits 0x01 to 0x40 by shifting left, adding each family's label to exactly one
        /// list. The lists are appended to, not cleared. Every bit below END needs a DSensorLabel
        /// entry, or the lookup throws.
        /// </summary>
        public void SumUp(ref List<string> SensorInView, ref List<string> SensorOutofView)
        {
            SensorFamily S = SensorFamily.ODOMETER;
            do
            {
                if ((Now & S) == 0)
                {
                    SensorOutofView.Add(DSensorLabel[S]);
                }
                else
                {
                    SensorInView.Add(DSensorLabel[S]);
                }
                S = (SensorFamily)((int)S << 1);
            }
            while (S != SensorFamily.END);
        }
    }
}
