/*
 * Stores one TDbinRecord per compound ID for a recorded sequence of binary messages. Add either
 * inserts a new record or, when the existing record has multiplicity, passes the new one to it
 * through SetKeyValues. The lookup methods read records and their per-key value lists back, and
 * BuildSerializeSequence and DeserializeSequence convert the whole store to and from
 * DBSequenceSerializable.
 */
using System.Collections.Generic;
using System;

using AlraLio;
using AlraLio.Data;

namespace AlraLio
{
  /// <summary>
  /// TDBbinSequence record is a dictionary of compound Id.
  /// Each compound keeps the values read on the communication cable.
    /// </summary>
    [Serializable()]
    public class TDBbinSequenceRecord
    {
        Dictionary<ushort, TDbinRecord> _DtbinRecord;

        /// <summary>
        /// The Count's value returns the number of message recording in the TDBbinSequenceRecord
        /// </summary>
        public int Count
        {
            get { return _DtbinRecord.Count; }
        }

        public int NbKeys(ushort CompoundID)
        {
            // Unlike Record, this indexes the dictionary directly, so an unknown compound ID
            // throws KeyNotFoundException.
            return _DtbinRecord[CompoundID].NbKeys;
        }

        /// <summary>
        /// this method is used by the Diagnostic Screen to show in a tabcontrol the number of message record
        /// </summary>
        public Dictionary<ushort, TDbinRecord> DRecords
        {
            get { return _DtbinRecord; }
        }

        public TDbinRecord Record(ushort Compound)
        {
            if (_DtbinRecord.ContainsKey(Compound))
                return _DtbinRecord[Compound];

            return null;
        }

        public DBSequenceSerializable BuildSerializeSequence()
        {
            DBSequenceSerializable SeqSer = new DBSequenceSerializable();

                foreach (KeyValuePair<ushort, TDbinRecord> pair in _DtbinRecord)
                    SeqSer.Add(pair.Value.BuildSerializedRecord());
               
            return SeqSer;
        }

        /// <summary>
        /// Multiplicity must contain an entry for every compound in SeqSer. Keys and Values are
        /// paired by position, so Keys[i] receives Values[i]. A compound that is already stored, or
        /// that appears twice, makes Dictionary.Add throw.
        /// </summary>
        public void DeserializeSequence(DBSequenceSerializable SeqSer,ref Dictionary<ushort, int> Multiplicity)
        {
            List<string> Keys;
            List<List<string>> RawValues;
            Dictionary<string, List<string>> d;


            foreach (DBElementSerializable item in SeqSer.Values)
            {
                 d = new Dictionary<string, List<string>>();
                 Keys = item.Keys;
                 RawValues = item.Values;

                int i = 0;
                foreach (string k in Keys)
                {
                    d.Add(k, RawValues[i]);
                    i++;
                }

                _DtbinRecord.Add(item.Compound, new TDbinRecord(item.Compound, Multiplicity[item.Compound], d));
            }

        }
        
        public Dictionary<string, List<string>> GetRecordValues(ushort Compound)
        {
            try
            {
                return _DtbinRecord[Compound].Values;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Index lists field positions inside the value list for multiplicity key IMul. For
        /// example, Index {0, 2} returns the first and third values. If the key or any position is
        /// missing, the values gathered so far are discarded and null is returned.
        /// </summary>
        public List<string> GetRecordValues(ushort Compound, List<int> Index, string IMul)
        {
            if(!_DtbinRecord.ContainsKey(Compound))
                return null;

            List<string> l = new List<string>();

            try
            {
                foreach (int i in Index)
                  l.Add(_DtbinRecord[Compound].Values[IMul][i]);
            }
            catch
            {
                log.WarnFormat("GetRecordValues out of range");
                return null;
            }

             return l;
        }

        public TDBbinSequenceRecord()
        {
            _DtbinRecord = new Dictionary<ushort, TDbinRecord>();
        }
        ///------------------------------------------
        /// METHODE RECORDING
        ///------------------------------------------
        public int Add(TDbinRecord tBinRecord)
        {
            int ret = -1;

            try
            {
                if (_DtbinRecord.ContainsKey(tBinRecord.CompoundID) && _DtbinRecord[tBinRecord.CompoundID].Multiplicity())
                    return _DtbinRecord[tBinRecord.CompoundID].SetKeyValues(tBinRecord); // multiplicity ID

                try
                {
                    if (!_DtbinRecord.ContainsKey(tBinRecord.CompoundID))
                    {
                        _DtbinRecord.Add(tBinRecord.CompoundID, tBinRecord); // a new key
                        ret = 0;
                    }

                    return ret;
                }
                catch (Exception e)
                {
                    log.Error("Exception while adding non-mutiple record.", e);
                    return ret;
                }
            }
            catch (Exception e)
            {
                log.Error("Exception while adding record.", e);
                return ret;
            }
        }

        public void Close()
        {
            /* nothing to do */
        }


        /// <summary>
        /// log
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger("TDBbinSequenceRecord");

    }
}
