using System;
using System.Collections.Generic;
using System.Linq;
using AlraLio.Data;

namespace AlraLio
{
  /// <summary>
  /// Holds the latest DR info and turns it into display strings for fix status, DR mode and
  /// tooltip, plus a running total of no-fix events. The getters return _DrInfo's fields directly,
  /// so reading them before Refresh throws.
  /// </summary>
  public class TDRData : ICloneable
  {

    //-----------informations receives from DRinfo-------------
    public bool IsSwConfig { get; set; } // Contains whether SW configuration is used or not. True, if Sensor Type = 0.

    public byte _DROpModeSwConfig;
    private DRInfo _DrInfo;

    public class DRInfo : ICloneable
    {
      // The DRInfo Class contains Raw Data Obtained from DRInfo Message. No Changes should be made to this class

      // Define Enumeration for DRInfo.Sensor Type Field
      public enum ESensorType
      {
        /// <summary>
        /// The numbering starts at 2, and the values are compared with the raw Sensor_type byte.
        /// </summary>
        GYRO2 = 2,
        GYRO3,
        DWP_GYRO,
        CAN_GYRO
      };

      // Declare the variables and set the default values
      public int FixMode = 1;              // 1=no fix, 2=2D fix, 3=3D fix
      public int FixUsedNbSats = 0;       // No of satellites used for fix
      public int Cno_min = 0;             // Min. CNO among satellites used for fix
      public int Cno_max = 0;             // Max. CNO among satellites used for fix
      public double AltitudeMSL = 0;     // Altitude in meters above Mean Sea Level(MSL) - computed in expert.
      public int No_fix_cnt = 0;           // count of No fixes in the DRInfo Log Interval
      
      // Flags defining Operating Mode was defined by either SW configuration or received through message Data
      public bool IsSensorType { get; set; }  // Contains whether Sensor type is used or not. True, if Sensor Type != 0.
      /// <summary>
      /// Number of DRInfo messages covered by this log, which depends on the logging rate.
      /// </summary>
      public int sample_cnt = 1;                   // count of drinfo messages included in this log. It depends on the DRINFO Log Rate

      // Sensor_type is readonly from flags. It is set when next DRINFO data is received
      public byte Sensor_type = 0;   // 2=gyro+odometer/reverse, 3=3d_gyro+odometer/reverse, 4=dwp, see defines above

      public double pos_error_vector = 0; // (meters)Measurement of overall error rather than northing and easting error
      public double dLat = 0;             // Pos.error in latitudinal dim for current fix
      public double dLong = 0;            // Pos.error in longitudinal dim for current fix
      public double heading = 0;          // The estimate of the vehicles current heading. (degrees)
      public double speed = 0;            // The estimate of the vehicles current speed in mph. (MPH)
      public double gyro_offset = 0;      // The estimate of the gyros offset in volts.       [Night Time]
      public double gyro_gain = 0;        // The estimate of the gyros gain in radians/s per volt.    [Learning/Fine Tuned]
      public double odo_scale = 0;        // The estimate of the odometer scale in meters 
      // per tic.                 [Learning/Fine Tuned]
      public double gyro_ovst = 0;        // The estimated variation in output by a zero gyro vs. a change in temperature in volts per degrees C    [Learned]

      //----------raw data--------------
      //---AG(100) gyro specific and DR with gyro+odo algorithm
      //---Derivative gyro data from gyro rate
      public List<Int16> Lraw_x_ang_rate = null;  // X axis raw angular velocity. It is derived from gyro output.
      // Yaw in 7518C.
      public List<Int16> Lraw_y_ang_rate = null;  // ⁠⁠Y axis raw angular velocity. It is derived from gyro output.  
      // Pitch in 7518C.
      public List<Int16> Lraw_z_ang_rate = null;  // ⁠Z axis raw angular velocity. It is derived from gyro output. 
      // Roll in 7518C
      // Accelerometer data
      public List<Int16> Lraw_x_acc = null;     //⁠ X axis raw accelerometer output value.
      public List<Int16> Lraw_y_acc = null;     //⁠ Y axis raw accelerometer output value.
      public List<Int16> Lraw_z_acc = null;     //⁠ Z axis raw accelerometer output value.

      // 1 gyro axis specific and DR with gyro+odo algorithm
      public List<UInt16> LGyroRate = null;       // Gyro ouput representing angular rate (Volts)
      public List<UInt32> LOdometer = null;       // Odometer count received from each update. Period is in ms

