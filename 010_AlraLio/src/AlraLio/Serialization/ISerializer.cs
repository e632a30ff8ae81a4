namespace AlraLio.Serialization
{
	/// <summary>
	/// Represent a serializer.
	/// </summary>
	interface ISerializer
	{
		/// <summary>
		/// Deserialize an object from a .xml file.
		/// </summary>
		/// <returns>the deserialized object</returns>
		object Deserialize();
	}
}
