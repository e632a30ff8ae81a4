#region usages


#endregion usages

namespace AlraLio.Serialization
{
	/// <summary>
	/// Represents a serializable object.
	/// </summary>
	interface ISerializable
	{
		/// <summary>
		/// Serialize the class into the object returner.
		/// </summary>
		/// <returns>an object with all data serialized tinto it</returns>
		object Serialize();

		/// <summary>
		/// Take the serialized object and deserialize it into the class.
		/// </summary>
		/// <param name="input">the object to deserialize</param>
		void Deserialize(object input);
	}
}
