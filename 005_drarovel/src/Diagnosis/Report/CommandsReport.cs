/*
 * Builds the NMEA Commands section. It counts every message in every sequence of the log, groups
 * the counts by kind and lays them out as table rows for the report template. Unknown message IDs
 * collected by DiagnosisModel become the section's error content, and their number is its error
 * count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using drarovel.Nmea;
using drarovel.Nmea.Messages;
using drarovel.Nmea.Messages.ST;

namespace drarovel.Diagnosis.Report
{
    class CommandsReport : GenericReport
    {
        /// <summary>
        /// One row per index, with four columns: other talkers, PSTM types outside PSTMDR, PSTMDR
        /// types and PSTMDRSENMSG sensor IDs. Each filled cell holds the name, a numeric-cell tag
        /// and the count; a column that has run out gets just an empty cell tag.
        /// </summary>
        public List<Tuple<string, string, string, string>> CommandList;
        public IHTMLRenderer UnknownCommands { get; private set; }

        /// <summary>
        /// Descriptions for known sensor message IDs, shown in brackets after the ID; IDs absent
        /// from this table get no description.
        /// </summary>
        private Dictionary<int, string> MsgContent = new Dictionary<int, string>();

        /// <summary>
        /// The log is walked once, in this constructor, so the counts reflect the log as it stands
        /// when the report is built.
        /// </summary>
        public CommandsReport(NmeaLog log, IHTMLRenderer unknownCommands, int nbrOfUnknownCommands, DiagnosisGenerator generator)
            : base("commands-used", "NMEA Commands", generator.OutputFile)
        {

            MsgContent.Add(1, "Odometer");
            MsgContent.Add(2, "Reverse");
            MsgContent.Add(3, "Odometer,reverse");
            MsgContent.Add(4, "1 axis gyro rate");
            MsgContent.Add(5, "1 axis gyro rate,Odometer,reverse");
            MsgContent.Add(9, "Left/Right rear DWP count");
            MsgContent.Add(10, "Left/Right rear DWP count,wheel direction");
            MsgContent.Add(11, "Left/Right front/rear DWP count");
            MsgContent.Add(12, "Left/Right front/rear DWP pulse count,wheel direction");
            MsgContent.Add(14, "Vehicle speed");
            MsgContent.Add(18, "Left/Right rear wheel speed");
            MsgContent.Add(19, "Left/Right rear wheel speed,direction");
            MsgContent.Add(21, "Left/Right front/rear wheel speed");
            MsgContent.Add(22, "Left/Right front/rear wheel speed,direction");
            MsgContent.Add(24, "temperature/validity");
            MsgContent.Add(30, "Acceleromter 3 axis");
            MsgContent.Add(31, "Gyroscope 3 axis");
            MsgContent.Add(32, "Pressure sensor");
            // Compute some useful elements:
            BuildModel(log);
            this.UnknownCommands = unknownCommands;
            Content = new GenericHTMLRenderer(Properties.Resources.CommandsReport_html_template, this);
            ErrorCount = nbrOfUnknownCommands;
            ErrorContent = new GenericHTMLRenderer("{0.ToHTML}", UnknownCommands);
                    
        }




        /// <summary>
        /// Counts message types into four groups. Non-PSTM talkers form one group; PSTM types
        /// starting with PSTMDR form another, and the remaining PSTM types form the STN group.
        /// PSTMDRSENMSG messages are also counted by sensor ID, so each appears both in the PSTMDR
        /// group and under its ID. The ID counts sit in a SortedDictionary, so that column is in
        /// ascending ID order.
        /// </summary>
        private void BuildModel(NmeaLog log)
        {
            Dictionary<string, int> countByMsgTypeSTN = new Dictionary<string, int>();
            Dictionary<string, int> countByMsgTypeOtherTalker = new Dictionary<string, int>();
            Dictionary<string, int> countByMsgTypeSTdr = new Dictionary<string, int>();
            SortedDictionary<int, int> countByMsgIdPSTMDRSENMSG = new SortedDictionary<int, int>();

            CommandList = new List<Tuple<string, string, string, string>>();

            for (int i = 0; i < log.CountSequence; i++)
            {
                for (long j = 0; j < log[i].MessageCount; j++)
                {
                    IMessage msg = log[i].Get(j);
                    string msgType = ESentenceIDUtils.ToString(msg.SentenceId);

                    if (msg.TalkerId == ETalkerID.PSTM)
                    {
                        if (msgType.StartsWith("PSTMDRSENMSG", StringComparison.OrdinalIgnoreCase) == true)
                        {
                            PSTMDRSENMSG drMsg = log[i].Get(j).As<PSTMDRSENMSG>();
                            if ((countByMsgIdPSTMDRSENMSG.ContainsKey(drMsg.DRSensorMsgID)) == false)
                            {
                                countByMsgIdPSTMDRSENMSG.Add(drMsg.DRSensorMsgID, 0);
                            }
                            countByMsgIdPSTMDRSENMSG[drMsg.DRSensorMsgID]++;
                        }

                        if (msgType.StartsWith("PSTMDR", StringComparison.OrdinalIgnoreCase) == true)
                        {
                            if ((countByMsgTypeSTdr.ContainsKey(msgType)) == false)
                            {
                                countByMsgTypeSTdr.Add(msgType, 0);
                            }
                            countByMsgTypeSTdr[msgType]++;
                        }
                        else
                        {
                            if ((countByMsgTypeSTN.ContainsKey(msgType)) == false)
                            {
                                countByMsgTypeSTN.Add(msgType, 0);
                            }
                            countByMsgTypeSTN[msgType]++;
                        }
                    }
                    else
                    {
                        if ((countByMsgTypeOtherTalker.ContainsKey(msgType)) == false)
                        {
                            countByMsgTypeOtherTalker.Add(msgType, 0);
                        }
                        countByMsgTypeOtherTalker[msgType]++;
                    }
                }
            }

            List<KeyValuePair<string, int>> STNList = countByMsgTypeSTN.ToList();
            List<KeyValuePair<string, int>> otherList = countByMsgTypeOtherTalker.ToList();
            List<KeyValuePair<string, int>> PSTMList = countByMsgTypeSTdr.ToList();

            List<KeyValuePair<string, int>> PSTMDRSENMSGList = new List<KeyValuePair<string, int>>();
            foreach (var msg in countByMsgIdPSTMDRSENMSG)
            {
                PSTMDRSENMSGList.Add(new KeyValuePair<string, int>(msg.Key.ToString(), msg.Value));
            }

            // The row count is the length of the longest group. For example, 3 other-talker types
            // and 7 STN types give 7 rows, with the other-talker column padded in rows 4 to 7.
            int max = Math.Max(Math.Max(Math.Max(STNList.Count, otherList.Count), PSTMList.Count), PSTMDRSENMSGList.Count);
            for (int i = 0; i < max; i++)
            {

                string PSTMDRSENMSGMSGContent;
                if (i < PSTMDRSENMSGList.Count)
                {

                    // ElementAt(i) on the sorted dictionary matches PSTMDRSENMSGList[i], because
                    // the list was filled from the same ordered enumeration.
                    if (MsgContent.Keys.Contains(countByMsgIdPSTMDRSENMSG.ElementAt(i).Key))
                    {
                        PSTMDRSENMSGMSGContent = " [" + MsgContent[countByMsgIdPSTMDRSENMSG.ElementAt(i).Key] + " ]";
                    }
                    else
                    {
                        PSTMDRSENMSGMSGContent = "";
                    }
                }
                else
                {
                    PSTMDRSENMSGMSGContent = "";
                }

                // Example: sensor ID 3 seen 40 times gives ID = 3 [Odometer,reverse ] followed by
                // the numeric cell holding 40.
                CommandList.Add(new Tuple<string, string, string, string>(
                                                                                i < otherList.Count ? "$" + otherList[i].Key + "<td class=num>" + otherList[i].Value.ToString() : "<td>",
                                                                                i < STNList.Count ? "$" + STNList[i].Key + "<td class=num>" + STNList[i].Value.ToString() : "<td>",
                                                                                i < PSTMList.Count ? "$" + PSTMList[i].Key + "<td class=num>" + PSTMList[i].Value.ToString() : "<td>",
                                                                                i < PSTMDRSENMSGList.Count ? "ID = " + PSTMDRSENMSGList[i].Key + PSTMDRSENMSGMSGContent + "<td class=num>" + PSTMDRSENMSGList[i].Value.ToString() : "<td>"
                                                                            )
                );
            }

        }
    }
}
