/*
 * Extension methods that read a single bit or a run of bits from a byte or an int. Each checks the
 * start index against the width of the type, then masks and shifts.
 */
using System;

namespace drarovel
{
    /// <summary>
    /// Byte extension
    /// </summary>
    internal static class ByteUtils
    {
        public static byte GetBit(this byte value, byte index)
        {
            if (index < 0 || 7 < index)
            {
                throw new ArgumentOutOfRangeException("Index must be in [0, 7] range", "index");
            }

            byte mask = (byte)(1 << index);

            return (byte)((value & mask) >> index);
        }

        public static int GetBit(this int value, int index)
        {
            if (index < 0 || 31 < index)
            {
                throw new ArgumentOutOfRangeException("Index must be in [0, 31] range.", "index");
            }

            int mask = 1 << index;

            // The shift is done unsigned so that index 31 of a negative value returns 1.
            return (int)((uint)(value & mask) >> index);
        }

        public static int GetBits(this int value, int index, int count)
        {
            if (index < 0 || 31 < index)
            {
                throw new ArgumentOutOfRangeException("Index must be in [0, 31] range.", "index");
            }

            int mask = 0;
            int i;

            // Builds count low-order ones, so a count of 3 gives the mask 0b111. The count is not
            // checked, and a count of 0 gives a mask of 0, so the result is always 0.
            for (i = count; i > 0; i--)
            {
                mask <<= 1;
                mask |= 0x1;
            }

            // Example: value 0b101100 (44) with index 2 and count 3 shifts to 0b1011 and masks to
            // 0b011, which is 3. The shift is arithmetic, so high bits of a negative value are
            // copies of the sign bit.
            return (value >> index) & mask;
        }


    }
}
