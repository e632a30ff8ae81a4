using System;
using System.Collections.Generic;
using Tools;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.ComponentModel;

namespace GNSSStationCore
{
    public class TDataBaseLowLayer : IDisposable
	{
		private static ErrorIO log = new ErrorIO((int)ApplicationSystem.GroupID.DATABASE, (int)ApplicationSystem.ID.LOWLAYER, new Action<Tools.ApplicationSystem.Information>(Tools.Vortex.Collect));

		private const int MAX_RECORD_IN_CACHE = 10;

		// Les informations de configuration d'en-tête DB
		private DBFileHeader FileHeader;

		// Le dictionnaire d'index des données en cache
		private Dictionary<UInt64, TDBbinSequenceRecord> UID_IN_CACHE0;
        private Dictionary<UInt64, TDBbinSequenceRecord> UID_IN_CACHE1;
        private Dictionary<UInt64, TDBbinSequenceRecord> UID_IN_CACHE_LAST;
        private Dictionary<UInt64, TDBbinSequenceRecord> UID_IN_CACHE_READ;

        private enum CACHE_ID
        {
            CACHE0=0,
            CACHE1,
            CACHE_LAST,
            CACHE_READ,
            CACHE_NB
        };
        private object[] LO;
        private short CACHE_INDEX;
        private short CACHE_INDEX_FLUSHING;
        private BackgroundWorker FlushingBw;
        private BackgroundWorker ReadingBw;

        // Les informations du fichier de live recording
		private FileStream _LiveRecordingStream;
		private BinaryFormatter _serializer;
		private string _LiveRecordingFile;

		// Les informations du fichier cache de read
		private UInt64 NextIndexToLoad;
		private FileStream CacheReadfile ;
		private BinaryFormatter CacheReadbinFormatter;

        // Informations sur la base
        private bool Recording;
        private UInt64 MaxRecord;
        private Dictionary<UInt32, int> DMultiplicity;
        private string lDevice;

		/// <summary>
		/// CreateNewDB
		/// </summary>
		/// <param name="FileName">Nom de la base</param>
		/// <param name="Device">Nom de l'appareil</param>
		/// <param name="Creation">Création (true) ou lecture (false) de la base</param>
		/// <param name="MultiplicityDB">Dictionanire des multiplicités</param>
        /// FileName = string vide à la création, rempli avec le nom de fichier en decodage
        /// MultiplicityDB = Dictionnaire des multiplicités lors du decodage
		public TDataBaseLowLayer(string FileName, string Device, bool Creation, Dictionary<UInt32, int> MultiplicityDB)
		{
			try
			{
                DMultiplicity = MultiplicityDB;
                Recording = Creation;
                MaxRecord = 0;

                lDevice = Device;

				FileHeader = new DBFileHeader();
				FileHeader.DateTime = DateTime.Now;
				FileHeader.DeviceName = Device;

                LO = new object[(int)CACHE_ID.CACHE_NB];
                LO[(int)CACHE_ID.CACHE0] = new object();
                LO[(int)CACHE_ID.CACHE1] = new object();
                LO[(int)CACHE_ID.CACHE_LAST] = new object();
                LO[(int)CACHE_ID.CACHE_READ] = new object();

                UID_IN_CACHE0 = new Dictionary<UInt64, TDBbinSequenceRecord>();
                UID_IN_CACHE1 = new Dictionary<UInt64, TDBbinSequenceRecord>();
                UID_IN_CACHE_LAST = new Dictionary<UInt64, TDBbinSequenceRecord>();
                UID_IN_CACHE_READ = new Dictionary<UInt64, TDBbinSequenceRecord>();

                CACHE_INDEX = (short)CACHE_ID.CACHE0;
                CACHE_INDEX_FLUSHING = -1;

                if (Creation)
                {
                    // Création de la base
                    _serializer = new BinaryFormatter();
                    try
                    {
                        BuildHeader(true);
                    }
                    catch (Exception ex)
                    {
                        log.SetError(ex);
                    }
                }
                else
                {
                    // Lecture de la base
                    _LiveRecordingFile = FileName;
                    // le GetMaxEntry sera executé plus tard si dans un background

                    ReadDBFile(FileName);
                }

            }
			catch (Exception ex)
			{
                log.SetError("TDataBaseLowLayer: " + ex.ToString());
            }
		}

