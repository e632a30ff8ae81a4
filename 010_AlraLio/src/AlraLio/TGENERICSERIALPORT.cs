/*
 * Wraps a SerialPort that collects the incoming bytes as ASCII in strBBuffer and lets a subscriber
 * know more data has come. SP_DataReceived reads every available byte under SerialObjCtrlLock,
 * appends them, and raises NewLineEvent with an empty Line. The subscriber then calls GetChunck,
 * which takes the same lock and removes text up to the last separator. On Mono, Open also starts a
 * polling thread that calls SP_DataReceived itself. Send writes ASCII text with a "\n" appended.
 */
using System;
using System.IO.Ports;
using System.Text;
using Tools;

namespace AlraLio
{
    public class TGenericSerialPort : IDisposable
    {
        private SerialPort SP;
        public event NewLine NewLineEvent;
        /// <summary>
        /// Text that has arrived but has not been taken by GetChunck yet; only read or changed
        /// under SerialObjCtrlLock.
        /// </summary>
        private StringBuilder strBBuffer = new StringBuilder();
        private Object SerialObjCtrlLock = new Object();

        public TGenericSerialPort(String strNameComIn, int strBaudRateIn, int strDataBitsIn, Parity strParityIn, StopBits strStopBitsIn, int strReadTimeoutIn, int strWriteTimeoutIn)
        {
            SP = new SerialPort();
            SP.PortName = strNameComIn; SP.BaudRate = strBaudRateIn; SP.Parity = strParityIn; SP.DataBits = strDataBitsIn; SP.StopBits = strStopBitsIn; SP.ReadTimeout = strReadTimeoutIn; SP.WriteTimeout = strWriteTimeoutIn;
            SP.Handshake = Handshake.None;      // Flow control
            // SerialPort uses this only for ReadLine and WriteLine; Send adds its own "\n".
            SP.NewLine = System.Environment.NewLine;
         }

        /// <summary>
        /// The handler is attached before opening so the first data is not missed. An open failure
        /// is reported and returns false.
        /// </summary>
        public bool Open()
        {
            try
            {
                SP.DataReceived += new SerialDataReceivedEventHandler(SP_DataReceived);
                SP.Open();
                // Mono's SerialPort never raises DataReceived: a thread polls the port instead
                if (Type.GetType("Mono.Runtime") != null)
                    new System.Threading.Thread(PollDataReceived) { IsBackground = true }.Start();
            }
            catch (System.Exception ex) { AppSettings.News(AppEnv.AppModule.TEST_PLAN, "TGenericSerialPort : [open] " + ex.ToString()); return false; }
            return true;
        }
        /// <summary>
        /// Calls SP_DataReceived while bytes wait in the port, until the port is closed.
        /// </summary>
        private void PollDataReceived()
        {
            // A background thread, so it never keeps the process alive. Any exception, such as the
            // port being closed between checks, ends the loop silently.
            try
            {
                while (SP.IsOpen)
                {
                    if (SP.BytesToRead > 0) { SP_DataReceived(SP, null); }
                    else { System.Threading.Thread.Sleep(10); }
                }
            }
            catch (System.Exception) { }
        }
        public bool Close()
        {
            try
            {
                SP.DataReceived -= new SerialDataReceivedEventHandler(SP_DataReceived); // demi tour quand meme ...
                SP.Close();
            }
            catch (System.Exception ex) { AppSettings.News(AppEnv.AppModule.TEST_PLAN, "TGenericSerialPort : [close] " + ex.ToString()); return false; }

            return true;
        }
        /// <summary>
        /// Returns text that ends just before the last occurrence of any separator and leaves that
        /// separator at the front of the buffer. For example, buffer "A\nB\nC" with "\n" gives Line
        /// "A\nB" and leaves "\nC". It returns false only when the buffer is empty; when there is
        /// no usable separator it returns true and leaves Line unchanged.
        /// </summary>
        public bool GetChunck(ref String Line, String [] sep)
        {
            lock (SerialObjCtrlLock)
            {
                int index, Max;
                Max = -1;

                if (strBBuffer.Length == 0) { return false; }

                String Temp = strBBuffer.ToString();

                foreach (String Current in sep)
                {
                     index = Temp.LastIndexOf(Current);

                     if ((index != -1) && (index > Max))        {  Max = index; }            // Get the separator position
                          
                }

                // A separator at index 0 gives Max 0, so nothing is taken until a later separator
                // comes in.
                if (Max > 0) { Line = Temp.Substring(0, Max); strBBuffer.Remove(0, Max); } // Get the available slice
            }
            return true;
        }

        public void SP_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {


            // Runs on SerialPort's event thread, or on the polling thread under Mono.
            int ByteNum = 0, BytesToRead = 1;
            lock (SerialObjCtrlLock)
            {
                if (SP.IsOpen)
                {
                    BytesToRead = SP.BytesToRead;
                    byte[] buffer = new byte[BytesToRead];
                    ByteNum = SP.Read(buffer, 0, BytesToRead);

                    if (ByteNum == 0) { return; }

                    // Decodes as ASCII, so any byte above 127 becomes '?'.
                    strBBuffer.Append(System.Text.Encoding.ASCII.GetString(buffer, 0, ByteNum));
                    // declenche un evenement pour indiquer que l'on a recu une nouvelle ligne. 
                    // Passer le buffer a l'evenement via un ma classe juste un bon vieux data container qui derive de EventArgs
                    NewLineEventArgs args = new NewLineEventArgs();
                    args.Line = "";
                    // The delegate is copied before the null check so an unsubscribe from another
                    // thread cannot null it in between. The handler runs while the lock is still
                    // held.
                    NewLine handler = NewLineEvent;
                    if (handler != null) { handler(this, args); }
                }
            }
        }

        public bool Send(String Line)
        {
      
            try
            {
                // The "\n" ending is added here, so callers pass the command without a line
                // ending.
                byte[] out0 = System.Text.Encoding.ASCII.GetBytes(Line + "\n");
                SP.Write(out0, 0, out0.Length);

            }
            catch (System.Exception ex) { AppSettings.News(AppEnv.AppModule.TEST_PLAN, "TGenericSerialPort : [Send] " + ex.ToString()); return false; }
            
            return true;
        }

        #region IDisposable Members
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (SP != null)
                {
                    // Disposing the SerialPort also closes it. Setting SP to null makes a second
                    // call skip this step.
                    SP.Dispose();
                    SP = null;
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
