/*
 * Base for every stream port. It holds the read handler, the trash handler, the single
 * service-event handler and the tag built from the port name, and supplies defaults that
 * subclasses override. By default, reads and writes report 0 bytes, open and close only toggle
 * Connected (which IsStreamOpen reports), and resume, suspend and play succeed without acting.
 * Subclasses report status through ServiceEvent. Nested Info describes open state, position and
 * size, and Request describes how far a play should go.
 */
using System;
using System.Collections.Generic;
using Tools;
using static Tools.ApplicationSystem;

namespace GNSSStationCore
{
	public abstract class StreamPort : IStreamPort, IStreamPortConfig, IStreamPortRead, IStreamPortWrite, IStreamPortService
	{
	
		/// <summary>
		/// Set by RegisterReadEvent; subclasses invoke it with a buffer and its byte count.
		/// </summary>
		protected Action<byte[], ulong> InDataEvent;
		protected Action<byte[], ulong> OutTrashDataEvent;
		protected Action<object, StreamPortEvent> StreamPortEventHandler;

		public GNSSTag TAG { get; protected set; }
		public bool Connected { get; protected set; }
		public string Name { get; private set; }

		public StreamPort(string name = "")
		{
			// Built from the name; subclasses may replace it, as the file port does with the tag
			// passed to its constructor.
			TAG = GNSSTag.Factory(name, null, null);
			Name = name;
		}

		public virtual ulong Write(string data) { return 0; }
		public virtual ulong Write(byte[] byteArray, ulong length) { return 0; }

		public virtual ulong Read(ref string data, ulong Maxlength) { return 0; }
		public virtual ulong Read(ref byte[] byteArray, ulong Maxlength) { return 0; }
		public virtual bool RegisterReadEvent(Action<byte[], ulong> handler) { InDataEvent = handler;  return true; }

		public virtual bool StreamOpen() { Connected = true; return true; }
		public virtual bool StreamClose() { Connected = false;  return true; }
		public virtual bool IsStreamOpen() { return Connected; }
		public virtual bool IsRecord() { return false; }

		public virtual bool StreamResume(GNSSTag TAG) { return true; }
		public virtual bool StreamSuspend(GNSSTag TAG) { return true; }
		public virtual bool StreamPlay(Request request) { return true; }

		public virtual Info StreamGetInfo() { return new Info(false, 0, 0); }

		public virtual bool RegisterServiceEvent(Action act) { return true; }
		/// <summary>
		/// The first handler registered wins; later calls return false and leave it in place.
		/// </summary>
		public virtual bool RegisterServiceEvent(Action<object, StreamPortEvent> act)
		{
			if (StreamPortEventHandler == null)
			{
				StreamPortEventHandler = act;
				return true;
			}
			else
				return false;
		}
		
		/// <summary>
		/// Returns false when no handler is registered, so events raised before registration are
		/// dropped.
		/// </summary>
		public bool ServiceEvent(object sender, StreamPortEvent evt)
		{
			if (StreamPortEventHandler == null)
				return false;
			// The sender argument is ignored; the handler always receives this port.
			StreamPortEventHandler(this, evt);
			return true;
		}
		public virtual object GetDescriptor() { return null; }
		public virtual string media() { return "NO_BUS"; }

		public virtual GNSSTag Tag() { return TAG; }
		public virtual string GetName() { return Name; }

		public virtual bool RegisterTrashDataEvent(Action<byte[], ulong> handler)
		{
			OutTrashDataEvent = handler;
			return true;
		}
		public virtual void AlternateWrite(byte[] data, ulong length)
		{
			// Goes through the virtual byte Write, so a subclass's write override applies.
			Write(data, length);
		}
		public virtual bool Hook(string Hardware, bool state) { return true; }

		/// <summary>
		/// The defaults echo their argument back unchanged.
		/// </summary>
		public virtual Decoder.MODE SetMode(Decoder.MODE mode) { return mode; }
		public virtual object SetTrigger(object trigger) { return trigger; }

		/// <summary>
		/// For the file port, ReadIndex is the stream position and Size the file length.
		/// </summary>
		public class Info
		{
			public ulong Size { get; private set; }
			public ulong ReadIndex { get; private set; }
			public bool IsOpen { get; private set; }

			public Info(bool isopen, ulong readindex, ulong size)
			{
				Size = size;
				ReadIndex = readindex;
				IsOpen = isopen;
			}
		}

		public class Request
		{
			public Decoder.MODE DecoderMode { get; set; }
			public bool ToEnd { get; private set; }
			public ulong ChunckMax { get; private set; }
			public List<string> UntilLabels { get; private set; }

			public ulong ToPosition { get; private set; }

			/// <summary>
			/// UntilLabels stays null except in the two label factories, so readers of a Request
			/// must check it before use.
			/// </summary>
			public static Request FactoryToEnd(ulong Chunck = 1024, Decoder.MODE mode = Decoder.MODE.NORMAL) { return new Request { ToEnd = true, ChunckMax = Chunck, DecoderMode = mode }; }
			public static Request FactoryUntilLabel(string tag, ulong Chunck = 1024, Decoder.MODE mode = Decoder.MODE.NORMAL) { return new Request { ToEnd = false, ChunckMax = Chunck, UntilLabels = new List<string> { tag }, DecoderMode = mode }; }
			/// <summary>
			/// Stores the caller's list itself, so later changes to that list are visible through
			/// the request.
			/// </summary>
			public static Request FactoryUntilLabels(List<string> tags, ulong Chunck = 1024, Decoder.MODE mode = Decoder.MODE.NORMAL) { return new Request { ToEnd = false, ChunckMax = Chunck, UntilLabels = tags, DecoderMode = mode }; }
			public static Request FactoryToPosition(ulong Position, ulong Chunck = 1024, Decoder.MODE mode = Decoder.MODE.NORMAL) { return new Request { ToEnd = false, ChunckMax = 0, ToPosition = Position, DecoderMode = mode }; }
			public static Request FactoryToChunk(ulong Chunck, Decoder.MODE mode = Decoder.MODE.NORMAL) { return new Request { ToEnd = false, ChunckMax = Chunck, DecoderMode = mode }; }
		}
	}
}
