/*
 * Records stream data to a file, or reads a file back for replay, through one FileStream whose
 * opening, closing and writing are serialised on LockHandle. StreamOpen opens the configured path
 * only for a tag marked as replay. For other tags, StreamResume opens a file named from the base
 * name, an optional timestamp prefix and an extension chosen from the tag, and StreamSuspend
 * closes it; both act only when the caller's tag matches this port's tag. Read, StreamPlay and
 * StreamGetInfo work on whichever stream is open. The write, read and close paths catch exceptions
 * and return 0 or false instead of throwing.
 */
using GNSSStationCore.Communication.ETHERNET;
using System;
using System.IO;
using System.Text;


namespace GNSSStationCore
{
	class SP_IOFile : StreamPort
	{
		public string FileName { get; private set; }
		public string FullPath { get; private set; }
		public string CurrentFileName { get; private set; }
		public string FileLocation { get; private set; }
		public bool Incremental { get; private set; }
		public bool DateTimeOption { get; private set; }
		public FileMode OptionsFileMode { get; private set; }
		public FileAccess OptionsFileAccess { get; private set; }
		public FileShare OptionsFileShare { get; private set; }

		private Tools.ErrorIO log = new Tools.ErrorIO((int)Tools.ApplicationSystem.GroupID.STREAMPORT, (int)Tools.ApplicationSystem.ID.IOFILE, Tools.Vortex.Collect);

		/// <summary>
		/// Taken by open, close, write, resume and suspend; Read, StreamPlay and StreamGetInfo use
		/// FS without it.
		/// </summary>
		public object LockHandle = new object();
		/// <summary>
		/// Incremented on each successful open in StreamResume.
		/// </summary>
		private ulong CurrentCounter = 0;
		private FileStream FS;
		private DateTime CurrentDateTime = DateTime.Now;

		public SP_IOFile(string fullpath, bool DateTimeoption, bool Incrementation,
			FileMode filemode, FileAccess fileaccess, FileShare fileshare, GNSSTag Tag) : base("")
		{
			FullPath = fullpath;
			FileName = Path.GetFileName(FullPath);
			FileLocation = Path.GetDirectoryName(FullPath);

			Incremental = Incrementation;
			DateTimeOption = DateTimeoption;
			OptionsFileMode = filemode;
			OptionsFileAccess = fileaccess;
			OptionsFileShare = fileshare;

			TAG = Tag;
		}

		public override bool StreamOpen()
		{
			// Only a REPLAY tag opens the configured path here; for any other tag this returns
			// true with nothing open, and recording starts when StreamResume is called.
			if ((TAG.Type == true) && (TAG.SType == "REPLAY"))
			{
				lock (LockHandle)
				{
					FS = new FileStream(FullPath, OptionsFileMode, OptionsFileAccess, OptionsFileShare);
					// The FileStream constructor throws when it cannot open the file, so a failed
					// open propagates to the caller instead of returning false.
					return (FS != null);
				}
			}
			else
				return true;
		}

		// false si pb
		public override bool StreamClose()
		{
			try
			{
				lock (LockHandle)
				{
					if (FS != null)
					{
						FS.Flush();
						FS.Close();
						// Clearing FS is what makes IsStreamOpen, IsRecord, Read and Write treat
						// the port as closed afterwards.
						FS = null;
					}
				}
			}
			catch (Exception e)
			{
				return false;
			}
			return true;
		}

		public override ulong Write(string data)
		{
			try
			{
				lock (LockHandle)
				{
					if (FS != null)
					{
						byte[] dataASCII = Encoding.ASCII.GetBytes(data);
						// ASCII encoding gives one byte per char, so data.Length equals the
						// encoded byte count.
						FS.Write(dataASCII, 0, data.Length);
						return (ulong)data.Length;
					};
				}
				return (0);
			}
			catch (Exception e)
			{
				return 0;
			}
		}

		public override ulong Write(byte[] byteArray, ulong length)
		{
			try
			{
				lock (LockHandle)
				{
					if (FS != null)
					{
						// length is cast to int and must not exceed byteArray's size; an
						// out-of-range length throws and is returned as 0.
						FS.Write(byteArray, 0, (int)length);
						return (length);
					}
				}
				// With no file open, nothing is written and 0 is reported.
				return 0;
			}
			catch (Exception e)
			{
				return 0;
			}
		}

		public override ulong Read(ref string data, ulong Maxlength)
		{
			try
			{
				if (FS != null)
				{
					byte[] receivedBytes = new byte[Maxlength];
					int numberOfBytesRead = FS.Read(receivedBytes, 0, (int)Maxlength);
					// At end of file Read returns 0, and data keeps its previous value.
					if (numberOfBytesRead > 0) data = Encoding.ASCII.GetString(receivedBytes, 0, numberOfBytesRead);
					return ((ulong)numberOfBytesRead);
				}
				return 0;
			}
			catch (Exception e)
			{
				return 0;
			}
		}

