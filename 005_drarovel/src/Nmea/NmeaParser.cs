/*
 * Reads NMEA sentences from a file one at a time, parses each into a message, optionally keeps
 * only chosen sentence IDs, and groups the kept messages into timestamped sequences inside a log.
 * InitParser must run before any start call, because it creates the stream reader and the log that
 * the parse loop uses. The loop runs until end of stream, a pause request or cancellation. It
 * raises Started, then Progress for each line and Error for each failing line, and finally
 * whichever of Finished, Paused and Aborted apply. While a parse is running, the _ParseInProgress
 * flag turns start and restart calls into no-ops.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using drarovel.IO;
using drarovel.Nmea.Messages;
using drarovel.Logging;
using System.Threading;
using System.Threading.Tasks;


namespace drarovel.Nmea
{
    public class NmeaParser : IDisposable
    {
        private bool _ParseInProgress;
        private NmeaLog _Log;
        private NmeaStreamReader _Stream;
        /// <summary>
        /// Set by Pause() and by an Error handler's answer, read by the loop before each line, and
        /// cleared by InitParser and the start methods.
        /// </summary>
        private bool _Pause;
        private Task _ParserTask;
        private ESentenceID[] _SequenceTrigger;
        private List<ESentenceID> _ListId;

        private event EventHandler<ParserEventArgs> _Paused;
        public event EventHandler<ParserEventArgs> Paused
        {
            add { _Paused += value; }
            remove { _Paused -= value; }
        }
        private event EventHandler<ParserEventArgs> _Started;
        public event EventHandler<ParserEventArgs> Started
        {
            add { _Started += value; }
            remove { _Started -= value; }
        }
        private event EventHandler<ParserFinishedEventArgs> _Finished;
        public event EventHandler<ParserFinishedEventArgs> Finished
        {
            add { _Finished += value; }
            remove { _Finished -= value; }
        }
        private event EventHandler<ParserExceptionEventArgs> _Error;
        public event EventHandler<ParserExceptionEventArgs> Error
        {
            add { _Error += value; }
            remove { _Error -= value; }
        }
        private event EventHandler<ParserProgressEventsArgs> _Progress;
        public event EventHandler<ParserProgressEventsArgs> Progress
        {
            add { _Progress += value; }
            remove { _Progress -= value; }
        }
        private event EventHandler<ParserEventArgs> _Aborted;
        public event EventHandler<ParserEventArgs> Aborted
        {
            add { _Aborted += value; }
            remove { _Aborted -= value; }
        }
        public IReadOnlyList<ESentenceID> SequenceTrigger
        {
            get { return _SequenceTrigger; }
            set
            {
                // Each ID is tested by building a message of that type. Sequence splitting
                // compares timestamps, so IDs without them are rejected. The array is only
                // replaced after every ID passes, so a failed set keeps the old triggers.
                for (int i = 0; i < value.Count; ++i)
                {
                    var m = MessageFactory.Create(value[i]);
                    if (!m.ContainsTimestamp) throw new InvalidOperationException("Sequence trigger message must contains timestamp");
                }
                _SequenceTrigger = value.ToArray();
            }
        }
        private CancellationToken localcanceltoken;

        public NmeaParser()
        {
            SequenceTrigger = new[] {ESentenceID.GGA, ESentenceID.RMC};

            // Empty handlers keep each event non-null, so ParseProcess can raise them without null
            // checks.
            _Started += (e, m) => { };
            _Paused += (e, m) => { };
            _Error += (e, m) => { };
            _Finished += (e, m) => { };
            _Progress += (e, m) => { };
            _Aborted += (e, m) => { };

        }
        public void InitParser(string filepath)
        {
            // The old reader is closed and the log replaced, so results from an earlier file are
            // dropped.
            _Stream?.Dispose();
            _Stream = new NmeaStreamReader(filepath);
            _Log = new NmeaLog();
            _Pause = false;
        }
        public void LoadFilter(List<ESentenceID> LId)
        {
            // The list is stored as given, not copied. A null or empty list lets every sentence
            // through.
            _ListId = LId;
        }

        public void StartAsync(CancellationToken canceltoken)
        {
            if(!_ParseInProgress)
            {
                _Pause = false;
                // Kept so the loop can check cancellation between lines.
                this.localcanceltoken = canceltoken;
                _ParserTask = new Task(() => { ParseProcess(); }, canceltoken, TaskCreationOptions.LongRunning);
                _ParserTask.Start();
            }
        }
        public void StartSync(CancellationToken canceltoken)
        {
            if (!_ParseInProgress)
            {
                _Pause = false;
                this.localcanceltoken = canceltoken;
                _ParserTask = new Task(() => { ParseProcess(); }, canceltoken, TaskCreationOptions.LongRunning);
                // Runs ParseProcess on the calling thread, so this returns only after the loop
                // stops.
                _ParserTask.RunSynchronously();
            }
        }
        public void Wait()
        {
            _ParserTask.Wait();
        }

        public void Pause()
        {
            // Only sets the flag. The line being parsed finishes and the loop then exits and
            // raises Paused. The reader keeps its position, so a later start continues from the
            // next line.
            _Pause = true;
        }
      
        public void RestartSync(CancellationToken canceltoken)
        {
            if(!_ParseInProgress)
            {
                // Waits for the previous run to end and disposes its task before a new one is
                // created.
                _ParserTask.Wait();
                _ParserTask.Dispose();
                this.localcanceltoken = canceltoken;
                _ParserTask = new Task(() => { ParseProcess(); }, canceltoken, TaskCreationOptions.LongRunning);
                StartSync(canceltoken);
            }
        }

        public void RestartAsync(CancellationToken canceltoken)
        {
            if (!_ParseInProgress)
            {
                _ParserTask.Wait();
                _ParserTask.Dispose();
                this.localcanceltoken = canceltoken;
                _ParserTask = new Task(() => { ParseProcess(); }, canceltoken, TaskCreationOptions.LongRunning);
                StartAsync(canceltoken);
            }
        }



        private void ParseProcess()
        {
            _ParseInProgress = true;
            _Started(this, ParserEventArgs.Empty);
            while(!_Stream.EndOfStream && !_Pause && !localcanceltoken.IsCancellationRequested)
            {
                try
                { 
                    ParseLine();
                }
                catch(Exception e)
                {
                    Logger.Instance.ErrorFormat("Line {0}: {1}", _Stream.CurrentLine, e.Message);
                    var m = new ParserExceptionEventArgs(e, _Stream.CurrentLine);
                    _Error(this, m);
                    // If an Error handler sets Pause on the args, the loop stops. Otherwise
                    // parsing goes on with the next line.
                    _Pause = m.Pause;
                }
            }
            // The three checks are independent. For example, a pause requested on the last line
            // raises both Finished and Paused.
            if (_Stream.EndOfStream) _Finished(this, new ParserFinishedEventArgs(_Log));
            if (_Pause) _Paused(this, ParserEventArgs.Empty);
            if (localcanceltoken.IsCancellationRequested) _Aborted(this, ParserEventArgs.Empty);
            
            _ParseInProgress = false;
        }
        private void ParseLine()
        {
            var message = _Stream.ReadNMEAMessage();
            // The current line number goes with the raw text. A null result is skipped without an
            // error, but Progress is still raised.
            var msg = Message.Parse(_Stream.CurrentLine, message);

            if (msg != null)
            {
                if ((_ListId != null && _ListId.Count > 0 && _ListId.Contains(msg.SentenceId)) || _ListId == null || (_ListId.Count == 0))
                {
                    if (SequenceTrigger.Contains(msg.SentenceId))
                    {
                        // If GGA and RMC both arrive stamped 12:00:01, they share one sequence,
                        // and a GGA at 12:00:02 opens a new one. A current sequence with no
                        // timestamp, as in a fresh log, always gives way. Non-trigger messages
                        // join whichever sequence is current.
                        if (_Log.CurrentSequence.Timestamp == null || msg.Timestamp != _Log.CurrentSequence.Timestamp)
                        {
                            _Log.NewSequence();
                        }
                    }
                    _Log.Add(msg);
                }
            }
            _Progress(this, new ParserProgressEventsArgs(_Stream));
        }

        #region IDisposable Support
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool dispose)
        {
            if (dispose)
            {
                if (_ParserTask != null)
                {
                    // Blocks until any running parse ends, so pausing or cancelling first avoids
                    // waiting for the whole file.
                    _ParserTask.Wait();
                    _ParserTask.Dispose();
                    _ParserTask = null;
                }
                _Stream?.Dispose();
                _Stream = null;
            }
        }
        #endregion
    }
}
