/*
 * Label with optional tag, type and subtype strings. Each has a flag that is true exactly when its
 * string is non-null, and tags are compared field by field only where both sides set that field.
 */
using System;

namespace GNSSStationCore
{
    //Generic argument class
    public class GNSSTag
    {
        public bool Tag { get; set; }
        public bool Type { get; set; }
        public bool SubType { get; set; }
        public string STag { get; set; }
        public string SType { get; set; }
        public string SSubType { get; set; }

        public static GNSSTag Factory(string tag, string type = null, string subtype = null)
        {
            return new GNSSTag { Tag = (tag != null), STag = tag, Type = (type != null), SType = type, SubType = (subtype != null), SSubType = subtype };
        }

        /// <summary>
        /// A field is compared only when both tags set it, so unset fields match anything.
        /// Factory(null, "REPLAY") matches Factory("x", "REPLAY", "y") but not Factory(null,
        /// "RTCM").
        /// </summary>
        public static bool Compare(GNSSTag Criteria, GNSSTag tag2)
        {
            bool result = true;
            if (Criteria.Tag && tag2.Tag)
            {
                result &= (Criteria.STag == tag2.STag);
            }
            if (Criteria.Type && tag2.Type)
            {
                result &= (Criteria.SType == tag2.SType);
            }
            if (Criteria.SubType && tag2.SubType)
            {
                result &= (Criteria.SSubType == tag2.SSubType);
            }
            return result;
        }

        /// <summary>
        /// This uses the same rule as the static Compare, with this instance as the second tag.
        /// </summary>
        public bool Compare(GNSSTag Criteria)
        {
            bool result = true;
            if (Criteria.Tag && this.Tag)
            {
                result &= (Criteria.STag == this.STag);
            }
            if (Criteria.Type && this.Type)
            {
                result &= (Criteria.SType == this.SType);
            }
            if (Criteria.SubType && this.SubType)
            {
                result &= (Criteria.SSubType == this.SSubType);
            }
            return result;
        }

        public override string ToString()
        {
            // Unset fields print as empty, so Factory(null, "REPLAY") gives "-REPLAY-".
            return $"{(Tag ? STag : "")}-{(Type ? SType : "")}-{(SubType ? SSubType : "")}";
        }
    }
}
