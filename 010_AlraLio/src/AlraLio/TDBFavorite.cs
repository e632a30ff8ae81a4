using System;
using System.Collections.Generic;
using DecodePayloadBinary;

namespace AlraLio
{
    /// <summary>
    /// To store the favorite List
    /// To ensure the uniqueness of each favorite entry we perform the addition using
    /// the UID
    /// </summary>
    [System.Serializable]
    public class TDBFavorite
    {
        /// <summary>
        /// The list keeps display order and the dictionary gives lookup by UID. Both must always
        /// hold the same entries, so every add or remove touches both.
        /// </summary>
        private List<FavoriteEntry> _LFavList;
        private Dictionary<ulong, FavoriteEntry> _DFavList;
        private Data.TDevice _Device;

        public List<FavoriteEntry> FavoriteList { get { return _LFavList; } }

        /// <summary>
        /// Create a Favorite object
        /// </summary>
        public TDBFavorite(Data.TDevice Device)
        {
            _LFavList = new List<FavoriteEntry>();
            _DFavList = new Dictionary<ulong, FavoriteEntry>();
            _Device = Device;
        }

        /// <summary>
        /// MUST WAIT UNTIL START UP FINISHED
        /// It removes all the entries
        /// </summary>
        public void RemoveAll()
        {
            _DFavList.Clear();
            _LFavList.Clear();
        }

        /// <summary>
        /// MUST WAIT UNTIL START UP FINISHED
        /// It removes the index
        /// </summary>
        /// <param name="Lindex"></param>
        public void RemoveIndex(List<ulong> Lindex)
        {
            try
            {
                foreach (ulong Index in Lindex)
                {
                    // Unknown or repeated UIDs in the input are skipped, so removing an entry
                    // twice does nothing.
                    if (_DFavList.ContainsKey(Index))
                    {
                        // The entry is taken out of the list before its dictionary key is removed,
                        // because the list removal needs the dictionary to find the object first.
                        _LFavList.Remove(_DFavList[Index]);
                        _DFavList.Remove(Index);
                    }
                }
    
            }
            catch (Exception exp)
            {
                AppSettings.News(AppEnv.AppModule.DATA_BASE, "Favorite remove index impossible" + exp.ToString());
            }
        }

        /// <summary>
        /// Populates the LFavList
        /// </summary>
        /// <param name="LFavList"></param>
        public void Add(List<FavoriteEntry> LFavList)
        {
            /* assign it its favorite List */
            foreach (FavoriteEntry o_fav in LFavList)
            {
                _LFavList.Add(o_fav);
                // Dictionary.Add throws on a duplicate UID after the list has already taken the
                // entry, leaving the two collections out of step.
                _DFavList.Add(o_fav.UID, o_fav);
            }
        }

        /// <summary>
        /// Clears the list of favorites
        /// </summary>
        public void Clear()
        {
            _LFavList.Clear();
            _DFavList.Clear();
        }

