/*
 * Pairs a low and a high configuration block that together describe one NMEA message list. It
 * updates both from the same group and renders them as a colored bit table, a combined hex string
 * and an ID label.
 */
using drarovel.Nmea.Messages.ST;
using System.Linq;
using System.Text;

namespace drarovel.Diagnosis.Report
{
    internal class SWConfigIDNMEAMessageList
    {
        private SWConfigIDNMEAMessageListLow LowSetup { get; set; }
        private SWConfigIDNMEAMessageListHigh highSetup { get; set; }

        public string DescriptionField { get; private set; }
        public string TitleSection { get; private set; }

        public SWConfigIDNMEAMessageList(int low, int high, int length, string titlesection, string descriptionfield)
        {
            // Both halves get the same length, which only sets their initial dictionary capacity.
            LowSetup = new SWConfigIDNMEAMessageListLow(low, length);
            highSetup = new SWConfigIDNMEAMessageListHigh(high, length);
            DescriptionField = descriptionfield;
            TitleSection = titlesection;
        }

        public void UpdateValues(PSTMSWCONFIGGroup group)
        {
            LowSetup.UpdateValues(group);
            highSetup.UpdateValues(group);
        }

        /// <summary>
        /// If UpdateValues was never called, both descriptor tables are empty, so only the legend,
        /// the header row and the table tags are produced.
        /// </summary>
        public string ToTableHTML
        {
            get
            {
                StringBuilder tableBuilder = new StringBuilder();
                tableBuilder.AppendLine("<ul><font color=\"red\">&#9632 Not Activated</font></ul>");
                tableBuilder.AppendLine("<ul><font color=\"green\">&#9632 Activated</font></ul>");
                tableBuilder.AppendLine("<table>");
                tableBuilder.AppendLine("<tr><th>bit</th><th>Message</th></tr>");

                // High rows go first and are numbered from 32 up, so the high half appears above
                // the low half in the table.
                tableBuilder.Append(highSetup.ToTableHTML());
                tableBuilder.Append(LowSetup.ToTableHTML());

                tableBuilder.AppendLine("</table>");
                return tableBuilder.ToString();
            }
        }


        public string ToDoubleHexString
        {
            get
            {
                // The low block comes first here, e.g.
                // "0x00&nbsp;00&nbsp;00&nbsp;41_0x00&nbsp;00&nbsp;00&nbsp;01".
                return LowSetup.ToHexString() + "_" + highSetup.ToHexString();
            }
        }

        public string IdTitle
        {
            get
            {
                // Gives, for example, "201_228" for the first list built in SWConfigID2xx.
                return LowSetup.BlockID.ToString() + "_" + highSetup.BlockID.ToString();
            }
        }
    }
}
