/*
 * Event payload naming which GNSS value, PVT or satellite data, has just changed.
 */
namespace GNSSStationCore
{
    public class MD_EVT_GNSS
    {
        public MD_GNSS.REQUEST_TYPE ReqType { get; set; }

        public MD_EVT_GNSS(MD_GNSS.REQUEST_TYPE reqtype)
        {
            this.ReqType = reqtype;
        }
    }
}
