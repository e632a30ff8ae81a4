/*
 * Decodes configuration block 669, which packs an IMU type in the top byte and six 4-bit axis
 * codes for the accelerometer and gyroscope. The IMU type is turned into text or into a PRODUCT
 * value. That PRODUCT picks the lookup table DeduceGyroConfiguration uses to map an accelerometer
 * axis code to a gyro one. Axis fields are offered both as signed numbers, through
 * ConvertUnsignedToSigned, and as single hex digits.
 */
using System.Collections.Generic;
using System.Linq;

namespace drarovel.Diagnosis.Report
{
    /// <summary>
    /// IMU Type.
    /// 
    /// </summary>
    class SWConfigID669 : SWConfigBlock
    {
        /// <summary>
        /// None is what IMUTypeCapabilities returns for types without a board mapping, and
        /// DeduceGyroConfiguration then returns false.
        /// </summary>
        public enum PRODUCT { None, T2SDB, T3SDB, T2EVB, T3EVB, ASM330, LSM6DS3, BMI160 };

        /// <summary>
        /// The tables are rebuilt on every call. T3SDB, T2EVB and T3EVB share the table named for
        /// T2EVB, T2SDB has its own, and ASM330, LSM6DS3 and BMI160 use the one named for T3SDB.
        /// For example, T2SDB with "1E3" sets "2F3" and returns true.
        /// </summary>
        public bool DeduceGyroConfiguration(PRODUCT product, string AccValue, ref string GyroValue)
        {

            Dictionary<string, string> dicT2EVB = new Dictionary<string, string>();
            dicT2EVB.Add("1E3", "E13");
            dicT2EVB.Add("EF3", "123");
            dicT2EVB.Add("213", "FE3");
            dicT2EVB.Add("F23", "2F3");

            Dictionary<string, string> dicT2SDB = new Dictionary<string, string>();
            dicT2SDB.Add("1E3", "2F3");
            dicT2SDB.Add("EF3", "FE3");
            dicT2SDB.Add("213", "123");
            dicT2SDB.Add("F23", "E13");

            Dictionary<string, string> dicT3SDB = new Dictionary<string, string>();
            dicT3SDB.Add("1E3", "FE3");
            dicT3SDB.Add("EF3", "E13");
            dicT3SDB.Add("213", "2F3");
            dicT3SDB.Add("F23", "123");

            switch (product)
            {
                case PRODUCT.T3SDB:
                case PRODUCT.T2EVB:
                case PRODUCT.T3EVB:
                    // An unknown code makes the indexer throw KeyNotFoundException, which becomes
                    // false with GyroValue left unchanged; a null AccValue throws
                    // ArgumentNullException, which is caught the same way.
                    try
                    {
                        GyroValue = dicT2EVB[AccValue];
                        return true;
                    }
                    catch (System.Exception)
                    {
                        return false;
                    }
                case PRODUCT.T2SDB:
                    try
                    {
                        GyroValue = dicT2SDB[AccValue];
                        return true;
                    }
                    catch (System.Exception)
                    {
                        return false;
                    }
                case PRODUCT.ASM330:
                case PRODUCT.LSM6DS3:
                case PRODUCT.BMI160:
                    try
                    {
                        GyroValue = dicT3SDB[AccValue];
                        return true;
                    }
                    catch (System.Exception)
                    {
                        return false;
                    }
            }

            // Reached for PRODUCT.None, which no case handles.
            return false;
        }

        /// <summary>
        /// IMU type takes bits 24 to 31; below it, AccX, AccY, AccZ, GyroX, GyroY and GyroZ take
        /// four bits each, from bit 20 down to bit 0.
        /// </summary>
        public override void InitializeIndexDictionary()
        {
            IndexDictionary.Add("IMU type", new SWConfigBitDescriptor(24, 8));
            IndexDictionary.Add("AccX", new SWConfigBitDescriptor(20, 4));
            IndexDictionary.Add("AccY", new SWConfigBitDescriptor(16, 4));
            IndexDictionary.Add("AccZ", new SWConfigBitDescriptor(12, 4));
            IndexDictionary.Add("GyroX", new SWConfigBitDescriptor(8, 4));
            IndexDictionary.Add("GyroY", new SWConfigBitDescriptor(4, 4));
            IndexDictionary.Add("GyroZ", new SWConfigBitDescriptor(0, 4));
        }