		/// <summary>
		/// Leave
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
			if ((Recording == true) && (_LiveRecordingFile != null))
			{
				if (File.Exists(_LiveRecordingFile) == true)
				{
					File.Delete(_LiveRecordingFile);
				}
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

		/// <summary>
		/// GetRecordsSize
		/// </summary>
		public UInt64 GetRecordsSize
		{
			get { return MaxRecord; }
		}

		public DBFileHeader Header
		{
			get { return FileHeader; }
		}

		/// <summary>
		/// Clear
		/// </summary>
		public void Clear()
		{
			if (Recording == true)
			{
				// la lecture reprend au début du fichier vidé
				if (CacheReadfile != null)
				{
					CacheReadfile.Close();
					CacheReadfile = null;
				}
				BuildHeader( false);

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
		/// BuildHeader
		/// </summary>
		/// <param name="CreateFileName">true pour reconstruire un nom de fichier</param>
		private bool BuildHeader(bool CreateFileName)
		{
			try
			{
				// on ferme le stream si déjà ouvert
				if (_LiveRecordingStream != null)
				{
					_LiveRecordingStream.Close();
					_LiveRecordingStream = null;
				}

				// on reconstruit un nom de fichier
				if (CreateFileName == true)
				{
					_LiveRecordingFile = "DB_" + lDevice.Trim() + "_" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".tmp";
					_LiveRecordingFile = string.Join("_", _LiveRecordingFile.Split(Path.GetInvalidFileNameChars()));
					_LiveRecordingFile= System.IO.Path.Combine(Tools.AppSettings.Settings.User.LogPath, _LiveRecordingFile);
				}

                // on crée un fichier en lecture partagée (les autres progs peuvent le lire)
                _LiveRecordingStream = IOService.OpenCreateOnly(_LiveRecordingFile,true,false,false);
                // un fichier déjà là est vidé (OpenCreateOnly ne le tronque pas)
                _LiveRecordingStream.SetLength(0);
 
				// on crée malgrè tout un header vide qui sera mis à jour à la fin
				_serializer.Serialize(_LiveRecordingStream, FileHeader);
			}
			catch (Exception ex)
			{
				log.SetError("BuildHeader : " + ex.ToString());
				return false;
			}

			return true;
		}

		/// <summary>
		/// Determine le nombre d'entrées max dans la base 
		/// Utilisé avant l'affichage de la liste
		/// C'est un process assez long si la base est grosse
		/// dans un thread bien evidemment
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

        private void ReadingTask(object sender, DoWorkEventArgs e)
        {
            CounterEventArgs ea = new CounterEventArgs();

            FileInfo fi = new FileInfo(_LiveRecordingFile);
            long FileSize = fi.Length;

            // on se place en tete de fichier, NextIndexToLoad est remis à 0
            if (ReadDBFile(_LiveRecordingFile) == true)
            {
                MaxRecord = 0;
                try
                {
                    while (ReadDBFileRecord() != null)
                    {
                        if (((BackgroundWorker)sender).CancellationPending)
                        {
                            e.Cancel = true;
                            break;
                        }
                        MaxRecord++;

                        if ((MaxRecord % 200) == 0)
                        {
                            double position = (double)CacheReadfile.Position / (double)FileSize;
                            position *= 100;
                            ea.PerCent = (int)position;
                            _CounterEvent(this, ea);
                        }
                    }
                }
                catch (Exception) // fin de fichier, on sort par exception
                { }

                // on referme le fichier binary (sera rouvert par le GetRecord)
                CacheReadfile.Close();
                CacheReadfile = null;

                ea.PerCent = 100;
                _CounterEvent(this, ea);
            }
            else
            {
                ea.PerCent = 100;
                _CounterEvent(this, ea);
            }
        }

        public delegate void CounterEvent(object sender, CounterEventArgs e);
        public event CounterEvent _CounterEvent;

        private void ReadingCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (e.Cancelled == true)
                {
                    ReadDBFile(_LiveRecordingFile);
                    log.SetError("ReadingCompleted : cancel");
                }
                else if (e.Error != null)
                {
                    log.SetError("ReadingCompleted : error " + e.Error.ToString());
                }
            }
            catch (Exception fe)
            {
                log.SetError("ReadingCompleted : {0}", fe.ToString());
            }
        }

        /// <summary>
        /// ReadDBFile
        /// </summary>
        /// <param name="FileName">Nom du fichier de la base</param>
        private bool ReadDBFile(string FileName)
        {
            try
            {

                if (CacheReadbinFormatter == null)
                {
                    CacheReadbinFormatter = new BinaryFormatter();
                    // le fichier ne contient que l'entête et les séquences écrites par ce code
                    CacheReadbinFormatter.Binder = new KnownTypesBinder(typeof(DBFileHeader), typeof(DBSequenceSerializable),
                        typeof(List<DBElementSerializable>), typeof(DBElementSerializable), typeof(List<string>), typeof(List<List<string>>));
                }
                if (CacheReadfile == null)
                {
                    // ouverture en lecture partagée -> le live recording peut continuer à enregistrer
                    CacheReadfile = IOService.OpenReadWriteShared(FileName, false);
                }
                else
                {
                    // si déjà ouvert on reset la position en 0
                    CacheReadfile.Position = 0;
                }
                // l'entête est déserialisée mais inutilisée
                var FH = (DBFileHeader)CacheReadbinFormatter.Deserialize(CacheReadfile);
                 
                NextIndexToLoad = 0;
            }
            catch (Exception ex)
            {
                log.SetError("ReadDBFile : " + ex.ToString());
                return false;
            }


            return true;
        }

		/// <summary>
		/// ReadDBFileRecord
		/// </summary>
		private TDBbinSequenceRecord ReadDBFileRecord()
		{
            DBSequenceSerializable SeqSerializable;
            TDBbinSequenceRecord Seq = new TDBbinSequenceRecord();
            try
            {
                // on desérialise une séquence complete
                SeqSerializable = (DBSequenceSerializable)CacheReadbinFormatter.Deserialize(CacheReadfile);
                // on transforme la séquence serializable en sequence
                Seq.DeserializeSequence(SeqSerializable, ref DMultiplicity);
                // on incremente le pointeur de sequence
                NextIndexToLoad++;
            }
            catch (Exception ex)
            {
                log.SetError("ReadDBFile : " + ex.ToString());
                return null;
            }
 

            return Seq;
        }

        /// <summary>
        /// AddRecord
        /// </summary>
        /// <param name="TDBSR">Séquence à ajouter</param>
        /// <param name="UID">Index de la séquence</param>
        public bool AddRecord(TDBbinSequenceRecord TDBSR, UInt64 UID)
        {

            lock (LO[CACHE_INDEX])
            {
                if (CacheInUse().ContainsKey(UID))
                {
                    log.SetError("DUPLICATED DB UID");
                    return true;
                }
                CacheInUse().Add(UID, TDBSR);

                MaxRecord++;

                if (CacheInUse().Count >= MAX_RECORD_IN_CACHE)
                {
                    FlushCache();
                }

                UpdateCacheLast(TDBSR, UID);
            }


            return true;
        }
        /// <summary>
        /// UdateCacheLast : met à jour le cache LAST
        /// il contient toujours la dernière entrée ajoutée
        /// </summary>
        private void UpdateCacheLast(TDBbinSequenceRecord TDBSR, UInt64 UID)
        {
            lock (LO[(int)CACHE_ID.CACHE_LAST])
            {
                if (UID_IN_CACHE_LAST.Count!=0 )
                    UID_IN_CACHE_LAST.Clear();

                UID_IN_CACHE_LAST.Add(UID, TDBSR);
            }

        }

		/// <summary>
		/// GetRecord
		/// </summary>
		public TDBbinSequenceRecord GetRecord(UInt64 UID)
		{
            lock (LO[(int)CACHE_ID.CACHE_LAST])
            {
                if (UID_IN_CACHE_LAST.ContainsKey(UID))
                    return (UID_IN_CACHE_LAST[UID]);
            }

			lock (LO[CACHE_INDEX])
			{
				if (CacheInUse().ContainsKey(UID))
                {
                    return CacheInUse()[UID];
                }

			}
			short flushingIndex = CACHE_INDEX_FLUSHING;
			if (flushingIndex != -1)
			{
				lock (LO[flushingIndex])
				{
					Dictionary<UInt64, TDBbinSequenceRecord> flushingCache = (flushingIndex == (short)CACHE_ID.CACHE0) ? UID_IN_CACHE0 : UID_IN_CACHE1;
					if (flushingCache.ContainsKey(UID))
						return flushingCache[UID];
				}
			}
			// pas dans les cache de ecriture
			return GetRecordCacheRead(UID);
		}
        /// <summary>
        /// GetRecordCacheRead : 
        /// l'index demandé est il dans le cache de read
        /// si non : on relis depuis le fichier
        /// </summary>
        private TDBbinSequenceRecord GetRecordCacheRead(UInt64 UID)
		{
            if ((UID >= NextIndexToLoad) ||
                (UID_IN_CACHE_READ.ContainsKey(UID) == false) ||
                (UID_IN_CACHE_READ.Count==0 ))
            {
                // pas dans le cache actuel on relis depuis la position du fichier binaire
                if (CacheReadReload(UID) == false)
                {
                    return null;
                }
            }

            if (UID_IN_CACHE_READ.ContainsKey(UID) == true)
                return UID_IN_CACHE_READ[UID];

            return null;

        }

        /// <summary>
        /// CacheReadReload : 
        /// prend en entrée l'index de la sequence demandée
        /// A la fin UID_IN_CACHE_READ contient
        /// les MAX_RECORD_IN_CACHE entrées à partir de UID
        /// </summary>
        private bool CacheReadReload(UInt64 UID)
        {
            try
            {
                if (CheckInputStream() == false)
                    return false;

                //
                // cas UID < NextIndexToLoad : tentative de lecture en arrière
                // il faut remettre la lecture en début de fichier
                //
                if (UID < NextIndexToLoad)
                {
                    if (CacheReadRewind() == false)
                        return false;
                }
                //
                // cas UID > NextIndexToLoad : tentative de lecture en avant
                // il faut avancer dans le fichier jusqu'à arriver à la séquence UID
                //
                if (UID > NextIndexToLoad)
                {
                    if (CacheReadForward(UID) == false)
                        return false;
                }
                //
                // cas UID == NextIndexToLoad : le fichier est à la séquence demandée
                // ou on vient de le replacer
                // on relis alors les prochaines MAX_RECORD_IN_CACHE sequences
                //
                if (UID == NextIndexToLoad)
                {
                    if (CacheReloadFullBuffer(UID) == true)
                        return true;
                }

            }
            catch (Exception ex)
            {
                log.SetError("CacheReadReload index {0} error {1}", UID, ex.ToString());
            }

            return false;
        }
        /// <summary>
        /// CheckInputStream
        /// </summary>
        private bool CheckInputStream()
        {
            if ((CacheReadfile == null) && (CacheReadRewind() == false))
                return false;

            return true;
        }

        /// <summary>
        /// CacheReadRewind
        ///  on remet le point de lecture en début de fichier
        ///  on referme et on reouvre le fichier
        /// </summary>
        private bool CacheReadRewind()
        {
            if (CacheReadfile != null)
            {
                CacheReadfile.Close();
                CacheReadfile = null;
            }
            if (ReadDBFile(_LiveRecordingFile) == true)
                return true;

            return false;
        }

        /// <summary>
        /// CacheReadForward
        /// lit la séquence suivante jusqu'à atteindre la séquence demandée
        /// </summary>
        private bool CacheReadForward(UInt64 UID)
        {
            TDBbinSequenceRecord TDBSR = new TDBbinSequenceRecord();
            try
            {
                // on lit des séquences jusqu'à arriver à l'index demandé
                while ((UID > NextIndexToLoad) && (TDBSR != null))
                {
                    TDBSR = ReadDBFileRecord();
                }
            }
            catch (Exception ex)
            {
                log.SetError("CacheReadForward index {0} error {1} ", UID, ex.ToString());
            }

            if (TDBSR == null)
                return false;

            return true;
        }

        /// <summary>
        /// CacheReloadFullBuffer
        /// l'index demandé est la sequence actuellement pointée
        /// alors on relis la totalité du cache READ
        /// </summary>
        private bool CacheReloadFullBuffer(UInt64 UID)
        {
            Int32 Index = 0;

            UID_IN_CACHE_READ.Clear();
            TDBbinSequenceRecord TDBSR = new TDBbinSequenceRecord();
            while ((Index < MAX_RECORD_IN_CACHE) && (TDBSR != null))
            {
                TDBSR = ReadDBFileRecord();
                if (TDBSR != null)
                {
                    UID_IN_CACHE_READ.Add(NextIndexToLoad - 1, TDBSR);
                    Index++;
                }
            }
            if (Index == 0)
                return false;

            return true;
        }



        /// <summary>
        /// FlushRecords
        /// </summary>
        public bool FlushRecords()
		{
			return true;
		}

        /// <summary>
        /// CacheInUse : retourne le cache en cours d'utilisation
        /// </summary>
        private Dictionary<UInt64, TDBbinSequenceRecord> CacheInUse()
        {
            switch (CACHE_INDEX)
            {
                case (short)CACHE_ID.CACHE0:
                    return UID_IN_CACHE0;

                case (short)CACHE_ID.CACHE1:
                    return UID_IN_CACHE1;

                default:
                    log.SetError("CACHE NUMBER NOT CONSISTANT");
                    break;
            }

            return null;
        }

        /// <summary>
        /// CacheFlushing : retourne le cache en cours de flush
        /// </summary>
        private Dictionary<UInt64, TDBbinSequenceRecord> CacheFlushing()
        {
            switch (CACHE_INDEX_FLUSHING)
            {
                case (short)CACHE_ID.CACHE0:
                    return UID_IN_CACHE0;

                case (short)CACHE_ID.CACHE1:
                    return UID_IN_CACHE1;

                default:
                    log.SetError("CACHE NUMBER NOT CONSISTANT");
                    break;
            }

            return null;
        }
        /// <summary>
        /// CacheFree : vide le cache specifié en vidant le dictionnaire
        /// </summary>
        /// <param name="CacheIndex">Index du cache à vider</param>
        private void CacheFree(int CacheIndex)
        {
            switch (CacheIndex)
            {
                case (short)CACHE_ID.CACHE0:
                    UID_IN_CACHE0.Clear();
                    break;

                case (short)CACHE_ID.CACHE1:
                    UID_IN_CACHE1.Clear();
                    break;

                default:
                    log.SetError("CACHE NUMBER NOT CONSISTANT");
                    break;
            }
        }

        /// <summary>
        /// FlushCache : 
        /// flushing fait dans un thread
        /// il utilise CACHE_INDEX_FLUSHING pour le cache en cours de flushing
        /// et CACHE_INDEX dans lequel sont écrites les nouvelles données
        /// les index UID ne bougent pas
        /// </summary>
        private bool FlushCache()
        {


            if (CACHE_INDEX_FLUSHING != -1)
			{
                // FlushCache est toujours en cours, on n'y retourne pas
                log.SetError("FlushCache : Busy");
                return false;
            }
            lock (LO[CACHE_INDEX])
            {
                try
                {
                    // index du cache qui va être flushé
                    CACHE_INDEX_FLUSHING = CACHE_INDEX;
                    // création
                    if (FlushingBw == null)
                    {
                        FlushingBw = new BackgroundWorker();
                        FlushingBw.WorkerSupportsCancellation = false;
                        FlushingBw.WorkerReportsProgress = false;
                        FlushingBw.DoWork += new DoWorkEventHandler(FlushCacheTask);
                        FlushingBw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(CacheFlushingCompleted);
                    }
                    
                    // on prepare la suite pour le prochain flush
                    // mais on peut désormais toujours ecrire ds l'autre
                    // cache car il sera libre avant que l'autre soit plein
                    CACHE_INDEX++;
                    if (CACHE_INDEX == 2)
                        CACHE_INDEX = 0;

                    // puis on lance le thread
                    FlushingBw.RunWorkerAsync();

                }
                catch (Exception fe)
                {
                    log.SetError("FlushCache : {0}",fe.ToString());
                }
            }


            return true;

        }

        /// <summary>
        /// FlushCacheTask
        /// </summary>
        private void FlushCacheTask(object sender, DoWorkEventArgs e)
        {
            Dictionary<UInt64, TDBbinSequenceRecord> cacheToFlush = CacheFlushing();

            if ((cacheToFlush == null) || (_LiveRecordingStream == null))
                return;

            try
            {
                // pour toutes les séquences en cache
                foreach (KeyValuePair<UInt64, TDBbinSequenceRecord> Entry in cacheToFlush)
                {
                    // on transforme la séquence en sequence serializable
                    DBSequenceSerializable TDSQR = Entry.Value.BuildSerializeSequence();
                    // on ecrit tt ça dans le fichier binaire
                    _serializer.Serialize(_LiveRecordingStream, TDSQR);

                }
                _LiveRecordingStream.Flush();
                lock (LO[CACHE_INDEX_FLUSHING])
                {
                    cacheToFlush.Clear();
                }
            }
            catch (Exception ex)
            {
                log.SetError("FlushCacheTask : {0}", ex.ToString());
            }
        }

        private void CacheFlushingCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (e.Cancelled == true)
                {
                    log.SetError("CacheFlushingCompleted : cancel");
                }
                else if (e.Error != null)
                {
                    log.SetError("CacheFlushingCompleted : error " + e.Error.ToString());
                }

                // on clear le cache en cours de flush
                CacheFree( CACHE_INDEX_FLUSHING);

                // c'est fini
                CACHE_INDEX_FLUSHING = -1;
            }
            catch (Exception fe)
            {
                log.SetError("FlushCache : {0}", fe.ToString());
            }

        }

		/// <summary>
		/// SaveRecord
		/// </summary>
		/// <param name="FileName">Nom du fichier final</param>
		public bool SaveRecord(string FileName)
		{
			lock (LO[CACHE_INDEX])
			{
				try
                {
                    // copie du fichier memoire / fichier final
					File.Copy(_LiveRecordingFile, FileName, true);
				}
				catch (Exception ex)
				{
					log.SetError("SaveRecord : error "+ex.ToString());
					return false;
				}
			}

			return true;
		}


		/// <summary>
		/// Dispose
		/// </summary>
		/// <param name="disposing">true si appelé depuis Dispose()</param>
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

		/// <summary>
		/// Dispose
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
