/*
 * Turns writes into reads: written bytes, or a string converted to ASCII bytes, go straight to the
 * registered read handler. Whatever consumes this port's input therefore receives what another
 * component writes to it, and each write reports its full length.
 */
using System.Text;
using Tools;
using static Tools.ApplicationSystem;

namespace GNSSStationCore
{
	public class PortBridge : StreamPort
	{
		public PortBridge(string name = "") : base(name)
		{

		}

		public override bool StreamOpen()
		{
			log.SetInfo("Open bridge {0}", this.Name);
			return base.StreamOpen();
		}

		public override bool StreamClose()
		{
			log.SetInfo("Close bridge");
			return base.StreamClose();
		}

		public override ulong Write(byte[] byteArray, ulong length)
		{
			if (InDataEvent != null)
				InDataEvent(byteArray, length);
			return length;
		}

		public override ulong Write(string data)
		{
			byte[] dataASCII = Encoding.ASCII.GetBytes(data);
			if (InDataEvent != null)
				InDataEvent(dataASCII, (ulong)dataASCII.Length);
			return (ulong)dataASCII.Length;
		}

		public override string media() { return "BRIDGE"; }
		private static ErrorIO log = new ErrorIO((int)GroupID.STREAMPORT, (int)ID.BRIDGE, Vortex.Collect);
	}
}
