/*
 * Turns a PSTMDRSENMSG sentence into a sensor ID, a CPU timestamp and a list of raw parameter
 * strings, and lets callers view that raw message through typed classes, one per sensor ID, that
 * read and write named fields straight in the parent's string list. A parsed message is converted
 * with As<T>, which builds the typed view with its parameterless constructor and binds it to the
 * parsed message through SetParent. Every typed view then forwards CPUTimestamp and all of its
 * fields to that parent, so edits made through a view change what the parent later returns from
 * GetParameters. The group class files each added message under its sensor ID in a dictionary of
 * sub-groups and exposes those sub-groups for lookup and enumeration.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace drarovel.Nmea.Messages.ST
{
    /// <summary>
    /// Enumerating this group through the two interfaces declared here yields (sensor ID,
    /// sub-group) pairs rather than individual messages.
    /// </summary>
    public class PSTMDRSENMSG_Group : Group<PSTMDRSENMSG>, IEnumerable<KeyValuePair<int, IGroup>>, System.Collections.IEnumerable
    {
        /// <summary>
        /// Accepts only PSTMDRSENMSG instances, and typed views pass the is check too; anything
        /// else throws ArgumentException, so a mixed stream must be filtered before it reaches this
        /// group.
        /// </summary>
        public override void Add(IMessage sentence)
        {
            if (sentence is PSTMDRSENMSG)
            {
                // For a plain parsed PSTMDRSENMSG, As<PSTMDRSENMSG> takes the base conversion
                // path, because the requested type's BaseType is Message rather than PSTMDRSENMSG.
                var msg = sentence.As<PSTMDRSENMSG>();

                // The first message with a new ID creates its sub-group, and later messages with
                // the same ID join it. For example, IDs 4, 1, 4 give two sub-groups, and the ID 4
                // bucket holds two messages.
                if (!groups.ContainsKey(msg.DRSensorMsgID))
                {
                    groups.Add(msg.DRSensorMsgID, new Group<PSTMDRSENMSG>());
                }

                // The key is DRSensorMsgID. On a typed view this is the constant of its class, not
                // a parsed value.
                groups[msg.DRSensorMsgID].Add(msg);
                Add(msg);
            }
            else
            {
                throw new ArgumentException("Sentence is not PSTMDRSENMSG.", "sentence");
            }
        }

        /// <summary>
        /// Reports whether at least one message with this sensor ID has been added. It gives the
        /// same answer as ContainsMessageID, and callers should check one of them before calling
        /// GetDRSensorMessageGroup.
        /// </summary>
        public bool IsGetDRSensorMessageGroup(int DRSensorMsgID)
        {
            if (groups.ContainsKey(DRSensorMsgID))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for an ID that was never added. The
        /// as-cast does not yield null for stored entries, because Add only stores
        /// Group&lt;PSTMDRSENMSG&gt; values.
        /// </summary>
        public Group<PSTMDRSENMSG> GetDRSensorMessageGroup(int DRSensorMsgID)
        {
            return groups[DRSensorMsgID] as Group<PSTMDRSENMSG>;
        }

        /// <summary>
        /// Keyed by sensor ID. Values are typed IGroup so the pairs can be handed out by the
        /// IGroup-based enumerators below, and they are cast back on lookup. Nothing in this class
        /// removes entries.
        /// </summary>
        private Dictionary<int, IGroup> groups = new Dictionary<int, IGroup>();

        /// <summary>
        /// Hands out the live dictionary enumerator. Adding a message with a new ID during
        /// iteration therefore makes the next MoveNext throw InvalidOperationException. The order
        /// follows the dictionary and is not sorted by ID.
        /// </summary>
        IEnumerator<KeyValuePair<int, IGroup>> IEnumerable<KeyValuePair<int, IGroup>>.GetEnumerator()
        {
            return groups.GetEnumerator();
        }

        /// <summary>
        /// The non-generic path returns the same dictionary enumerator, so untyped callers receive
        /// KeyValuePair&lt;int, IGroup&gt; items boxed as object.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return groups.GetEnumerator();
        }

        /// <summary>
        /// Same test as IsGetDRSensorMessageGroup. Either one guards GetDRSensorMessageGroup
        /// against a missing key.
        /// </summary>
        public bool ContainsMessageID(int id)
        {
            return groups.ContainsKey(id);
        }
    }

    /// <summary>
    /// This class represents the "17.4.2 PSTMDRSENMSG" sentence parser
    /// </summary>
    public class PSTMDRSENMSG : Message
    {
        /// <summary>
        /// Set only by Parse in this class. Each typed view overrides the getter with a fixed
        /// constant, so a view reports its own ID even before it has a parent.
        /// </summary>
        public virtual int DRSensorMsgID { get; protected set; }

        /// <summary>
        /// Typed views override this to read and write the parent's value, so a view holds no
        /// timestamp of its own.
        /// </summary>
        public virtual long CPUTimestamp { get; set; }

        /// <summary>
        /// Holds every field after the timestamp as the raw text from the sentence. The typed views
        /// give these positions names and types and parse them on each read.
        /// </summary>
        public List<string> Parameters { get; set; }

        /// <summary>
        /// Parses the array of parameters.
        /// </summary>
        /// <param name="pieces">The array of parameters to be parsed</param>
        public override void Parse(string[] pieces)
        {
            // pieces[0] is skipped, because indexing starts at 1, so the sensor ID and timestamp
            // come from the second and third pieces. A sentence with fewer than three pieces
            // throws IndexOutOfRangeException here or on the next line, before any list is built.
            DRSensorMsgID = ParserUtils.ParseInt  (pieces[1]);
            CPUTimestamp  = ParserUtils.ParseLong (pieces[2]);
            // Replaces any earlier list, so parsing the same object twice does not mix old and new
            // fields, and bound views see the new list on their next read. With exactly three
            // pieces the list is empty, and any view that indexes it throws
            // ArgumentOutOfRangeException.
            Parameters    = new List<string>(pieces.Length - 3);

            // Copies pieces from index 3 onward in order. For example, pieces {"PSTMDRSENMSG",
            // "5", "1000", "0.25", "1200", "1"} give ID 5, timestamp 1000 and Parameters ["0.25",
            // "1200", "1"], which PSTMDRSENMSG_5 reads as gyro rate, odometer and reverse flag.
            for (int i = 3; i < pieces.Length; i++)
            {
                Parameters.Add(pieces[i]);
            }
        }

        /// <summary>
        /// Returns an array of strings that represent the message parameters.
        /// </summary>
        /// <returns>Returns a string array where each element is a parameter.</returns>
        public override object[] GetParameters()
        {
            // Rebuilds the sentence fields in parse order without pieces[0]: the ID, the
            // timestamp, then the raw strings, including any edits made through a typed view.
            List<object> parameters = new List<object>(3 + Parameters.Count);
            // The ID and timestamp are added as a boxed int and long, not as strings, so their
            // text form is left to whoever formats the array.
            parameters.Add(DRSensorMsgID);
            parameters.Add(CPUTimestamp);
            parameters.AddRange(Parameters);

            return parameters.ToArray();
        }

        /// <summary>
        /// Converts this parsed message into the typed view for its sensor ID. Any requested type
        /// that does not derive directly from PSTMDRSENMSG goes to the base conversion instead.
        /// </summary>
        public override MessageClass As<MessageClass>()
        {
            Type messageType = typeof(MessageClass);
            // Only direct subclasses match. A type further down the hierarchy, or PSTMDRSENMSG
            // itself, whose BaseType is Message, falls through to base.As.
            if (messageType.BaseType == PSTMDRSENMSG_Type)
            {
                // Matches on the end of the type name. For example, a message with ID 4 converted
                // with As<PSTMDRSENMSG_4> passes because "PSTMDRSENMSG_4" ends with "4", while
                // As<PSTMDRSENMSG_2> fails and throws InvalidCastException. SetParent then repeats
                // an exact ID check in each view.
                if (messageType.Name.EndsWith(DRSensorMsgID.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    // Activator.CreateInstance<T> needs a public parameterless constructor, which
                    // is why every view class declares an empty one alongside the constructor that
                    // takes a parent.
                    var child = Activator.CreateInstance<MessageClass>();
                    (child as IPSTMDRSENMSG_Child).SetParent(this);
                    return child;
                }
                else
                {
                    throw new InvalidCastException(string.Format(CultureInfo.InvariantCulture, "Message is not a {0} message.", messageType.Name));
                }
            }
            else
            {
                return base.As<MessageClass>();
            }
        }

        /// <summary>
        /// Cached Type of this message class, compared against the requested type's BaseType.
        /// </summary>
        private Type PSTMDRSENMSG_Type = typeof(PSTMDRSENMSG);
    }

    /// <summary>
    /// This class represents the "17.4.3 PSTMDRSENMSG_1" sentence parser
    /// </summary>
    public class PSTMDRSENMSG_1 : PSTMDRSENMSG, IPSTMDRSENMSG_Child
    {
        /// <summary>
        /// Fixed ID for this view. It does not read the parent, so it stays 1 even while the view
        /// is unbound.
        /// </summary>
        public override int DRSensorMsgID
        {
            get { return 1; }
        }

        /// <summary>
        /// Forwards to the bound parent, so writes here change the parent's timestamp and what its
        /// GetParameters returns. Before SetParent has run, this throws NullReferenceException.
        /// </summary>
        public override long CPUTimestamp 
        {
            get { return _Parent.CPUTimestamp; }
            set { _Parent.CPUTimestamp = value; }
        }

        /// <summary>
        /// Parameter 0 is parsed by ParserUtils.ParseULong on every access, with no cached value.
        /// The setter writes invariant-culture digits back over the same slot, which must already
        /// exist because the list is never grown here.
        /// </summary>
        public ulong Odometer
        {
            get { return ParserUtils.ParseULong(_Parent.Parameters[0]); }
            set { _Parent.Parameters[0] = value.ToString(CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Null until SetParent runs. The parameterless constructor used by As leaves it null, so
        /// the view is unusable until it is bound.
        /// </summary>
        private PSTMDRSENMSG _Parent = null;

        /// <summary>
        /// Direct construction path that binds at once and throws the same exceptions as SetParent.
        /// </summary>
        public PSTMDRSENMSG_1(PSTMDRSENMSG parent)
        {
            SetParent(parent);
        }

        public PSTMDRSENMSG_1()
        {}

        #region IPSTMDRSENMSG_Child Members

        /// <summary>
        /// Rejects null and any parent whose ID is not 1. Both checks run before the assignment, so
        /// on failure any earlier parent is kept, and a later call with a valid parent rebinds the
        /// view.
        /// </summary>
        public void SetParent(PSTMDRSENMSG parent)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            if (parent.DRSensorMsgID != 1)
            {
                throw new ArgumentException("Parent PSTMDRSENMSG is not for Sensor 1.", "parent");
            }

            _Parent = parent;
        }

        #endregion
    }

    /// <summary>
    ///The message from DR sensor id = 2 is gear selector value
    /// </summary>
    public class PSTMDRSENMSG_2 : PSTMDRSENMSG, IPSTMDRSENMSG_Child
    {
        /// <summary>
        /// Fixed at 2. This view maps a single flag at parameter 0.
        /// </summary>
        public override int DRSensorMsgID
        {
            get { return 2; }
        }

        /// <summary>
        /// Forwards to the parent like every other view, and keeps no copy.
        /// </summary>
        public override long CPUTimestamp
        {
            get { return _Parent.CPUTimestamp; }
            set { _Parent.CPUTimestamp = value; }
        }

        /// <summary>
        /// Derived from Reverse. Setting Forward = true writes "0" into parameter 0, and the next
        /// read parses that text back.
        /// </summary>
        public bool Forward 
        { 
            get { return !Reverse; }
            set { Reverse = !value; }
        }
 
        /// <summary>
        /// Parameter 0 is parsed as a boolean on each read. The setter writes only "1" or "0",
        /// replacing whatever text the sentence carried.
        /// </summary>
        public bool Reverse 
        {
            get { return ParserUtils.ParseBool(_Parent.Parameters[0]); }
            set { _Parent.Parameters[0] = value ? "1" : "0"; }
        }

        private PSTMDRSENMSG _Parent = null;

        public PSTMDRSENMSG_2(PSTMDRSENMSG parent)
        {
            SetParent(parent);
        }
        
        public PSTMDRSENMSG_2()
        {}

        #region IPSTMDRSENMSG_Child Members

        /// <summary>
        /// Same guard as the other views, with 2 as the required ID.
        /// </summary>
        public void SetParent(PSTMDRSENMSG parent)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            if (parent.DRSensorMsgID != 2)
            {
                throw new ArgumentException("Parent PSTMDRSENMSG is not for Sensor 2.", "parent");
            }

            _Parent = parent;
        }

        #endregion
    }

    /// <summary>
    ///The message from DR sensor id = 3 is odometer value with gear selector value
    /// </summary>
    public class PSTMDRSENMSG_3 : PSTMDRSENMSG, IPSTMDRSENMSG_Child
    {
        public override int DRSensorMsgID
        {
            get { return 3; }
        }

        public override long CPUTimestamp
        {
            get { return _Parent.CPUTimestamp; }
            set { _Parent.CPUTimestamp = value; }
        }

        /// <summary>
        /// Parameter 0 is the odometer and parameter 1 the reverse flag, so a sentence with only
        /// one field after the timestamp throws when Reverse is read.
        /// </summary>
        public ulong Odometer
        {
            get { return ParserUtils.ParseULong(_Parent.Parameters[0]); }
            set { _Parent.Parameters[0] = value.ToString(CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Negation of Reverse. Both names read and write the single slot at index 1.
        /// </summary>
        public bool Forward
        {
            get { return !Reverse; }
            set { Reverse = !value; }
        }
 
        public bool Reverse 
        {
            get { return ParserUtils.ParseBool(_Parent.Parameters[1]); }
            set { _Parent.Parameters[1] = value ? "1" : "0"; }
        }

        private PSTMDRSENMSG _Parent = null;

        public PSTMDRSENMSG_3(PSTMDRSENMSG parent)
        {
            SetParent(parent);
        }

        public PSTMDRSENMSG_3()
        {}

        #region IPSTMDRSENMSG_Child Members

        public void SetParent(PSTMDRSENMSG parent)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            if (parent.DRSensorMsgID != 3)
            {
                throw new ArgumentException("Parent PSTMDRSENMSG is not for Sensor 3.", "parent");
            }

            _Parent = parent;
        }

        #endregion
    }

    /// <summary>
    /// The message from DR sensor id = 4 is gyro sensor data
    /// </summary>
    public class PSTMDRSENMSG_4 : PSTMDRSENMSG, IPSTMDRSENMSG_Child
    {
        public override int DRSensorMsgID
        {
            get { return 4; }
        }

        public override long CPUTimestamp
        {
            get { return _Parent.CPUTimestamp; }
            set { _Parent.CPUTimestamp = value; }
        }

        /// <summary>
        /// Parameter 0 is parsed as a double. The setter writes it with InvariantCulture, so the
        /// decimal point is '.' regardless of the machine's culture; for example, 0.5 becomes
        /// "0.5".
        /// </summary>
        public double GyroRate
        {
            get { return ParserUtils.ParseDouble(_Parent.Parameters[0]); }
            set { _Parent.Parameters[0] = value.ToString(CultureInfo.InvariantCulture); }
        }


        private PSTMDRSENMSG _Parent = null;

        public PSTMDRSENMSG_4(PSTMDRSENMSG parent)
        {
            SetParent(parent);
        }

        public PSTMDRSENMSG_4()
        {}

        #region IPSTMDRSENMSG_Child Members

        /// <summary>
        /// Guard for ID 4. A parent parsed from any other sensor is refused before it is stored.
        /// </summary>
        public void SetParent(PSTMDRSENMSG parent)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            if (parent.DRSensorMsgID != 4)
            {
                throw new ArgumentException("Parent PSTMDRSENMSG is not for Sensor 4.", "parent");
            }

            _Parent = parent;
        }

        #endregion
    }

    /// <summary>
    ///The message from DR sensor id = 5 is gyro rate with odometer value and gear selector status.
    /// </summary>
    public class PSTMDRSENMSG_5 : PSTMDRSENMSG, IPSTMDRSENMSG_Child
    {
        #region PSTMDRSENMSG implementation
        public override int DRSensorMsgID
        {
            get { return 5; }
        }

        public override long CPUTimestamp
        {
            get { return _Parent.CPUTimestamp; }
            set { _Parent.CPUTimestamp = value; }
        }
        #endregion
        
        #region New NMEA sentence memebers accessor
        /// <summary>
        /// Layout: slot 0 is the gyro rate, slot 1 the odometer and slot 2 the reverse flag,
        /// matching the Parse example above.
        /// </summary>
        public double GyroRate
        {
            get { return ParserUtils.ParseDouble(_Parent.Parameters[0]); }
            set { _Parent.Parameters[0] = value.ToString(CultureInfo.InvariantCulture); }
        }

        public ulong Odometer
        {
            get { return ParserUtils.ParseULong(_Parent.Parameters[1]); }
            set { _Parent.Parameters[1] = value.ToString(CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Setting Forward = false writes "1" into parameter 2.
        /// </summary>
        public bool Forward 
        { 
            get { return !Reverse; }
            set { Reverse = !value; }
        }
		
        
        public bool Reverse 
        {
            get { return ParserUtils.ParseBool(_Parent.Parameters[2]); }
            set { _Parent.Parameters[2] = value ? "1" : "0"; }
        }
        #endregion

        private PSTMDRSENMSG _Parent = null;

        public PSTMDRSENMSG_5(PSTMDRSENMSG parent)
        {
            SetParent(parent);
        }

        public PSTMDRSENMSG_5()
        {}

        #region IPSTMDRSENMSG_Child Members

        public void SetParent(PSTMDRSENMSG parent)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            if (parent.DRSensorMsgID != 5)
            {
                throw new ArgumentException("Parent PSTMDRSENMSG is not for Sensor 5.", "parent");
            }

            _Parent = parent;
        }

        #endregion
    }

    /// <summary>
    ///The message from DR sensor id = 9 is rear wheel tick counts.
    /// </summary>
    public class PSTMDRSENMSG_9 : PSTMDRSENMSG, IPSTMDRSENMSG_Child
    {
        #region PSTMDRSENMSG implementation
        public override int DRSensorMsgID
        {
            get { return 9; }
        }

        public override long CPUTimestamp
        {
            get { return _Parent.CPUTimestamp; }
            set { _Parent.CPUTimestamp = value; }
        }
        #endregion
        
        #region New NMEA sentence memebers accessor

        /// <summary>
        /// Slots 0 and 1 hold the left and right counts as unsigned integers. The setters overwrite
        /// the text with invariant-culture digits.
        /// </summary>
        public ulong LeftRearDWPCount
        {
            get { return ParserUtils.ParseULong(_Parent.Parameters[0]); }
            set { _Parent.Parameters[0] = value.ToString(CultureInfo.InvariantCulture); }
        }

        public ulong RightRearDWPCount
        {
            get { return ParserUtils.ParseULong(_Parent.Parameters[1]); }
            set { _Parent.Parameters[1] = value.ToString(CultureInfo.InvariantCulture); }
        }
        #endregion

        private PSTMDRSENMSG _Parent = null;

        public PSTMDRSENMSG_9(PSTMDRSENMSG parent)
        {
            SetParent(parent);
        }

        public PSTMDRSENMSG_9()
        {}

        #region IPSTMDRSENMSG_Child Members

        public void SetParent(PSTMDRSENMSG parent)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            if (parent.DRSensorMsgID != 9)
            {
                throw new ArgumentException("Parent PSTMDRSENMSG is not for Sensor 9.", "parent");
            }

            _Parent = parent;
        }

        #endregion
    }

    /// <summary>
    ///The message from DR sensor id = 10 is odometer value with gear selector status.
    /// </summary>
    public class PSTMDRSENMSG_10 : PSTMDRSENMSG, IPSTMDRSENMSG_Child
    {
        #region PSTMDRSENMSG implementation
        public override int DRSensorMsgID
        {
            get { return 10; }
        }

        public override long CPUTimestamp
        {
            get { return _Parent.CPUTimestamp; }
            set { _Parent.CPUTimestamp = value; }
        }

        #endregion
        
        #region New NMEA sentence memebers accessor
        /// <summary>
        /// Same count slots as sensor 9, followed by one reverse flag per wheel in slots 2 and 3.
        /// </summary>
        public ulong LeftRearDWPCount
        {
            get { return ParserUtils.ParseULong(_Parent.Parameters[0]); }
            set { _Parent.Parameters[0] = value.ToString(CultureInfo.InvariantCulture); }
        }

        public ulong RightRearDWPCount
        {
            get { return ParserUtils.ParseULong(_Parent.Parameters[1]); }
            set { _Parent.Parameters[1] = value.ToString(CultureInfo.InvariantCulture); }
        }
        
        /// <summary>
        /// Each wheel's Forward is the negation of that wheel's own Reverse flag. The left and
        /// right flags are stored separately, so they can disagree.
        /// </summary>
        public bool LeftRearWheelForward 
        { 
            get { return !LeftRearWheelReverse; }
            set { LeftRearWheelReverse = !value; }
        }
		
        
        public bool LeftRearWheelReverse 
        {
            get { return ParserUtils.ParseBool(_Parent.Parameters[2]); }
            set { _Parent.Parameters[2] = value ? "1" : "0"; }
        }
        
        public bool RightRearWheelForward 
        { 
            get { return !RightRearWheelReverse; }
            set { RightRearWheelReverse = !value; }
        }
		
        
        /// <summary>
        /// Slot 3 needs four fields after the timestamp. A shorter list throws
        /// ArgumentOutOfRangeException here.
        /// </summary>
        public bool RightRearWheelReverse 
        {
            get { return ParserUtils.ParseBool(_Parent.Parameters[3]); }
            set { _Parent.Parameters[3] = value ? "1" : "0"; }
        }
        #endregion

        private PSTMDRSENMSG _Parent = null;

        public PSTMDRSENMSG_10(PSTMDRSENMSG parent)
        {
            SetParent(parent);
        }

        public PSTMDRSENMSG_10()
        {}

        #region IPSTMDRSENMSG_Child Members

        public void SetParent(PSTMDRSENMSG parent)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            if (parent.DRSensorMsgID != 10)
            {
                throw new ArgumentException("Parent PSTMDRSENMSG is not for Sensor 10.", "parent");
            }

            _Parent = parent;
        }

        #endregion
    }

    /// <summary>
    ///The message from DR sensor id = 11 is odometer value on wheel tick. 
    /// If gear selector information is available it will not be here with the id
    /// </summary>
    public class PSTMDRSENMSG_11 : PSTMDRSENMSG, IPSTMDRSENMSG_Child
    {
        #region PSTMDRSENMSG implementation
        public override int DRSensorMsgID
        {
            get { return 11; }
        }

        public override long CPUTimestamp
        {
            get { return _Parent.CPUTimestamp; }
            set { _Parent.CPUTimestamp = value; }
        }
        #endregion
        
        #region New NMEA sentence memebers accessor

        /// <summary>
        /// Four unsigned counts in the order left front, right front, left rear, right rear, at
        /// slots 0 to 3. The rear counts sit at 2 and 3 here, not at 0 and 1 as in sensors 9 and
        /// 10.
        /// </summary>
        public ulong LeftFrontDWPCount
        {
            get { return ParserUtils.ParseULong(_Parent.Parameters[0]); }
            set { _Parent.Parameters[0] = value.ToString(CultureInfo.InvariantCulture); }
        }

        public ulong RightFrontDWPCount
        {
            get { return ParserUtils.ParseULong(_Parent.Parameters[1]); }
            set { _Parent.Parameters[1] = value.ToString(CultureInfo.InvariantCulture); }
        }

        public ulong LeftRearDWPCount
        {
            get { return ParserUtils.ParseULong(_Parent.Parameters[2]); }
            set { _Parent.Parameters[2] = value.ToString(CultureInfo.InvariantCulture); }
        }

        public ulong RightRearDWPCount
        {
            get { return ParserUtils.ParseULong(_Parent.Parameters[3]); }
            set { _Parent.Parameters[3] = value.ToString(CultureInfo.InvariantCulture); }
        }
        #endregion

        private PSTMDRSENMSG _Parent = null;

        public PSTMDRSENMSG_11(PSTMDRSENMSG parent)
        {
            SetParent(parent);
        }

        public PSTMDRSENMSG_11()
        {}

        #region IPSTMDRSENMSG_Child Members

        public void SetParent(PSTMDRSENMSG parent)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            if (parent.DRSensorMsgID != 11)
            {
                throw new ArgumentException("Parent PSTMDRSENMSG is not for Sensor 11.", "parent");
            }

            _Parent = parent;
        }

        #endregion
    }

    /// <summary>
    /// The message is from DR sensor id = 12 is odometer value on wheel tick with gear selector information.
    /// </summary>
    public class PSTMDRSENMSG_12 : PSTMDRSENMSG, IPSTMDRSENMSG_Child
    {
        #region PSTMDRSENMSG implementation
        public override int DRSensorMsgID
        {
            get { return 12; }
        }

        public override long CPUTimestamp
        {
            get { return _Parent.CPUTimestamp; }
            set { _Parent.CPUTimestamp = value; }
        }
        #endregion
        
        #region New NMEA sentence memebers accessor
        /// <summary>
        /// Slots 0 to 3 repeat the sensor 11 count order, and slots 4 to 7 hold the reverse flags
        /// in the same wheel order, so a wheel's count at slot n has its flag at n + 4.
        /// </summary>
        public ulong LeftFrontDWPCount
        {
            get { return ParserUtils.ParseULong(_Parent.Parameters[0]); }
            set { _Parent.Parameters[0] = value.ToString(CultureInfo.InvariantCulture); }
        }

        public ulong RightFrontDWPCount
        {
            get { return ParserUtils.ParseULong(_Parent.Parameters[1]); }
            set { _Parent.Parameters[1] = value.ToString(CultureInfo.InvariantCulture); }
        }

        public ulong LeftRearDWPCount
        {
            get { return ParserUtils.ParseULong(_Parent.Parameters[2]); }
            set { _Parent.Parameters[2] = value.ToString(CultureInfo.InvariantCulture); }
        }

        public ulong RightRearDWPCount
        {
            get { return ParserUtils.ParseULong(_Parent.Parameters[3]); }
            set { _Parent.Parameters[3] = value.ToString(CultureInfo.InvariantCulture); }
        }
        
        /// <summary>
        /// For example, LeftFrontWheelForward = true writes "0" into slot 4.
        /// </summary>
        public bool LeftFrontWheelForward 
        { 
            get { return !LeftFrontWheelReverse; }
            set { LeftFrontWheelReverse = !value; }
        }
		
        
        public bool LeftFrontWheelReverse 
        {
            get { return ParserUtils.ParseBool(_Parent.Parameters[4]); }
            set { _Parent.Parameters[4] = value ? "1" : "0"; }
        }
        
        public bool RightFrontWheelForward 
        { 
            get { return !RightFrontWheelReverse; }
            set { RightFrontWheelReverse = !value; }
        }
		
        
        public bool RightFrontWheelReverse 
        {
            get { return ParserUtils.ParseBool(_Parent.Parameters[5]); }
            set { _Parent.Parameters[5] = value ? "1" : "0"; }
        }
        
        public bool LeftRearWheelForward 
        { 
            get { return !LeftRearWheelReverse; }
            set { LeftRearWheelReverse = !value; }
        }
		
        
        public bool LeftRearWheelReverse 
        {
            get { return ParserUtils.ParseBool(_Parent.Parameters[6]); }
            set { _Parent.Parameters[6] = value ? "1" : "0"; }
        }
        
        public bool RightRearWheelForward 
        { 
            get { return !RightRearWheelReverse; }
            set { RightRearWheelReverse = !value; }
        }
		
        
        /// <summary>
        /// Slot 7 is the highest slot used by any view here, so this sentence must carry at least
        /// eight fields after the timestamp.
        /// </summary>
        public bool RightRearWheelReverse 
        {
            get { return ParserUtils.ParseBool(_Parent.Parameters[7]); }
            set { _Parent.Parameters[7] = value ? "1" : "0"; }
        }
        #endregion

        private PSTMDRSENMSG _Parent = null;

        public PSTMDRSENMSG_12(PSTMDRSENMSG parent)
        {
            SetParent(parent);
        }

        public PSTMDRSENMSG_12()
        {}

        #region IPSTMDRSENMSG_Child Members

        public void SetParent(PSTMDRSENMSG parent)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            if (parent.DRSensorMsgID != 12)
            {
                throw new ArgumentException("Parent PSTMDRSENMSG is not for Sensor 12.", "parent");
            }

            _Parent = parent;
        }

        #endregion
    }

    /// <summary>
    /// The message from DR sensor id = 14 is speed in m/s sensor information.
    /// </summary>
    public class PSTMDRSENMSG_14 : PSTMDRSENMSG, IPSTMDRSENMSG_Child
    {
        #region PSTMDRSENMSG implementation
        public override int DRSensorMsgID
        {
            get { return 14; }
        }

        public override long CPUTimestamp
        {
            get { return _Parent.CPUTimestamp; }
            set { _Parent.CPUTimestamp = value; }
        }
        #endregion
        
        #region New NMEA sentence memebers accessor
        /// <summary>
        /// A single double at slot 0, written back with InvariantCulture.
        /// </summary>
        public double Speed
        {
            get { return ParserUtils.ParseDouble(_Parent.Parameters[0]); }
            set { _Parent.Parameters[0] = value.ToString(CultureInfo.InvariantCulture); }
        }
        #endregion

        private PSTMDRSENMSG _Parent = null;

        public PSTMDRSENMSG_14(PSTMDRSENMSG parent)
        {
            SetParent(parent);
        }

        public PSTMDRSENMSG_14()
        {}

        #region IPSTMDRSENMSG_Child Members

        public void SetParent(PSTMDRSENMSG parent)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            if (parent.DRSensorMsgID != 14)
            {
                throw new ArgumentException("Parent PSTMDRSENMSG is not for Sensor 14.", "parent");
            }

            _Parent = parent;
        }

        #endregion
    }

    /// <summary>
    /// The message from DR sensor id = 18 is Rear Wheel speed data to process
    /// </summary>
    public class PSTMDRSENMSG_18 : PSTMDRSENMSG, IPSTMDRSENMSG_Child
    {
        #region PSTMDRSENMSG implementation
        public override int DRSensorMsgID
        {
            get { return 18; }
        }

        public override long CPUTimestamp
        {
            get { return _Parent.CPUTimestamp; }
            set { _Parent.CPUTimestamp = value; }
        }
        #endregion
        
        #region New NMEA sentence memebers accessor
        /// <summary>
        /// Left rear speed at slot 0 and right rear at slot 1, both parsed as doubles on each read.
        /// </summary>
        public double LeftRearWheelSpeed
        {
            get { return ParserUtils.ParseDouble(_Parent.Parameters[0]); }
            set { _Parent.Parameters[0] = value.ToString(CultureInfo.InvariantCulture); }
        }

        public double RightRearWheelSpeed
        {
            get { return ParserUtils.ParseDouble(_Parent.Parameters[1]); }
            set { _Parent.Parameters[1] = value.ToString(CultureInfo.InvariantCulture); }
        }
        #endregion

        private PSTMDRSENMSG _Parent = null;

        public PSTMDRSENMSG_18(PSTMDRSENMSG parent)
        {
            SetParent(parent);
        }

        public PSTMDRSENMSG_18()
        {}

        #region IPSTMDRSENMSG_Child Members

        public void SetParent(PSTMDRSENMSG parent)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            if (parent.DRSensorMsgID != 18)
            {
                throw new ArgumentException("Parent PSTMDRSENMSG is not for Sensor 18.", "parent");
            }

            _Parent = parent;
        }

        #endregion
    }

    /// <summary>
    ///The message from DR sensor id = 19 is Rear Wheel speed data with gear selector status, to process
    /// when gear selector value is discrete
    /// </summary>
    public class PSTMDRSENMSG_19 : PSTMDRSENMSG, IPSTMDRSENMSG_Child
    {
        #region PSTMDRSENMSG implementation
        public override int DRSensorMsgID
        {
            get { return 19; }
        }

        public override long CPUTimestamp
        {
            get { return _Parent.CPUTimestamp; }
            set { _Parent.CPUTimestamp = value; }
        }
        #endregion
        
        #region New NMEA sentence memebers accessor
        /// <summary>
        /// Same speed slots as sensor 18, plus reverse flags for the left and right rear wheels at
        /// slots 2 and 3.
        /// </summary>
        public double LeftRearWheelSpeed
        {
            get { return ParserUtils.ParseDouble(_Parent.Parameters[0]); }
            set { _Parent.Parameters[0] = value.ToString(CultureInfo.InvariantCulture); }
        }

        public double RightRearWheelSpeed
        {
            get { return ParserUtils.ParseDouble(_Parent.Parameters[1]); }
            set { _Parent.Parameters[1] = value.ToString(CultureInfo.InvariantCulture); }
        }
        
        /// <summary>
        /// Negation of the left rear flag in slot 2. Writing it stores "0" for forward and "1" for
        /// reverse.
        /// </summary>
        public bool LeftRearWheelForward 
        { 
            get { return !LeftRearWheelReverse; }
            set { LeftRearWheelReverse = !value; }
        }
		
        
        public bool LeftRearWheelReverse 
        {
            get { return ParserUtils.ParseBool(_Parent.Parameters[2]); }
            set { _Parent.Parameters[2] = value ? "1" : "0"; }
        }
        
        public bool RightRearWheelForward 
        { 
            get { return !RightRearWheelReverse; }
            set { RightRearWheelReverse = !value; }
        }
		
        
        public bool RightRearWheelReverse 
        {
            get { return ParserUtils.ParseBool(_Parent.Parameters[3]); }
            set { _Parent.Parameters[3] = value ? "1" : "0"; }
        }
        #endregion

        private PSTMDRSENMSG _Parent = null;

        public PSTMDRSENMSG_19(PSTMDRSENMSG parent)
        {
            SetParent(parent);
        }

        public PSTMDRSENMSG_19()
        {}

        #region IPSTMDRSENMSG_Child Members

        public void SetParent(PSTMDRSENMSG parent)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            if (parent.DRSensorMsgID != 19)
            {
                throw new ArgumentException("Parent PSTMDRSENMSG is not for Sensor 19.", "parent");
            }

            _Parent = parent;
        }

        #endregion
    }

    /// <summary>
    /// The message from DR sensor id = 21 is Four wheel speed data to process
    /// </summary>
    public class PSTMDRSENMSG_21 : PSTMDRSENMSG, IPSTMDRSENMSG_Child
    {
        #region PSTMDRSENMSG implementation
        public override int DRSensorMsgID
        {
            get { return 21; }
        }

        public override long CPUTimestamp
        {
            get { return _Parent.CPUTimestamp; }
            set { _Parent.CPUTimestamp = value; }
        }
        #endregion
        
        #region New NMEA sentence memebers accessor
        /// <summary>
        /// Four doubles in the order left front, right front, left rear, right rear. The rear
        /// speeds here sit at slots 2 and 3, unlike sensors 18 and 19.
        /// </summary>
        public double LeftFrontWheelSpeed
        {
            get { return ParserUtils.ParseDouble(_Parent.Parameters[0]); }
            set { _Parent.Parameters[0] = value.ToString(CultureInfo.InvariantCulture); }
        }

        public double RightFrontWheelSpeed
        {
            get { return ParserUtils.ParseDouble(_Parent.Parameters[1]); }
            set { _Parent.Parameters[1] = value.ToString(CultureInfo.InvariantCulture); }
        }

        public double LeftRearWheelSpeed
        {
            get { return ParserUtils.ParseDouble(_Parent.Parameters[2]); }
            set { _Parent.Parameters[2] = value.ToString(CultureInfo.InvariantCulture); }
        }

        public double RightRearWheelSpeed
        {
            get { return ParserUtils.ParseDouble(_Parent.Parameters[3]); }
            set { _Parent.Parameters[3] = value.ToString(CultureInfo.InvariantCulture); }
        }
        #endregion

        private PSTMDRSENMSG _Parent = null;

        public PSTMDRSENMSG_21(PSTMDRSENMSG parent)
        {
            SetParent(parent);
        }

        public PSTMDRSENMSG_21()
        {}

        #region IPSTMDRSENMSG_Child Members

        /// <summary>
        /// Requires ID 21. As in every view, a failed check throws before the parent field changes.
        /// </summary>
        public void SetParent(PSTMDRSENMSG parent)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            if (parent.DRSensorMsgID != 21)
            {
                throw new ArgumentException("Parent PSTMDRSENMSG is not for Sensor 21.", "parent");
            }

            _Parent = parent;
        }

        #endregion
    }
}
