/*
 * Holds the most recent dead-reckoning record (DRInfo) from a receiver and exposes its fields as
 * read-only properties for display, charts and tooltips. Refresh stores a new record and calls
 * ComputeInfo, which adds to a running no-fix total and derives the fix-status text, a DR mode
 * label and tooltip text. The mode label comes either from the record's sensor type or, failing
 * that, from the software-config byte. The config flags and _DROpModeSwConfig are set directly by
 * callers and are read during Refresh, so they must be set beforehand to affect the mode label.
 * Properties that read _DrInfo throw NullReferenceException while no record is held, so callers
 * check IsDRInfo first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static GNSSStationCore.TDRData.DRInfo;

namespace GNSSStationCore
{
    //CmdID 	Type 	Length 	Description
    //611 	DRData 	8 bytes DR data 

    public class TDRData : ICloneable
    {
        #region string constants

        /// <summary>
        /// WARNING : tool tips POUR USAGE INTERNE. 
        /// faire attention si la liste change : tout change : la taille, l'ordre des strings, l'ordre de l'allocation en memoire (Allouer en premier en dernier etc)
        /// La liste ci-dessous contient aussi le contenu des tool tips dans l'IHM (je ne l'ai pas mis la liste des tool tips pour ne pas faire de redondance)
        /// </summary>

        readonly string[] ChartLabels = { "speed (kph)", "error_vector (Meters)", "gyro_offset (Volts)",
            "gyro_gain (Radians/s)/Volt", "odo_scale (Meters/pulse)", "gyro_ovst (Volt/°C)", "gyro rate (Volts)","DWP left rear count","DWP right rear count",
            "DWP left front count","DWP right front count","Left rear wheel speed","Right rear wheel speed","Left front wheel speed","Right front wheel speed",
        "Raw X-Axis acceleration","Raw Y-Axis acceleration","Raw Z-Axis acceleration","Raw X-Axis angular rate", "Raw Y-Axis angular rate",
        "Raw Z-Axis angular rate", "Odometer count", "Vehicule speed (Kph)","Total odo step","Delta odo count"};

        /// <summary>
        /// Liste uniquement utilisée pour les tooltips
        /// </summary>
        readonly string[] DROperatingModeSWconfig = { "Single axis gyro, car odometer and reverse signals","3D axes gyro, car odometer and reverse signals","Single axis gyro, odometer and reverse from CAN bus","3D axes gyro, odometer and reverse from CAN bus","Single axis gyro and car speed from CAN bus (ODBII Speed PID). NOTE: In this operative mode reverse gear is not supported","3D axes gyro and car speed from CAN bus (ODBII Speed PID). NOTE: In this operative mode reverse gear is not supported ","CAN gyro, odometer and reverse from CAN bus","CAN gyro and car speed from CAN bus (ODBII Speed PID). NOTE: In this operative mode reverse gear is not supported","DWP with two wheels data on the same CAN message (reverse data comes from a different CAN message)","DWP with two wheels and reverse data on the same CAN message","DWP with four wheels data on the same CAN message (reverse data comes from a different CAN message)","DWP with four wheels and reverse data on the same CAN message","Single axis gyro and car speed from CAN bus (ODBII Speed PID CAN RX only mode)","3D axes gyro and car speed from CAN bus (ODBII Speed PID CAN RX only mode)","CAN gyro and car speed from CAN bus (ODBII Speed PID CAN RX only mode)","CAN gyro, DWP odometer and reverse from CAN bus","DWS with two wheels data on the same CAN message (reverse data comes from a different CAN message)","DWS with two wheels and reverse data on the same CAN message","DWS with four wheels data on the same CAN message (reverse data comes from a different CAN message)","DWS with four wheels and reverse data on the same CAN message","CAN gyro, DWS and reverse from CAN bus","total odo count delta for that 1 second","total odo count delta for that 1 second" };
        #endregion

        #region strings et int
        /// <summary>
        /// Stays null until the first Refresh, then holds "2D", "3D" or "NO FIX".
        /// </summary>
        string _sFixStatus;
        /// <summary>
        /// DR mode label set by ComputeInfo; empty when the sensor type or config byte is not
        /// recognised.
        /// </summary>
        string _sDRMode;
        string _sDRModeToolTipText;
        /// <summary>
        /// Running sum of No_fix_cnt over every record passed to Refresh; Clear does not reset it.
        /// </summary>
        Int32 _NoFixNb;
        #endregion

        #region attributs
        /// <summary>
        /// Index into DROperatingModeSWconfig when IsSwConfig is true; that array has 23 entries,
        /// so the value must be 0 to 22 or the tooltip lookup in ComputeInfo throws
        /// IndexOutOfRangeException.
        /// </summary>
        public byte _DROpModeSwConfig;
        #endregion

        #region Admin
        /// <summary>
        /// When true, ComputeInfo may take the mode label from _DROpModeSwConfig and always fills
        /// the tooltip text from it; when false, the tooltip text is set to empty.
        /// </summary>
        public bool IsSwConfig { get; set; }
        public bool Dr_is_calib { get; set; }
        public bool Odo_scale_is_calib { get; set; }
        public bool Gyro_gain_is_calib { get; set; }
        public bool Gyro_offset_is_calib { get; set; }

        #endregion
        #region DR INFO
        /// <summary>
        /// Null until Refresh and again after Clear; shared by reference with the caller that
        /// passed it to Refresh.
        /// </summary>
        DRInfo _DrInfo;

        /// <summary>
        /// True between a Refresh and the next Clear; check it before reading any property that
        /// reads _DrInfo.
        /// </summary>
        public bool IsDRInfo
        {
            get
            {
                return _DrInfo != null;
            }
        }

        #endregion
        #region Data properties
     

        public ulong SeqIdx { get; set; }

        /// <summary>
        /// Pour tooltips
        /// </summary>
        public List<string> ChartLabelsIs { get { return ChartLabels.ToList<string>(); } }

        /// <summary>
        /// returns the Fix data likt 2D or 3D
        /// </summary>
        public string FixStatusIs
        {
            get
            {
                return _sFixStatus;         
            }
        }

        public string DRModeIs
        {
            get
            {
                return _sDRMode;
            }
        }

        /// <summary>
        /// Used for tooltips (not other operative uses)
        /// </summary>
        public string DRModeToolTipTextIs
        {
            get
            {
                return _sDRModeToolTipText;
            }
        }

        /// <summary>
        /// Returns the accumulated _NoFixNb as text rather than the current record's count.
        /// </summary>
        public string NoFixNb
        {
            get
            {
                return _NoFixNb.ToString(); 
            }
        }

        /// <summary>
        /// sample_cnt defaults to 1 in the DRInfo constructor, so this never reads 0 for a freshly
        /// built record.
        /// </summary>
        public double ValueRateIs
        {
            get
            {
                return _DrInfo.sample_cnt;
            }
        }

        public int ValueFixUsedNbSats
        {
            get
            {
                return _DrInfo.FixUsedNbSats;
            }
        }

        public double ValueAltitudeIs
        {
            get
            {
                return _DrInfo.AltitudeMSL;            
            }
        }

        public double ValueCnoMaxIs
        {
            get
            {
                return _DrInfo.Cno_max;     
            }
        }

        public double ValueCnoMinIs
        {
            get
            {
                return _DrInfo.Cno_min;        
            }
        }

        public double ValueHeadingErrIs
        {
            get
            {
                return _DrInfo.Heading_error;
            }
        }

        public double ValueLatErrIs
        {
            get
            {
                return _DrInfo.Lat_error;
            }
        }

        public double ValueLonErrIs
        {
            get
            {
                return _DrInfo.Lon_error;
            }
        }

        public double ValueSpeedErrIs
        {
            get
            {
                return _DrInfo.Speed_error;
            }
        }

        public double ValuePosVectorErrIs
        {
            get
            {
                return _DrInfo.pos_error_vector;
            }
        }



        // attention derniere valeur reçue
        public bool ValueDRIsCalib
        {
            // This and the three calibration properties below read the admin flags, not _DrInfo,
            // so they stay readable when IsDRInfo is false.
            get
            {
                return Dr_is_calib;           
            }
        }

        public bool ValueGyroGainIsCalib
        {
            get
            {
                return Gyro_gain_is_calib;
            
            }
        }

        public bool ValueGyroOffIsCalib
        {
            get
            {
                return Gyro_offset_is_calib;
            }
        }

        public bool ValueOdoScaleIsCalib
        {
            get
            {
                return Odo_scale_is_calib;                
            }
        }

        /// <summary>
        /// Reads the record's Reverse property; throws when no record is held.
        /// </summary>
        public bool ValueIsReverse
        {
            get
            {
                return _DrInfo.Reverse;              
            }
        }

        public double ValueDLatIs
        {
            get
            {
                return _DrInfo.dLat;
            }
        }

        public double ValueDLongIs
        {
            get
            {
                return _DrInfo.dLong;                
            }
        }

        public double ValueHeadingIs
        {
            get
            {

                return _DrInfo.heading;
            }
        }

        public double ValueSpeedIs
        {
            get
            {
                return _DrInfo.speed;                
            }
        }

        public double ValueGyro_offsetIs
        {
            get
            {
                return _DrInfo.gyro_offset;
            }
        }

        public double ValueGyro_gainIs
        {
            get
            {
                return _DrInfo.gyro_gain;
            }
        }

        public double ValueOdo_scaleIs
        {
            get
            {
                return _DrInfo.odo_scale;
            }
        }

        public double ValueGyro_ovstIs
        {
            get
            {

                return _DrInfo.gyro_ovst;
                
            }
        }


        /// <summary>
        /// The list properties return the record's own list instances, not copies, so a caller that
        /// modifies one changes the held record. Lists that the producer did not fill stay null,
        /// because the DRInfo constructor does not create them.
        /// </summary>
        public List<UInt16> ValueGyroGRateIs
        {
            get
            {
                return _DrInfo.LGyroRate;
            }
        }

        public List<UInt32> ValueOdometerCntIs
        {
            get
            {
                return _DrInfo.LOdometer;
            }
        }

        public List<double> ValueGyroTempIs
        {
            get
            {
                return _DrInfo.Lgyro_temperature;
            }     
        }

        public List<UInt16> ValueVehiculeSpeedIs
        {
            get
            {
                return _DrInfo.LVehicule_speed;
            }
        }

        public List<UInt16> ValueDWPLeftRearIs
        {
            get
            {
                return _DrInfo.LDWP_left_rear_cnt;
            }
        }

        public List<UInt16> ValueDWPRightRearIs
        {
            get
            {
                return _DrInfo.LDWP_right_rear_cnt;
            }
        }

        public List<UInt16> ValueDWPLeftFrontIs
        {
            get
            {
                return _DrInfo.LDWP_left_front_cnt;
            }
        }

        public List<UInt16> ValueDWPRightFrontIs
        {
            get
            {
                return _DrInfo.LDWP_right_front_cnt;
            }
        }

        public List<byte> ValueLeftFrontWheelDirIs
        {
            get
            {
                return _DrInfo.Left_front_wheel_dir;
            }
        }

        public List<byte> ValueRightFrontWheelDirIs
        {
            get
            {
                return _DrInfo.Right_front_wheel_dir;
            }
        }

        public List<byte> ValueLeftRearWheelDirIs
        {
            get
            {
                return _DrInfo.Left_rear_wheel_dir;
            }
        }

        public List<byte> ValueRightRearWheelDirIs
        {
            get
            {
                return _DrInfo.Right_rear_wheel_dir;
            }
        }

        public List<UInt16> ValueLeftRearWheelSpeedIs
        {
            get
            {
                return _DrInfo.Left_rear_wheel_speed;
            }
        }

        public List<UInt16> ValueRightRearWheelSpeedIs
        {
            get
            {
                return _DrInfo.Right_rear_wheel_speed;                
            }
        }

        public List<UInt16> ValueLeftFrontWheelSpeedIs
        {
            get
            {
                return _DrInfo.Left_front_wheel_speed;
            }
        }

        public List<UInt16> ValueRightFrontWheelSpeedIs
        {
            get
            {
                return _DrInfo.Right_front_wheel_speed;
            }
        }

        public int TotalOdoStep
        {
            get
            {
                return _DrInfo.total_odo_step;             
            }
        }

        public int DeltaOdoCount
        {
            get
            {
                return _DrInfo.delta_odo_count;
            }
        }

        /// <summary>
        /// The RealSat coordinates are kept beside the dead-reckoned dLat/dLong;
        /// IsCoordinateRealSat tells whether the record carries them.
        /// </summary>
        public double ValueLatGNSS
        {
            get
            {
                return _DrInfo.dLatRealSat;
                
            }
        }

        public double ValueLonGNSS
        {
            get
            {
                return _DrInfo.dLongRealSat;
            }
        }

        public double ValueAltitudeGNSS
        {
            get
            {
                return _DrInfo.dAltitudeRealSat;
            }
        }


        public bool IsCoordinateRealSat
        {
            get
            {
                return _DrInfo.CoordinateRealSat;                
            }
        }


        public List<Int16> ValueXAccIs
        {
            get
            {
                return _DrInfo.Lraw_x_acc;
            }
        }

        public List<Int16> ValueYAccIs
        {
            get
            {
                return _DrInfo.Lraw_y_acc;
            }
        }

        public List<Int16> ValueZAccIs
        {
            get
            {
                return _DrInfo.Lraw_z_acc;
            }
        }

        public List<Int16> ValueXAngRateIs
        {
            get
            {
                return _DrInfo.Lraw_x_ang_rate;
            }
        }

        public List<Int16> ValueYAngRateIs
        {
            get
            {
                return _DrInfo.Lraw_y_ang_rate;
            }
        }

        public List<Int16> ValueZAngRateIs
        {
            get
            {
                return _DrInfo.Lraw_z_ang_rate;
            }
        }

        #endregion

        /// <summary>
        /// Clears the DR data
        /// </summary>
        public void Clear()
        {
            // Only drops the record: the fix/mode strings, _NoFixNb and the config flags keep
            // their last values.
            _DrInfo = null;
        }

        /// <summary>
        /// Clone the data
        /// </summary>
        /// <returns></returns>
        public TDRData ShallowCopy()
        {
            // The copy shares the same DRInfo instance and lists, so changes made through either
            // object show in both.
            return (TDRData)this.MemberwiseClone();
        }

        /// <summary>
        /// Deep copy: MemberwiseClone copies the scalar fields, strings and the readonly label
        /// arrays, and the record is cloned so the copy's lists are independent of this object's.
        /// </summary>
        public object Clone()
        {
            // the local object
            TDRData _DRData = (TDRData)this.MemberwiseClone();

            // With no record held, the copy also has none.
            if (_DrInfo != null)
            {
                // the DR data are copied
                _DRData._DrInfo = (DRInfo)_DrInfo.Clone();
            }

            return _DRData;

        }

        /// <summary>
        /// Method to be called when a GNSS message is converted in a TDRData.DRInfo (new object)
        /// </summary>
        /// <param name="DRInfoInput"></param>
        public void Refresh(DRInfo DRInfoInput)
        {
            // The reference is stored as is; later changes the caller makes to DRInfoInput show up
            // here. Passing null makes ComputeInfo throw at its first access to _DrInfo.
            _DrInfo = DRInfoInput;
            ComputeInfo();
        }


        private void ComputeInfo()
        {
            // Accumulates across calls, e.g. two records with No_fix_cnt 3 then 2 give NoFixNb
            // "5".
            _NoFixNb += _DrInfo.No_fix_cnt;
            // Any FixMode other than 2 or 3, including the constructor default of 1, gives "NO
            // FIX".
            switch (_DrInfo.FixMode)
            {
                case 2:
                    _sFixStatus = "2D";
                    break;
                case 3:
                    _sFixStatus = "3D";
                    break;
                default:
                    _sFixStatus = "NO FIX";
                    break;
            }

            // Swconfig alimente  IsSwConfig, Dr_is_calib, Gyro_gain_is_calib, Gyro_offset_is_calib, Odo_scale_is_calib, _DROpModeSwConfig
            // DrInfo alimente _FixMode, _FixUsedNbSats, Cno_min, Cno_max, AltitudeMSL, No_fix_cnt, sample_cnt, Sensor_type, Reverse, pos_error_vector, dLat, dLong, heading, speed, gyro_offset, gyro_gain, odo_scale, 
            // gyro_ovst, Lat_error, Lon_error, Heading_error, Speed_error, Lraw_x_ang_rate, Lraw_y_ang_rate, Lraw_z_ang_rate, Lraw_x_acc, Lraw_y_acc, Lraw_z_acc, 
            //LGyroRate, LOdometer, LDWP_left_rear_cnt, LDWP_right_rear_cnt, LDWP_left_front_cnt, LDWP_right_front_cnt, Left_rear_wheel_dir, Right_rear_wheel_dir, Left_front_wheel_dir, Right_front_wheel_dir,
            //Left_rear_wheel_speed, Right_rear_wheel_speed, Left_front_wheel_speed, Right_front_wheel_speed, LVehicule_speed,  Lgyro_temperature, total_odo_step, delta_odo_count, dLatRealSat, dLongRealSat, dAltitudeRealSat, CoordinateRealSat
            if (_DrInfo.IsSensorType)
            {
                // Sensor_type is compared with the ESensorType values 2 to 5; 0 or any other value
                // gives an empty label. If neither IsSensorType nor IsSwConfig is true, no branch
                // runs and _sDRMode keeps the label from the previous Refresh.
                switch (_DrInfo.Sensor_type)
                {
                    case (int)ESensorType.GYRO2:
                        this._sDRMode = "GYRO2";
                        break;
                    case (int)ESensorType.GYRO3:
                        this._sDRMode = "GYRO3";
                        break;
                    case (int)ESensorType.DWP_GYRO:
                        this._sDRMode = "DWP";
                        break;
                    case (int)ESensorType.CAN_GYRO:
                        this._sDRMode = "CAN";
                        break;
                    default:
                        this._sDRMode = string.Empty;
                        break;
                }
            }
            else if (IsSwConfig) // mode par config SW
            {
                // Config values are grouped to match the tooltip list, e.g. 9 gives "DWP" and the
                // tooltip "DWP with two wheels and reverse data on the same CAN message". 16 to 19
                // give "DWS"; 21, 22 and anything above fall through to an empty label.
                switch (_DROpModeSwConfig)
                {
                    case 0:
                    case 2:
                    case 4:
                    case 12:
                        this._sDRMode = "GYRO2";
                        break;
                    case 1:
                    case 3:
                    case 5:
                    case 13:
                        this._sDRMode = "GYRO3";
                        break;
                    case 8:
                    case 9:
                    case 10:
                    case 11:
                        this._sDRMode = "DWP";
                        break;
                    case 6:
                    case 7:
                    case 14:
                    case 15:
                    case 20:
                        this._sDRMode = "CAN";
                        break;
                    case 16:
                    case 17:
                    case 18:
                    case 19:
                        {
                            this._sDRMode = "DWS";
                        }
                        break;

                    default:
                        this._sDRMode = string.Empty;
                        break;
                }
            }

            if (IsSwConfig)
            {
                // Uses the config byte even when the mode label came from the sensor type.
                this._sDRModeToolTipText = DROperatingModeSWconfig[_DROpModeSwConfig];
            }
            else
            {
                this._sDRModeToolTipText = string.Empty;
            }
        }

        /// <summary>
        /// datas sup sent after the sensort type
        /// Max 40 bytes
        /// </summary>
        public class DRInfo : ICloneable
        {
            #region Enums

            /// <summary>
            /// GYRO2 is 2, so the following members are 3, 4 and 5; these are the values that
            /// ComputeInfo compares with Sensor_type.
            /// </summary>
            public enum ESensorType
            {
                GYRO2 = 2,
                GYRO3,
                DWP_GYRO,
                CAN_GYRO
            };
            #endregion

            #region DRData results

            //LA PRESENCE DES ATTRIBUTS IsSensorType GARANTIT bien la preence de tous les autres attributs d'une maniere générale

            /// <summary>
            /// 0: No fix         App: 1
            /// 1: 2D location    App: 2
            /// 2: 3D location    App: 3
            /// </summary>       
            public int FixMode;
            /// <summary>
            /// The scalar fields are public and set directly by whatever builds the record; TDRData
            /// only reads them.
            /// </summary>
            public int FixUsedNbSats;
            public int Cno_min;
            public int Cno_max;
            /// <summary>
            /// Altitude in meters
            /// </summary>
            public double AltitudeMSL;
            /// <summary>
            /// Per-record count that TDRData adds into its running total on each Refresh.
            /// </summary>
            public int No_fix_cnt;
            public double pos_error_vector;
            public double dLat;
            public double dLong;
            public double heading;
            public double speed;
            public double gyro_offset;
            public double gyro_gain;
            public double odo_scale;
            public double gyro_ovst;
            public double dLatRealSat;
            public double dLongRealSat;
            public double dAltitudeRealSat;
            public bool CoordinateRealSat;
            /// <summary>
            /// Exposed as a double through ValueRateIs.
            /// </summary>
            public int sample_cnt;
            public int total_odo_step;
            public int delta_odo_count;
            /// <summary>
            /// Read only when IsSensorType is true; otherwise the config-byte path decides the
            /// mode.
            /// </summary>
            public Byte Sensor_type;
            public double Lat_error;
            public double Lon_error;
            public double Heading_error;
            public double Speed_error;
            public ushort odo_cnt;
            public ushort gyro_rate;

            #endregion // DRData results

            #region lists

            /// <summary>
            /// Values expressed in Volts
            /// </summary>
            public List<Int16> Lraw_x_ang_rate;

            /// <summary>
            /// Values expressed in Volts
            /// </summary>
            public List<Int16> Lraw_y_ang_rate;

            /// <summary>
            /// Values expressed in Volts
            /// </summary>
            public List<Int16> Lraw_z_ang_rate;

            /// <summary>
            /// Not yet used int the AppS
            /// Expressed in G's
            /// </summary>
            public List<Int16> Lraw_x_acc;
            /// <summary>
            /// Not yet used int the AppS
            /// Expressed in G's
            /// </summary>
            public List<Int16> Lraw_y_acc;
            /// <summary>
            /// Not yet used int the AppS
            /// Expressed in G's
            /// </summary>
            public List<Int16> Lraw_z_acc;
            /// <summary>
            /// Not yet used int the AppS
            /// Expressed in Volts
            /// </summary>
            public List<UInt16> LGyroRate;
            /// <summary>
            /// Surfaced as ValueOdometerCntIs; null unless the producer assigns it.
            /// </summary>
            public List<UInt32> LOdometer;
            public List<UInt16> LDWP_left_rear_cnt;
            public List<UInt16> LDWP_right_rear_cnt;
            public List<UInt16> LDWP_left_front_cnt;
            public List<UInt16> LDWP_right_front_cnt;
            /// <summary>
            /// 1 -> forward : -1 -> reverse
            /// </summary>
            public List<byte> Left_rear_wheel_dir;
            /// <summary>
            /// 1 -> forward : -1 -> reverse
            /// </summary>
            public List<byte> Right_rear_wheel_dir;
            /// <summary>
            /// 1 -> forward : -1 -> reverse
            /// </summary>
            public List<byte> Left_front_wheel_dir;
            /// <summary>
            /// 1 -> forward : -1 -> reverse
            /// </summary>
            public List<byte> Right_front_wheel_dir;
            /// <summary>
            /// The four wheel-speed lists are cloned in left/right pairs, so a producer sets both
            /// lists of a pair together.
            /// </summary>
            public List<UInt16> Left_rear_wheel_speed;
            public List<UInt16> Right_rear_wheel_speed;
            public List<UInt16> Left_front_wheel_speed;
            public List<UInt16> Right_front_wheel_speed;
            /// <summary>
            /// Surfaced as ValueVehiculeSpeedIs and copied on its own in Clone.
            /// </summary>
            public List<UInt16> LVehicule_speed;
            /// <summary>
            /// temp in °C
            /// </summary>
            public List<double> Lgyro_temperature;


            #endregion

            /// <summary>
            /// When true, ComputeInfo takes the DR mode from Sensor_type instead of the software
            /// config.
            /// </summary>
            public bool IsSensorType { get; set; }
            public bool Reverse { get; set; }

            /// <summary>
            /// Constructor
            /// </summary>        
            public DRInfo()
            {
                // FixMode 1 maps to "NO FIX" in ComputeInfo, so an unfilled record reports no fix.
                this.FixMode = 1;
                this.FixUsedNbSats = 0;
                this.Cno_min = 0;
                this.Cno_max = 0;
                this.AltitudeMSL = 0.0;
                this.No_fix_cnt = 0;
                this.sample_cnt = 1; //laisser à 1 sinon division par 0 dans le calcul du rate (pas de /0.0)
                this.Sensor_type = 0;
                this.pos_error_vector = 0.0;
                this.dLat = 0.0;
                this.dLong = 0;
                this.heading = 0;
                this.speed = 0;
                this.gyro_offset = 0;
                this.gyro_gain = 0;
                this.odo_scale = 0;
                this.gyro_ovst = 0;
                this.Lat_error = 0;
                this.Lon_error = 0;
                this.Heading_error = 0;
                this.Speed_error = 0;
            }

            /// <summary>
            /// Implements IClonable
            /// </summary>
            /// <returns></returns>
            public object Clone()
            {
                // Copies every scalar field; each list is then replaced by a new list holding the
                // same elements, so the clone's lists can be changed without touching the
                // original.
                DRInfo _DRInfo = (DRInfo)this.MemberwiseClone();


                // on clone les listes

                if (this.Lraw_x_ang_rate != null)
                {
                    // The y and z axis lists are copied under the x-list check, so all three must
                    // be set together: if x is set but y or z is null, the List constructor throws
                    // ArgumentNullException, and if x is null the clone keeps the original's y and
                    // z instances.
                    _DRInfo.Lraw_x_ang_rate = new List<Int16>(this.Lraw_x_ang_rate);
                    _DRInfo.Lraw_y_ang_rate = new List<Int16>(this.Lraw_y_ang_rate);
                    _DRInfo.Lraw_z_ang_rate = new List<Int16>(this.Lraw_z_ang_rate);
                }

                if (this.Lraw_x_acc != null)
                {
                    _DRInfo.Lraw_x_acc = new List<Int16>(this.Lraw_x_acc);
                    _DRInfo.Lraw_y_acc = new List<Int16>(this.Lraw_y_acc);
                    _DRInfo.Lraw_z_acc = new List<Int16>(this.Lraw_z_acc);
                }

                if (this.LGyroRate != null)
                {
                    _DRInfo.LGyroRate = new List<UInt16>(this.LGyroRate);
                }

                if (this.LOdometer != null)
                {
                    _DRInfo.LOdometer = new List<UInt32>(this.LOdometer);
                }

                if (this.LDWP_left_rear_cnt != null)
                {
                    // The right-rear list follows the left-rear check, with the same pairing rule
                    // as the axis lists.
                    _DRInfo.LDWP_left_rear_cnt = new List<UInt16>(this.LDWP_left_rear_cnt);
                    _DRInfo.LDWP_right_rear_cnt = new List<UInt16>(this.LDWP_right_rear_cnt);
                }

                if (this.LDWP_left_front_cnt != null)
                {
                    // The front DWP counters are checked as a second pair, independent of the rear
                    // pair.
                    _DRInfo.LDWP_left_front_cnt = new List<UInt16>(this.LDWP_left_front_cnt);
                    _DRInfo.LDWP_right_front_cnt = new List<UInt16>(this.LDWP_right_front_cnt);
                }

                if (this.Left_rear_wheel_dir != null)
                {
                    // Wheel-direction lists are copied in rear and front pairs, each pair keyed on
                    // its left list.
                    _DRInfo.Left_rear_wheel_dir = new List<byte>(this.Left_rear_wheel_dir);
                    _DRInfo.Right_rear_wheel_dir = new List<byte>(this.Right_rear_wheel_dir);
                }

                if (this.Left_front_wheel_dir != null)
                {
                    _DRInfo.Left_front_wheel_dir = new List<byte>(this.Left_front_wheel_dir);
                    _DRInfo.Right_front_wheel_dir = new List<byte>(this.Right_front_wheel_dir);
                }

                if (this.Left_rear_wheel_speed != null)
                {
                    _DRInfo.Left_rear_wheel_speed = new List<UInt16>(this.Left_rear_wheel_speed);
                    _DRInfo.Right_rear_wheel_speed = new List<UInt16>(this.Right_rear_wheel_speed);
                }

                if (this.Left_front_wheel_speed != null)
                {
                    _DRInfo.Left_front_wheel_speed = new List<UInt16>(this.Left_front_wheel_speed);
                    _DRInfo.Right_front_wheel_speed = new List<UInt16>(this.Right_front_wheel_speed);
                }

                if (this.LVehicule_speed != null)
                {
                    _DRInfo.LVehicule_speed = new List<UInt16>(this.LVehicule_speed);
                }

                if (this.Lgyro_temperature != null)
                {
                    _DRInfo.Lgyro_temperature = new List<double>(this.Lgyro_temperature);
                }

                // Lists left null in the original stay null in the clone.
                return _DRInfo;

            }
        }
    }
}
