using System.Collections.Generic;

namespace drarovel.Nmea.Messages.GNSS
{
    /// <summary>
    /// All GSV sentences of a sequence, whatever the talker. Each one is also filed in the GSV
    /// cycle (GSVGroup) of its talker and signal, which checks the sentence numbering.
    /// </summary>
    public class GSVMetaGroup : Group<GSV>
    {
        /// <summary>
        /// Shared by every meta group, so group ids stay distinct across the whole log.
        /// </summary>
        private static uint _NextGSVGroupId = 0;

        private readonly Dictionary<string, GSVGroup> _CurrentGroups = new Dictionary<string, GSVGroup>();

        public IEnumerable<GSVGroup> GSVGroups { get { return _CurrentGroups.Values; } }

        /// <summary>
        /// Sentence 1 opens a new cycle; a number above the announced count, or one already in the
        /// open cycle, throws an NmeaException naming the talker.
        /// </summary>
        public override void Add(IMessage message)
        {
            GSV gsv = message.As<GSV>();
            string talker = gsv.TalkerId.ToString();
            string key = talker + "/" + gsv.SignalId;

            if (gsv.SentenceNumber > gsv.NumberOfSentences)
            {
                throw new NmeaException(NmeaException.ErrorCode.BAD_GSV_SENTENCE_ID, talker);
            }

            GSVGroup group;
            if (gsv.SentenceNumber == 1 || !_CurrentGroups.TryGetValue(key, out group))
            {
                group = new GSVGroup();
                group.GSVGroupId = _NextGSVGroupId++;
                group.NumberOfSentences = gsv.NumberOfSentences;
                _CurrentGroups[key] = group;
            }
            else if (group.Contains(gsv.SentenceNumber))
            {
                throw new NmeaException(NmeaException.ErrorCode.DUPLICATED_GSV_SENTENCE_ID, talker, gsv.SentenceNumber);
            }

            group.Add(gsv);
            gsv.Group = group;
            base.Add(gsv);
        }
    }
}
