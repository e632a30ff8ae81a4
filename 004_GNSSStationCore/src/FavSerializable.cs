/*
 * Serializable list of user favourites, held as two parallel lists of compound IDs and indexes
 * that add keeps equal in length by appending to both in one call.
 */
using System;
using System.Collections.Generic;

namespace GNSSStationCore
{
    /// <summary>
    /// Объект для сериализации списка избранного пользователем
    /// </summary>
    [Serializable]
    public class FavSerializable
    {
        private List<UInt32> _CompoundID;
        public List<UInt32> CompoundID { get { return _CompoundID; } }
        private List<int> _Index;
        public List<int> Index { get { return _Index; } }
        /// <summary>
        /// NMEA\Bin - Опорный бит
        /// </summary>
        public bool NMEA_Bin_Mode { get; set; }
        public FavSerializable()
        {
            _CompoundID = new List<UInt32>();
            _Index = new List<int>();
        }
        /// <summary>
        /// The 16-bit ID is widened to uint, so values added through this method never exceed
        /// 65535.
        /// </summary>
        public void add(UInt16 ID, int Ind) 
        {
            _CompoundID.Add((uint)ID);
            _Index.Add(Ind);
        }
    }
}
