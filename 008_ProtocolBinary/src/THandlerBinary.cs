using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;

namespace ProtocolBinary {
  // Definition of the interface used to load the Library, so that calling side must contain this "callback"
  public interface IHandlerRcvDataBinary {
    /// <summary>
    /// Called once per completed frame, synchronously, while QueueLock is held. On a checksum error
    /// PayloadData is null, but RawData still holds every byte read for that frame, including the
    /// two checksum bytes.
    /// </summary>
    void onRcvData(string strClassIdIn, string strMsgIdIn, bool FirstFrame, bool LastFrame, bool Ack, bool ChkSumError,  byte[] PayloadData, byte[] RawData);
  }

  // Builds an object of the lib, Handler.CS, which needs the interface to interact with ext World
  // Implementation of the library
  public class THandlerBinary : IDisposable {
    // Defintion of fields
    private const byte SYNCHIGH = 0xAA;
    private const byte SYNCLOW = 0xAA;
    /// <summary>
    /// The three flag bits sit in the high length byte. Bits 1-0 of that byte are the top of the
    /// length, and bits 4-2 are ignored.
    /// </summary>
    private const byte FIRST_FRAME = 0x80;
    private const byte LAST_FRAME = 0x40;
    private const byte ACK = 0x20;
    private const byte PAYLOAD_MASK = 0xE0;
    private const byte HIGH_LENGTH = 0x03;

    protected Queue<byte> RawData = null;
    
    private byte CheckSumCalc = 0;
    private byte CheckSumSumCalc = 0;

    private byte ClassId;     // ClassID
    private byte MsgId;       // MsgId
    private byte LMSB;
    private byte LLSB;
    private byte ChkSumFrame;
    private byte ChkSumSumFrame;

    // Info with frame - 1byte
    private bool FirstFrame = false;  // Bit 7
    private bool LastFrame  = false;  // Bit 6
    private bool Ack        = false;  // Bit 5
    // 3 bits unused

    private int PayloadLength; // Payload
    private byte[] PayLoad = null; // length PayloadLength

    /// <summary>
    /// Byte offsets inside a frame. The six-byte header runs from sync to length high, and the
    /// payload starts at offset 6.
    /// </summary>
    private enum MSG_LEN {
      HEADER_HIGH = 0,
      HEADER_LOW = HEADER_HIGH + 1,
      CLASS_ID = HEADER_LOW + 1,
      MSG_ID = CLASS_ID + 1,
      LENGTH_LOW = MSG_ID + 1,
      LENGTH_HIGH = LENGTH_LOW + 1,
      PAYLOAD = LENGTH_HIGH + 1,
      CHECKSUM_MIN = PAYLOAD,
      FRAME_SIZE_MIN = CHECKSUM_MIN + 1
    };

    private enum STATE_MACHINE {
      STALLED = 0,
      HEADER_TO_LENGTH,
      PAYLOAD,
      CHECKSUM
    };
    
    private STATE_MACHINE _StateMachine = STATE_MACHINE.STALLED;
    private Queue<byte> buffer = null;
    private object QueueLock;
    private IHandlerRcvDataBinary objHandlerRcvData;

    // Methods
    private void Decode(Queue<byte> _buffer) {
      // The state machine can progress as far as it can on a stream of data
      // without blocking
      //
      // The sequence is Preamble (State TCP_ACTION_STALLED), ExtractPayload (State
      // TCP_ACTION_PAYLOAD), CheckSum

      bool loop = true;

      // Keeps advancing while a step completes. It stops as soon as a step waits for more bytes,
      // so the next sendData call resumes at the same step.
      while (loop) {
        switch (_StateMachine) {
          case STATE_MACHINE.STALLED:

            // Preamble will only be called once when in state TCP_ACTION_STALLED
            Preamble(_buffer);

            // Continue to next state if there is no data available
            switch (_StateMachine) { // May have changed in Preamble
              case STATE_MACHINE.STALLED:
                loop = _buffer.Count() >= (int)MSG_LEN.FRAME_SIZE_MIN - 1;
                break;

              case STATE_MACHINE.PAYLOAD:
              case STATE_MACHINE.CHECKSUM:
                loop = true;
                break;

              default: break;
            }
            break; // STATE_STALLED

          case STATE_MACHINE.PAYLOAD:
            ExtractPayload(_buffer);

            if (_StateMachine == STATE_MACHINE.CHECKSUM) {
              loop = true;
            }
            else {
              loop = false;
            }
            break;

          case STATE_MACHINE.CHECKSUM:
            CheckSum(_buffer);

            // A whole frame was delivered, so loop again to look for the next frame in the bytes
            // already buffered.
            if (_StateMachine == STATE_MACHINE.STALLED)
              loop = true;
            else
              loop = false;

            break;

          default: break;    
        } // End Switch
      } // End While
    }

    // Here in case of hard reset
    public void AbortDecoding() {
      // Only the state is reset. Bytes of a partial frame already dequeued are lost, and unread
      // bytes stay in the buffer.
      _StateMachine = STATE_MACHINE.STALLED;
    }

