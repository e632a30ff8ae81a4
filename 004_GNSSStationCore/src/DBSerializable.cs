using System;
using System.Collections.Generic;

namespace GNSSStationCore
{
    /// <summary>
    /// Contains DB info with one or many BlockTypes
    /// </summary> 
    [Serializable]
    public class DBElementSerializable
    {
        private UInt32 _Compound;
        /// <summary>
        /// CompoundID MssgID + Block ID
        /// </summary>
        public UInt32 Compound
        {
            get { return _Compound; }
            set { _Compound = value; }
        }
        /// <summary>
        /// Keys holds the parameter names; each inner list in Values is expected to line up with
        /// Keys by position.
        /// </summary>
        private List<string> _Keys;
        public List<string> Keys
        {
            get { return _Keys; }
            // The setter can replace the list with null, after which callers indexing Keys would
            // fail.
            set { _Keys = value; }
        }
        /// <summary>
        /// Values is a list of rows, allowing one compound entry to carry many recorded sets of
        /// parameters.
        /// </summary>
        private List<List<string>> _Values;
        public List<List<string>> Values
        {
            get { return _Values; }
            set { _Values = value; }
        }
        public DBElementSerializable()
        {
            _Values = new List<List<string>>();
            _Keys = new List<string>();
        }
    }
    /// <summary>
    /// Contains sequence of DB params 
    /// </summary>  
    [Serializable]
    public class DBSequenceSerializable
    {
        private List<DBElementSerializable> _Values;
        /// <summary>
        /// Assigning null through this setter makes a later Add throw.
        /// </summary>
        public List<DBElementSerializable> Values { get { return _Values; } set { _Values = value; } }
        /// <summary>
        /// Elements are appended in arrival order; the sequence keeps that order when serialized.
        /// </summary>
        public void Add(DBElementSerializable El)
        {
            _Values.Add(El);
        }
        public DBSequenceSerializable()
        {
            _Values = new List<DBElementSerializable>();
        }
    }
    /// <summary>
    /// Contains info about device, date.
    /// </summary>
    [Serializable]
    public class DBFileHeader
    {
        private string _DeviceName;
        /// <summary>
        /// Device ID string
        /// DeviceId_DateTimeSerialNumber_HASH
        /// </summary>
        public string DeviceName
        {
            get { return _DeviceName; }
            set { _DeviceName = value; }
        }
        /// <summary>
        /// DateTime is stored as given, with its Kind kept, so the value is read back as it was
        /// written.
        /// </summary>
        private DateTime _Now;
        /// <summary>
        /// File created data and time
        /// </summary>
        public DateTime DateTime
        {
            get { return _Now; }
            set { _Now = value; }
        }
    }    
}
