using System;
using System.Collections.Generic;
using System.Linq;

using Tools;

namespace GNSSStationCore
{
    ///<summary> Semantic Interface for acces to MD_Product element </summary>
    ///<remarks> GNSSStation.HMI developers should use this interface
    /// for metadata product management </remarks>
    public interface IMD_Product
    {
        /// <summary>Update version of Product 1 From Raw Message into the Metadata Dictionnary
        /// </summary>
        /// <param name="raw">Raw Message Version from NMEA GNSSS Sysem banner</param>
        /// <remarks> Draw this function from Product or Stream Levels from Receptor</remarks>
        void VersionUpdate(string[] raw);
        /// <summary>
        /// Clear all Table and data on Metadata Product Object
        /// </summary>
        void Clear();
        /// <summary> Get a Version for a given Product key </summary>
        /// <param name="product"> product key</param>
        VersionNumber TryGetVersion(string product);
        /// <summary>
        /// dt is passed by reference so the method can fill it; the bool tells whether it was set.
        /// </summary>
        bool IsRTCTime(ref DateTime dt);
        /// <summary> Get All NMEA message of Global System database
        /// </summary>
        /// <returns>List of all TMessages</returns>
        List<TMessage> GetAllNMEAmsg();
        /// <summary> Insert a NMEA message into the Databse</summary>
        /// <param name="tmsg"></param>
        void AddNmeaMsg(TMessage tmsg);
        /// <summary> Takes a data base of the device, emptied with the others by EmptyDataBase</summary>
        void RegisterDataBase(TDataBaseBinary db);
        /// <summary> Remove all records</summary>
        /// <returns> if problem return false</returns>
        bool EmptyDataBase();
        /// <summary>
        /// evt carries the payload for the given request type; GetData reads it back by the same
        /// type.
        /// </summary>
        void InsertData(MD_Product.REQUEST_TYPE type,EventArgs evt);
        /// <summary>
        /// counter defaults to -1, a value callers leave out when they have no count to give.
        /// </summary>
        void AddRtcmMsg(int msg,int counter = -1);
        object GetData(MD_Product.REQUEST_TYPE type);
        /// <summary>
        /// Pairs a timestamp with the local sequence index.
        /// </summary>
        void AddSequence(DateTime DT,UInt64 LocalSequenceIndex);
        /// <summary>
        /// Seq is filled in place; false means no sequence was returned.
        /// </summary>
        bool GetSequence(ref MD_Product.Sequence Seq);
        void AddSequenceTrigger(int seqtrigger);
        /// <summary>
        /// Keyed by RTCM message number.
        /// </summary>
        Dictionary<int, MD_Product.RTCMStatistics> GetRtcmMsg();
    }
}