      // DWP
      //--------------
      public List<UInt16> LDWP_left_rear_cnt = null;    //It is powered stop counter.
      public List<UInt16> LDWP_right_rear_cnt = null;
      public List<UInt16> LDWP_left_front_cnt = null;   //It is powered stop counter.
      public List<UInt16> LDWP_right_front_cnt = null;

      // Reverse case when DWP without reverse
      //-----------------------
      // 4 Wheel DWP with odo+gyro data
      public List<byte> Left_rear_wheel_dir = null;                      //Left rear wheel direction  //Earlier this was used for Can GPS 
      public List<byte> Right_rear_wheel_dir = null;                     //Right rear wheel direction
      public List<byte> Left_front_wheel_dir = null;                     //Left front wheel direction
      public List<byte> Right_front_wheel_dir = null;                    //Right front wheel direction
      public List<ushort> Left_rear_wheel_speed = null;                   // Wheel speed left rear (KPH)
      public List<ushort> Right_rear_wheel_speed = null;                  // Wheel speed right rear (KPH)
      public List<ushort> Left_front_wheel_speed = null;                // Wheel speed left front (KPH)
      public List<ushort> Right_front_wheel_speed = null;                // Wheel speed right front (KPH)
      //-----------------


      // Gyro temperature and vehicle speed
      public List<ushort> LVehicule_speed = null;// Returns the speed of the vehicle as reported by the standard CAN OBD speed (vehicle speed) messageThis is updated with every sample in the UL_RT_DR_INFO messageSpeed is espresse in Km/h                                    
      public List<double> Lgyro_temperature = null;       //gyro temperature (in degreeC, measured on the coil)

      // DWP and DWS
      public bool Reverse { get; set; }                   // This variable gets initialized from flags when DRInfo Log Received

      // Now add The variables that should not be in DRInfo Class
      public ushort odo_cnt;                 // Received Odometer count status. It denotes wheel encoder data using one of the counters                                 
      // using odometer ticks. This value defines static                          
      // running wheel Ticks. This operation is applicable only on Gyro V3 sensor  

      public ushort gyro_rate;               // Received Gyro rate. This is used for Gyro adaptation Calculations.

      // OTHER VARIABLES NEEDED
      public int total_odo_step;                      // not applicable
      public int delta_odo_count;                     // Represents delta odo count

      // Added to handle Error Distances
      public double Lat_error;                    // Error distance in Lat from previous position (Meters)
      public double Lon_error;                    // Error distance in Lon from present position (Meters)
      public double Heading_error;                // Error distance in Heading from previous position (Meters)
      public double Speed_error;                  // Error distance in Heading from previous position (Meters)
                                                  // -----------------------------------------------

      //constructor
      public DRInfo()
      {

      }

      /// <summary>
      /// The copy is deep only for the sample lists. Lists are copied in groups that share one null
      /// check, so every list in a group must be null or non-null together, otherwise the List
      /// constructor throws on the null one.
      /// </summary>
      public object Clone()
      {
        DRInfo outObj = (DRInfo)this.MemberwiseClone();
        if (this.Lraw_x_ang_rate != null)
        {
          outObj.Lraw_x_ang_rate = new List<Int16>(this.Lraw_x_ang_rate);
          outObj.Lraw_y_ang_rate = new List<Int16>(this.Lraw_y_ang_rate);
          outObj.Lraw_z_ang_rate = new List<Int16>(this.Lraw_z_ang_rate);
        }
        if (this.Lraw_x_acc != null)
        {
          outObj.Lraw_x_acc = new List<Int16>(this.Lraw_x_acc);
          outObj.Lraw_y_acc = new List<Int16>(this.Lraw_y_acc);
          outObj.Lraw_z_acc = new List<Int16>(this.Lraw_z_acc);
        }
        if (this.LGyroRate != null)
        {
          outObj.LGyroRate = new List<UInt16>(this.LGyroRate);
        }
        if (this.LOdometer != null)
        {
          outObj.LOdometer = new List<UInt32>(this.LOdometer);
        }
        if (this.LDWP_left_rear_cnt != null)
        {
          outObj.LDWP_left_rear_cnt = new List<UInt16>(this.LDWP_left_rear_cnt);
          outObj.LDWP_right_rear_cnt = new List<UInt16>(this.LDWP_right_rear_cnt);
        }
        if (this.LDWP_left_front_cnt != null)
        {
          outObj.LDWP_left_front_cnt = new List<UInt16>(this.LDWP_left_front_cnt);
          outObj.LDWP_right_front_cnt = new List<UInt16>(this.LDWP_right_front_cnt);
        }
        if (this.Left_rear_wheel_dir != null)
        {
          outObj.Left_rear_wheel_dir = new List<byte>(this.Left_rear_wheel_dir);
          outObj.Right_rear_wheel_dir = new List<byte>(this.Right_rear_wheel_dir);
        }
        if (this.Left_front_wheel_dir != null)
        {
          outObj.Left_front_wheel_dir = new List<byte>(this.Left_front_wheel_dir);
          outObj.Right_front_wheel_dir = new List<byte>(this.Right_front_wheel_dir);
        }
        if (this.Left_rear_wheel_speed != null)
        {
          outObj.Left_rear_wheel_speed = new List<UInt16>(this.Left_rear_wheel_speed);
          outObj.Right_rear_wheel_speed = new List<UInt16>(this.Right_rear_wheel_speed);
        }
        if (this.Left_front_wheel_speed != null)
        {
          outObj.Left_front_wheel_speed = new List<UInt16>(this.Left_front_wheel_speed);
          outObj.Right_front_wheel_speed = new List<UInt16>(this.Right_front_wheel_speed);
        }
        if (this.LVehicule_speed != null)
        {
          outObj.LVehicule_speed = new List<UInt16>(this.LVehicule_speed);
        }
        if (this.Lgyro_temperature != null)
        {
          outObj.Lgyro_temperature = new List<double>(this.Lgyro_temperature);
        }
        return outObj;
      }


    };

