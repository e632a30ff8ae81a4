/*
 * Sorts PSTMDRDBG messages into subgroups keyed by the mask that PSTMDRDBG.MaskMessage derives
 * from the message kind, and also keeps each one in the base group. The lookups scan the
 * state-estimation or measure subgroup for the first message with a matching data type and return
 * its first data field, or "-" when nothing matches.
 */
namespace drarovel.Nmea.Messages.ST
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Defines a group of PSTMDRDBG messages.
	/// </summary>
	public class PSTMDRDBG_Group : Group<PSTMDRDBG>, IEnumerable<KeyValuePair<int, IGroup>>
	{
		Dictionary<int, IGroup> groups = new Dictionary<int, IGroup>();

		/// <summary>
		/// Add sentence to group.
		/// </summary>
		/// <param name="sentence">Sentence to add.</param>
		public override void Add(IMessage sentence)
		{
			if (sentence is PSTMDRDBG)
			{
				var  message = sentence as PSTMDRDBG;
				// Messages that failed to parse all map to the INVALID mask, so they share one
				// subgroup.
				if (!groups.ContainsKey(message.MaskMessage))
					groups.Add(message.MaskMessage, new Group<PSTMDRDBG>());
				groups[message.MaskMessage].Add(message);
				base.Add(message);
			}
			else throw new ArgumentException("Sentence is not PSTMDRDBG.", nameof(sentence));
		}
		public bool IsGetDRSensorMessageGroup(int DRSensorMsgID)
		{
			if (groups.ContainsKey(DRSensorMsgID))
				return true;

			return false;
		}

		IEnumerator<KeyValuePair<int, IGroup>> IEnumerable<KeyValuePair<int, IGroup>>.GetEnumerator() => groups.GetEnumerator() as IEnumerator<KeyValuePair<int, IGroup>>;
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => groups.GetEnumerator();

		public bool ContainsMessageID(int id)
		{
			return groups.ContainsKey(id);
		}

		public string GetData(PSTMDRDBG.EstimationDataType edt)
		{
			try
			{
				// A missing subgroup makes the indexer throw, and the empty catch turns that into
				// "-"; a message with no data fields does the same through Data1.
				foreach (PSTMDRDBG item in groups[(int)PSTMDRDBG.IdentifierMessageMask.STATE_ESTIMATION])
				{
					if (item.DataType == (int)edt)
					{
						return item.Data1();
					}
				}
			}
			catch (Exception)
			{
			}
			return "-";
		}

		public string GetData(PSTMDRDBG.MeasureDataType edt)
		{
			try
			{
				foreach (PSTMDRDBG item in groups[(int)PSTMDRDBG.IdentifierMessageMask.MEASURE])
				{
					if (item.DataType == (int)edt)
					{
						return item.Data1();
					}
				}
			}
			catch (Exception)
			{

			}
			return "-";
		}

	}
}
