using System;
using System.Collections.Generic;

namespace drarovel.Nmea.Messages.ST
{
    /// <summary>
    /// Reassembles a multi-message configuration dump and addresses its bytes as 4-byte blocks. DR
    /// blocks are located by a delimiter in the data.
    /// </summary>
    internal class PSTMSWCONFIGGroup : Group<PSTMSWCONFIG>
    {
        private const int DR_FIRST_BLOCK_ID = 600;

        //All DR offsets
        private const int DR_OPERATING_MODE = 600;
        //DR Installation alignment angle [0..360]
        private const int DR_INSTALLATION_ANGLE = 668;

        private const int DR_LAST_BLOCK_ID = 675;

        /// <summary>
        /// Compared big-endian: the first data byte is the most significant.
        /// </summary>
        private const uint DR_DELIMITER = 0xABEFCDAB;
        private const int DR_DELIMITER_LEN = 4;

        private bool _DRStartFound;
        private int _DRStartIndex;

        public bool SWCONFIG_Integrity { get; set; }

        /// <summary>
        /// The MessageCount of the sequence being collected. The group is complete when this many
        /// distinct message numbers have arrived.
        /// </summary>
        int MaxIndex = 0;
        
        /// <summary>
        /// Maps message number to that message's data length. Being keyed by number, it ignores
        /// duplicates.
        /// </summary>
        private SortedDictionary<int, int> FrameCount = new SortedDictionary<int, int>();

        public PSTMSWCONFIGGroup()
        : base()
        { }

        /// <summary>
        /// Gets the number of bytes.
        /// </summary>
        public int BytesCount
        {
            get
            {
                // Reports 0 until every part has arrived, so GetByte, GetBytes and the block
                // readers throw or return zeros before completion.
                if (!this.SWCONFIG_Integrity) return 0;
                var cnt = 0;
                foreach (var val in FrameCount)
                {
                    cnt += val.Value;
                }
                return cnt; 
            }
        }

        /// <summary>
        /// Gets the byte at the specified index from the concatentated data fields present in all
        /// SWCONFIG messages.  Throws an ArgumentOutOfRangeException if the index is out of range.
        /// </summary>
        /// <param name="index">The index from which to return the value.</param>
        /// <returns>Byte at the requested index.</returns>
        public byte GetByte(int index)
        {
            int frameIndex = 0;
            byte returnVal = 0;
            bool found = false;

            if (index >= this.BytesCount)
            {
                throw new ArgumentOutOfRangeException("index", "index is out of range");
            }

            // Walks the current sequence's frames in message-number order, treating all data
            // fields as one continuous byte sequence. For example, with frame lengths 10 and 10,
            // index 13 is byte 3 of the second frame.
            var numbers = new List<int>(FrameCount.Keys);
            while ( !(found)  && frameIndex < numbers.Count)
            {
                int j = this.Frames.Count - 1;
                while (j >= 0 && ((int)this.Frames[j].MessageNumber != numbers[frameIndex] || (int)this.Frames[j].MessageCount != MaxIndex))
                {
                    j--;
                }
                if (j < 0)
                {
                    break;
                }
                if (index < this.Frames[j].Data.Count)
                {
                    returnVal = this.Frames[j].Data[index];
                    found = true;
                }
                else
                {
                    index -= this.Frames[j].Data.Count;
                }
                frameIndex++;
            }

            if (found)
            {
                return returnVal; 
            }

            throw new ArgumentOutOfRangeException("index", "index is out of range");
        }

        /// <summary>
        /// Gets the next sequential number of bytes starting with the byte that appears at
        /// index from the concatentated data fields present in all SWCONFIG messages.
        /// Throws an ArgumentOutOfRangeException if index + count is out of range.
        /// </summary>
        /// <param name="index">The index from which to start returning the value.</param>
        /// <param name="count">The next sequential number of bytes to return.</param>
        /// <returns>An array of byes with the next sequential number of bytes starting 
        /// with index.</returns>
        public byte[] GetBytes(int index, int count)
        {
            // Checks the whole range up front, so a failed call returns nothing partial.
            if (index + count > BytesCount)
            {
                throw new ArgumentOutOfRangeException("index", "index + count is out of range");
            }
            
            var bytes = new byte[count];
            // Each byte is located separately by walking the frames from the start.
            for (int i = 0; i < count; i++)
            {
                bytes[i] = GetByte(index + i);
            }

            return bytes;

        }

