/*
 * Wraps a SerialPort as an ASCII text channel: bytes arriving on the port are decoded and appended
 * to a buffer, and after each append NewLineEvent is raised so a listener can pull finished text
 * with GetChunck. Buffer writes and reads share one lock, and the event is raised while that lock
 * is held, so a handler calling GetChunck on the same thread re-enters the lock instead of
 * blocking. Send writes a string followed by "\n".
 */
using System;
using System.IO.Ports;
using System.Text;

namespace Tools
{
    public class TGenericSerialPort : IDisposable
    {
        private static ErrorIO log = new ErrorIO((int)ApplicationSystem.GroupID.MANAGER, (int)ApplicationSystem.ID.SERIAL_PORT, Vortex.Collect);
        private SerialPort SP;

        public TGenericSerialPort(string strNameComIn, int strBaudRateIn, int strDataBitsIn, Parity strParityIn, StopBits strStopBitsIn, int strReadTimeoutIn, int strWriteTimeoutIn)
        {
            SP = new SerialPort();
            SP.PortName = strNameComIn;
            SP.BaudRate = strBaudRateIn;
            SP.Parity = strParityIn;
            SP.DataBits = strDataBitsIn;
            SP.StopBits = strStopBitsIn;
            SP.ReadTimeout = strReadTimeoutIn;
            SP.WriteTimeout = strWriteTimeoutIn;
            SP.Handshake = Handshake.None;
            SP.NewLine = Environment.NewLine;
        }

        public bool Open()
        {
            try
            {
                // The receive handler is attached here and detached in Close, so repeated Open and
                // Close pairs do not stack handlers.
                SP.DataReceived += new SerialDataReceivedEventHandler(SP_DataReceived);
                SP.Open();
                return true;
            }
            catch (Exception ex)
            {
                log.SetError("TGenericSerialPort : [open] " + ex.ToString());
                return false;
            }
        }

        public bool Close()
        {
            try
            {
                SP.DataReceived -= new SerialDataReceivedEventHandler(SP_DataReceived);
                SP.Close();
                return true;
            }
            catch (Exception ex)
            {
                log.SetError("TGenericSerialPort : [close] " + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Text received but not yet taken by GetChunck; only touched under SerialObjCtrlLock.
        /// </summary>
        StringBuilder strBBuffer = new StringBuilder();
        object SerialObjCtrlLock = new object();
        public bool GetChunck(ref string Line, string[] sep)
        {
            lock (this.SerialObjCtrlLock)
            {
                int IndexColler = -1;
                int IndexFind = -1;
                string strbuffer;
                // Returns false only when nothing is buffered; otherwise true, even if no
                // separator was found and Line is left unchanged.
                if (strBBuffer.Length == 0) return false;
                strbuffer = strBBuffer.ToString();
                // Keeps the furthest-right occurrence among all separators, e.g. buffer "A;B\nC"
                // with "\n" and ";" gives index 3.
                foreach (string sepTest in sep)
                {
                    IndexColler = strbuffer.LastIndexOf(sepTest);
                    if (IndexColler != -1)
                    {
                        if (IndexColler > IndexFind)
                        {
                            IndexFind = IndexColler;
                        }
                    }
                }
                if (IndexFind > 0)
                {
                    Line = strbuffer.Substring(0, IndexFind);
                    // Only the text before the separator is removed, so "A;B\nC" yields "A;B" and
                    // leaves "\nC"; the separator becomes the first character of the next chunk,
                    // and a separator alone at index 0 is never taken out.
                    strBBuffer.Remove(0, IndexFind);
                }
                return true;
            }
        }

        public event NewLine NewLineEvent;

        /// <summary>
        /// DataReceived is raised on a secondary thread, so this method and the NewLineEvent
        /// handlers run off the caller's thread.
        /// </summary>
        public void SP_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            int nbByteToRead = 1;
            lock (this.SerialObjCtrlLock)
            {
                // The port may have been closed between the event firing and this lock being
                // taken; then nothing is read.
                if (SP.IsOpen == false)
                {
                    return;
                }
                nbByteToRead = SP.BytesToRead;
                byte[] bytearray = new byte[nbByteToRead];
                // Read returns how many bytes were actually read, and only that many are decoded;
                // ASCII decoding turns bytes above 127 into "?".
                if ((nbByteToRead = SP.Read(bytearray, 0, nbByteToRead)) == 0)
                {
                    return;
                }
                strBBuffer.Append(Encoding.ASCII.GetString(bytearray, 0, nbByteToRead));
                NewLineEventArgs eLine = new NewLineEventArgs();
                eLine.Line = "";
                // The event carries an empty Line; listeners take the data through GetChunck.
                NewLineEvent(this, eLine);
            }
        }

        public bool Send(string Line)
        {
            try
            {
                // The "\n" terminator is added here, independent of the port's NewLine setting.
                byte[] WriteBuffer = Encoding.ASCII.GetBytes((Line + "\n"));
                SP.Write(WriteBuffer, 0, WriteBuffer.Length);
                return true;
            }
            catch (Exception ex)
            {
                log.SetError("TGenericSerialPort : [Send] " + ex.ToString());
                return false;
            }
        }

        #region IDisposable Membres

        /// <summary>
        /// Disposing the SerialPort also closes it; the field is nulled so later calls skip it.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (SP != null)
                {
                    SP.Dispose();
                    SP = null;
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        #endregion
    }
}
