/*
 * Carries one status report from a stream port: its media kind and name, the item and message,
 * whether the port counts as connected, and the event category.
 */
using System;

namespace GNSSStationCore
{
	public class StreamPortEvent : EventArgs
	{
		public GNSSStation.EventCategory Category;
		public string Media;
		public string Name;
		public string Item;
		public string Message;
		public bool Connected;

		public StreamPortEvent(string media, string name, string item, string message, bool connected, GNSSStation.EventCategory category)
		{
			Category = category;
			Media = media;
			Name= name;
			Item = item;
			Message = message;
			this.Connected = connected;
		}
	}
}
