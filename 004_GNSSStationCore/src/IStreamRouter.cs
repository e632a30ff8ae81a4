using System;

using Tools;

namespace GNSSStationCore
{
    ///<summary> Semantic Interface for acces to GNSS Station optics </summary>
    public interface IStreamRouter
    {
        /// <summary>
        /// Suspend and Resume act on the port with this tag.
        /// </summary>
        Boolean Suspend(GNSSTag TAG);
        Boolean Resume(GNSSTag TAG);
        bool Play(StreamPort.Request request);
        /// <summary>Get current StreamRouting informations</summary>
        /// <returns> StreamPort>Info object <see cref="StreamPort"/></returns>
        StreamPort.Info GetStreamInfo();
        /// <summary>
        /// Start and Stop begin and end routing between the added ports.
        /// </summary>
        bool Start();
        bool Stop();
        /// <summary> Add StreamPort to Router</summary>
        /// <param name="streamPort"></param>
        /// <returns></returns>
        Boolean Add(IStreamPort streamPort);
        /// <summary>
        /// A port can be removed either by reference or by its tag.
        /// </summary>
        Boolean Remove(IStreamPort streamPort);
        Boolean Remove(GNSSTag Tag);
        bool IsConnected();
        bool IsRecord();
        bool IsReplay();
        /// <summary>
        /// Name of the input port.
        /// </summary>
        string GetInName();
        bool RegisterServiceEvent(Action<Object, StreamRouterEvent> act);
        bool ServiceEvent(object sender, StreamRouterEvent evt);
        /// <summary>
        /// The type given here is what the station's Start, Stop and FillRecord filter on.
        /// </summary>
        StreamRouter.TYPE GetRouterType();
        IStreamPort GetISPInput();
        /// <summary>
        /// True when the router has no output ports.
        /// </summary>
        bool IsRouterOutless();
    }
}
