/*
 * Holds messages of one type in the order they were added, in a sorted list keyed by a counter
 * that starts at 0 and rises by one on each Add, so keys 0, 1, 2… match positions. Messages that
 * arrive as the general message interface pass through As to the element type before they are
 * stored. The indexers, ToString and the enumerators all read that same list, so enumeration
 * follows the order of the Add calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace drarovel.Nmea.Messages
{

    public class Group<MessageClass> : IGroup, IEnumerable, IGroup<MessageClass>, IEnumerable<MessageClass>
        where MessageClass : class, IMessage, new()
    {
        /// <summary>
        /// The next key to hand out; it only grows, so keys stay unique and ascending.
        /// </summary>
        private int NextIndex = 0;

        public Group()
            : base()
        {
            Frames = new SortedList<int, MessageClass>();
        }

        public int Count
        {
            get { return Frames.Count; }
        }

        protected SortedList<int, MessageClass> Frames { get; set; }

        /// <summary>
        /// Add a message to the group
        /// </summary>
        /// <param name="message">The message</param>
        public virtual void Add(IMessage message)
        {
            Add(message.As<MessageClass>());
        }

        /// <summary>
        /// Add a message to the group
        /// </summary>
        /// <param name="message">The message</param>
        public void Add(MessageClass message)
        {
            // Stores under the current counter value and then advances it, so the third message
            // added gets key 2.
            Frames.Add(NextIndex++, message);
        }

        /// <summary>
        /// The index is a key lookup that equals position because keys run from 0 without gaps;
        /// getting a missing key throws KeyNotFoundException.
        /// </summary>
        public IMessage this[int index] {
            get { return Frames[index] as IMessage; }
            set { Frames[index] = value.As<MessageClass>(); }
        }

        MessageClass IGroup<MessageClass>.this[int index]
        {
            get { return Frames[index]; }
            set { Frames[index] = value; }
        }

        public GroupClass As<GroupClass>() where GroupClass : class, IGroup, new()
        {
            // Returns this same instance when it already is the requested group type; otherwise it
            // throws.
            if (this is GroupClass) return this as GroupClass;
            throw new InvalidCastException(string.Format(CultureInfo.InvariantCulture, "Group is not a {0} group.", typeof(GroupClass).Name));
        }

        public override string ToString()
        {
            if (Frames.Count == 0) return string.Format(CultureInfo.InvariantCulture, "Group<{0}>, Length = 0, Empty group", typeof(MessageClass).Name);
            // Key 0 holds the first message added.
            if (Frames.Count == 1) return string.Format(CultureInfo.InvariantCulture, "Group<{0}>, Length = 1, {1}", typeof(MessageClass).Name, Frames[0].ToString());
            return string.Format(CultureInfo.InvariantCulture, "Group<{0}>, Length = {1}", typeof(MessageClass).Name, Frames.Count);
        }

        public IEnumerator<MessageClass> GetEnumerator()
        {
            return Frames.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return Frames.Values.GetEnumerator();
        }
    }
}
