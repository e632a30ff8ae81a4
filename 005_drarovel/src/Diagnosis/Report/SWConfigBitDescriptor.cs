/*
 * Describes a bit field by its starting bit and its width; the one-argument constructor makes a
 * single-bit field.
 */
namespace drarovel.Diagnosis.Report
{
    class SWConfigBitDescriptor
    {
        public SWConfigBitDescriptor(int startIndex)
        {
            StartIndex = startIndex;
            BitCount = 1;
        }
        public SWConfigBitDescriptor(int startIndex, int bitCount)
        {
            StartIndex = startIndex;
            BitCount = bitCount;
        }
        public int StartIndex
        {
            get;
            set;
        }
        public int BitCount
        {
            get;
            set;
        }
    }
}
