using System;
using System.Collections.Generic;

namespace GNSSStationCore
{
    //////////////////////////////////////////////
    /// <summary>
    /// To manage incoming DeviceDataEvent events
    /// </summary>
    //////////////////////////////////////////////
    public class GNSSStationDataEvent : System.EventArgs
    {
        /// <summary>
        /// Order sets the underlying int values; reordering changes what any stored or compared
        /// value means.
        /// </summary>
        public enum DataEventType : int
        {
            PVT,
            GNSS,
            DR,
            DEBUG,
            NMEA,
            RTCM,
            HANDSHAKE
        };

        public String DeviceName { get; set; }                              /// Keep the name of the GNSS Station

        /// <summary>
        /// Public fields, not properties; null when the devicename-only constructor is used.
        /// </summary>
        public List<DataEventType> EventList;                               /// Collect all events associated to this device
        /// <summary>
        /// Null unless a product request type was given; only the product constructor always fills
        /// it.
        /// </summary>
        public List<MD_Product.REQUEST_TYPE> ProductRequestType;            /// Collect all product data request 

        //////////////////////////////////////////////
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="devicename"></param>
        //////////////////////////////////////////////
        public GNSSStationDataEvent(string devicename)
        {
            DeviceName = devicename;
        }

        //////////////////////////////////////////////
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="devicename"></param>
        /// <param name="EventTypes"></param>
        /// <param name="ProductTypes"></param>
        //////////////////////////////////////////////
        public GNSSStationDataEvent(string devicename,
                                    List<DataEventType> EventTypes,
                                    List<MD_Product.REQUEST_TYPE> ProductTypes = null)
        {
            DeviceName = devicename;
            EventList = EventTypes;
            ProductRequestType = ProductTypes;
        }

        //////////////////////////////////////////////
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="devicename"></param>
        /// <param name="EventType"></param>
        /// <param name="ProductType"></param>
        //////////////////////////////////////////////
        public GNSSStationDataEvent(string devicename,
                                    DataEventType EventType,
                                    MD_Product.REQUEST_TYPE ProductType)
        {
            DeviceName = devicename;
            EventList = new List<DataEventType>() { EventType };
            ProductRequestType = new List<MD_Product.REQUEST_TYPE>() { ProductType };
        }

        //////////////////////////////////////////////
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="devicename"></param>
        /// <param name="EventType"></param>
        //////////////////////////////////////////////
        public GNSSStationDataEvent(string devicename, DataEventType EventType)
        {
            DeviceName = devicename;
            EventList = new List<DataEventType>() { EventType };
        }
    }
}
