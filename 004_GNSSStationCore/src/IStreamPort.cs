using System;
using System.Text;

using System.Xml.Serialization;



using Tools;

namespace GNSSStationCore
{
    ///<summary> Interface for acces to StreamPort optics: configuration, read, write and service </summary>
    public interface IStreamPort : IStreamPortConfig, IStreamPortRead, IStreamPortWrite, IStreamPortService
    {
    }
    ///<summary> Semantic Interface for acces to StreamPort optics </summary>
    public interface IStreamPortConfig
    {
        /// <summary>
        /// Returns an object; callers must cast it to the concrete descriptor type.
        /// </summary>
        object GetDescriptor();
    }
    ///<summary> Semantic Interface for acces to StreamPort optics </summary>
    public interface IStreamPortRead
    {
    
        /// <summary>
        /// Returns the number of units read, at most Maxlength.
        /// </summary>
        UInt64 Read(ref string data, UInt64 Maxlength);
        UInt64 Read(ref byte[] byteArray, UInt64 Maxlength);
        /// <summary>
        /// The handler receives the data and its length.
        /// </summary>
        bool RegisterReadEvent(Action<Byte[], UInt64> handler);
    }
    ///<summary> Semantic Interface for acces to StreamPort optics </summary>
    public interface IStreamPortWrite
    {
        /// <summary>
        /// Returns the number written.
        /// </summary>
        UInt64 Write(string data);
        UInt64 Write(Byte[] byteArray, UInt64 length);
    }
    ///<summary> Semantic service Interface for acces to StreamPort optics </summary>
    /// <remarks> This interface is dedicated to developpers in gnssstation object
    /// For library integration see <see cref="IGNSSStation"/></remarks>
    public interface IStreamPortService
    {
        ///<remarks> Requires Hook first</remarks>
        Boolean StreamOpen();
        /// <summary>
        /// Closes the stream opened by StreamOpen.
        /// </summary>
        Boolean StreamClose();
        bool IsStreamOpen();
        bool IsRecord();

        /// <summary> Register handler function to run when a streamport service event occurs</summary>
        /// <param name="act"> Event handler <seealso cref="StreamPortEvent"/></param>
        Boolean RegisterServiceEvent(Action<System.Object, StreamPortEvent> act);
        /// <summary> Declenche le signal d'evenement de la StreamPort</summary>
        /// <param name="evt"> Event <seealso cref="StreamPortEvent"/></param>
        bool ServiceEvent(object sender, StreamPortEvent evt);


        /// <summary>
        /// Resume and Suspend act on the stream with this tag.
        /// </summary>
        Boolean StreamResume(GNSSTag TAG);
        Boolean StreamSuspend(GNSSTag TAG);
        /// <summary>
        /// Starts replay as described by request.
        /// </summary>
        Boolean StreamPlay(StreamPort.Request request);
        // Get a snapshot to stream information
        StreamPort.Info StreamGetInfo();
        // Get media identification
        string media();
        GNSSTag Tag();
        string GetName();
        /// <summary>
        /// Must be called before StreamOpen; state hooks or unhooks the named hardware.
        /// </summary>
        bool Hook(string Hardware, bool state);
        /// <summary>
        /// Returns a mode value, which may differ from the one requested.
        /// </summary>
        Decoder.MODE SetMode(Decoder.MODE mode);
        /// <summary>
        /// Takes and returns untyped objects; callers must agree on the concrete type.
        /// </summary>
        object SetTrigger(object trigger);
    }
}
