/*
 * Builds the dead-reckoning firmware-settings section of a diagnosis report from an NMEA log. The
 * constructor runs BuildReport, which walks every sequence of the log. It loads the configuration
 * ID objects from each intact PSTMSWCONFIG group and flags sharp drops in per-message PSTMDRSENMSG
 * counts between sequences. When the last configuration seen was valid, it decodes the ID669
 * sensor-axis settings into readable axis and direction names, and the accelerometer step may also
 * fill the gyroscope fields by deduction. Findings land in three HTML lists whose sizes add up to
 * ErrorCount, and two renderers receive the filled object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using drarovel.Nmea;
using drarovel.Nmea.Messages;
using drarovel.Nmea.Messages.ST;
using drarovel.Utils;
using Tools;

namespace drarovel.Diagnosis.Report
{
    class DRConfigurationReport : GenericReport
    {
        /// <summary>
        /// The {0} slot takes the sensor name and {1} the axis letter; the -3 to +3 range matches
        /// the checks below, where sign and magnitude of a setting select an axis.
        /// </summary>
        private const string SENSOR_CONFIG_ERROR_TEMPLATE = "{0} axe {1} configuration is not relevant should be between -3 to +3";
        private const string SENSOR_CONFIG_OVERLAP        = "{0} configuration axes are overlapped, modify ID 669 settings values!";
        private const string SENSOR_CONFIG_IMUTYPE        = "Accelerometer installation axes do not allow to deduce gyroscope installation axes";
        /// <summary>
        /// Thresholds for the frequency-drop check in BuildReport: the scaled change must exceed
        /// CAN_SEND_FREQ_TRIGGER and the absolute drop must exceed CAN_SEND_FREQ_ABS_TRIGGER.
        /// </summary>
        public const  int    CAN_SEND_FREQ_TRIGGER        = 90;
        public const  int    CAN_SEND_FREQ_ABS_TRIGGER    = 5;

    /// <summary>
    /// Per-line events found while scanning the log, such as frequency drops; created afresh on
    /// each BuildReport call.
    /// </summary>
    public HTMLList<Error> Errors { get; set; }
        /// <summary>
        /// Reflects the last sequence that carried a PSTMSWCONFIG group: true if its integrity flag
        /// was set and every ID update succeeded, false otherwise or when no such group was found.
        /// It gates the sensor-axis decoding.
        /// </summary>
        public bool ConfigIDsAreValid { get; set; }
        public SWConfigID600 ID600 { get; set; }
        public SWConfigID601 ID601 { get; set; }
        public SWConfigID602 ID602 { get; set; }
        public SWConfigID603 ID603 { get; set; }
        public SWConfigID650 ID650 { get; set; }
        public SWConfigID653 ID653 { get; set; }
        public SWConfigID654 ID654 { get; set; }
        public SWConfigID655 ID655 { get; set; }
        public SWConfigID656 ID656 { get; set; }
        public SWConfigID657 ID657 { get; set; }
        public SWConfigID658 ID658 { get; set; }
        public SWConfigID659 ID659 { get; set; }
        public SWConfigID667 ID667 { get; set; }
        public SWConfigID668 ID668 { get; set; }
        public SWConfigID669 ID669 { get; set; }
        public SWConfigID670 ID670 { get; set; }
        public SWConfigID671 ID671 { get; set; }
        public SWConfigID672 ID672 { get; set; }
        public SWConfigID673 ID673 { get; set; }
    
    /// <summary>
    /// Each image property re-encodes its embedded bitmap resource to a Base64 string on every
    /// read; nothing is cached.
    /// </summary>
    public string ImageCarFront
        {
            get
            {
                return BitmapUtils.ToBase64(Properties.Resources.car_front);
            }
        }

    public string ImageCarRear
        {
            get
            {
                return BitmapUtils.ToBase64(Properties.Resources.car_rear);
            }
        }

    public string ImageAxesGyr
    {
        get
        {
            return BitmapUtils.ToBase64(Properties.Resources.axes_gyr);
        }
    }

    public string ImageAxesAcc
    {
        get
        {
            return BitmapUtils.ToBase64(Properties.Resources.axes_acc);
        }
    }

    /// <summary>
    /// Null until UpdateAccSensorConfiguration runs, which happens only when the configuration was
    /// valid; AccErrorsCount reports 0 in that case.
    /// </summary>
    public HTMLList<String> AccErrors { get; set; }
        public int AccErrorsCount
        {
            get
            {
                if (AccErrors != null)
                    return AccErrors.Count;
                else
                    return 0;
            }
        }
        /// <summary>
        /// Axis names from _AxesNames and direction labels from _DirectionsAcc, set only when the
        /// accelerometer settings pass every check; otherwise they stay null.
        /// </summary>
        public string AccX { get; set; }
        public string AccY { get; set; }
        public string AccZ { get; set; }
        public string AccXDir { get; set; }
        public string AccYDir { get; set; }
        public string AccZDir { get; set; }
        /// <summary>
        /// As with AccErrors, null unless the configuration was valid. The gyro checks only run
        /// when ID669 reports no IMU type, so with an IMU type this list stays empty.
        /// </summary>
        public HTMLList<String> GyroErrors { get; set; }
        public int GyroErrorsCount
        {
            get
            {
                if (GyroErrors != null)
                    return GyroErrors.Count;
                else
                    return 0;
            }
        }
        /// <summary>
        /// Set either from ID669's own gyro values (no IMU type) or by deduction from the
        /// accelerometer axes (IMU type set).
        /// </summary>
        public string GyroX { get; set; }
        public string GyroY { get; set; }
        public string GyroZ { get; set; }
        public string GyroXDir { get; set; }
        public string GyroYDir { get; set; }
        public string GyroZDir { get; set; }

        /// <summary>
        /// Sums the three error lists, counting a missing list as zero; the setter throws, so the
        /// count can only be derived.
        /// </summary>
        public override int ErrorCount
        {
            get
            {
                return (AccErrors == null ? 0 : AccErrors.Count)
                        + (GyroErrors == null ? 0 : GyroErrors.Count)
                        + (Errors == null ? 0 : Errors.Count);
            }
            set 
            { 
                throw new InvalidOperationException("ErrorCount is read-only in DRConfigurationReport class");
            }
        }

        /// <summary>
        /// Indexed by a signed axis setting plus 3: -3 gives "-Z", -1 gives "-X", 0 gives "NA", 2
        /// gives "Y".
        /// </summary>
        private readonly String[] _AxesNames = new String[] { "-Z", "-Y", "-X", "NA", "X", "Y", "Z" };
        /// <summary>
        /// Row is the axis magnitude minus 1, column 0 for a positive setting and 1 for a negative
        /// one. Example: -1 picks row 0, column 1, which is "FWD" here but "BKWD" in
        /// _DirectionsAcc; only the first row differs between the two tables.
        /// </summary>
        private readonly String[][] _DirectionsGyro = new String[][] {
            new String[] {"BKWD", "FWD"},
            new String[] {"RIGHT", "LEFT"},
            new String[] {"UP", "DOWN"},
        };
        private readonly String[][] _DirectionsAcc = new String[][] {
            new String[] {"FWD", "BKWD"},
            new String[] {"RIGHT", "LEFT"},
            new String[] {"UP", "DOWN"},
        };

        /// <summary>
        /// BuildReport fills every property before the two renderers are given this object.
        /// </summary>
        public DRConfigurationReport(DiagnosisGenerator generator) : base("dr-configuration", "Firmware Settings dead reckoning", generator.OutputFile)
        {
            BuildReport(generator.Log);
            Content = new GenericHTMLRenderer(Properties.Resources.DRConfigurationReport_html_template, this);
            ErrorContent = new GenericHTMLRenderer(Properties.Resources.DRConfigurationErrorReport_html_template, this);
        }

        private void BuildReport(NmeaLog log)
        {
            // Maps each PSTMDRSENMSG message key to its count in the most recent sequence that
            // carried it, so each sequence is compared with the previous one containing that key.
            Dictionary<int, int> SentSendCount = new Dictionary<int, int>();

            // Fresh ID objects per build; every later valid configuration group updates these same
            // instances in turn.
            ID600 = new SWConfigID600();
            ID601 = new SWConfigID601();
            ID602 = new SWConfigID602();
            ID603 = new SWConfigID603();
            ID650 = new SWConfigID650();
            ID653 = new SWConfigID653();
            ID654 = new SWConfigID654();
            ID655 = new SWConfigID655();
            ID656 = new SWConfigID656();
            ID657 = new SWConfigID657();
            ID658 = new SWConfigID658();
            ID659 = new SWConfigID659();
            ID667 = new SWConfigID667();
            ID668 = new SWConfigID668();
            ID669 = new SWConfigID669();
            ID670 = new SWConfigID670();
            ID671 = new SWConfigID671();
            ID672 = new SWConfigID672();
            ID673 = new SWConfigID673();
            ConfigIDsAreValid = false;
            Errors = new HTMLList<Error>();
            Errors.ListItemTemplate = "<tr><td>{Line}<td>{Message}";
            Errors.ListTemplate = Properties.Resources.Template_list_table;
            Errors.ListHeader = "<tr><th>Line<th>Event Message";

            for (int i = 0; i < log.CountSequence; i++)
            {
                Sequence seq = log[i];
                if (seq.ContainsMessageID(ESentenceID.PSTMSWCONFIG))
                {
                    // Set true before validation, so a later good group overrides an earlier
                    // failure and a later bad one clears an earlier success.
                    ConfigIDsAreValid = true;
                    PSTMSWCONFIGGroup group = seq.GetMultiple(ESentenceID.PSTMSWCONFIG) as PSTMSWCONFIGGroup;
                    if (group.SWCONFIG_Integrity)
                    {
                        // If any UpdateValues throws, the IDs already updated in this pass keep
                        // their new values while the flag drops to false.
                        try
                        {
                            ID600.UpdateValues(group);
                            ID601.UpdateValues(group);
                            ID602.UpdateValues(group);
                            ID603.UpdateValues(group);
                            ID650.UpdateValues(group);
                            ID653.UpdateValues(group);
                            ID654.UpdateValues(group);
                            ID655.UpdateValues(group);
                            ID656.UpdateValues(group);
                            ID657.UpdateValues(group);
                            ID658.UpdateValues(group);
                            ID659.UpdateValues(group);
                            ID667.UpdateValues(group);
                            ID668.UpdateValues(group);
                            ID669.UpdateValues(group);
                            ID670.UpdateValues(group);
                            ID671.UpdateValues(group);
                            ID672.UpdateValues(group);
                            ID673.UpdateValues(group);
                        }
                        catch (Exception)
                        {
                            ConfigIDsAreValid = false;
                        }
                    }
                    else
                    {
                        ConfigIDsAreValid = false;
                    }
                }
                if (seq.ContainsMessageID(ESentenceID.PSTMDRSENMSG))
                {
                    // Each entry pairs a message key with the group of those messages in this
                    // sequence; its Count is reported as the rate in Hz.
                    foreach (KeyValuePair<int, IGroup> odo_group in seq.GetMultiple(ESentenceID.PSTMDRSENMSG) as IEnumerable<KeyValuePair<int, IGroup>>)
                    {
                        if (!SentSendCount.ContainsKey(odo_group.Key))
                            SentSendCount.Add(odo_group.Key, 0);                        
                        int old_cpt = SentSendCount[odo_group.Key];
                        // Integer arithmetic truncates 100/old_cpt before multiplying. Example:
                        // old 10, new 0 gives 10*10=100 > 90 and a drop of 10 > 5, so an error is
                        // logged; new 1 gives 10*9=90, not above 90, so nothing. The second test
                        // needs new < old - 5, so only decreases are reported, and a key's first
                        // appearance (old 0) is skipped.
                        if (old_cpt > 0 && 100/old_cpt * Math.Abs(old_cpt - odo_group.Value.Count) > CAN_SEND_FREQ_TRIGGER  && old_cpt - odo_group.Value.Count > CAN_SEND_FREQ_ABS_TRIGGER)
                            Errors.Add(new Error(odo_group.Value[0].Line, Template.Format("DR SEND MSG, msg {0} frequency has strongly changed from {1} Hz to {2} Hz ", odo_group.Key, old_cpt, odo_group.Value.Count)));
                        // Stored after the check so the next sequence compares against this one.
                        SentSendCount[odo_group.Key] = odo_group.Value.Count;
                    }
                }
            }

            if (ConfigIDsAreValid)
            {
                // Runs only when the final configuration state is valid; otherwise both sensor
                // lists stay null and count as zero.
                UpdateGyroSensorConfiguration();
                UpdateAccSensorConfiguration();
                // Records the sensor models as a diagnosis event only when ID669 reports an IMU
                // type.
                if (ID669.IMUTypeCapabilities() != SWConfigID669.PRODUCT.None)
                    UtilsDiagnosisEvents.Add("Sensor models", ID669.IMUTypeToString());
            }
            return;
        }

        private void UpdateGyroSensorConfiguration()
        {
            // Creates the list once; a second call would append to the existing entries.
            if (GyroErrors == null)
            {
                GyroErrors = new HTMLList<string>();
                GyroErrors.ListItemTemplate = "<tr><td>{0}";
                GyroErrors.ListTemplate = Properties.Resources.Template_list_table;
                GyroErrors.ListHeader = "<tr><th>Gyroscope errors";
            }

            // Only if IMU is NONE for now
            if (ID669.IMUTypeCapabilities() == SWConfigID669.PRODUCT.None)
            {
                // Gyro configuration
                if (ID669.SGyroX < -3 || 3 < ID669.SGyroX)
                    GyroErrors.Add(Template.Format(SENSOR_CONFIG_ERROR_TEMPLATE, "Gyro", "X"));
                if (ID669.SGyroY < -3 || 3 < ID669.SGyroY)
                    GyroErrors.Add(Template.Format(SENSOR_CONFIG_ERROR_TEMPLATE, "Gyro", "Y"));
                if (ID669.SGyroZ < -3 || 3 < ID669.SGyroZ)
                    GyroErrors.Add(Template.Format(SENSOR_CONFIG_ERROR_TEMPLATE, "Gyro", "Z"));
                // Magnitudes are compared pairwise, so two settings on the same physical axis (1
                // and -1) or two settings both 0 count as overlapped; a valid set uses three
                // distinct magnitudes from 0 to 3, with at most one 0.
                if (Math.Abs(ID669.SGyroX) == Math.Abs(ID669.SGyroY) || Math.Abs(ID669.SGyroX) == Math.Abs(ID669.SGyroZ) || Math.Abs(ID669.SGyroY) == Math.Abs(ID669.SGyroZ))
                    GyroErrors.Add(Template.Format(SENSOR_CONFIG_OVERLAP, "Gyro"));

                // Names are derived only when no range or overlap error exists, which keeps the +3
                // index within 0..6 and the direction row within 0..2.
                if (GyroErrors.Count == 0)
                {
                    GyroX   = _AxesNames[ID669.SGyroX + 3];
                    GyroY   = _AxesNames[ID669.SGyroY + 3];
                    GyroZ   = _AxesNames[ID669.SGyroZ + 3];
                    // A zero setting has no direction and shows "NA", which also keeps the row
                    // index from reaching -1.
                    GyroXDir = (ID669.SGyroX == 0) ? _AxesNames[3] : _DirectionsGyro[Math.Abs(ID669.SGyroX) - 1][(ID669.SGyroX < 0) ? 1 : 0];
                    GyroYDir = (ID669.SGyroY == 0) ? _AxesNames[3] : _DirectionsGyro[Math.Abs(ID669.SGyroY) - 1][(ID669.SGyroY < 0) ? 1 : 0];
                    GyroZDir = (ID669.SGyroZ == 0) ? _AxesNames[3] : _DirectionsGyro[Math.Abs(ID669.SGyroZ) - 1][(ID669.SGyroZ < 0) ? 1 : 0];
                }
            }
        }

        private void UpdateAccSensorConfiguration()
        {
            // Created once, like GyroErrors.
            if (AccErrors == null)
            {
                AccErrors = new HTMLList<string>();
                AccErrors.ListItemTemplate = "<tr><td>{0}";
                AccErrors.ListTemplate = Properties.Resources.Template_list_table;
                AccErrors.ListHeader = "<tr><th>Accelerometer errors";
            }

            // Accelerometer configuration
            if (ID669.SAccX < -3 || 3 < ID669.SAccX)
                AccErrors.Add(Template.Format(SENSOR_CONFIG_ERROR_TEMPLATE, "Accelerometer", "X"));
            // Unlike the gyroscope, the accelerometer checks run for every IMU type.
            if (ID669.SAccY < -3 || 3 < ID669.SAccY )
                AccErrors.Add(Template.Format(SENSOR_CONFIG_ERROR_TEMPLATE, "Accelerometer", "Y"));
            if (ID669.SAccZ < -3 || 3 < ID669.SAccZ )
                AccErrors.Add(Template.Format(SENSOR_CONFIG_ERROR_TEMPLATE, "Accelerometer", "Z"));
            // Same pairwise magnitude test as for the gyroscope.
            if (Math.Abs(ID669.SAccX) == Math.Abs(ID669.SAccY) || Math.Abs(ID669.SAccX) == Math.Abs(ID669.SAccZ) || Math.Abs(ID669.SAccY) == Math.Abs(ID669.SAccZ))
                AccErrors.Add(Template.Format(SENSOR_CONFIG_OVERLAP, "Accelerometer"));

            if (AccErrors.Count == 0)
            {
                AccX   = _AxesNames[ID669.SAccX + 3];
                AccY   = _AxesNames[ID669.SAccY + 3];
                AccZ   = _AxesNames[ID669.SAccZ + 3];
                AccXDir = (ID669.SAccX == 0) ? _AxesNames[3] : _DirectionsAcc[Math.Abs(ID669.SAccX) - 1][(ID669.SAccX < 0) ? 1 : 0];
                AccYDir = (ID669.SAccY == 0) ? _AxesNames[3] : _DirectionsAcc[Math.Abs(ID669.SAccY) - 1][(ID669.SAccY < 0) ? 1 : 0];
                AccZDir = (ID669.SAccZ == 0) ? _AxesNames[3] : _DirectionsAcc[Math.Abs(ID669.SAccZ) - 1][(ID669.SAccZ < 0) ? 1 : 0];

                // With an IMU type set, the gyroscope axes are not read from ID669 but deduced
                // from the accelerometer ones.
                if (ID669.IMUTypeCapabilities() != SWConfigID669.PRODUCT.None)
                {
                    // Filled by DeduceGyroConfiguration through the ref parameter; its first three
                    // characters are read as single hex digits for X, Y and Z.
                    String id669Gyro = "";
                    // The ASCII forms of the three accelerometer axes, concatenated in X, Y, Z
                    // order.
                    String id669WithoutGyro = ID669.SAsciiAccX + ID669.SAsciiAccY + ID669.SAsciiAccZ;

                    // This mean, it's possible to deduce the gyroscope axes configuration from the accelerometer's
                    if (ID669.DeduceGyroConfiguration(ID669.IMUTypeCapabilities(), id669WithoutGyro, ref id669Gyro))
                    {
                        // Any parse, short-string or indexing failure in this block, including a
                        // deduced zero axis reaching direction row -1, is caught and reported as
                        // the IMU-type error.
                        try
                        {
                            // Update the gyroscope axes configuration with the deduction.
                            int gyro_x = ID669.ConvertUnsignedToSigned(int.Parse("" + id669Gyro.ElementAt(0), System.Globalization.NumberStyles.HexNumber));
                            int gyro_y = ID669.ConvertUnsignedToSigned(int.Parse("" + id669Gyro.ElementAt(1), System.Globalization.NumberStyles.HexNumber));
                            int gyro_z = ID669.ConvertUnsignedToSigned(int.Parse("" + id669Gyro.ElementAt(2), System.Globalization.NumberStyles.HexNumber));
                            // Each digit passes through ConvertUnsignedToSigned first, so the same
                            // +3 and magnitude-minus-1 indexing rules apply as for ID669's own
                            // values.
                            GyroX    = _AxesNames[gyro_x + 3];
                            GyroY    = _AxesNames[gyro_y + 3];
                            GyroZ    = _AxesNames[gyro_z + 3];
                            GyroXDir = _DirectionsGyro[Math.Abs(gyro_x) - 1][(gyro_x < 0) ? 1 : 0];
                            GyroYDir = _DirectionsGyro[Math.Abs(gyro_y) - 1][(gyro_y < 0) ? 1 : 0];
                            GyroZDir = _DirectionsGyro[Math.Abs(gyro_z) - 1][(gyro_z < 0) ? 1 : 0];
                            
                            // To be able to generate the appropriate ID669 sentence
                            ID669.ShadowGyro    = true;
                            // The shadow fields keep the raw hex digit values, not the signed ones
                            // used for display.
                            ID669.ShadowGyroX = int.Parse("" + id669Gyro.ElementAt(0), System.Globalization.NumberStyles.HexNumber);
                            ID669.ShadowGyroY = int.Parse("" + id669Gyro.ElementAt(1), System.Globalization.NumberStyles.HexNumber);
                            ID669.ShadowGyroZ = int.Parse("" + id669Gyro.ElementAt(2), System.Globalization.NumberStyles.HexNumber);
                        }
                        catch (Exception)
                        {
                            // Should not happen
                            AccErrors.Add(Template.Format(SENSOR_CONFIG_IMUTYPE));
                        }
                    }
                    else
                    {
                        // Reported when no gyroscope axes can be deduced from the accelerometer
                        // setting for this IMU type.
                        AccErrors.Add(Template.Format(SENSOR_CONFIG_IMUTYPE));
                    }
                }
            }
        }
    }
}
