/*
 * Keeps running minimum and maximum statistics for the decoded fields of one message identified by
 * a compound ID, read from a device in binary or NMEA mode. The constructor builds one
 * StatsElement per field, typed from the binary payload description or from the NMEA parameter
 * list. Without multiplicity there is one list stored under AppSettings.NoKey. With multiplicity,
 * a separate list is created for each distinct value of the key field. UpdateStatus feeds each
 * decoded value to the element at the same position, and GetMinMax, GetMax and GetMin read the
 * results back as strings, using the device mode to pick the integer or double fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using DecodePayloadBinary;
using AlraLio.Data;
using AlraLio;

namespace AlraLio
{
    public class TDBStatistic
    {
        /// <summary>
        /// Reduced type families. Each field type is folded into one of these, and that choice
        /// decides which comparison routine and which pair of extremes an element uses.
        /// </summary>
        private enum TypeTranslate { NUMBER, DOUBLE, BOOL, STRING,UNKNOWN };

        /// <summary>
        /// Holds the extremes for a single field. Only the pair of fields that matches _Type is
        /// ever updated, and the other pairs keep their zero, empty or false values.
        /// </summary>
        public class StatsElement
        {
            private long _Int64Min;
            private long _Int64Max;

            private double _DoubleMin;
            private double _DoubleMax;

            private string _StringMin;
            private string _StringMax;

            private bool _BoolMax;
            private bool _BoolMin;

            private TypeTranslate _Type;

            /// <summary>
            /// Set by whichever Compare routine runs first. That first value is copied into the
            /// extremes, so the zero defaults from the constructor never take part in a comparison.
            /// </summary>
            private bool _Seeded;

            public StatsElement(string Type)
            {
                _Int64Min = 0;
                _Int64Max = 0;

                _DoubleMin = 0;
                _DoubleMax = 0;

                _StringMin = "";
                _StringMax = "";

                _BoolMax = false;
                _BoolMin = false;

                _Type = TypeTranslateProc(Type);
            }
            public StatsElement(NMEA.TYPE Type)
            {
                _Int64Min = 0;
                _Int64Max = 0;

                _DoubleMin = 0;
                _DoubleMax = 0;

                _StringMin = "";
                _StringMax = "";

                _BoolMax = false;
                _BoolMin = false;

                _Type = TypeTranslateProc(Type);
            }
            /// <summary>
            /// The text is upper-cased before matching, so "number" and "Number" both map to
            /// NUMBER. Any other text gives UNKNOWN, and Compare then only logs a message.
            /// </summary>
            private TypeTranslate TypeTranslateProc(string Type)
            {
                Type = Type.ToUpper();
                if (String.Compare(Type, "NUMBER") == 0)
                    return TypeTranslate.NUMBER;

                if (String.Compare(Type, "STRING") == 0)
                    return TypeTranslate.STRING;

                if (String.Compare(Type, "BOOL") == 0)
                    return TypeTranslate.BOOL;

                if (String.Compare(Type, "DOUBLE") == 0)
                    return TypeTranslate.DOUBLE;

                return TypeTranslate.UNKNOWN;
            }
            /// <summary>
            /// Every integer width and T_DATE map to NUMBER, and both HHMMSS time forms map to
            /// DOUBLE, so time values with fractional seconds keep their decimals. Types not listed
            /// here give UNKNOWN.
            /// </summary>
            private TypeTranslate TypeTranslateProc(NMEA.TYPE Type)
            {
                switch (Type)
                {
                    case NMEA.TYPE.T_BOOL:
                        return TypeTranslate.BOOL;

                    case NMEA.TYPE.T_INT8:
                    case NMEA.TYPE.T_INT16:
                    case NMEA.TYPE.T_UINT16:
                    case NMEA.TYPE.T_INT32:
                    case NMEA.TYPE.T_UINT32:
                    case NMEA.TYPE.T_INT64:
                    case NMEA.TYPE.T_UINT64:
                        return TypeTranslate.NUMBER;

                    case NMEA.TYPE.T_DATE:
                        return TypeTranslate.NUMBER;

                    case NMEA.TYPE.T_CHAR:
                    case NMEA.TYPE.T_STRING:
                        return TypeTranslate.STRING;

                    case NMEA.TYPE.T_DOUBLE:
                    case NMEA.TYPE.T_TIME_HHMMSS:
                    case NMEA.TYPE.T_TIME_HHMMSS_ss:
                        return TypeTranslate.DOUBLE;

                    default:
                        return TypeTranslate.UNKNOWN;
                }
            }

            /// <summary>
            /// Mode must be the same value later passed to MinMax, Max or Min. A NUMBER field
            /// compared in binary mode is stored in the double pair, and it is also read back from
            /// the double pair only when binary mode is given.
            /// </summary>
            public void Compare(string Value, TDevice.EDeviceMode Mode)
            {
                switch (_Type)
                {
                    case TypeTranslate.BOOL:


                        CompareBool(Value);
                        return;

                    case TypeTranslate.NUMBER:
                        if (Mode == TDevice.EDeviceMode.E_DEVICE_MODE_BINARY)
                            CompareDouble(Value);
                        else
                            CompareInt(Value);
                        return;
                    case TypeTranslate.DOUBLE:

                        CompareDouble(Value);
                        return;

                    case TypeTranslate.STRING:

                        CompareString(Value);
                        return;

                    default:
                        AppSettings.News(AppEnv.AppModule.DATA_BASE, "Statistic : unknown type");
                        return;
                }
            }

            /// <summary>
            /// Each result is formatted with the current culture through ToString. Input, by
            /// contrast, is parsed with the invariant culture. A NUMBER read with a mode other than
            /// the one used to fill it returns the untouched zero pair.
            /// </summary>
            public void MinMax(ref string Min, ref string Max, TDevice.EDeviceMode Mode)
            {
                switch (_Type)
                {
                    case TypeTranslate.BOOL:
                        Min = _BoolMin.ToString();
                        Max = _BoolMax.ToString();
                        return;

                    case TypeTranslate.NUMBER:
                        if (Mode == TDevice.EDeviceMode.E_DEVICE_MODE_BINARY)
                        {
                            Min = _DoubleMin.ToString();
                            Max = _DoubleMax.ToString();
                        }
                        else
                        {
                            Min = _Int64Min.ToString();
                            Max = _Int64Max.ToString();
                        }
                        return;

                    case TypeTranslate.DOUBLE:
                        Min = _DoubleMin.ToString();
                        Max = _DoubleMax.ToString();

                        return;

                    case TypeTranslate.STRING:
                        Min = _StringMin;
                        Max = _StringMax;
                        return;

                    default:
                        AppSettings.News(AppEnv.AppModule.DATA_BASE, "Statistic Min Max: unknown type");
                        Min = "UNKNWON TYPE";
                        Max = "UNKNOWN TYPE";
                        return;
                }
            }

            public string Max(TDevice.EDeviceMode Mode)
            {
                switch (_Type)
                {
                    case TypeTranslate.BOOL:
                        return _BoolMax.ToString();

                    case TypeTranslate.NUMBER:
                        if (Mode == TDevice.EDeviceMode.E_DEVICE_MODE_BINARY)
                            return _DoubleMax.ToString();
                        return _Int64Max.ToString();

                    case TypeTranslate.DOUBLE:
                        return _DoubleMax.ToString();

                    case TypeTranslate.STRING:
                        return _StringMax;

                    default:
                        AppSettings.News(AppEnv.AppModule.DATA_BASE, "Statistic Min Max: unknown type");
                        return "UNKNWON TYPE";
                }
            }
            public string Min(TDevice.EDeviceMode Mode)
            {
                switch (_Type)
                {
                    case TypeTranslate.BOOL:
                        return _BoolMin.ToString();

                    case TypeTranslate.NUMBER:
                        if (Mode == TDevice.EDeviceMode.E_DEVICE_MODE_BINARY)
                            return _DoubleMin.ToString();
                        return _Int64Min.ToString();
                        

                    case TypeTranslate.DOUBLE:
                        return _DoubleMin.ToString();

                    case TypeTranslate.STRING:
                        return _StringMin;

                    default:
                        AppSettings.News(AppEnv.AppModule.DATA_BASE, "Statistic Min Max: unknown type");
                        return "UNKNWON TYPE";
                }
            }

            /// <summary>
            /// A value starting with '1' counts as true, any other as false. The first value seeds
            /// both extremes and an empty value is ignored.
            /// </summary>
            private void CompareBool(string Value)
            {
                // Value[0] is read below, so an empty value is skipped here and does not count as
                // the seeding value.
                if (Value.Length == 0) return;
                try
                {
                    if (!_Seeded) { _Seeded = true; _BoolMin = Value[0] == '1'; }
                    if (Value[0] == '1')
                    {
                        _BoolMax = true;
                    }
                    else _BoolMin = false;

                }
                catch (Exception e)
                {
                    AppSettings.News(AppEnv.AppModule.DATA_BASE, "Statistic bool comparison fail" + e.ToString());
                }
            }
            /// <summary>
            /// Compares by length, not by text order. _StringMax starts as "", so the first
            /// non-empty value always becomes the maximum. A value of equal length never replaces
            /// the current extreme, so the earliest one of that length is kept.
            /// </summary>
            private void CompareString(string Value)
            {
                try
                {
                    int l = Value.Length;

                    if (!_Seeded) { _Seeded = true; _StringMin = Value; }

                    if (l > _StringMax.Length)
                    {
                        _StringMax = Value;
                        // Returning here skips the minimum check. A value longer than the current
                        // maximum cannot be shorter than the minimum once the first value has been
                        // recorded in both.
                        return;
                    }

                    // _StringMin is seeded with the first value, so shorter values replace it
                    // under this rule.
                    if (l < _StringMin.Length) _StringMin = Value;

                }
                catch (Exception e)
                {
                    AppSettings.News(AppEnv.AppModule.DATA_BASE, "Statistic string comparison fail" + e.ToString());
                }

            }
            private void CompareDouble(string Value)
            {
                if (Value.Length == 0) return;
                double d;
                try
                {
                    // The invariant culture means "1.5" is read with a dot as the decimal
                    // separator whatever the machine locale. A value that does not parse is logged
                    // and ignored, leaving the extremes and the seeded flag unchanged.
                    d = double.Parse(Value, CultureInfo.InvariantCulture);

                }
                catch (Exception e)
                {
                    AppSettings.News(AppEnv.AppModule.DATA_BASE, "Statistic double comparison fail " + e.ToString());
                    return;
                }

                // The first value seeds both extremes.
                if (!_Seeded)
                {
                    _Seeded = true;
                    _DoubleMin = d;
                    _DoubleMax = d;
                }

                // Only one branch can apply, because a value below the minimum cannot also exceed
                // the maximum. For example, "4","2","7" gives Min 2 after the second value and Max
                // 7 after the third.
                if (d < _DoubleMin)
                {
                    _DoubleMin = d;
                    return;
                }
                if (d > _DoubleMax)
                    _DoubleMax = d;
            }
            private void CompareInt(string Value)
            {
                if (Value.Length == 0) return;
                long l;
                try
                {
                    // long.Parse rejects a decimal point, so in non-binary mode a NUMBER value
                    // such as "3.0" is logged and skipped rather than rounded.
                    l = long.Parse(Value, CultureInfo.InvariantCulture);
                }
                catch (Exception e)
                {
                    AppSettings.News(AppEnv.AppModule.DATA_BASE, "Statistic Int comparison fail " + e.ToString());
                    return;
                }

                // Same seeding rule as for doubles.
                if (!_Seeded)
                {
                    _Seeded = true;
                    _Int64Min = l;
                    _Int64Max = l;
                }

                if (l < _Int64Min)
                {
                    _Int64Min = l;
                    return;
                }
                if (l > _Int64Max)
                    _Int64Max = l;
            }
        }

        ushort _Id;
        string _ClassId;
        string _MsgId;
        /// <summary>
        /// Field type names from the binary payload description. This is only set in binary mode.
        /// NMEA devices take their types from the device configuration instead.
        /// </summary>
        List<string> _TypeElements;
        bool _UnknownCommand;
        /// <summary>
        /// Element lists keyed by the value of the multiplicity field. Without multiplicity there
        /// is a single list, stored under AppSettings.NoKey.
        /// </summary>
        Dictionary<string, List<StatsElement>> _LStatElements;
        /// <summary>
        /// A negative value means the message has no multiplicity. Otherwise it is the position of
        /// the key field, shifted by AppSettings.OffsetDBIndexMultiplicity before use.
        /// </summary>
        int _MultiplicityIndex;
        TDevice _Device;


        public ushort CompoundID { 
            get {
                return _Id;
            }
        }
        public TDBStatistic
        (
            ushort CompoundID,
            TDevice Device,
            int MultiplicityIndex
            )
        {
            _Id = CompoundID;

            _LStatElements = new Dictionary<string, List<StatsElement>>();
            _MultiplicityIndex = MultiplicityIndex;
            _Device = Device;


            // In binary mode, a compound ID that the payload decoder does not describe sets
            // _UnknownCommand and returns before any list is built. UpdateStatus then ignores
            // every update for it.
            if (Device.DeviceMode == TDevice.EDeviceMode.E_DEVICE_MODE_BINARY)
            {
                TDataBase.UnCompound(ref _ClassId, ref _MsgId, CompoundID);
                TPayloadXmlStruct pXMLs = Device.ObjDecodePayloadBin.getPayloadXmlStructOutput(_ClassId, _MsgId);
                if (pXMLs == null)
                {
                    _UnknownCommand = true;
                    return;
                }

                _TypeElements = pXMLs.LstTypeField;
            }

            // Only the no-multiplicity case builds its list here. With multiplicity, the lists are
            // created in UpdateStatus the first time each key value appears.
            if (MultiplicityIndex < 0)
            {
                List<StatsElement> StE = new List<StatsElement>();

                if (Device.DeviceMode == TDevice.EDeviceMode.E_DEVICE_MODE_BINARY)
                {
                    foreach (string s in _TypeElements)
                        StE.Add(new StatsElement(s));
                }
                else
                {
                    foreach (NMEA.TYPE t in _Device.NMEAConfiguration.DNMEAListofNMEAIdAndParameterType[CompoundID])
                        StE.Add(new StatsElement(t));
                }
                _LStatElements.Add(AppSettings.NoKey, StE);


            }
        }
        /// <summary>
        /// Values are matched to elements by position: value i goes to element i. If the payload
        /// has fewer values than there are elements, the extra elements are left alone, and any
        /// extra values are ignored.
        /// </summary>
        public void UpdateStatus(List<string> LValuePayloadDecoded)
        {
            string Key = AppSettings.NoKey;

            if(_UnknownCommand) return; 
            
            if (_MultiplicityIndex >= 0)
            {
                try
                {
                    // The decoded value of the multiplicity field becomes the dictionary key. For
                    // example, with index 3 and an offset of 1, it is LValuePayloadDecoded[2]. If
                    // this read throws, Key stays NoKey, the catch below logs it, and processing
                    // still continues to the lookup further down.
                    Key = (LValuePayloadDecoded[_MultiplicityIndex - AppSettings.OffsetDBIndexMultiplicity]);
                    if (!_LStatElements.ContainsKey(Key))
                    {
                        List<StatsElement> StE = new List<StatsElement>();
                        if (_Device.DeviceMode == TDevice.EDeviceMode.E_DEVICE_MODE_BINARY)
                        {

                            foreach (string s in _TypeElements)
                                StE.Add(new StatsElement(s));

                        }
                        else
                        {
                            foreach (NMEA.TYPE t in _Device.NMEAConfiguration.DNMEAListofNMEAIdAndParameterType[CompoundID])
                                StE.Add(new StatsElement(t));
                        }
                        _LStatElements.Add(LValuePayloadDecoded[_MultiplicityIndex - AppSettings.OffsetDBIndexMultiplicity], StE);

                    }
                }
                catch (Exception e)
                {
                    AppSettings.News(AppEnv.AppModule.DATA_BASE, e.ToString());
                }
            }
            else// case No multiplicity
            {
                Key = AppSettings.NoKey;
            }

            {
                short i = 0;
                try
                {
                    // If Key has no list, as when the key read above failed for a statistic with
                    // multiplicity, this lookup throws and the outer catch logs it, so no element
                    // is updated.
                    foreach (StatsElement ST in _LStatElements[Key])
                    {
                        try
                        {
                            // Each element is compared inside its own try. A failure on one field
                            // is logged and does not stop the fields after it.
                            if (i < LValuePayloadDecoded.Count())
                                ST.Compare(LValuePayloadDecoded[i], _Device.DeviceMode);

                            i++;
                        }
                        catch (Exception e)
                        {
                            AppSettings.News(AppEnv.AppModule.DATA_BASE, e.ToString());
                        }
                    }
                }
                catch (Exception e)
                {
                    AppSettings.News(AppEnv.AppModule.DATA_BASE, e.ToString());
                }
            }

        }
        /// <summary>
        /// KeyMul must be NoKey for a statistic without multiplicity, or a key value already seen
        /// by UpdateStatus. Index is the field position within that list.
        /// </summary>
        public void GetMinMax(ref string Min, ref string Max, short Index, string KeyMul)
        {

            StatsElement st = _LStatElements[KeyMul][Index];
            st.MinMax(ref Min, ref Max, _Device.DeviceMode);

        }
        public string GetMax(int Index, string KeyMul)
        {
            return _LStatElements[KeyMul][Index].Max(_Device.DeviceMode);
        }
        public string GetMin(int Index, string KeyMul)
        {
            return _LStatElements[KeyMul][Index].Min(_Device.DeviceMode);
        }
    }


 }