        /// <summary>
        /// Update the Display value
        /// </summary>
        public void Update(ushort CompoundID, TDbinRecord Record, TDBStatistic Stat = null)
        {
            string sKey = null;
            if ((_LFavList == null) || (_LFavList.Count == 0))
                return;

            foreach (FavoriteEntry o_fav in _LFavList)
            {
                if (o_fav.CompoundID == CompoundID)
                {
                    // A record without multiplicity stores its values under AppSettings.NoKey.
                    // With multiplicity, only the entry whose key matches the record's key is
                    // refreshed.
                    if (Record.Multiplicity() != true)      /* Non Multiplicity */
                    {
                        // o_fav.Index must be a valid position in the record's value list, or this
                        // throws.
                        o_fav.Value = Record.Values[AppSettings.NoKey][o_fav.Index];
                        // Without statistics only the live value is refreshed; Min and Max keep
                        // their last values.
                        if (Stat != null)
                        {
                            o_fav.Min = Stat.GetMin(o_fav.Index, AppSettings.NoKey); ;
                            o_fav.Max = Stat.GetMax(o_fav.Index, AppSettings.NoKey); ;
                        }
                    }
                    else    /* Multiplicity */
                    {
                        // The key is read again for each matching entry. All entries see the same
                        // record, so the result does not change within one call.
                        sKey = Record.KeyValue();

                        if (string.Compare(o_fav.Key, sKey) == 0)
                        {
                            o_fav.Value = Record.Values[sKey][o_fav.Index];
                            if (Stat != null)
                            {
                                o_fav.Min = Stat.GetMin(o_fav.Index, sKey);
                                o_fav.Max = Stat.GetMax(o_fav.Index, sKey);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// BuildSerializedData: This function prepares the required Serialization structure
        /// </summary>
        public FavSerializable BuildSerializedData()
        {
            FavSerializable Favorite = new FavSerializable();

            if (_Device.DeviceMode == Data.TDevice.EDeviceMode.E_DEVICE_MODE_BINARY)
            {
                Favorite.NMEA_Bin_Mode = true; /*Binary Decoration */
            }
            else
            {
                Favorite.NMEA_Bin_Mode = false; /* NMEA Decoration */
            }

            foreach (FavoriteEntry fav in _LFavList)
            {
                // The compound ID, index and key are saved. Label, multiplicity and UID are
                // rebuilt on load, and current values are not kept.
                Favorite.add(fav.CompoundID, fav.Index, fav.Key);
            }

            return (Favorite);
        }

        /// <summary>
        /// To Rebuild the Favorite from the Serializable file
        /// </summary>
        /// <param name="FavSer"></param>
        /// <returns></returns>
        public bool BuildDeSerializedData(FavSerializable FavSer)
        {
            List<FavoriteEntry> LFavList = new List<FavoriteEntry>();

            List<ushort> ID = FavSer.CompoundID;
            List<int> Index = FavSer.Index;
            List<string> Key = FavSer.Key;

            // A file saved in binary mode is refused in binary mode if its flag is false, and in
            // text mode if its flag is true. For any other device mode no check is made.
            if (_Device.DeviceMode == Data.TDevice.EDeviceMode.E_DEVICE_MODE_BINARY)
            {
                if (FavSer.NMEA_Bin_Mode == false)
                    return false; /* the Fav file is not for this mode */
            }
            else
            {
                if (_Device.DeviceMode == Data.TDevice.EDeviceMode.E_DEVICE_MODE_TEXT)
                {
                    if (FavSer.NMEA_Bin_Mode == true)
                        return false; /* the Fav file is not for this mode */
                }
            }

            int i = 0;
            // CompoundID and Index are parallel lists. Index must have at least as many items as
            // CompoundID.
            foreach (ushort ei in ID)
            {
                // A file saved without keys gives every entry AppSettings.NoKey.
                LFavList.Add(new FavoriteEntry(ei, Index[i], _Device, (i < Key.Count) ? Key[i] : AppSettings.NoKey));
                i++;
            }

            // The existing favourites are replaced only after the mode check passes. When it
            // returns false, the current list is left as it was.
            Clear();
            this.Add(LFavList);
            return (true);
        }

        #region class
        /// <summary>
        /// This is the format of the each Favorite entry
        /// </summary>
        public class FavoriteEntry
        {
            private ushort _CompoundId;             /* CompundId*/
            private int _Index;                     /* Index - */
            private bool _Multiplicity;             /* present in DB or not*/
            private string _Label;                  /* Displayed Label */
            private string _Value;                  /* Displayed Value */
            private string _Min;                    /* Roll Over Minimum */
            private string _Max;                    /* Roll Over Maximum */
            private string _keyMul;                 /* Multiplicity Key */
            private ulong _UID;                     /* UID is an incremental number for a unique identification of this FavoriteEntry */

            /// <summary>
            /// return the compound id
            /// </summary>
            public ushort CompoundID { get { return _CompoundId; } }
            /// <summary>
            /// Return the Index
            /// </summary>
            public int Index { get { return _Index; } }
            /// <summary>
            /// Return the Label
            /// </summary>
            public string Label { get { return _Label; } }
            /// <summary>
            /// Set/Get the value
            /// </summary>
            public string Value { get { return _Value; } set { _Value = value; } }
            /// <summary>
            /// Set/Get the minimum
            /// </summary>
            public string Min { get { return _Min; } set { _Min = value; } }
            /// <summary>
            /// Set/Get the maximum
            /// </summary>
            public string Max { get { return _Max; } set { _Max = value; } }
            /// <summary>
            /// Return the multiplicity
            /// </summary>
            public bool Multiplicity { get { return _Multiplicity; } }
            /// <summary>
            /// Return the Key
            /// </summary>
            public string Key { get { return _keyMul; } }
            /// <summary>
            /// return the UID
            /// </summary>
            public ulong UID { get { return _UID; } }


            /// <summary>
            /// Contructs a Favorite Entry when the Multiplicity Key is not known
            /// </summary>
            /// <param name="CompoundID"></param>
            /// <param name="Index"></param>
            /// <param name="Device"></param>
            public FavoriteEntry(ushort CompoundID, int Index, Data.TDevice Device)
            {
                // In binary mode, multiplicity and label come from the decoder's payload
                // description. In text mode, they come from the NMEA configuration tables.
                TPayloadXmlStruct pXmlStruct;

                _Index = Index;
                _CompoundId = CompoundID;
                if (Device.DeviceMode == Data.TDevice.EDeviceMode.E_DEVICE_MODE_BINARY)
                {
                    pXmlStruct = (TPayloadXmlStruct)Device.ObjDecodePayloadBin.getPayloadXmlStructOutput(TDataBase.UnCompoundClassId(CompoundID), TDataBase.UnCompoundMsgId(CompoundID));

                    // A multiplicity of 1 or less counts as a single-instance message.
                    if (pXmlStruct.Multiplicity > 1)
                        _Multiplicity = true;
                    else
                        _Multiplicity = false;

                    _Label = pXmlStruct.LstLabelField[Index];
                }
                else
                {
                    try
                    {
                        _Multiplicity = Device.NMEAConfiguration.DNMEAIdAndCommand[CompoundID].Multiplicity;
                        _Label = Device.NMEAConfiguration.DNMEAListofNMEAIdAndParameterLabel[CompoundID][Index];
                    }
                    catch (KeyNotFoundException exp)
                    {
                        AppSettings.News(AppEnv.AppModule.DATA_BASE, exp.ToString());
                        // When the NMEA ID or label is missing, the label is left empty and the
                        // entry is still given its value, key and UID.
                        _Label = string.Empty;
                    }
                }
                _Value = "----";
                _keyMul = AppSettings.NoKey;
                // The UID is taken from AppSettings.UID. This is the dictionary key, so it has to
                // be different for every entry.
                _UID = AppSettings.UID;
            }

            /// <summary>
            /// Contructs a Favorite Entry when the Multiplicity Key is known
            /// </summary>
            /// <param name="CompoundID"></param>
            /// <param name="Index"></param>
            /// <param name="Device"></param>
            /// <param name="Key"></param>
            public FavoriteEntry(ushort CompoundID, int Index, Data.TDevice Device, string Key)
            {
                TPayloadXmlStruct pXmlStruct;

                _Index = Index;
                _CompoundId = CompoundID;
                if (Device.DeviceMode == Data.TDevice.EDeviceMode.E_DEVICE_MODE_BINARY)
                {
                    pXmlStruct = (TPayloadXmlStruct)Device.ObjDecodePayloadBin.getPayloadXmlStructOutput(TDataBase.UnCompoundClassId(CompoundID), TDataBase.UnCompoundMsgId(CompoundID));

                    if (pXmlStruct.Multiplicity > 1)
                        _Multiplicity = true;
                    else
                        _Multiplicity = false;

                    _Label = pXmlStruct.LstLabelField[Index];
                }
                else
                {
                    try
                    {
                        _Multiplicity = Device.NMEAConfiguration.DNMEAIdAndCommand[CompoundID].Multiplicity;
                        _Label = Device.NMEAConfiguration.DNMEAListofNMEAIdAndParameterLabel[CompoundID][Index];
                    }
                    catch (KeyNotFoundException exp)
                    {
                        AppSettings.News(AppEnv.AppModule.DATA_BASE, exp.ToString());
                        _Label = string.Empty;
                    }
                }
                _Value = "----";
                // The key has to match what Record.KeyValue() returns, or Update will never
                // refresh this entry.
                _keyMul = Key;
                _UID = AppSettings.UID;
            }
        }

        #endregion
    }

    /// <summary>
    /// To store the Serlizable Favorite
    /// </summary>
    [System.Serializable]
    public class FavSerializable
    {
        /// <summary>
        /// Each compound ID at one position goes with the index and key at the same position, so
        /// add appends to all three lists together.
        /// </summary>
        private List<ushort> _CompoundID;
        private List<int> _Index;
        private List<string> _Key;

        /// <summary>
        /// Return compoundid
        /// </summary>
        public List<ushort> CompoundID { get { return _CompoundID; } }
        /// <summary>
        /// Return the Index
        /// </summary>
        public List<int> Index { get { return _Index; } }
        /// <summary>
        /// Return the multiplicity key
        /// </summary>
        public List<string> Key { get { return _Key; } }

        /// <summary>
        /// true means the list was saved in binary mode and false means text mode, as
        /// BuildSerializedData sets it.
        /// </summary>
        public bool NMEA_Bin_Mode { set; get; }

        public FavSerializable()
        {
            _CompoundID = new List<ushort>();
            _Index = new List<int>();
            _Key = new List<string>();
        }

        public void add(ushort ID, int Ind, string Key)
        {
            _CompoundID.Add(ID);
            _Index.Add(Ind);
            _Key.Add(Key);
        }
    }
}