    //-----------------------getter for the variables used in the expert tabs -------
    //--------first tab first script

    //----------- variables and getter for the display


    public List<string> ChartLabelsIs
    {
      get
      {
        return ChartLabels.ToList();
      }

    }

    /// <summary>
    /// The order of these labels is the order the display uses for the chart series.
    /// </summary>
    private string[] ChartLabels = { "speed (kph)", "error_vector (Meters)", "gyro_offset (Volts)", "gyro_gain (Radians/s)/Volt",
      "odo_scale (Meters/pulse)", "gyro_ovst (Volt/°C)", "gyro rate (Volts)",
      "DWP left rear count", "DWP right rear count", "DWP left front count", "DWP right front count",
      "Left rear wheel speed", "Right rear wheel speed", "Left front wheel speed", "Right front wheel speed",
      "Raw X-Axis acceleration", "Raw Y-Axis acceleration", "Raw Z-Axis acceleration", "Raw X-Axis angular rate", "Raw Y-Axis angular rate", "Raw Z-Axis angular rate",
      "Odometer count", "Vehicule speed (Kph)", "Total odo step", "Delta odo count" };
    private string _sFixStatus, _sDRMode, _sDRModeToolTipText;
    private int _NoFixNb = 0;
    /// <summary>
    /// Null until the first Refresh.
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
    public string DRModeToolTipTextIs
    {
      get
      {
        return _sDRModeToolTipText;
      }
    }

    public string NoFixNb
    {
      get
      {
        return _NoFixNb.ToString();
      }
    }