    // 8+16bits
    private void Preamble (Queue<byte> _buffer) {
      // Init the Checksum
      CheckSumCalc = 0;
      CheckSumSumCalc = 0;
      // Checksums and raw bytes restart with every sync search, so each frame reports only its own
      // bytes.
      RawData.Clear();

      // May return or stay, blocking, until we have at least the high byte of the size (6) in the buffer
      if (_buffer.Count() < (int)MSG_LEN.FRAME_SIZE_MIN - 1)
        return;

      // Sync header
      byte SyncHeaderHigh = _buffer.Dequeue();
      // A byte that is not sync is dropped, and the state stays STALLED.
      if (SyncHeaderHigh != SYNCHIGH)
        return;
      StreamAnalyseOnLive(SyncHeaderHigh, true);

      byte SyncHeaderLow = _buffer.Dequeue();
      if (SyncHeaderLow != SYNCLOW)
        return;
      StreamAnalyseOnLive(SyncHeaderLow, true);

      // ClassId Byte 3
      ClassId = _buffer.Dequeue();
      StreamAnalyseOnLive(ClassId, true);

      // MsgId Byte 4
      MsgId = _buffer.Dequeue();
      StreamAnalyseOnLive(MsgId, true);

      LLSB = _buffer.Dequeue(); // LSB
      StreamAnalyseOnLive(LLSB, true);

      LMSB = _buffer.Dequeue(); // MSB
      StreamAnalyseOnLive(LMSB, true);

      // Set the frame info
      // LMSB --> FrameType
      FirstFrame = returnProtocolInfoFirstFrame(LMSB);
      LastFrame  = returnProtocolInfoLastFrame(LMSB);
      Ack = returnProtocolInfoAck(LMSB);

      // Extract the payload length
      PayloadLength = (int)returnLEN(LMSB, LLSB);

      // Change state
      if (PayloadLength == 0) {
        PayLoad = new byte[0];
        _StateMachine = STATE_MACHINE.CHECKSUM;
      }
      else {
        _StateMachine = STATE_MACHINE.PAYLOAD;
      }
    }
    
    private void ExtractPayload(Queue<byte> _buffer) {
      // May return or stay, blocking, until we have the # of bytes = lenght in the buffer
      if (_buffer.Count() >= PayloadLength) {
        PayLoad = new byte[PayloadLength];
        for (int i = 0; i < PayloadLength; i++) {
          PayLoad[i] = _buffer.Dequeue();
          StreamAnalyseOnLive(PayLoad[i], true);
        }
        _StateMachine = STATE_MACHINE.CHECKSUM;
      }
    }

    private void CheckSum(Queue<byte> _buffer) {
      // May return or stay, blocking, until we have the right # of bytes in the buffer
      if (_buffer.Count() >= 2) {
        bool ChkSumError = false;
        // Checksum should now be at the head of the queue

        ChkSumFrame = _buffer.Dequeue();
        // The checksum bytes go into RawData but are not summed themselves.
        StreamAnalyseOnLive(ChkSumFrame, false);

        ChkSumSumFrame = _buffer.Dequeue();
        StreamAnalyseOnLive(ChkSumSumFrame, false);

        // ChkSumError
        if ((ChkSumFrame != CheckSumCalc) || (ChkSumSumFrame != CheckSumSumCalc)) {
          ChkSumError = true;
          PayLoad = null;
        }

        // Callback from Handler with MessageType parameter
        objHandlerRcvData.onRcvData(ClassId.ToString("X2"), MsgId.ToString("X2"), FirstFrame, LastFrame, Ack, ChkSumError, PayLoad, BuildRawData());
        
        _StateMachine = STATE_MACHINE.STALLED;
      }
    }

    private void StreamAnalyseOnLive(byte data, bool AddChecksum) {
      if (AddChecksum) {
        // Both sums wrap modulo 256. The first sums the bytes, and the second sums the running
        // first sum. For sync bytes 0xAA, 0xAA this gives 0x54 and 0xFE.
        CheckSumCalc += data;
        CheckSumSumCalc += CheckSumCalc;
      }

      RawData.Enqueue(data);
    }

    private byte[] BuildRawData() {
      return RawData.ToArray();
    }

    private UInt16 returnLEN(byte HB, byte LB) {
      HB &= HIGH_LENGTH;
      UInt16 len = (UInt16)((HB << 8) | (LB & 0xFF));

      return len;
    }

    private bool returnProtocolInfoFirstFrame(byte HB) {
      if ((HB & FIRST_FRAME) == FIRST_FRAME)
        return true;

      return false;
    }

    private bool returnProtocolInfoLastFrame(byte HB) {
      if ((HB & LAST_FRAME) == LAST_FRAME)
        return true;

      return false;
    }

    private bool returnProtocolInfoAck(byte HB) {
      if ((HB & ACK) == ACK)
        return true;

      return false;
    }

    public THandlerBinary() {
      this.buffer = new Queue<byte>();
      this._StateMachine = STATE_MACHINE.STALLED;
      this.RawData = new Queue<byte>();
      this.QueueLock = new Object();
    }

    public void setHandlerRcvData(IHandlerRcvDataBinary objHandlerRcvDataIn) {
      objHandlerRcvData = objHandlerRcvDataIn;
    }

    public void sendData(byte byteArrayIn) {
      // Critical section on Queue
      bool acquiredLock = false;
      try {
        Monitor.Enter(QueueLock, ref acquiredLock);
        buffer.Enqueue(byteArrayIn);
        Decode(this.buffer);
      }
      finally {
        if (acquiredLock)
          Monitor.Exit(QueueLock);
      }
    }

    public void sendData(byte[] byteArrayIn) {
      // Critical section on Queue
      bool acquiredLock = false;
      try {
        Monitor.Enter(QueueLock, ref acquiredLock);
        // Loads the Queue
        int n;
        for (n = 0; n < byteArrayIn.Length; n++) {
          buffer.Enqueue(byteArrayIn[n]);
        }

        // Decoding runs under QueueLock, so only one caller at a time advances the state machine.
        Decode(this.buffer);
      }
      finally {
        if (acquiredLock) 
          Monitor.Exit(QueueLock);
      }
    }

    public void Dispose() {
      // Only drops the receiver reference. Buffers and state are left as they are.
      objHandlerRcvData = null;
    }
  }
}
