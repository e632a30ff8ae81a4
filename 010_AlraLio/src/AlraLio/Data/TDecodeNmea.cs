/*
 * Turns raw bytes or text from a GNSS receiver into checksum-verified NMEA messages and passes
 * each one to a refresh handler. Input is added to a shared StringBuilder. decodeData cuts out
 * every complete line, splits it at '$' into sentences and hands each to buildMessageNmea, which
 * checks the XOR checksum from calcCrc. processMessage then looks up the command id and invokes
 * the handler. Device must be set before data arrives, because several steps use it and any
 * exception there is only logged.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using AlraLio.Utils;
using AlraLio.Data;
using log4net;
using DataArray = Tools.Data.DataArray;
using Tools;

namespace AlraLio.Data
{
  public class TDecodeNmea
  {
    private ILog log = LogManager.GetLogger("TDecodeNmea");

    public delegate void DelRefreshNmeaDataBaseEventHandler(TMessage objMessageIn);
    /// <summary>
    /// One delegate backs both the public property and the private event. processMessage invokes it
    /// with no null check, so it must never hold null.
    /// </summary>
    private DelRefreshNmeaDataBaseEventHandler refreshNmeaDataBaseHandler;  // eventRefreshNMEADataBase
    public DelRefreshNmeaDataBaseEventHandler EventRefreshNmeaDataBase
    {
      get { return refreshNmeaDataBaseHandler; }
      // Assigning here replaces every handler at once, unlike the event accessors below, which
      // combine with or remove from the existing list.
      set { refreshNmeaDataBaseHandler = value; }
    }


    private StringSplitter splitter;

    /// <summary>
    /// Holds text that has been received but not yet decoded. A trailing partial sentence stays
    /// here until its line end arrives.
    /// </summary>
    private StringBuilder strBBuffer = null;
    /// <summary>
    /// Largest StringBuilder capacity seen so far, so each growth is logged only once.
    /// </summary>
    private int currentBuilderCapacity;
    private TDevice objDevice;
    public TDevice Device
    {
      set { objDevice = value; }
      get { return objDevice; }
    }

    /// <summary>
    /// Counts sentences that contain the configured trigger text, and only when the device is not
    /// in live mode.
    /// </summary>
    public ulong NbSeqDetected { get; set; }

    private TSession objSession;
    private List<string> UnknownNMEAMessage = null;

    /// <summary>
    /// E_INDEX_MESSAGE values are positions in this array, so the two must stay in the same order.
    /// </summary>
    private static string[] vecMessage = { "No Fix", "Fix Valid", "Diff On" };

    private enum E_INDEX_MESSAGE
    {
      E_MES_NO_FIX,
      E_MES_FIX_VALID,
      E_MES_DIFF_ON
    }

    public TDecodeNmea(FormLogView formLogViewIn, TSession objSessionIn)
    {

      currentBuilderCapacity = 4000;
      strBBuffer = new StringBuilder(currentBuilderCapacity);
      splitter = new StringSplitter(50);

      // Init refreshNmeaDataBaseHandler with an empty lambda method that do not modify anything so that no need to check if this event is null or not
      refreshNmeaDataBaseHandler = (objMessageIn) => {};

      objDevice = null;
      objSession = objSessionIn;
      NbSeqDetected = 0;
      UnknownNMEAMessage = new List<string>();
    }

    /// <summary>
    /// Add NMEA data to build a complete message
    /// </summary>
    /// <param name="bufferIn">Received bytes</param>
    /// <param name="nSizeIn">Number of bytes to take from the buffer</param>
    public void addData(byte[] bufferIn, int nSizeIn)
    {
      if (bufferIn != null && nSizeIn > 0)
      {
        // ASCII decoding takes bytes from offset 0 only, and turns bytes above 0x7F into '?'.
        strBBuffer.Append(Encoding.ASCII.GetString(bufferIn, 0, nSizeIn));
        // The Capacity property is read through reflection.
        PropertyInfo bufferCap = strBBuffer.GetType().GetProperty("Capacity");
        if ((int)bufferCap.GetValue(strBBuffer) > currentBuilderCapacity)
        {
          currentBuilderCapacity = (int)bufferCap.GetValue(strBBuffer);
          log.DebugFormat("StrBBuffer capacity increased to {0}", (int)bufferCap.GetValue(strBBuffer));
        }

      }
      // Runs even when nothing was appended, so an empty or null call just scans the buffer again.
      decodeData();
    }

    public void addData(string strBufferIn)
    {
      if (strBufferIn != null && strBufferIn.Length > 0)
      {
        strBBuffer.Append(strBufferIn);
        PropertyInfo bufferCap = strBBuffer.GetType().GetProperty("Capacity");
        if ((int)bufferCap.GetValue(strBBuffer) > currentBuilderCapacity)
        {
          currentBuilderCapacity = (int)bufferCap.GetValue(strBBuffer);
          log.DebugFormat("stringbuilder strBBuffer capacity = {0}",(int)bufferCap.GetValue(strBBuffer));
        }

      }
      decodeData();
    }

    private void decodeData()
    {
      string str_nmea;
      int i_index_debut = 0;
      int i_index_fin = 0;
      try
      {
        // Checks the whole buffer before any trimming. While the text remains in the buffer, each
        // call that finds it calls StartTTFF again.
        if (strBBuffer.ToString().IndexOf("PSTMVER") != -1 && AppSettings.Tester.PSTMVERinString )
        {
          AppSettings.Trace(AppEnv.AppModule.GPS_DATA, "Teseo-Suite: $PSTMVER");
          objDevice.StartTTFF();
          
        }
        // The first start marker and the last line-end marker together bound all complete lines
        // now in the buffer.
        i_index_debut = strBBuffer.ToString().IndexOf(DataArray.vecData[(int)DataArray.E_INDEX_BUFFER.STR_START_DOLLAR]);
        i_index_fin = strBBuffer.ToString().LastIndexOf(DataArray.vecData[(int)DataArray.E_INDEX_BUFFER.STR_LN]);


        // With no complete line, nothing is removed and the text waits for more input.
        if (i_index_debut != -1 && i_index_fin != -1 && i_index_fin > i_index_debut)
        {
          try
          {
            int i1 = 0;
            int i2;
            str_nmea = strBBuffer.ToString().Substring(i_index_debut, i_index_fin - i_index_debut);
            // Cuts the text at each '$'. For example, "$A*00\r\n$B*11" gives "$A*00\r\n" and
            // "$B*11".
            while ((i1 != -1) && (-1 < str_nmea.IndexOf('$', i1)))
            {
              i2 = str_nmea.IndexOf('$', i1 + 1);
              if (-1 < i2)
              {
                buildMessageNmea(str_nmea.Substring(i1, i2 - i1));
              }
              else
              {
                buildMessageNmea(str_nmea.Substring(i1, str_nmea.Length - i1));
              }
              i1 = i2;
            }
          }
          catch (Exception e)
          {
            log.Error(e.ToString());
          }
          // Drops everything up to and including the last line end, together with any text before
          // the first start marker.
          strBBuffer.Remove(0, i_index_fin + 1);

        }
      }
      catch (Exception ex)
      {
        log.Error("Error while decoding NMEA.", ex);
      }

    }

    private void buildMessageNmea(string strMessage)
    {
      // TrimEnd removes the line-end characters, so the checksum is the final token.
      strMessage = strMessage.TrimEnd();
      if (Device.ReplayType != TDevice.EReplayType.E_LIVE && strMessage.Contains(Tools.AppSettings.Settings.GNSS.NMEATrigger))
      {
        NbSeqDetected++;
      }
      try
      {
        string strGeneratedCrc;
        int nMsgCount;
        var lstFrame = new string[2];
        // A sentence with no '*' is logged and dropped without reaching the handler.
        int i_end = strMessage.IndexOf('*');
        if (i_end == -1)
        {
          log.Error("No Checksum in the frame : " + strMessage);
          return;
        }
        try
        {
          lstFrame[0] = strMessage.Substring(0, i_end);
          lstFrame[1] = strMessage.Substring(i_end + 1, strMessage.Length - 1 - i_end);
        }
        catch (IndexOutOfRangeException ex)
        {
          log.Error(ex.ToString());
        }
        catch (System.ArgumentOutOfRangeException ex)
        {
          log.Error(ex.ToString());
        }

        var objMessage = new TMessage();
        // Field 0 is the sentence id. The remaining fields follow in order.
        nMsgCount = splitter.Split(lstFrame[0], ',');

        if (splitter.Results[0].Equals("$PSTMDRSENMSG"))
        {
          // For $PSTMDRSENMSG, the numeric second field selects the id from the device's table. If
          // the number is not in the table, MessageId keeps its default.
          UInt16 nmaddp7 = UInt16.Parse(splitter.Results[1]);
          if (objDevice.NMEAConfiguration.DNMEAListofDRSENMSG.ContainsKey(nmaddp7))
            objMessage.MessageId = objDevice.NMEAConfiguration.DNMEAListofDRSENMSG[nmaddp7];
        }
        else
        {
          objMessage.MessageId = splitter.Results[0];
        }
        for (int i = 1; i < nMsgCount; ++i)
        {
          objMessage.LstFields.Add(splitter.Results[i]);
        }
        // The checksum text is added as the last field, after the data fields.
        objMessage.LstFields.Add(lstFrame[1]);


        // The leading character is skipped and everything before '*' is XORed. The received
        // checksum is upper-cased so lowercase hex still matches.
        strGeneratedCrc = calcCrc(lstFrame[0].Substring(1));

        if (strGeneratedCrc == lstFrame[1].ToUpper())
        {
          objMessage.Message = strMessage;
          processMessage(objMessage);
        }
        else
        {
          log.ErrorFormat("CRC KO: {0}", objMessage.MessageId);

        }

      }

      catch (Exception e)
      {
        log.Error("Exception in buildMessageNmea.", e);
      }
    }

    /// <summary>Resolves the command id of the received message and forwards it
    /// to the refresh handler. Unknown messages are forwarded as "$UNKNOWN".
    /// </summary>
    /// <param name="objMessage">Message that should be processed.</param>
    private void processMessage(TMessage objMessage)
    {
      try
      {
        objMessage.CompoundID = objDevice.NMEAConfiguration.GetCommandId(objMessage.MessageId);
        // 65535 marks an id the configuration does not know. The message is replaced by a
        // "$UNKNOWN" message whose only field is the raw sentence.
        if (objMessage.CompoundID == 65535)
        {
          objMessage.CompoundID = 0;
          var tmpMsg = new TMessage();
          tmpMsg.MessageId = "$UNKNOWN";
          tmpMsg.Message = objMessage.Message;
          tmpMsg.LstFields = new List<string>();
          tmpMsg.LstFields.Add(objMessage.Message);
          objMessage = tmpMsg;
        }
      }
      catch (Exception e)
      {
        log.Error("Exception in processMessage.", e);
      }
     
      // Runs even if the lookup threw, so the handler still receives the message with whatever
      // CompoundID it has.
      refreshNmeaDataBaseHandler.Invoke(objMessage);
    }


    public static String calcCrc(string strMessage)
    {
      byte byteCrc = 0;
      string str_crc;
      try
      {
        var ascii = new ASCIIEncoding();
        byte[] bytes = ascii.GetBytes(strMessage);
        foreach (byte bDecodedByte in bytes)
        {
          // XOR of every byte. For example, "AB" gives 0x41 ^ 0x42 = 0x03, which is formatted as
          // "03".
          byteCrc ^= bDecodedByte;
        }
      }
      catch (Exception)
      {

        // If encoding fails, the result is "00".
        byteCrc = 0;
      }

      str_crc = string.Format("{0:X2}", byteCrc);
      return str_crc;
    }

    static DelRefreshNmeaDataBaseEventHandler staticRefreshHandler;
    private event DelRefreshNmeaDataBaseEventHandler eventRefreshNMEADataBase
    {
      add
      {
        DelRefreshNmeaDataBaseEventHandler del;
        DelRefreshNmeaDataBaseEventHandler newDel;
        while (true)
        {
          del = refreshNmeaDataBaseHandler;
          newDel = (DelRefreshNmeaDataBaseEventHandler)Delegate.Combine(del, value);
          // Lock-free update. If another thread changed the delegate between the read and the
          // exchange, the loop reads it again and retries, so no subscription is lost.
          if ((object)System.Threading.Interlocked.CompareExchange<DelRefreshNmeaDataBaseEventHandler>(ref refreshNmeaDataBaseHandler, newDel, del) == ((object)del))
          {
            break;
          }
        }


      }
      remove
      {
        DelRefreshNmeaDataBaseEventHandler del;
        DelRefreshNmeaDataBaseEventHandler newDel;
        while (true)
        {
          del = refreshNmeaDataBaseHandler;
          newDel = (DelRefreshNmeaDataBaseEventHandler)Delegate.Remove(del, value);
          if ((object)System.Threading.Interlocked.CompareExchange<DelRefreshNmeaDataBaseEventHandler>(ref refreshNmeaDataBaseHandler, newDel, del) == ((object)del))
          {
            break;
          }
        }
      }
    }

  };

}
