namespace drarovel.Nmea.Messages.ST
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// Defines a group of PSTMDRCAN messages.
	/// </summary>
	public class PSTMDRCANGroup : Group<PSTMDRCAN>, IEnumerable<KeyValuePair<Tuple<int, int>, IGroup>>
	{
		/// <summary>
		/// One subgroup per car maker and CAN object pair. Tuple gives value equality, so equal ids
		/// share a bucket.
		/// </summary>
		Dictionary<Tuple<int, int>, IGroup> groups = new Dictionary<Tuple<int, int>, IGroup>();

		/// <summary>
		/// Handles adding a message to the subgroups.
		/// </summary>
		/// <param name="m">The nmea message to add.</param>
		void AddMessageToGroup(PSTMDRCAN m)
		{
			// Creates the bucket on first sight, so an unseen key never throws when adding.
			var key = new Tuple<int, int>(m.CarMakerID, m.CanObjectID);
			if (!groups.ContainsKey(key))
				groups.Add(key, new Group<PSTMDRCAN>());
			groups[key].Add(m);
		}
		/// <summary>
		/// Add sentence to group.
		/// </summary>
		/// <param name="message">Sentence to add.</param>
		public override void Add(IMessage message)
		{
			// Every message still reaches the base group; only PSTMDRCAN instances are also
			// indexed by key.
			if(message is PSTMDRCAN)
				AddMessageToGroup(message.As<PSTMDRCAN>());
			base.Add(message);
		}

		/// <summary>
		/// Gets all the messages from a car maker.
		/// </summary>
		/// <param name="carMakerId">The car maker's ID.</param>
		/// <param name="canObjectId">The can object's ID.</param>
		/// <returns>A group of messages with the given keys.</returns>
		public Group<PSTMDRCAN> GetCANGroup(int carMakerId, int canObjectId) => GetCANGroup(new Tuple<int, int>(carMakerId, canObjectId));
		/// <summary>
		/// Gets all the messages from a car maker.
		/// </summary>
		/// <param name="key">The key formed with the car maker's ID and the can object's ID.</param>
		/// <returns>A group of messages with the given key.</returns>
		public Group<PSTMDRCAN> GetCANGroup(Tuple<int, int> key) => groups[key] as Group<PSTMDRCAN>;

		/// <summary>
		/// The dictionary enumerator is cast to the interface type, since Dictionary already yields
		/// these pairs.
		/// </summary>
		IEnumerator<KeyValuePair<Tuple<int, int>, IGroup>> IEnumerable<KeyValuePair<Tuple<int, int>, IGroup>>.GetEnumerator() => groups.GetEnumerator() as IEnumerator<KeyValuePair<Tuple<int, int>, IGroup>>;
		IEnumerator IEnumerable.GetEnumerator() => groups.GetEnumerator();
	}
}
