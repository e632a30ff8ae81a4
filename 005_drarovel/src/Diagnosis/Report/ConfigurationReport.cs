/*
 * Scans a parsed log for PSTMSWCONFIG sequences, decodes each intact group into a fixed set of
 * configuration blocks, and hands the filled report to an HTML renderer built from a template.
 * Each block overwrites its values on every update. After the scan the report therefore shows the
 * last group in the log that passed its integrity check. The start line of every matching sequence
 * is kept, whether or not its group was intact.
 */
using System.Collections.Generic;
using drarovel.Nmea;
using drarovel.Nmea.Messages.ST;
using drarovel.Nmea.Messages;

namespace drarovel.Diagnosis.Report
{
    internal class ConfigurationReport : GenericReport
    {

        /// <summary>
        /// Becomes true once any group passes its integrity check and is never set back to false,
        /// so it does not tell whether the last group was intact.
        /// </summary>
        public bool SWCONFIG_Integrity; 

        #region Properties
        public SWConfigID200 ID200 { get; set; }
        public SWConfigID227 ID227 { get; set; }
        public SWConfigID2xx ID2xx { get; set; }
        public SWConfigID222  ID222{ get; set; }
        public SWConfigID223 ID223 { get; set; } 
        public SWConfigID226 ID226 { get; set; }
        public SWConfigID242 ID242 { get; set; }
        public SWConfigID243 ID243 { get; set; }
        public SWConfigID244 ID244 { get; set; }
        public SWConfigID252 ID252 { get; set; }

        /// <summary>
        /// Log line of the first PSTMSWCONFIG message of each matching sequence, in log order,
        /// recorded even when that sequence's group is later skipped.
        /// </summary>
        public List<uint> SWConfigStartLines { get; set; }
        #endregion
        public ConfigurationReport(DiagnosisGenerator generator) :
            base("configuration", "Firmware Settings Application", generator.OutputFile)
        {
            // Runs before the renderer is created, so the blocks already hold decoded values when
            // this report is passed to it.
            BuildReport(generator.Log);

            Content = new GenericHTMLRenderer(Properties.Resources.ConfigurationReport_html_template, this);
        }

        private void BuildReport(NmeaLog log)
        {

            // Every block is created here, so the template finds non-null objects even when the
            // log has no configuration group; in that case the SWConfigBlock ones keep IsValid
            // false.
            SWConfigStartLines = new List<uint>();
            ID200 = new SWConfigID200();
            ID227 = new SWConfigID227();
            ID2xx = new SWConfigID2xx();
            ID222 = new SWConfigID222();
            ID223 = new SWConfigID223();
            ID226 = new SWConfigID226();
            ID242 = new SWConfigID242();
            ID243 = new SWConfigID243();
            ID244 = new SWConfigID244();
            ID252 = new SWConfigID252();

            for (int i = 0; i < log.CountSequence; i++)
            {
                Sequence seq = log[i];

                if (seq.ContainsMessageID(ESentenceID.PSTMSWCONFIG))
                {
                    // Store position
                    SWConfigStartLines.Add(seq.Get(ESentenceID.PSTMSWCONFIG).Line);

                    // Get Group
                    PSTMSWCONFIGGroup group = seq.GetMultiple(ESentenceID.PSTMSWCONFIG) as PSTMSWCONFIGGroup;
                    // Check integrity
                    if (group.SWCONFIG_Integrity)
                    {
                        // Update values in blocks
                        ID200.UpdateValues(group);
                        ID227.UpdateValues(group);
                        ID2xx.UpdateValues(group);
                        ID222.UpdateValues(group);
                        ID223.UpdateValues(group);
                        ID226.UpdateValues(group);
                        ID242.UpdateValues(group);
                        ID243.UpdateValues(group);
                        ID244.UpdateValues(group);
                        ID252.UpdateValues(group);
                        SWCONFIG_Integrity = true;
                    }
                    
                }

            }
        }
    }
}
