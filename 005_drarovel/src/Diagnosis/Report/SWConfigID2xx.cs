/*
 * Groups six NMEA message-list settings, each split across a low block and a high block with
 * separate IDs. It forwards a configuration group to all six in list order. It is not a
 * SWConfigBlock itself, so it has no word, hex string or IsValid of its own.
 */
using drarovel.Nmea.Messages.ST;
using System.Collections.Generic;

namespace drarovel.Diagnosis.Report
{
    internal class SWConfigID2xx
    {
        public List<SWConfigIDNMEAMessageList> MessageList { get; set; }
        public SWConfigID2xx()
        {
            MessageList = new List<SWConfigIDNMEAMessageList>();
            // Arguments are the low block ID, high block ID, dictionary capacity, title and
            // description; the first three lists pair 201, 210 and 211 with 228, 229 and 230.
            MessageList.Add(new SWConfigIDNMEAMessageList(201, 228, 32, "NMEA Message List 0", "Allow enabling/disabling each NMEA message in the message list 0."));
            MessageList.Add(new SWConfigIDNMEAMessageList(210, 229, 32, "NMEA Message List 1", "Allow enabling/disabling each NMEA message in the message list 1."));
            MessageList.Add(new SWConfigIDNMEAMessageList(211, 230, 32, "NMEA Message List 2", "Allow enabling/disabling each NMEA message in the message list 2."));
            MessageList.Add(new SWConfigIDNMEAMessageList(231, 232, 32, "NMEA on Debug Port Message List 0", "Allow enabling/disabling each NMEA message in the message list 0 used for sending messages over the debug port."));
            MessageList.Add(new SWConfigIDNMEAMessageList(233, 234, 32, "NMEA on Debug Port Message List 1", "Allow enabling/disabling each NMEA message in the message list 1 used for sending messages over the debug port."));
            MessageList.Add(new SWConfigIDNMEAMessageList(235, 236, 32, "NMEA on Debug Port Message List 2", "Allow enabling/disabling each NMEA message in the message list 2 used for sending messages over the debug port."));
        }

        public void UpdateValues(PSTMSWCONFIGGroup group)
        {
            foreach (SWConfigIDNMEAMessageList MessageID in MessageList)
                MessageID.UpdateValues(group);
        }
    }
}