		public override ulong Read(ref byte[] byteArray, ulong Maxlength)
		{
			try
			{
				if (FS != null)
				{
					// The caller's buffer must hold at least Maxlength bytes, otherwise the
					// exception is caught and 0 returned.
					int numberOfBytesRead = FS.Read(byteArray, 0, (int)Maxlength);
					return ((ulong)numberOfBytesRead);
				}
				return 0;
			}
			catch (Exception e)
			{
				return 0;
			}
		}

		public override bool IsStreamOpen()
		{
			return ((FS != null) ? true : false);
		}
		public override bool IsRecord()
		{
			return ((FS != null) ? true : false);
		}

		public override bool StreamResume(GNSSTag Tag)
		{
			// Default name is base name plus tag extension: a path ending in "base" with an RTCM
			// tag gives "base.rtcm". FileName keeps any extension the path had, so "base.log"
			// becomes "base.log.txt".
			CurrentFileName = Path.Combine(FileLocation, FileName + "." + GetExtension());
			log.SetInfo("Resume");
			try
			{
				lock (LockHandle)
				{
					// A resume while a file is already open, or with a tag that does not match,
					// leaves everything unchanged and still returns true.
					if ((FS == null) && (TAG.Compare(Tag)))
					{
						// Prefixes the local time as dd.MM.yy_HH.mm.ss plus an underscore, so each
						// resume starts a new file rather than reopening the same one.
						if (DateTimeOption == true)
							CurrentFileName = (Path.Combine(FileLocation, String.Format("{0}_{1}.{2}", DateTime.Now.ToString("dd.MM.yy_HH.mm.ss"), FileName, GetExtension()).ToString()));
						FS = new FileStream(CurrentFileName, OptionsFileMode, OptionsFileAccess, OptionsFileShare);
						ServiceEvent(this, new StreamPortEvent(media(), CurrentFileName, "Open stream", "file opened", true, GNSSStation.EventCategory.INFO));
						log.SetInfo("Resume tag {0} {1}", Tag.ToString(), CurrentFileName);
						CurrentCounter++;
					}
				}
			}
			catch (Exception e)
			{
				// The error event carries the full exception text and the name that failed to
				// open.
				ServiceEvent(this, new StreamPortEvent(media(), CurrentFileName, "Open stream", e.ToString(), true, GNSSStation.EventCategory.ERROR));
				return false;
			}
			return true;
		}

		// false si pb
		public override bool StreamSuspend(GNSSTag Tag)
		{
			log.SetInfo("Suspend");
			try
			{
				lock (LockHandle)
				{
					// As with resume, a non-matching tag or an already closed file is a no-op that
					// returns true.
					if ((FS != null) && (TAG.Compare(Tag)))
					{
						FS.Flush();
						FS.Close();
						FS = null;
						ServiceEvent(this, new StreamPortEvent(media(), CurrentFileName, "Close stream", "file closed", false, GNSSStation.EventCategory.INFO));
						log.SetInfo("Suspend tag {0} {1}", Tag.ToString(), Path.Combine(FileLocation, FileName));
					}
				}
			}
			catch (Exception e)
			{
				ServiceEvent(this, new StreamPortEvent(media(), Path.Combine(FileLocation, FileName), "Close stream", "file closing failure", true, GNSSStation.EventCategory.ERROR));
				return false;
			}
			return true;
		}

		public override bool StreamPlay(Request request)
		{
			// Seeks only when a file is open and the target lies strictly inside it: with a length
			// of 1000, position 999 seeks and returns true, position 1000 returns false.
			if ((FS != null) && (request.ToPosition < (ulong)FS.Length))
				FS.Seek((long)request.ToPosition, SeekOrigin.Begin);
			else
				return false;
			return true;
		}

		/// <summary>
		/// Position and length are reported as 0 when no file is open.
		/// </summary>
		public override Info StreamGetInfo() { return new Info(IsStreamOpen(), (FS != null ? (ulong)FS.Position : 0), (FS != null ? (ulong)FS.Length : 0)); }
		public override bool RegisterServiceEvent(Action act) { return true; }

		/// <summary>
		/// Provides the hardware name of the stream media
		/// </summary>
		/// <returns></returns>
		public override string media() { return "IOFILE"; }

		private string GetExtension()
		{
			// RTCM subtypes get "rtcm"; every other tag gets "txt".
			if ((TAG.SubType == true) && (TAG.SSubType == "RTCM"))
				return "rtcm";
			else
				return "txt";
		}
	}
}
