using System;

using Tools;

namespace GNSSStationCore
{
    ///<summary> Semantic Interface for acces to GNSS Station optics </summary>
    public interface IGNSSStation
    {
        /// <summary>
        /// The router type filters which routers start; ALL selects every type.
        /// </summary>
        Boolean Start(StreamRouter.TYPE SRType = StreamRouter.TYPE.ALL);
        Boolean Stop(StreamRouter.TYPE SRType = StreamRouter.TYPE.ALL);
        /// <summary>
        /// Suspend and Resume act on the stream with this tag.
        /// </summary>
        Boolean Suspend(GNSSTag TAG);
        Boolean Resume(GNSSTag TAG);
        /// <summary>
        /// Records the stream with Tag to Location, limited to routers of SRType.
        /// </summary>
        Boolean StartRecord(string Location, GNSSTag Tag, StreamRouter.TYPE SRType);
        Boolean StopRecord(GNSSTag Tag, StreamRouter.TYPE SRType);
        /// <summary>
        /// This overload takes no router type.
        /// </summary>
        Boolean StopRecord(GNSSTag Tag);
        /// <summary> Register handler function to run when a GNSSStation service event occurs</summary>
        /// <param name="act"> Event handler <seealso cref="GNSSStationEvent"/></param>
        /// <returns>  </returns>
        Boolean RegisterServiceEvent(Action<Object, GNSSStationEvent> act);
        /// <summary>
        /// Raises evt to the handlers registered with RegisterServiceEvent.
        /// </summary>
        bool ServiceEvent(object sender, GNSSStationEvent evt);
        
        /// <summary>
        /// Each Register call is paired with an UnRegister call taking the same delegate.
        /// </summary>
        bool RegisterServiceDataEvent(GNSSStation.DataEvent act);
        bool UnRegisterServiceDataEvent(GNSSStation.DataEvent act);
        bool RegisterServiceStatusEvent(GNSSStation.StatusEvent act);
        bool UnRegisterServiceStatusEvent(GNSSStation.StatusEvent act);

        ///<returns> <see cref="IProduct"/> product inteface </returns>
        IProduct GetProductInterface();
        ///<returns> <see cref="IMetaData"/> </returns>
        IMetaData GetMetaData();
        /// <summary>Declench the trigger of the Metadata</summary>
        /// <returns>Metadata Trigger Interface<see cref="MetaDataTriggers"/> </returns>
        MetaDataTriggers GetMetaDataTriggers();

        /// <summary> Start a playground for a replay stream</summary>
        /// <param name="request"> <seealso cref="StreamPort.Request"/></param>
        /// <returns>  </returns>
        bool Play(StreamPort.Request request);
        /// <summary>
        /// Adds content to the recording of routers of SRType.
        /// </summary>
        bool FillRecord(StreamRouter.TYPE SRType,  string content);
        // Get a snapshot to stream information
        StreamPort.Info GetStreamInfo();
    }
}
