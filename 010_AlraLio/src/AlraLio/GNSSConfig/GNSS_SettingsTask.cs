/*
 * Abstract base for device settings helpers. It holds the target device, a set of send delegates
 * chosen by the device's text or binary mode, an auto-reset wait handle and a Task<bool> slot for
 * command sequences run by subclasses. Subclasses signal finish, ready and error through the Fire
 * methods, and they get configuration replies by overriding EventReceivedFWCfgParam, which
 * RegisterOnEvents hooks to the device's supervisor. SetDevice swaps the device and chooses the
 * delegates again.
 */
using System;
using System.Threading.Tasks;
using System.Threading;
using AlraLio.Utils;
using AlraLio.Data;

namespace AlraLio.GNSSConfig
{
    /// <summary>
    /// Implements IDisposable to release the wait handle.
    /// </summary>
    public abstract class GNSS_SettingsTask : IDisposable
    {
        // Control Events -----------------------------------------------------------------------
        /// <summary>
        /// Evento che segnala la fine del task
        /// </summary>
        public delegate void                    OnFinish_del(object sender, EventArgs e);
        /// <summary>
        /// Every event gets an empty handler in the constructor, so the Fire methods can invoke it
        /// without a null check even when nobody has subscribed.
        /// </summary>
        protected event OnFinish_del            OnFinish;
        protected void FireOnFinishEv(object sender) { OnFinish(sender, new EventArgs()); }

        /// <summary>
        /// Evento che segnala il task è pronto per eseguire un comando
        /// </summary>
        public delegate void                    OnReady_del(object sender, EventArgs e);
        protected event OnReady_del             OnReady;
        protected void FireOnReadyEv(object sender) { OnReady(sender, new EventArgs()); }

        /// <summary>
        /// Evento che segnala il task ha generato un errore
        /// </summary>
        public delegate void                    OnError_del(object sender, EventArgs e);
        protected event OnError_del             OnError;
        protected void FireOnErrorEv(object sender) { OnError(sender, new EventArgs()); }
                
        protected delegate void                 NextAction(object sender, EventArgs e);
        

        /// <summary>
        /// Set by InitCommands from NMEACmdUtils or LandeVioCmdUtils, so subclasses can call these
        /// without checking the device mode.
        /// </summary>
        protected Action<TDevice, ushort, uint> _WriteCommand;
        protected Action<TDevice, ushort>       _ReadCommand;
        protected Action<TDevice>               _SaveCommand;
        protected Action<TDevice>               _ResetCommand;

        
        /// <summary>
        /// Auto-reset: each Set releases one waiting thread and then resets on its own, so each
        /// wait is matched by one signal.
        /// </summary>
        protected EventWaitHandle               _obj_WaitEvent;
        private TDevice _device;
        /// <summary>
        /// Holds a subclass's running command sequence; this class never assigns it.
        /// </summary>
        protected Task<bool>                    SendCmdTask;

        public GNSS_SettingsTask(TDevice device)
        {
            _device = device;
            
            // Runs before anything can fire the events, which is what keeps them non-null.
            InitializeEvents();
            
            _obj_WaitEvent = new EventWaitHandle(false, EventResetMode.AutoReset);
            // Needs _device to be set first, because it reads DeviceMode.
            InitCommands();
        }

        private void InitializeEvents()
        {
            this.OnReady  += (object param0, EventArgs param1) => { return; };
            this.OnError  += (object param0, EventArgs param1) => { return; };
            this.OnFinish += (object param0, EventArgs param1) => { return; };
        }

        /// <summary>
        /// A seconda della modalita' corrente assegno i comandi di invio all'altro membro del dispositivo TDevice in maniera opportuna
        /// </summary>
        protected void InitCommands()
        {
            // Text mode uses the NMEA command helpers; every other mode uses the binary helpers.
            if (_device.DeviceMode == TDevice.EDeviceMode.E_DEVICE_MODE_TEXT)
            {
                _WriteCommand  = NMEACmdUtils.SendNMEAWriteCommand;
                _ReadCommand   = NMEACmdUtils.SendNMEAReadCommand;
                _SaveCommand   = NMEACmdUtils.SendSaveParCommand;
                _ResetCommand  = NMEACmdUtils.SendResetCommand;
            }
            else
            {
                _WriteCommand   = LandeVioCmdUtils.SendBinaryWriteCommand;
                _ReadCommand    = LandeVioCmdUtils.SendBinaryReadCommand;
                _SaveCommand    = LandeVioCmdUtils.SendSaveCommand;
                _ResetCommand   = LandeVioCmdUtils.SendResetCommand;
            }
        }
        
        /// <summary>
        /// Subclasses choose when to subscribe; if the handler is not overridden, the base version
        /// throws NotImplementedException on each received parameter.
        /// </summary>
        protected virtual void RegisterOnEvents()
        {
            _device.objDBSupervisor._RcvFWCfgParam += EventReceivedFWCfgParam;
        }

        /// <summary>
        /// Unsubscribes from the current _device's supervisor, so call it before SetDevice replaces
        /// the device, or the handler stays attached to the old one.
        /// </summary>
        protected virtual void DeregisterFromEvents()
        {
            _device.objDBSupervisor._RcvFWCfgParam -= EventReceivedFWCfgParam;
        }

        /// <summary>
        /// Evento che viene scatenato alla ricezione dei parametri di configurazione
        /// </summary>
        public virtual void EventReceivedFWCfgParam(object sender, DeviceEventArgs e)
        {
            throw new NotImplementedException("You must implement EventReceivedFWCfgParam in your subclass of GNSS_SettingsTask");
        }

        /// <summary>
        /// Setting the current device
        /// </summary>
        public virtual bool SetDevice(TDevice device)
        {
            // The base version always returns true; the form treats false from an override as a
            // device that is not connected.
            _device = device;    
            InitCommands();
            return true;
        }

        
        #region Dispose pattern 
        /// <summary>
        /// The wait handle is released only on managed disposal, and setting it to null makes a
        /// second Dispose do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_obj_WaitEvent != null)
                {
                    _obj_WaitEvent.Dispose();
                    _obj_WaitEvent = null;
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
