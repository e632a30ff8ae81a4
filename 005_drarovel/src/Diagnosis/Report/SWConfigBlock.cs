/*
 * Base for one numbered firmware configuration block. The block is itself a name-to-value
 * dictionary, filled by slicing a single integer word read from a configuration group. The slicing
 * follows the descriptors a subclass registers in IndexDictionary. Subclasses only supply
 * InitializeIndexDictionary, which UpdateValues calls on first use; UpdateValues can then run
 * again for later groups and overwrite each value in place.
 */
using drarovel.Nmea.Messages.ST;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace drarovel.Diagnosis.Report
{
    internal abstract class SWConfigBlock : Dictionary<string, int>
    {
        protected int _word;

        public abstract void InitializeIndexDictionary();

        public Dictionary<string, SWConfigBitDescriptor> IndexDictionary { get; set; }

        public int BlockID { get; protected set; }

        protected int word
        {
            get { return _word; }
            // Any assignment, zero included, marks the block valid; in the classes shown only
            // UpdateValues assigns it, so IsValid means at least one group was decoded.
            set { _word = value; IsValid = true; }
        }

        public bool IsValid { get; set; }

        public SWConfigBlock(int blockId, int size)
            : base(size)
        {
            IndexDictionary = new Dictionary<string, SWConfigBitDescriptor>(size);
            BlockID = blockId;
            IsValid = false;
        }

        public string ToHexString()
        {
            // IDs below 200 keep only the low byte (see UpdateValues), so they print as two hex
            // digits. Others print eight digits in byte pairs, e.g. 0x1234abcd gives
            // "0x12&nbsp;34&nbsp;ab&nbsp;cd".
            if (BlockID < 200)
            {
                // All ID <200 are 8 bits word
                return string.Format(CultureInfo.CurrentCulture, "0x{0}", word.ToString("x2", CultureInfo.CurrentCulture));
            }
            else
            {
                return string.Format(CultureInfo.CurrentCulture, "0x{0}", StringUtils.Split(word.ToString("x8", CultureInfo.CurrentCulture), 2).Join("&nbsp;"));
            }
        }

        public void UpdateValues(PSTMSWCONFIGGroup group)
        {
            // Initialize Dictionary if empty
            if (IndexDictionary.Count == 0)
                InitializeIndexDictionary();

            // Retrieve information
            if (BlockID < 200)
                word = group.GetBlockAsInteger(BlockID) & 0xff; // LSB
            else
                word = group.GetBlockAsInteger(BlockID);

            // Update values from IndexDictionary
            foreach (KeyValuePair<string, SWConfigBitDescriptor> desc in IndexDictionary)
            {
                int value = 0;
                if (desc.Value.BitCount > 1)
                    value = ByteUtils.GetBits(word, desc.Value.StartIndex, desc.Value.BitCount);
                else
                    value = ByteUtils.GetBit(word, desc.Value.StartIndex);

                // The first update adds every key and later updates replace the values, so the key
                // set always matches IndexDictionary.
                if (!ContainsKey(desc.Key))
                    Add(desc.Key, value);
                else
                    this[desc.Key] = value;
            }
        }
    }
}
