/*
 * Bit-flag record of which odometer values a sample carries, for the vehicle as a whole and for
 * each of four wheels, with holders for those values. AvailableData combines the single-bit
 * constants; the ALL_, REAR_ and FRONT_ masks group the per-wheel bits. The Contains methods test
 * whether any counter, way or speed bit for one wheel, or for the main entry, is set. The class
 * only stores flags and values, and nothing in it links a set bit to a filled holder.
 */
using System;

namespace drarovel.Diagnosis.Report
{
    class OdoStatInfo
    {
        public class OdoData2
        {
            /// <summary>
            /// Each value defaults to null, and Reverse to false, until assigned.
            /// </summary>
            public ulong? Counter { get; set; }
            public bool Reverse { get; set; }
            public double? Speed { get; set; }
        }

        /// <summary>
        /// One bit above RRW_SPEED, the highest data flag, and not part of any mask.
        /// </summary>
        public const int INFOEND                = 0x00020000;

        /// <summary>
        /// SCALE and DELTA_COUNTER match the Scale and DeltaCounter properties and are not tested
        /// by ContainsMainData.
        /// </summary>
        public const int SCALE                  = 0x00000001;

        public const int DELTA_COUNTER          = 0x00000002;
        public const int GLOBAL_COUNTER         = 0x00000004;

        public const int LFW_COUNTER            = 0x00000008;
        public const int RFW_COUNTER            = 0x00000010;
        public const int LRW_COUNTER            = 0x00000020;
        public const int RRW_COUNTER            = 0x00000040;

        public const int WAY                    = 0x00000080;
        public const int LFW_WAY                = 0x00000100;
        public const int RFW_WAY                = 0x00000200;
        public const int LRW_WAY                = 0x00000400;
        public const int RRW_WAY                = 0x00000800;

        public const int SPEED                  = 0x00001000;
        public const int LFW_SPEED              = 0x00002000;
        public const int RFW_SPEED              = 0x00004000;
        public const int LRW_SPEED              = 0x00008000;
        public const int RRW_SPEED              = 0x00010000;

        /// <summary>
        /// Each mask is the OR of its per-wheel bits: ALL_WAY 0xF00 = 0x100 | 0x200 | 0x400 |
        /// 0x800; the REAR_ masks take the LRW and RRW bits, the FRONT_ masks the LFW and RFW bits.
        /// </summary>
        public const int ALL_WAY                = 0x00000F00;
        public const int ALL_SPEED              = 0x0001E000;
        public const int ALL_COUNTER            = 0x00000078;

        public const int REAR_WAY               = 0x00000C00;
        public const int REAR_SPEED             = 0x00018000;
        public const int REAR_COUNTER           = 0x00000060;

        public const int FRONT_WAY              = 0x00000300;
        public const int FRONT_SPEED            = 0x00006000;
        public const int FRONT_COUNTER          = 0x00000018;

        /// <summary>
        /// Starts at 0, meaning no data flagged, and then every Contains method returns false.
        /// </summary>
        public int AvailableData { get; set; }
        public int DeltaCounter { get; set; }
        public Double Scale { get; set; }

        public OdoData2 Main  { get; set; }
        public OdoData2 LFW   { get; set; }
        public OdoData2 RFW   { get; set; }
        public OdoData2 LRW   { get; set; }
        public OdoData2 RRW   { get; set; }

        public OdoStatInfo()
        {
            AvailableData = 0;
            DeltaCounter = 0;
            Scale = 0;

            // All five holders exist from construction whatever the flags say, so they are
            // non-null unless replaced.
            Main = new OdoData2();
            LFW = new OdoData2();
            RFW = new OdoData2();
            LRW = new OdoData2();
            RRW = new OdoData2();
        }

        /// <summary>
        /// True if any of the GLOBAL_COUNTER, WAY or SPEED bits is set.
        /// </summary>
        public bool ContainsMainData()
        {
            return ((AvailableData & GLOBAL_COUNTER) != 0 || (AvailableData & WAY) != 0 || (AvailableData & SPEED) != 0);
        }

        public bool ContainsLFWData()
        {
            return ((AvailableData & LFW_COUNTER) != 0 || (AvailableData & LFW_SPEED) != 0 || (AvailableData & LFW_WAY) != 0);
        }

        public bool ContainsRFWData()
        {
            return ((AvailableData & RFW_COUNTER) != 0 || (AvailableData & RFW_SPEED) != 0 || (AvailableData & RFW_WAY) != 0);
        }

        public bool ContainsLRWData()
        {
            return ((AvailableData & LRW_COUNTER) != 0 || (AvailableData & LRW_SPEED) != 0 || (AvailableData & LRW_WAY) != 0);
        }

        public bool ContainsRRWData()
        {
            return ((AvailableData & RRW_COUNTER) != 0 || (AvailableData & RRW_SPEED) != 0 || (AvailableData & RRW_WAY) != 0);
        }
    }
}
