/*
 * Plain serializable containers for a saved database: a header with device name, timestamp and
 * device mode, a sequence holding a list of elements, and elements each holding a compound number
 * with string keys and nested string value lists. Constructors create the lists empty, so new
 * objects can be filled at once without null checks.
 */
using System;
using System.Collections.Generic;

namespace AlraLio
{
    /// <summary>
    /// To store the Serlizable Database
    /// </summary>
    [Serializable]
    public class DBElementSerializable
    {
        private UInt16 _Compound;
        private List<string> _Keys;
        private List<List<string>> _Values;

        public UInt16 Compound { get { return _Compound; } set { _Compound = value; } }
        public List<string> Keys { get { return _Keys; } set { _Keys = value; } }
        public List<List<string>> Values { get { return _Values; } set { _Values = value; } }

        public DBElementSerializable()
        {
            // Both lists start empty rather than null, though the public setters may later replace
            // them.
            _Values = new List<List<string>>();
            _Keys = new List<string>();
        }
    }

    /// <summary>
    /// To store the list of compounds
    /// </summary>
    [Serializable]
    public class DBSequenceSerializable
    {
        private List<DBElementSerializable> _Values;

        public List<DBElementSerializable> Values { get { return _Values; } set { _Values = value; } }

        public void Add(DBElementSerializable El)
        {
            // Appends to whatever list Values currently holds, which starts as the empty list made
            // by the constructor.
            _Values.Add(El);
        }

        public DBSequenceSerializable()
        {
            _Values = new List<DBElementSerializable>();
        }
    }

    /// <summary>
    /// To store the Serlizable Database Header
    /// </summary>
    [Serializable]
    public class DBFileHeader
    {
        private string _DeviceName;
        private DateTime _Now;
        /// <summary>
        /// Holds the device mode, the same enum the favorites code checks for binary or text
        /// decoding.
        /// </summary>
        private Data.TDevice.EDeviceMode _Protocol;

        public string DeviceName { get { return _DeviceName; } set { _DeviceName = value; } }
        public DateTime DateTime { get { return _Now; } set { _Now = value; } }
        public Data.TDevice.EDeviceMode Protocol { get { return _Protocol; } set { _Protocol = value; } }

        public DBFileHeader()
        {
        }
    }
}
