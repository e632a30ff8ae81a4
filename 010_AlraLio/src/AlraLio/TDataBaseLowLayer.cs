/*
 * Records device sequences to a temporary binary file and reads them back by record index. While
 * recording, AddRecord fills one of two write caches; when that cache reaches MAX_RECORD_IN_CACHE,
 * FlushCache switches writing to the other cache and a background worker serializes the full one
 * to the file. Reads first look in memory (the last record, then the write cache in use, then the
 * one being flushed), and only then load a block of records from the file into a read cache. The
 * file holds one serialized DBFileHeader followed by serialized sequences, and every read path
 * parses the header first. A second background worker counts the records of an existing file and
 * reports progress through _CounterEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Binary;
using AlraLio.Data;

namespace AlraLio
{
    public class TDataBaseLowLayer : IDisposable
    {
		private static log4net.ILog log = log4net.LogManager.GetLogger("TDataBaseLowLayer.cs");  

        /// <summary>
        /// Used both as the count that triggers a write-cache flush and as the number of records
        /// loaded per block into the read cache.
        /// </summary>
        private const int MAX_RECORD_IN_CACHE = 10; // 10 enregistrements en mémoire

        // cache
        // lors du flush du cache
        // création et utilisation d'un cache vierge
        private enum CACHE_ID
        {
            /// <summary>
            /// CACHE0 and CACHE1 are the two write caches; their values 0 and 1 are the values
            /// CACHE_INDEX and CACHE_INDEX_FLUSHING hold.
            /// </summary>
            CACHE0,
            CACHE1,
            CACHE_LAST,
            CACHE_READ,
            /// <summary>
            /// Not a cache: its value is the number of entries and sizes the LO lock array.
            /// </summary>
            CACHE_NB
        }

        public delegate void CounterEvent(object sender, CounterEventArgs e);
        /// <summary>
        /// Raised from the counting worker's thread, so handlers run off the UI thread.
        /// </summary>
        private event CounterEvent CounterEventHandlers;
        public event CounterEvent _CounterEvent
        {
            add { CounterEventHandlers += value; }
            remove { CounterEventHandlers -= value; }
        }


        /// <summary>
        /// Written when recording starts, or replaced by the header read from the file each time
        /// ReadDBFile runs.
        /// </summary>
        private DBFileHeader FileHeader;
        /// <summary>
        /// CACHE0 and CACHE1 take turns receiving new records; CACHE_LAST only ever holds the most
        /// recent one.
        /// </summary>
        private Dictionary<ulong, TDBbinSequenceRecord> UID_IN_CACHE0;
        private Dictionary<ulong, TDBbinSequenceRecord> UID_IN_CACHE1;
        private Dictionary<ulong, TDBbinSequenceRecord> UID_IN_CACHE_LAST;
        // Cache pour la lecture des enregistrements
        // remplis depuis le fichier
        private Dictionary<ulong, TDBbinSequenceRecord> UID_IN_CACHE_READ;

        // synchronisation et sécurité
        private object[] LO;
        // cache en cours d'écriture / lecture
        private Int16 CACHE_INDEX;
        // cache en cours de flushing
        private Int16 CACHE_INDEX_FLUSHING;
        /// <summary>
        /// Created on first use and reused for every flush; a flush is only started when
        /// CACHE_INDEX_FLUSHING is -1.
        /// </summary>
        private BackgroundWorker FlushingBw;
        private BackgroundWorker ReadingBw;
        //
        // enregistrement live sur le disque
        //
        private System.IO.FileStream _LiveRecordingStream;
        /// <summary>
        /// Writer for the live file, created only in recording mode; FlushCacheTask and BuildHeader
        /// use it.
        /// </summary>
        private System.Runtime.Serialization.Formatters.Binary.BinaryFormatter _serializer;
        private string _LiveRecordingFile;        
        //
        // gestion du cache de lecture
        //      l'index NextIndexToLoad est de fait le nombre d'enregistrement déjà chargés
        //
        private UInt64 NextIndexToLoad;
        /// <summary>
        /// Separate read stream over the live file, opened with FileShare.ReadWrite so it can
        /// coexist with the writer.
        /// </summary>
        private FileStream CacheReadfile;
        private BinaryFormatter CacheReadbinFormatter;
        //
        private Boolean Recording;
        /// <summary>
        /// Number of accepted records: incremented by AddRecord while recording, or by the counting
        /// worker when opening a file.
        /// </summary>
        private UInt64 MaxRecord;

        // DataBase converter
        private Dictionary<UInt16, int> DMultiplicity;
        /// <summary>
        /// Source of the header names and of the replay type that decides in Leave whether the live
        /// file is deleted.
        /// </summary>
        private TDevice lDevice;

        /// <summary>
        /// With Creation true, starts a new recording file with a fresh header. Otherwise opens
        /// FileName, whose header replaces the one built here. Errors are reported through
        /// AppSettings.News rather than thrown, so a failed construction still returns an object.
        /// </summary>
        public TDataBaseLowLayer(string FileName, TDevice Device, Boolean Creation , Dictionary<ushort,int> MultiplicityDB)
        {
            try
            {
                DMultiplicity = MultiplicityDB;
                //
                Recording = Creation;
                MaxRecord = 0;
                lDevice = Device;

                FileHeader = new DBFileHeader();
                FileHeader.DateTime = DateTime.Now;
                // Spaces are stripped from the session name only, e.g. session "Run A" and device
                // "Dev1" give "RunA_Dev1".
                FileHeader.DeviceName = Device.GetObjSession.SessionName.Replace(" ","") + "_" + Device.DeviceName;
                FileHeader.Protocol = Device.DeviceMode;

                // One lock object per CACHE_ID entry; LO is indexed directly by CACHE_INDEX, so
                // index 0 and 1 lock the two write caches.
                LO = new Object[(int)CACHE_ID.CACHE_NB];
                LO[(int)CACHE_ID.CACHE0] = new Object();
                LO[(int)CACHE_ID.CACHE1] = new Object();
                LO[(int)CACHE_ID.CACHE_LAST] = new Object();
                LO[(int)CACHE_ID.CACHE_READ] = new Object();

                UID_IN_CACHE0 = new Dictionary<ulong, TDBbinSequenceRecord>();
                UID_IN_CACHE1 = new Dictionary<ulong, TDBbinSequenceRecord>();
                UID_IN_CACHE_LAST = new Dictionary<ulong, TDBbinSequenceRecord>();
                UID_IN_CACHE_READ = new Dictionary<ulong, TDBbinSequenceRecord>();
                CACHE_INDEX =  0;
                // -1 means no flush in progress; FlushCache, GetRecord and SaveRecord all test
                // this value.
                CACHE_INDEX_FLUSHING =  -1;

                if (Creation)
                {
                    _serializer = new BinaryFormatter();
                    try
                    {
                        BuildHeader(true);
                    }
                    catch (Exception ex)
                    {
                        AppSettings.News(AppEnv.AppModule.DATA_BASE, ex.ToString());
                    }
                }
                else
                {
                    _LiveRecordingFile = FileName;
                    // In read mode the given file becomes the live file, so Leave deletes it
                    // unless the device is in database-replay mode.
                    ReadDBFile(FileName);
                }
            }
            catch (Exception ex) {
                AppSettings.News(AppEnv.AppModule.DATA_BASE, "TDataBaseLowLayer: " + ex.ToString());
            }
        }
        /// <summary>
        /// Closes both streams and empties the caches. It deletes the live file unless the device
        /// is in database replay, which covers both the temporary recording file and a file opened
        /// for reading. Background workers are not stopped here; Dispose releases them.
        /// </summary>
        public void Leave()
        {
            if (CacheReadfile != null)
            {
                CacheReadfile.Close();
                CacheReadfile = null;
            }

            if (_LiveRecordingStream != null)
            {
                _LiveRecordingStream.Close();
                _LiveRecordingStream = null;
            }
            if (_LiveRecordingFile != null && (lDevice.ReplayType != TDevice.EReplayType.E_DATABASE_REPLAY))
            {
                if (File.Exists(_LiveRecordingFile))
                    File.Delete(_LiveRecordingFile);
            }
            if (_serializer != null)
            {
                _serializer = null;
            }
            UID_IN_CACHE0.Clear();
            UID_IN_CACHE1.Clear();
            UID_IN_CACHE_LAST.Clear();
            UID_IN_CACHE_READ.Clear();

        }
        public UInt64 GetRecordsSize
        {
            get
            {
                return MaxRecord;
            }
        }
        public DBFileHeader Header
        {
            get
            {
                return FileHeader;
            }
        }
        /// <summary>
        /// Restarts an ongoing recording on the same file name: BuildHeader(false) recreates the
        /// file with FileMode.Create, truncating it, and writes a new header. Does nothing in read
        /// mode.
        /// </summary>
        public void Clear()
        {
            if (Recording)
            {
                BuildHeader(false);
                if (CacheReadfile != null)
                {
                    CacheReadfile.Close();
                    CacheReadfile = null;
                }
                UID_IN_CACHE0.Clear();
                UID_IN_CACHE1.Clear();
                UID_IN_CACHE_LAST.Clear();
                UID_IN_CACHE_READ.Clear();

                CACHE_INDEX = 0;
                CACHE_INDEX_FLUSHING = -1;

                MaxRecord = 0;
                NextIndexToLoad = 0;
            }
        }

        /// <summary>
        /// Returns false instead of throwing when the file cannot be created or the header cannot
        /// be written. With CreateFileName false it reuses the current _LiveRecordingFile.
        /// </summary>
        private Boolean BuildHeader(Boolean CreateFileName)
        {
            try
            {
                if (_LiveRecordingStream != null)
                {
                    _LiveRecordingStream.Close();
                    _LiveRecordingStream = null;
                }
                if (CreateFileName)
                {
                    _LiveRecordingFile = "DB_" + lDevice.DeviceName.Trim() + "_" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".tmp";
                    // Splitting on every invalid file-name character and rejoining with "_"
                    // replaces each such character by an underscore, e.g. "a/b" becomes "a_b".
                    _LiveRecordingFile = String.Join("_", _LiveRecordingFile.Split(System.IO.Path.GetInvalidFileNameChars()));
					_LiveRecordingFile =  System.IO.Path.Combine(Tools.AppSettings.Settings.User.LogPath, _LiveRecordingFile);
                }
                // FileShare.Read lets the read stream and File.Copy in SaveRecord open the file
                // while it is being written.
                _LiveRecordingStream = new FileStream(_LiveRecordingFile, FileMode.Create, FileAccess.Write, FileShare.Read);
                _serializer.Serialize(_LiveRecordingStream, FileHeader);
            }
            catch (Exception ex)
            {
                AppSettings.News(AppEnv.AppModule.DATA_BASE, "BuildHeader : " + ex.ToString());
                return false;
            }
            return true;
        }
        #region threaded load records file 
        /// <summary>
        /// Starts counting records on a background thread; progress and completion arrive through
        /// _CounterEvent. BackgroundWorker.RunWorkerAsync throws InvalidOperationException if a
        /// count is still running.
        /// </summary>
        public void GetMaxEntry()
        {
            if (ReadingBw == null)
            {
                ReadingBw = new BackgroundWorker();
                ReadingBw.WorkerSupportsCancellation = true;
                ReadingBw.WorkerReportsProgress = false;
                ReadingBw.DoWork += new DoWorkEventHandler(ReadingTask);
                ReadingBw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(ReadingCompleted);

            }
            ReadingBw.RunWorkerAsync();
        }
        public void CancelMaxEntry()
        {
            if (ReadingBw != null)
            {
                ReadingBw.CancelAsync();
            }
        }
        /// <summary>
        /// Reads the header, then deserializes records one by one until ReadDBFileRecord returns
        /// null, adding each to MaxRecord. The final event always carries 100 percent, also when
        /// the header cannot be read.
        /// </summary>
        private void ReadingTask(object sender, DoWorkEventArgs e)
        {
            CounterEventArgs ev = new CounterEventArgs();
            FileInfo fi;
            double dlenth;
            long lenth;
            int percentage;
            fi = new FileInfo(_LiveRecordingFile);
            lenth = fi.Length;
            if (ReadDBFile(_LiveRecordingFile) == false)
            {
                ev.PerCent = 100;
                CounterEventHandlers(this, ev);
                return;
            }
            try
            {
                while (ReadDBFileRecord() != null)
                {
                    MaxRecord++;
                    // Reports every 200 records, e.g. position 5000 in a 20000-byte file gives
                    // 5000 / 20000 * 100 = 25 percent.
                    if ((MaxRecord % 200) == 0)
                    {
                        dlenth = CacheReadfile.Position;
                        dlenth /= (double)lenth;
                        dlenth *= 100;
                        percentage = (int)dlenth;
                        ev.PerCent = percentage;
                        CounterEventHandlers(this, ev);
                    }
                }
            }
            catch (Exception)
            {
            }
            // Closing here forces the next read to reopen the file through CheckInputStream and
            // start again after the header.
            CacheReadfile.Close();
            CacheReadfile = null;
            ev.PerCent = 100;
            CounterEventHandlers(this, ev);
        }
        /// <summary>
        /// Runs after ReadingTask. On cancellation the header is read again, which leaves the read
        /// stream positioned at the first record with NextIndexToLoad reset to zero.
        /// </summary>
        private void ReadingCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (e.Cancelled)
                {
                    ReadDBFile(_LiveRecordingFile);
                    AppSettings.News(AppEnv.AppModule.DATA_BASE, "ReadingCompleted : cancel");
                }
                else if (e.Error != null)
                {
                    AppSettings.News(AppEnv.AppModule.DATA_BASE, "ReadingCompleted : error " + e.Error.ToString());
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("ReadingCompleted : {0}", ex.ToString());
            }
        }
        #endregion
        #region read access methods
        /// <summary>
        /// Opens the file, or rewinds it to position zero if already open, then reads the header;
        /// afterwards the stream sits on record 0 and NextIndexToLoad is 0. Returns false and logs
        /// on any failure.
        /// </summary>
        private Boolean ReadDBFile(string FileName)
        {
            try
            {
                if (CacheReadbinFormatter == null)
                {
                    CacheReadbinFormatter = new BinaryFormatter();
                    // le fichier ne contient que l'entête et les séquences écrites par ce code
                    CacheReadbinFormatter.Binder = new Tools.KnownTypesBinder(typeof(DBFileHeader), typeof(TDevice.EDeviceMode), typeof(DBSequenceSerializable),
                        typeof(List<DBElementSerializable>), typeof(DBElementSerializable), typeof(List<string>), typeof(List<List<string>>));
                }

                if (CacheReadfile == null)
                {
                    CacheReadfile = new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                }
                else
                {
                    CacheReadfile.Position = 0;
                }
                FileHeader = (DBFileHeader)CacheReadbinFormatter.Deserialize(CacheReadfile);
                NextIndexToLoad = 0;
            }
            catch (Exception ex)
            {
                AppSettings.News(AppEnv.AppModule.DATA_BASE, "ReadDBFile : " + ex.ToString());
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns null on any failure. Since BinaryFormatter.Deserialize throws at end of stream,
        /// null also marks the end of the file, and that case is logged too. NextIndexToLoad
        /// advances only when a record was read.
        /// </summary>
        private TDBbinSequenceRecord ReadDBFileRecord()
        {
            DBSequenceSerializable SequenceIO;
            TDBbinSequenceRecord SequenceRecord = new TDBbinSequenceRecord();
                                    
            try
            {
                SequenceIO = (DBSequenceSerializable)CacheReadbinFormatter.Deserialize(CacheReadfile);
                // DMultiplicity is passed by reference, so this call may replace the dictionary
                // used for later records.
                SequenceRecord.DeserializeSequence(SequenceIO, ref DMultiplicity);
                NextIndexToLoad++;
            }
            catch (Exception ex)
            {
                AppSettings.News(AppEnv.AppModule.DATA_BASE, "ReadDBFile : " + ex.ToString());
                return null;
            }
            return SequenceRecord;
        }

        /// <summary>
        /// Always returns true. A UID already in the write cache is reported and the new record
        /// dropped, without counting it. The tenth record in a cache triggers a flush, and the
        /// following records go to the other cache.
        /// </summary>
        public bool AddRecord(TDBbinSequenceRecord TDBSR, UInt64 UID)
        {
            lock (LO[CACHE_INDEX])
            {
                if (CacheInUse().ContainsKey(UID))
                {
                    AppSettings.News(AppEnv.AppModule.DATA_BASE, "DUPLICATED DB UID");
                }
                else
                {
                    CacheInUse().Add(UID, TDBSR);
                    MaxRecord++;
                    // If a flush is still running, FlushCache returns false without switching, so
                    // this cache grows past 10 and the next AddRecord tries again.
                    if (CacheInUse().Count >= MAX_RECORD_IN_CACHE)
                    {
                        FlushCache();
                    }
                    // Done after the flush so the newest record stays reachable by GetRecord while
                    // its cache is being written.
                    UpdateCacheLast(TDBSR, UID);
                }
            }
            return true;
        }

        /// <summary>
        /// Keeps only one entry: the previous last record is removed before the new one is added.
        /// </summary>
        private void UpdateCacheLast(TDBbinSequenceRecord TDBSR, UInt64 UID)
        {
            lock (LO[(int)CACHE_ID.CACHE_LAST])
            {
                if (UID_IN_CACHE_LAST.Count != 0)
                    UID_IN_CACHE_LAST.Clear();
                UID_IN_CACHE_LAST.Add(UID, TDBSR);
            }
        }
        /// <summary>
        /// Looks for the UID in memory first, from newest to oldest storage: the last record, the
        /// write cache in use, the cache being flushed, then the file. Returns null if none has it.
        /// </summary>
        public TDBbinSequenceRecord GetRecord(UInt64 UID)
        {
            lock (LO[(int)CACHE_ID.CACHE_LAST])
            {
                if (UID_IN_CACHE_LAST.ContainsKey(UID))
                {
                    return UID_IN_CACHE_LAST[UID];
                }
            }
            lock (LO[CACHE_INDEX])
            {
                if (CacheInUse().ContainsKey(UID))
                    return CacheInUse()[UID];
            }
            // Copied into a local so the value cannot turn to -1 between the test and the lock
            // when the flush completes.
            int flushing = CACHE_INDEX_FLUSHING;
            if (flushing != -1)
            {
                lock (LO[flushing])
                {
                    Dictionary<UInt64, TDBbinSequenceRecord> Cache = (flushing == 0) ? UID_IN_CACHE0 : UID_IN_CACHE1;
                    if (Cache.ContainsKey(UID))
                        return Cache[UID];
                }
            }

            return GetRecordCacheRead(UID);
        }

        /// <summary>
        /// Here UID is a zero-based record position in the file, since the read cache is keyed by
        /// NextIndexToLoad - 1. Any UID absent from the read cache triggers a reload of the block
        /// starting at that UID.
        /// </summary>
        private TDBbinSequenceRecord GetRecordCacheRead(UInt64 UID)
        {
            if ((UID >= NextIndexToLoad) || (UID_IN_CACHE_READ.ContainsKey(UID) == false) || (UID_IN_CACHE_READ.Count == 0))
            {
                if (CacheReadReload(UID) == false)
                {
                    return null;
                }
            }
            if (UID_IN_CACHE_READ.ContainsKey(UID) == true)
            {
                return UID_IN_CACHE_READ[UID];
            }
            return null;
        }
        /// <summary>
        /// Moves the read stream so that the next record is number UID, then loads a block from
        /// there. Example with NextIndexToLoad 20: UID 5 rewinds to 0 and skips 5 records; UID 25
        /// skips 5 records from 20. Returns false if the file ends before UID.
        /// </summary>
        private Boolean CacheReadReload(UInt64 UID)
        {
            try
            {
                // vérification "input file"
                if (CheckInputStream() == false)
                    return false;
                // rembobiner le cache si cela est nécessaire
                if ((UID < NextIndexToLoad) && CacheReadRewind() == false)
                    return false;
                // avancer le cache si cela est nécessaire
                if ((UID > NextIndexToLoad) && CacheReadForward(UID) == false)
                    return false;
                // recharger le cache
                if (UID == NextIndexToLoad)
                    return CacheReloadFullBuffer(UID);
            }
            catch (Exception ex)
            {
                log.ErrorFormat("CacheReadReload index {0} error {1}", UID, ex.ToString());
            }
            return false;
        }
        /// <summary>
        /// Opens the file and skips its header when the stream was closed, e.g. after counting or
        /// after Leave.
        /// </summary>
        private Boolean CheckInputStream()
        {
            if (CacheReadfile == null)
            {
                if (CacheReadRewind() == false)
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Moving backwards means reopening the file and reading forward again, because records are
        /// only reachable sequentially.
        /// </summary>
        private Boolean CacheReadRewind()
        {
            if (CacheReadfile != null)
            {
                CacheReadfile.Close();
                CacheReadfile = null;
            }
            return ReadDBFile(_LiveRecordingFile);
        }
        /// <summary>
        /// Reads and discards records until NextIndexToLoad equals UID. A null read stops the loop
        /// and makes the result false.
        /// </summary>
        private Boolean CacheReadForward(UInt64 UID)
        {
            TDBbinSequenceRecord SequenceRecord = new TDBbinSequenceRecord();
            try
            {
                while (UID > NextIndexToLoad)
                {
                    if (SequenceRecord == null)
                        break;
                    SequenceRecord = ReadDBFileRecord();
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("CacheReadForward index {0} error {1} ", UID, ex.ToString());
            }
            if (SequenceRecord == null)
                return false;
            return true;
        }
        /// <summary>
        /// Replaces the read cache with up to MAX_RECORD_IN_CACHE records starting at the current
        /// position, e.g. starting at 25 it holds 25 to 34. Returns false only when not a single
        /// record could be read.
        /// </summary>
        private Boolean CacheReloadFullBuffer(UInt64 UID)
        {
            int i = 0;
            TDBbinSequenceRecord SequenceRecord = new TDBbinSequenceRecord();
            UID_IN_CACHE_READ.Clear();
            while (i < MAX_RECORD_IN_CACHE && SequenceRecord != null)
            {
                SequenceRecord = ReadDBFileRecord();
                if (SequenceRecord != null)
                {
                    // NextIndexToLoad was already incremented by ReadDBFileRecord, so the record
                    // just read has index NextIndexToLoad - 1.
                    UID_IN_CACHE_READ.Add(NextIndexToLoad - 1, SequenceRecord);
                    i++;
                }
            }
            if (i == 0)
                return false;
            return true;
        }
        #endregion
        #region write access method
        public Boolean FlushRecords()
        {
            return true;
        }
        /// <summary>
        /// Maps CACHE_INDEX to the write cache receiving records; any value other than 0 or 1 is
        /// reported and yields null.
        /// </summary>
        private Dictionary<UInt64, TDBbinSequenceRecord> CacheInUse()
        {
            switch (CACHE_INDEX)
            {
                case 0:
                    return (UID_IN_CACHE0);
                case 1:
                    return (UID_IN_CACHE1);

                default:
                    AppSettings.News(AppEnv.AppModule.DATA_BASE, "CACHE NUMBER NOT CONSISTANT");
                    return (null);
            }
        }
        private Dictionary<UInt64, TDBbinSequenceRecord> CacheFlushing()
        {
            switch (CACHE_INDEX_FLUSHING)
            {
                case 0:
                    return (UID_IN_CACHE0);
                case 1:
                    return (UID_IN_CACHE1);

                default:
                    AppSettings.News(AppEnv.AppModule.DATA_BASE, "CACHE NUMBER NOT CONSISTANT");
                    return (null);
            }
        }
        /// <summary>
        /// Called when a flush completes to empty the cache that was written; invalid indexes are
        /// only reported.
        /// </summary>
        private void CacheFree(int CacheIndex)
        {
            switch (CacheIndex)
            {
                case 0:
                    UID_IN_CACHE0.Clear();
                    break;
                case 1:
                    UID_IN_CACHE1.Clear();
                    break;

                default:
                    AppSettings.News(AppEnv.AppModule.DATA_BASE, "CACHE NUMBER NOT CONSISTANT");
                    break;

            }
        }

        /// <summary>
        /// Returns false without changes while another flush runs. Otherwise marks the current
        /// cache as flushing, switches new records to the other cache (0 becomes 1, 1 becomes 0)
        /// and writes the marked cache in the background.
        /// </summary>
        private Boolean FlushCache()
        {
            if (CACHE_INDEX_FLUSHING != -1)
            {
                log.ErrorFormat("FlushCache : Busy");
                return false;
            }
            lock (LO[CACHE_INDEX])
            {
                try
                {
                    CACHE_INDEX_FLUSHING = CACHE_INDEX;

                    if (FlushingBw == null)
                    {
                        FlushingBw = new BackgroundWorker();
                        FlushingBw.WorkerSupportsCancellation = false;
                        FlushingBw.WorkerReportsProgress = false;
                        FlushingBw.DoWork += new DoWorkEventHandler(FlushCacheTask);
                        FlushingBw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(CacheFlushingCompleted);
                    }
                    CACHE_INDEX++;
                    if (CACHE_INDEX == 2) CACHE_INDEX = 0;
                    FlushingBw.RunWorkerAsync();
                }
                catch (Exception ex)
                {
                    log.ErrorFormat("FlushCache : {0}", ex.ToString());
                }
            }
            return true;
        }
        /// <summary>
        /// Runs on the worker thread. Serializes every record of the flushing cache after the data
        /// already in the file, then clears the cache under its lock. Does nothing when there is no
        /// live stream, as in read mode.
        /// </summary>
        private void FlushCacheTask(object sender, DoWorkEventArgs e)
        {
            DBSequenceSerializable SequenceIO;

            Dictionary<UInt64, TDBbinSequenceRecord> Cache = CacheFlushing();
            if (Cache == null)
                return;
            if (_LiveRecordingStream == null)
                return;

            try
            {
                lock (LO[CACHE_INDEX_FLUSHING])
                {
                    foreach (KeyValuePair<UInt64, TDBbinSequenceRecord> kvp in Cache)
                    {
                        SequenceIO = kvp.Value.BuildSerializeSequence();
                        _serializer.Serialize(_LiveRecordingStream, SequenceIO);
                    }
                    // Pushes the written records to disk so the read stream and File.Copy see
                    // them.
                    _LiveRecordingStream.Flush();
                    Cache.Clear();
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("FlushCacheTask : {0}", ex.ToString());
            }

        }

        /// <summary>
        /// Runs after FlushCacheTask; resetting CACHE_INDEX_FLUSHING to -1 is what allows the next
        /// FlushCache to start.
        /// </summary>
        private void CacheFlushingCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (e.Cancelled)
                {
                    log.ErrorFormat("CacheFlushingCompleted : cancel");
                }
                else if (e.Error != null)
                {
                    log.ErrorFormat("CacheFlushingCompleted : error " + e.Error.ToString());
                }

                CacheFree(CACHE_INDEX_FLUSHING);
                CACHE_INDEX_FLUSHING = -1;

            }
            catch (Exception ex)
            {
                log.ErrorFormat("FlushCache : {0}", ex.ToString());
            }
        }

        /// <summary>
        /// Copies the live file to FileName and appends the records not yet written: first the
        /// cache being flushed, then the cache in use, matching the order in which they would reach
        /// the live file. Returns false if the copy or the append fails.
        /// </summary>
        public Boolean SaveRecord(string FileName)
        {
            lock (LO[CACHE_INDEX])
            {
                try
                {
                    int flushing = CACHE_INDEX_FLUSHING;
                    // When no flush runs this locks the same object twice, which Monitor allows on
                    // one thread. Holding the flushing cache's lock means the worker has either
                    // written and cleared it already or not started yet, so its records appear in
                    // the copy exactly once.
                    lock (LO[flushing != -1 ? flushing : CACHE_INDEX])
                    {
                        if (_LiveRecordingStream != null)
                            _LiveRecordingStream.Flush();
                        File.Copy(_LiveRecordingFile, FileName, true);
                        using (FileStream fs = new FileStream(FileName, FileMode.Append, FileAccess.Write))
                        {
                            BinaryFormatter bf = new BinaryFormatter();
                            if (flushing != -1)
                            {
                                foreach (KeyValuePair<UInt64, TDBbinSequenceRecord> kvp in ((flushing == 0) ? UID_IN_CACHE0 : UID_IN_CACHE1))
                                    bf.Serialize(fs, kvp.Value.BuildSerializeSequence());
                            }
                            foreach (KeyValuePair<UInt64, TDBbinSequenceRecord> kvp in CacheInUse())
                                bf.Serialize(fs, kvp.Value.BuildSerializeSequence());
                        }
                    }
                }
                catch (Exception ex)
                {
                    AppSettings.News(AppEnv.AppModule.DATA_BASE, "SaveRecord : error " + ex.ToString());
                    return false;
                }
            }
            return true;
        }

        #endregion
        #region Resource management
        /// <summary>
        /// Releases the workers and both streams only; the caches and the live file are left as
        /// they are, and Leave handles deleting the file.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (FlushingBw != null)
                {
                    FlushingBw.Dispose();
                    FlushingBw = null;
                }
                if (ReadingBw != null)
                {
                    ReadingBw.Dispose();
                    ReadingBw = null;
                }
                if (_LiveRecordingStream != null)
                {
                    _LiveRecordingStream.Dispose();
                    _LiveRecordingStream = null;
                }
                if (CacheReadfile != null)
                {
                    CacheReadfile.Dispose();
                    CacheReadfile = null;
                }
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

    }
}
