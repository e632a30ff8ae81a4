/*
 * Event payload carrying a device name and a product request kind; the constructor leaves the
 * extra Event argument null.
 */
using System;

namespace GNSSStationCore
{

    public class MD_EVT_Product
    {
        public string DeviceName { get; private set; }

        public MD_Product.REQUEST_TYPE ReqType;

        public EventArgs Event;

        public MD_EVT_Product(string Devicename, MD_Product.REQUEST_TYPE rEQUEST_TYPE)
        {
            DeviceName = Devicename;
            this.ReqType = rEQUEST_TYPE;
        }
    }
}