        /// <summary>
        /// Reads a 4-bit two's complement value, where bit 3 set means negative. 0xE gives ~14
        /// &amp; 0xF = 1, plus one is 2, so the result is -2; 0x8 gives -8; 0 to 7 come back
        /// unchanged.
        /// </summary>
        public int ConvertUnsignedToSigned(int value)
        {
            if ((value & 0x08) != 0)
            {
                value = ~value & 0x0F;
                value++;
                return -value;
            }
            else
                return value;
        }

        /// <summary>
        /// The texts start with a space; types outside 0 to 9 give "Invalid IMU Type".
        /// </summary>
        public string IMUTypeToString()
        {
            Dictionary<int, string> dic = new Dictionary<int, string>();
            dic.Add(0, " Unknown IMU type");
            dic.Add(1, " Generic type for 3d Gyro (A3G4250D) and 3d Acc (AIS328DQ). Installation on Board Unknown");
            dic.Add(2, " 3d Gyro (A3G4250D) and 3d Acc (AIS328DQ) used with TeseoII EVB");
            dic.Add(3, " 3d Gyro (A3G4250D) and 3d Acc (AIS328DQ) used with TeseoII SDB");
            dic.Add(4, " 3d Gyro (A3G4250D) and 3d Acc (AIS328DQ) used with TeseoIII EVB");
            dic.Add(5, " 3d Gyro (A3G4250D) and 3d Acc (AIS328DQ) used with TeseoIII SDB");
            dic.Add(6, " ASM330LXH");
            dic.Add(7, " LSM6DS3 or LSM6DSM");
            dic.Add(8, " BMI160");
            dic.Add(9, " 3d Gyro A3G4250D only");

            if (!dic.Keys.Contains(IMUType))
                return "Invalid IMU Type";
            else
                return dic[IMUType];
        }

        /// <summary>
        /// Types 0, 1 and 9, and any value outside 0 to 9, give None.
        /// </summary>
        public PRODUCT IMUTypeCapabilities()
        {
            Dictionary<int, PRODUCT> dic = new Dictionary<int, PRODUCT>();
            dic.Add(0, PRODUCT.None);
            dic.Add(1, PRODUCT.None);
            dic.Add(2, PRODUCT.T2EVB);
            dic.Add(3, PRODUCT.T2SDB);
            dic.Add(4, PRODUCT.T3EVB);
            dic.Add(5, PRODUCT.T3SDB);
            dic.Add(6, PRODUCT.ASM330);
            dic.Add(7, PRODUCT.LSM6DS3);
            dic.Add(8, PRODUCT.BMI160);
            dic.Add(9, PRODUCT.None);

            if (!dic.Keys.Contains(IMUType))
                return PRODUCT.None;
            else
                return dic[IMUType];
        }

        public SWConfigID669()
            : base(669, 7)
        {
        }

        public int SAccX
        {
            get
            {
                return ConvertUnsignedToSigned(this["AccX"]);
            }
        }

        public int SAccY
        {
            get
            {
                return ConvertUnsignedToSigned(this["AccY"]);
            }
        }

        public int SAccZ
        {
            get
            {
                return ConvertUnsignedToSigned(this["AccZ"]);
            }
        }

        /// <summary>
        /// Unsigned hex form of the raw field as one uppercase digit, so 14 gives "E" where SAccX
        /// gives -2. Written X, Y, Z in order, these digits have the same three-digit form as the
        /// keys in DeduceGyroConfiguration.
        /// </summary>
        public string SAsciiAccX
        {
            get
            {
                return string.Format("{0:X}", this["AccX"]);
            }
        }

        public string SAsciiAccY
        {
            get
            {
                return string.Format("{0:X}", this["AccY"]);
            }
        }

        public string SAsciiAccZ
        {
            get
            {
                return string.Format("{0:X}", this["AccZ"]);
            }
        }

        public int SGyroX
        {
            get
            {
                return ConvertUnsignedToSigned(this["GyroX"]);
            }
        }

        public int SGyroY
        {
            get
            {
                return ConvertUnsignedToSigned(this["GyroY"]);
            }
        }

        public int SGyroZ
        {
            get
            {
                return ConvertUnsignedToSigned(this["GyroZ"]);
            }
        }

        /// <summary>
        /// These four are not read from the configuration word; they only hold what callers assign.
        /// </summary>
        public bool ShadowGyro { get; set; }

        public int ShadowGyroX { get; set; }
        public int ShadowGyroY { get; set; }
        public int ShadowGyroZ { get; set; }
                
        /// <summary>
        /// The top eight bits of the word, so 0 to 255, while the lookups above know only 0 to 9.
        /// </summary>
        public int IMUType
        {
            get
            {
                return this["IMU type"];
            }
        }
    }
}