    public double ValueRateIs
    {
      get
      {
        return _DrInfo.sample_cnt; // rate of sampling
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

    //---second tab----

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
    public bool ValueDRIsCalib
    {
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
    // To clear the data
    public void Clear()
    {
      // Only the DR info is dropped. Display strings, calibration flags and the no-fix total keep
      // their values.
      _DrInfo = null;
    }
    /// <summary>
    /// The copy shares the same DRInfo object, so changes made through either copy are seen by
    /// both.
    /// </summary>
    public TDRData ShallowCopy()
    {
      return (TDRData)this.MemberwiseClone();
    }
    public object Clone() //deep copy
    {
      TDRData outObj = (TDRData)this.MemberwiseClone();
      // Throws if Clear was called or Refresh never ran, because _DrInfo is then null.
      outObj._DrInfo = (DRInfo)this._DrInfo.Clone();
      return outObj;
    }

    /// <summary>
    /// The given object is stored, not copied, so later changes by the caller show up in the
    /// getters until the next Refresh.
    /// </summary>
    public void Refresh(DRInfo DRInfoInput)
    {
      _DrInfo = DRInfoInput;
      ComputeInfo();
    }

    /// <summary>
    /// Compute the info extracted from DRINFO 
    /// </summary>
    private void ComputeInfo()
    {
      //construction of variable that will be given to the display
      _NoFixNb = _NoFixNb + _DrInfo.No_fix_cnt;

      // Only 2 and 3 are fix modes; 1 and any other value show as "NO FIX".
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

      #region DROpModeSwConfig
      // Find Operating Mode
      // If Sensor Type was received in message DRInfo, then use it
      if (_DrInfo.IsSensorType)
      {
        byte Sensor_type = _DrInfo.Sensor_type;
        switch (Sensor_type)
        {

          case (byte)DRInfo.ESensorType.GYRO2:
            _sDRMode = "GYRO2";
            break;
          case (byte)DRInfo.ESensorType.GYRO3:
            _sDRMode = "GYRO3";
            break;
          case (byte)DRInfo.ESensorType.DWP_GYRO:
            _sDRMode = "DWP";
            break;
          case (byte)DRInfo.ESensorType.CAN_GYRO:
            _sDRMode = "CAN";
            break;
          default:
            _sDRMode = ""; // For unknown type
            break;
        }
      }

      // If SW configuration is used, then update DR Mode based on it
      // (the values are indexes into DROperatingModeSWconfig)
      else if (IsSwConfig == true)
      {
        // The mode number groups into display families. For example 4 gives "GYRO2", 9 gives "DWP"
        // and 20 gives "CAN"; a number outside the listed cases shows as empty text.
        switch (_DROpModeSwConfig)
        {
          // Single axis gyro modes
          case 0:
          case 2:
          case 4:
          case 12:
            _sDRMode = "GYRO2";
            break;

          // 3D axes gyro modes
          case 1:
          case 3:
          case 5:
          case 13:
            _sDRMode = "GYRO3";
            break;

          // DWP with two or four wheels
          case 8:
          case 9:
          case 10:
          case 11:
            _sDRMode = "DWP";
            break;

          // CAN gyro modes
          case 6:
          case 7:
          case 14:
          case 15:
          case 20:
            _sDRMode = "CAN";
            break;

          // DWS with two or four wheels
          case 16:
          case 17:
          case 18:
          case 19:
            _sDRMode = "DWS";
            break;

          default:
            _sDRMode = "";
            break;

        }

      }

      #endregion

      // The tooltip text is the table entry at _DROpModeSwConfig, so that value must be a valid
      // index into DROperatingModeSWconfig. It is set from IsSwConfig alone, even when the
      // message's sensor type chose the mode.
      if (IsSwConfig)
        _sDRModeToolTipText = DROperatingModeSWconfig[_DROpModeSwConfig];
      else
        _sDRModeToolTipText = "";
    }

    /// <summary>
    /// The position of each entry is the software-configuration mode number used as the index
    /// above, so entries must not be reordered.
    /// </summary>
    private string[] DROperatingModeSWconfig = {
"Single axis gyro, car odometer and reverse signals",
"3D axes gyro, car odometer and reverse signals",
"Single axis gyro, odometer and reverse from CAN bus",
"3D axes gyro, odometer and reverse from CAN bus",
"Single axis gyro and car speed from CAN bus (ODBII Speed PID). NOTE: In this operative mode reverse gear is not supported",
"3D axes gyro and car speed from CAN bus (ODBII Speed PID). NOTE: In this operative mode reverse gear is not supported ",
"CAN gyro, odometer and reverse from CAN bus",
"CAN gyro and car speed from CAN bus (ODBII Speed PID). NOTE: In this operative mode reverse gear is not supported",
"DWP with two wheels data on the same CAN message (reverse data comes from a different CAN message)",
"DWP with two wheels and reverse data on the same CAN message",
"DWP with four wheels data on the same CAN message (reverse data comes from a different CAN message)",
"DWP with four wheels and reverse data on the same CAN message",
"Single axis gyro and car speed from CAN bus (ODBII Speed PID CAN RX only mode)",
"3D axes gyro and car speed from CAN bus (ODBII Speed PID CAN RX only mode)",
"CAN gyro and car speed from CAN bus (ODBII Speed PID CAN RX only mode)",
"CAN gyro, DWP odometer and reverse from CAN bus",
"DWS with two wheels data on the same CAN message (reverse data comes from a different CAN message)",
"DWS with two wheels and reverse data on the same CAN message",
"DWS with four wheels data on the same CAN message (reverse data comes from a different CAN message)",
"DWS with four wheels and reverse data on the same CAN message",
"CAN gyro, DWS and reverse from CAN bus","total odo count delta for that 1 second","total odo count delta for that 1 second"};



    public bool Dr_is_calib { get; set; }

    public bool Odo_scale_is_calib { get; set; }

    public bool Gyro_gain_is_calib { get; set; }

    public bool Gyro_offset_is_calib { get; set; }
  };
}
