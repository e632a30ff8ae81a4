/*
 * Declares the delegate signatures for load progress, record and sequence notifications and player
 * steps back, plus interfaces for printable items and decoder sources.
 */
namespace GNSSStationCore
{
    public delegate void EventLoadProgress();
    /// <summary>
    /// NewRecordEvent and NewSequenceEvent share one signature, so one handler method fits either.
    /// </summary>
    public delegate void NewRecordEvent(object sender, DBEventArgs e);
    public delegate void NewSequenceEvent(object sender, DBEventArgs e);

    public delegate void PlayerMoveBackward(object sender, System.EventArgs e);

    interface ElementPrintable         
    {
        string Print();
    }


    public interface IDecoderSource
    {
        Tools.DataProxy<TMessage> GetNMEAProxy();
        Decoder.MODE SetMode(Decoder.MODE Mode);
    }
}