        /// <summary>
        /// Gets the block.  An ArgumentOutOfRangeException is thrown if BlockID
        /// isn't 1XX, 2XX or a DR block ID.
        /// </summary>
        /// <param name="BlockID">The block ID.</param>
        /// 
        /// <returns>
        /// If 600 <= BlockID <= 675, the DR block,
        /// else if BlockID is 1XX
        ///     A 4 byte array starting at byte (BlockID - 100),
        /// else if BlockID is 2XX
        ///     A 4 byte array containing the bytes from 104+(blockID - 200)*4 through 
        ///     107 +(blockID - 200)*4.
        /// </returns>
        public byte[] GetBlock(int BlockID)
        {
            // The DR range is checked first because 6XX IDs would otherwise fall into the default
            // case and throw.
            if (DR_FIRST_BLOCK_ID <= BlockID && BlockID <= DR_LAST_BLOCK_ID)
            {
                return GetDRBlock(BlockID);
            }

            int index;
        
            //Support both the BlockIDs from 1XX and 2XX 
            switch(BlockID/100)
            {
                case 1:
                {
                    // For example, block 105 starts at byte 5. Blocks 1XX overlap, since
                    // consecutive IDs are one byte apart.
                    index = BlockID-100;
                    break;
                }
                case 2:
                    // For example, block 203 covers bytes 116 to 119.
                    index = (BlockID - 200)*4 + 104;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("BlockID is out of range", "BlockId");
            }

            return GetBytes(index, 4);
        }

        /// <summary>
        /// Gets the DR block.
        /// </summary>
        /// <param name="BlockID">The block ID.</param>
        /// 
        /// <returns>
        /// If 600 <= BlockID <= 675 and the DR delimiter has been found in the data,
        /// the 4 byte array starting at the index after the delimiter plus
        /// (BlockID - 600)*4,
        /// else an array of 4 bytes all 0.
        /// </returns>
        public byte[] GetDRBlock(int BlockID)
        {
            // The delimiter search runs only until it succeeds; after that the cached start is
            // reused.
            FindDRStart();

            if (BlockID < DR_FIRST_BLOCK_ID || BlockID > DR_LAST_BLOCK_ID || !_DRStartFound)
            {
                // Zeros are returned, not an exception, when the ID is outside 600 to 675 or no
                // delimiter was found. This includes an incomplete group.
                return new byte[] {0, 0, 0, 0};
            }

            // For example, block 600 is the four bytes just after the delimiter, and block 675
            // starts 300 bytes after it.
            var index = _DRStartIndex + (BlockID - DR_FIRST_BLOCK_ID)*4;

            return GetBytes(index, 4);
        }

        /// <summary>
        /// Gets the block as integer.
        /// </summary>
        /// <param name="BlockID">The block ID.</param>
        /// <returns>Block data, 4 bytes, as an integer</returns>
        public int GetBlockAsInteger(int BlockID)
        {
            byte[] byteBlock = GetBlock(BlockID);
            // Little-endian: bytes 01 00 00 00 give 1. Byte 3 carries the sign.
            return byteBlock[0] | byteBlock[1] << 8 | byteBlock[2] << 16 | byteBlock[3] << 24;
        }


        /// <summary>
        /// Adds the message and sets SWCONFIG_Integrity once all SWCONFIG messages have been received.
        /// </summary>
        /// <param name="message">The message.</param>
        public override void Add(IMessage message)
        {
            if (message is PSTMSWCONFIG)
            {
                var m = message.As<PSTMSWCONFIG>();

                // Once complete, the group accepts no more messages until a new group is made.
                if (!this.SWCONFIG_Integrity)
                {
                    // A different MessageCount starts a new sequence, so the per-number lengths
                    // collected so far are discarded.
                    if (MaxIndex != m.MessageCount)
                    {
                        MaxIndex = (int) m.MessageCount;
                        FrameCount = new SortedDictionary<int, int>();
                    }
                    
                    // A repeated message number is neither counted nor added, so its data appears
                    // only once.
                    if (!FrameCount.ContainsKey((int)m.MessageNumber))
                    {
                        FrameCount.Add((int)m.MessageNumber, m.Data.Count);
                        base.Add(message);
                    }
                    // Completion depends only on the number of distinct message numbers, not on
                    // which numbers arrived.
                    if (FrameCount.Count == MaxIndex)
                    {
                        SWCONFIG_Integrity = true;
                    }

                }
            }
        }

        private void FindDRStart()
        {
            if (!_DRStartFound)
            {
                // Zero doubles as the loop's "not yet found" marker. This is unambiguous because a
                // found start is always at least 4.
                _DRStartIndex = 0;

                // Starts at each byte offset in turn and stops at the first match.
                for (int i = 0, n = BytesCount - DR_DELIMITER_LEN; i < n && _DRStartIndex == 0; i++)
                {
                    var dr = GetBytes(i, DR_DELIMITER_LEN);

                    uint temp = ((uint) dr[0] << 24) | 
                                ((uint) dr[1] << 16) |
                                ((uint) dr[2] <<  8) |
                                ((uint) dr[3] <<  0);

                    if (temp == DR_DELIMITER)
                    {
                        // The DR data begins right after the four delimiter bytes.
                        _DRStartIndex = i + DR_DELIMITER_LEN;
                        _DRStartFound = true;
                    }
                }
            }
        }
    }
}
