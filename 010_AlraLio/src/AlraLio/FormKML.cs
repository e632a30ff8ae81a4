/*
 * Converts NMEA log files into KML or KMZ reports from a small form. The source path comes from a
 * file dialog, a folder dialog or a drag and drop, and is remembered in the LastKMLPath setting. A
 * click on the convert button, or a drop, passes paths to KML_launch, which builds a kml generator
 * from the form's options and starts it with a fresh cancellation token. The generator reports
 * back through KML_progress, which switches to the UI thread to restore the button and show the
 * outcome. The convert button's caption is the only record that a run is active.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using drarovel;
using drarovel.KML;
using drarovel.Nmea.Messages;
using drarovel.Utils;

namespace AlraLio
{
	public partial class FormKML : Form
	{
		Processus BackProcess = null;

		string Version = "";
		/// <summary>
		/// BT_CONVERT_Click compares the button caption with BT_LABEL_PROCESS to choose between
		/// starting a run and cancelling one, so these two strings act as the form's state.
		/// </summary>
		string BT_LABEL_IDLE = "CONVERT TO KML";
		string BT_LABEL_PROCESS = "PRESS TO CANCEL";
		/// <summary>
		/// Replaced on each run in KML_launch and cancelled from BT_CONVERT_Click; it is null until
		/// the first run starts.
		/// </summary>
		CancellationTokenSource tokenSource = null;

		/// <summary>
		/// Keeps the most recent generator so that KMLCompleted can read the files it produced.
		/// </summary>
		kml KML = null;

		public FormKML()
		{
			InitializeComponent();
			BT_CONVERT.Text = BT_LABEL_IDLE;

			// The saved path is restored only if it still exists; otherwise the text box keeps its
			// designer default.
			if (File.Exists(Properties.Settings.Default.LastKMLPath) || Directory.Exists(Properties.Settings.Default.LastKMLPath))
			{
				TB_FILENAME.Text = Properties.Settings.Default.LastKMLPath;
			}

			// If the restored path is a folder, this turns off the open-after option.
			utils_CheckOpenAfterGeneration();
		}

		private void FormKML_Load(object sender, EventArgs e)
		{
			FormBorderStyle = FormBorderStyle.FixedSingle;
			drarovel.Logging.Logger.Instance.ReportLevel = drarovel.Logging.ReportLevels.STANDARD;

			GetVersion();

			// drag drop
			GB_NMEA2KML.AllowDrop = true;
			GB_NMEA2KML.DragEnter += DragEnter;
			GB_NMEA2KML.DragDrop += DragDrop;
		}

		private void DragEnter(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				e.Effect = DragDropEffects.Copy;
			}
		}

		private void DragDrop(object sender, DragEventArgs e)
		{
			// FileDrop data is an array of dropped paths, which may be files or folders.
			string[] a_NMEA2KML_Drag_Drop = (string[])e.Data.GetData(DataFormats.FileDrop);

			// a single dropped folder or file is remembered as is
			if (a_NMEA2KML_Drag_Drop.Count() == 1)
			{
				Properties.Settings.Default.LastKMLPath = a_NMEA2KML_Drag_Drop[0];
				TB_FILENAME.Text = a_NMEA2KML_Drag_Drop[0];
			}
			else
			{
				// several files or folders: remember the parent folder of the first one
				Properties.Settings.Default.LastKMLPath = Path.GetDirectoryName(a_NMEA2KML_Drag_Drop[0]);
				TB_FILENAME.Text = Path.GetDirectoryName(a_NMEA2KML_Drag_Drop[0]);
			}

			Properties.Settings.Default.Save();

			// Conversion uses the dropped list itself, not the single path shown in the text box,
			// so every dropped item is added.
			InjectDragDrop(a_NMEA2KML_Drag_Drop.ToList());
		}

		private void GetVersion()
		{
			GB_NMEA2KML.Text = "NMEA to KML " + "(" + Info.AssemblyVersion + ")";
		}

		private void BT_SELECT_KML_Click(object sender, EventArgs e)
		{
			OpenFileDialog FD_SELECT_DIR = new OpenFileDialog();
			FD_SELECT_DIR.CheckFileExists = true;
			FD_SELECT_DIR.CheckPathExists = true;
			FD_SELECT_DIR.InitialDirectory = Tools.AppSettings.GiveBestLogPath();
			FD_SELECT_DIR.Filter = "NMEA Logs (*.txt)|*.txt|All files (*.*)|*.*";
			FD_SELECT_DIR.FilterIndex = 1;
			FD_SELECT_DIR.RestoreDirectory = true;

			if (File.Exists(Properties.Settings.Default.LastKMLPath) || Directory.Exists(Properties.Settings.Default.LastKMLPath))
			{
				// For a saved file this gives its folder; for a saved folder it gives the parent,
				// so C:\logs\day1 opens at C:\logs.
				FD_SELECT_DIR.InitialDirectory = Path.GetDirectoryName(Properties.Settings.Default.LastKMLPath);
			}

			if (FD_SELECT_DIR.ShowDialog() == DialogResult.OK)
			{
				TB_FILENAME.Text = FD_SELECT_DIR.FileName;
				// The prefix comes from the file name with its dots turned into underscores, so
				// a.b.txt becomes a.b and then a_b.
				TB_PREFIX.Text = Path.GetFileNameWithoutExtension(Path.GetFileNameWithoutExtension(FD_SELECT_DIR.FileName).Replace(".", "_"));
				// With only one input file, merging into one report has no use, so that option is
				// cleared and locked.
				CHK_KML_SPLIT_KML.Checked = false;
				CHK_KML_SPLIT_KML.Enabled = false;
				CHK_KML_USE_FILENAME.Enabled = true;
				CHK_OPEN_AFTER.Enabled = true;

				// only an existing file is remembered
				if (File.Exists(FD_SELECT_DIR.FileName))
				{
					Properties.Settings.Default.LastKMLPath = FD_SELECT_DIR.FileName;
					Properties.Settings.Default.Save();
				}
			}

			utils_CheckOpenAfterGeneration();
		}

		private void BT_SELECT_FOLDER_Click(object sender, EventArgs e)
		{
			FolderBrowserDialog FBD_SELECT_DIR = new FolderBrowserDialog();
			FBD_SELECT_DIR.RootFolder = Environment.SpecialFolder.MyComputer;

			if (File.Exists(Properties.Settings.Default.LastKMLPath) || Directory.Exists(Properties.Settings.Default.LastKMLPath))
			{
				FBD_SELECT_DIR.SelectedPath = Path.GetDirectoryName(Properties.Settings.Default.LastKMLPath);
			}

			if (FBD_SELECT_DIR.ShowDialog() == DialogResult.OK)
			{
				TB_FILENAME.Text = FBD_SELECT_DIR.SelectedPath;
				CHK_KML_SPLIT_KML.Enabled = true;
				CHK_KML_USE_FILENAME.Enabled = true;
				CHK_OPEN_AFTER.Enabled = false;
				CHK_OPEN_AFTER.Checked = false;

				// only an existing folder is remembered
				if (Directory.Exists(FBD_SELECT_DIR.SelectedPath))
				{
					Properties.Settings.Default.LastKMLPath = FBD_SELECT_DIR.SelectedPath;
					Properties.Settings.Default.Save();
				}

				utils_CheckOpenAfterGeneration();
			}
		}

		/// <summary>
		/// Opening the result afterwards only makes sense for a single input file, so a folder path
		/// disables the option and unchecks it.
		/// </summary>
		private void utils_CheckOpenAfterGeneration()
		{
			if (Directory.Exists(TB_FILENAME.Text))
			{
				if (CHK_OPEN_AFTER.Checked)
				{
					CHK_OPEN_AFTER.Checked = false;
				}
				CHK_OPEN_AFTER.Enabled = false;
			}
			else
			{
				CHK_OPEN_AFTER.Enabled = true;
			}
		}

		private void KMLCompleted()
		{
			// The offer to open appears only when exactly one file was produced and it exists;
			// every other case shows a plain notice.
			if (CHK_OPEN_AFTER.Checked && KML.LProducedFiles.Count == 1)
			{
				if (File.Exists(KML.LProducedFiles[0]))
				{
					DialogResult ask_to_open = MessageBox.Show("Would you like to open report " + Path.GetFileName(KML.LProducedFiles[0]), "Success", MessageBoxButtons.YesNo, MessageBoxIcon.None);
					if (ask_to_open == DialogResult.Yes)
					{
						Process.Start(KML.LProducedFiles[0]);
					}
				}
				else
				{
					MessageBox.Show("Generation done");
				}
			}
			else
			{
				MessageBox.Show("Generation done");
			}
		}

		private void BT_CONVERT_Click(object sender, EventArgs e)
		{
			// if process Revert back
			if (BT_CONVERT.Text == BT_LABEL_PROCESS)
			{
				// Cancelling only signals the token, and the button stays disabled until the
				// generator reports an outcome through KML_progress.
				tokenSource.Cancel();
				BT_CONVERT.Enabled = false;
			}
			else
			{
				TB_PREFIX.Text = TB_PREFIX.Text.Replace(".", "_");
				// A prefix that is empty or made only of spaces falls back to the application
				// name.
				if (TB_PREFIX.Text.Replace(" ", "").Length == 0)
				{
					TB_PREFIX.Text = Tools.AppInfo.NameUpperUnderscored;
				}

				// Check first if path are ok, and load every path for every single file
				NMEAContentCheck contentCheck = new NMEAContentCheck();

				contentCheck.Add(TB_FILENAME.Text);

				// if at least one file, go else pop an error
				if (contentCheck.NMEAFiles.Count > 0)
				{
					// KML_launch checks the files again because drag and drop reaches it without
					// this check.
					KML_launch(contentCheck.NMEAFiles);
				}
				else
				{
					MessageBox.Show("No file found, or files are not NMEA type", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
		}

		private void CHK_KML_SPLIT_KML_CheckedChanged(object sender, EventArgs e)
		{
			if (((CheckBox)sender).Checked)
			{
				CHK_OPEN_AFTER.Enabled = true;
			}
			else
			{
				// Turning off the merge option also clears open-after, because each input then
				// yields its own report.
				CHK_OPEN_AFTER.Enabled = false;
				CHK_OPEN_AFTER.Checked = false;
			}
		}

		private void KML_launch(List<string> files)
		{
			NMEAContentCheck contentCheck = new NMEAContentCheck();

			foreach (string nmeafiles in files)
			{
				contentCheck.Add(nmeafiles);
			}

			if (contentCheck.NMEAFiles.Count > 0)
			{
				try
				{
					List<ESentenceID> listOfMsgToRemove = null;

					// if we don't want satellites info, fill the list with all GSV
					if (CB_NOSATINFO.Checked)
					{
						listOfMsgToRemove = ESentenceIDUtils.Filter(ESentenceIDUtils.MsgIdInvolved(), ESentenceIDUtils.FilterType.Satellites);
					}

					// The third argument is the opposite of the merge checkbox, and the satellite
					// flag is true only when a removal list was built.
					KML = new kml(contentCheck.NMEAFiles,
									CHK_KML_USE_FILENAME.Checked,
									!CHK_KML_SPLIT_KML.Checked,
									TB_PREFIX.Text,
									false, // flatTire
									false, // GPXIncidentDistance
									false, // PPSIncidents
									false, // HDOP
									0, // GPXIncidentDistanceCoef
									CB_NOSATINFO.Checked && listOfMsgToRemove != null ? true : false, // NoSateInfo
									listOfMsgToRemove, // List of Message Type to remove
									CB_KMZ.Checked);

					// Events
					KML.progress += KML_progress;

					// A new token for each run means a cancellation from an earlier run cannot
					// stop this one.
					tokenSource = new CancellationTokenSource();
					BT_CONVERT.Text = BT_LABEL_PROCESS;
					KML.Start(tokenSource.Token);
				}
				catch (Exception)
				{
					MessageBox.Show("No file found, or file are not NMEA type", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
			else
			{
				MessageBox.Show("No file found, or file are not NMEA type", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		private void KML_progress(KmlGenerator.KmlEvent kmlevent)
		{
			// Invoke runs the handler on the UI thread and blocks the raising thread until it
			// ends, message boxes included.
			this.Invoke((MethodInvoker)(() =>
			{
				switch (kmlevent.type)
				{
					// Success, error and abort all restore the idle caption and enable the button;
					// any other event type is ignored.
					case KmlGenerator.KmlGeneratorDashBoard.KMLSUCCESS:

						BT_CONVERT.Text = BT_LABEL_IDLE;
						BT_CONVERT.Enabled = true;
						KMLCompleted();

						break;

					case KmlGenerator.KmlGeneratorDashBoard.KMLERROR:
						BT_CONVERT.Text = BT_LABEL_IDLE;
						BT_CONVERT.Enabled = true;
						MessageBox.Show("Application has encountered an error", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

						break;

					case KmlGenerator.KmlGeneratorDashBoard.KMLABORT:
						BT_CONVERT.Text = BT_LABEL_IDLE;
						BT_CONVERT.Enabled = true;
						MessageBox.Show("Application has been interrupted !", "Abort", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						break;
				}
			}));
		}

		/// <summary>
		/// Public entry point for a path list that goes straight to KML_launch, so it skips the
		/// prefix cleanup done in BT_CONVERT_Click.
		/// </summary>
		public void InjectDragDrop(List<string> files)
		{
			KML_launch(files);
		}
	}
}
