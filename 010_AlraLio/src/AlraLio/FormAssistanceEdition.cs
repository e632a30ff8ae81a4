/*
 * Edits, saves and connects one assistance source, chosen by instance 0 or 1, whose setup is kept
 * as XML in the local user data folder. The constructor places the form near the mouse, fills the
 * type list, loads the setup from file or builds defaults, then shows whether the Manager reports
 * the source as connected. Row 1 of TLP_MAIN holds either a UARTSetup or an EthernetSetup control,
 * and ReadWidgets copies the widgets back into AS before a save or a connect. The connect button
 * either creates, saves and starts the station, or stops and removes a running one. connected()
 * locks the editing controls while the source is connected and hides the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using GNSSStationCore;
using static GNSSStationCore.Decoder;
using static GNSSStationCore.GSM;
using AlraLio.Assistance;
using AlraLio.Controls;
using AlraLio.Properties;
using Tools;
using static Tools.ApplicationSystem;
using Tools.MessageBoxes;

namespace AlraLio
{
	public class FormAssistanceEdition : FormTeseoSuiteFactor
	{
		/// <summary>
		/// Picks the setup file name; the constructor accepts only 0 or 1.
		/// </summary>
		private int Instance_Id;

		/// <summary>
		/// Current setup; null until LoadSetup runs. Setting DataSource in the constructor can
		/// raise SelectedIndexChanged before then, which is why that handler checks for null.
		/// </summary>
		private AssistanceSetup AS;

		private IContainer components = null;

		private TableLayoutPanel TLP_MAIN;

		private TableLayoutPanel TLP_BUTTON;

		private Button BT_SAVE;

		private Button BT_REMOVE;

		private Panel panel1;

		private System.Windows.Forms.TextBox TB_ASSISTANCE_NAME;

		private Label label1;

		private ComboBox CB_ASSISTANCE_TYPE;

		private Label label2;

		private CheckBox CB_CONNECT_AT_STARTUP;

		private Button BT_CONNECT;

		private Button BT_QUIT;

		private static ErrorIO log = new ErrorIO((int)ApplicationSystem.GroupID.FORM, (int)ApplicationSystem.ID.ASSISTANCE, new Action<Information>(Vortex.Collect));

		public FormAssistanceEdition(int instance_id)
		{
			// Any other id skips building the form and closes it.
			if (instance_id == 0 || instance_id == 1)
			{
				Instance_Id = instance_id;
				InitializeComponent();
				base.Cursor = new Cursor(Cursor.Current.Handle);
				// The window opens at the mouse pointer, 30 pixels below it.
				Point mousePosition = Control.MousePosition;
				base.StartPosition = FormStartPosition.Manual;
				base.Left = mousePosition.X;
				base.Top = mousePosition.Y + 30;
				CB_ASSISTANCE_TYPE.DataSource = new List<string>(AssistanceSetup.DString2AssistanceType.Keys);
				LoadSetup();
				// When the Manager has no interface under this name, the source counts as
				// disconnected.
				if (Manager.GetAssistanceInterface(AS.AssistanceName) != null)
				{
					connected(Manager.GetAssistanceInformation(AS.AssistanceName).Connected);
				}
				else
				{
					connected(on_off: false);
				}
			}
			else
			{
				Close();
			}
		}

		public override void StatusEventHandler(object sender, GNSSStationStatusEvent evt)
		{
			connected(evt.connection == GNSSStationStatusEvent.CONNECTED.ON);
			log.SetInfo("Assistance connection {0}", ((evt.connection == GNSSStationStatusEvent.CONNECTED.ON) ? "true" : "false"));
		}

		private void connected(bool on_off)
		{
			LoadConnectActionImage(on_off);
			TB_ASSISTANCE_NAME.Enabled = !on_off;
			CB_CONNECT_AT_STARTUP.Enabled = !on_off;
			CB_ASSISTANCE_TYPE.Enabled = !on_off;
			// The cell at column 0, row 1 holds the UART or Ethernet setup control, which is
			// locked along with the other inputs.
			TLP_MAIN.GetControlFromPosition(0, 1).Enabled = !on_off;
			BT_REMOVE.Visible = !on_off;
			BT_SAVE.Visible = !on_off;
			if (on_off)
			{
				Hide();
			}
		}

		public void LoadConnectActionImage(bool connected)
		{
			if (connected)
			{
				// While connected the button acts as disconnect, so it shows the disconnect image.
				BT_CONNECT.Image = Resources.disconnect_devices;
			}
			else
			{
				BT_CONNECT.Image = Resources.connect_devices;
			}
		}

		public void LoadSetup()
		{
			// For Instance_Id 1 this resolves to "Assistance1.xml" in the local user data folder.
			string fileName = Path.Combine(AppSettings.GetLocalUserData(), $"Assistance{Instance_Id}.xml");
			bool loaded = false;
			if (File.Exists(fileName))
			{
				try
				{
					XmlSerializer serializer = new XmlSerializer(typeof(AssistanceSetup));
					StreamReader reader = new StreamReader(fileName);
					AS = (AssistanceSetup)serializer.Deserialize(reader);
					reader.Close();
					// loaded becomes true only after deserialization succeeds. A missing file, or
					// any exception (which is logged), falls through to the defaults below.
					loaded = true;
					IGNSSStationAssistance assistanceInterface = Manager.GetAssistanceInterface(AS.AssistanceName);
					if (assistanceInterface != null)
					{
						if (assistanceInterface.GetInformation().Connected)
						{
							TB_ASSISTANCE_NAME.Enabled = false;
						}
					}
				}
				catch (Exception ex)
				{
					log.SetError(ex);
				}
			}
			if (loaded)
			{
				LoadWidgets();
				return;
			}
			// Defaults for id 1 are the name "Assistance 1", type UART, empty serial settings and
			// no start-up connect.
			TB_ASSISTANCE_NAME.Text = $"Assistance {Instance_Id}";
			CB_ASSISTANCE_TYPE.Text = AssistanceSetup.DAssistanceType2String[AssistanceSetup.AssistanceType.UART];
			AS = new AssistanceSetup();
			AS.AssistanceName = $"Assistance {Instance_Id}";
			AS.ConnectAtStartup = false;
			AS.EthSetup = null;
			AS.SerialSetup = new TSerialSettings("");
			AS.AssType = AssistanceSetup.AssistanceType.UART;
			TLP_MAIN.Controls.Add((Control)new UARTSetup(AS.SerialSetup), 0, 1);
		}

		public void LoadWidgets()
		{
			TB_ASSISTANCE_NAME.Text = AS.AssistanceName;
			CB_ASSISTANCE_TYPE.Text = AssistanceSetup.DAssistanceType2String[AS.AssType];
			// A type other than UART or ETHERNET adds no setup control to row 1.
			switch (AS.AssType)
			{
			case AssistanceSetup.AssistanceType.UART:
				TLP_MAIN.Controls.Add((Control)new UARTSetup(AS.SerialSetup), 0, 1);
				break;
			case AssistanceSetup.AssistanceType.ETHERNET:
				TLP_MAIN.Controls.Add((Control)new EthernetSetup(AS.EthSetup), 0, 1);
				break;
			}
			CB_CONNECT_AT_STARTUP.Checked = AS.ConnectAtStartup;
		}

		private void BT_CONNECT_Click(object sender, EventArgs e)
		{
			// No interface under this name means the source is not loaded, so this click connects
			// it.
			if (Manager.GetAssistanceInterface(AS.AssistanceName) == null)
			{
				try
				{
					// ReadWidgets throws KeyNotFoundException when the combo text is not a known
					// type, and the connect is abandoned.
					ReadWidgets();
				}
				catch (KeyNotFoundException ex)
				{
					log.SetError(ex);
					return;
				}
				AssistanceStationIdentity assistanceStationIdentity;
				if (AS.AssType == AssistanceSetup.AssistanceType.UART)
				{
					// A UART source is decoded as NMEA_3_X and an Ethernet source as RTCM_3_5.
					assistanceStationIdentity = AssistanceStationIdentity.Factory(TB_ASSISTANCE_NAME.Text, ((UARTSetup)TLP_MAIN.GetControlFromPosition(0, 1)).LoadChoice(), new List<DECODER_TYPE>
					{
						DECODER_TYPE.NMEA_3_X
					});
				}
				else
				{
					assistanceStationIdentity = AssistanceStationIdentity.Factory(TB_ASSISTANCE_NAME.Text, ((EthernetSetup)TLP_MAIN.GetControlFromPosition(0, 1)).LoadChoice(), new List<DECODER_TYPE>
					{
						DECODER_TYPE.RTCM_3_5
					});
				}
				if (AppSession.GetApplicationSession()?.AddAssitance(assistanceStationIdentity) == true)
				{
					// The setup is written to disk as soon as the session accepts the station,
					// before Start is tried.
					BT_SAVE_Click(this, null);
					RegisterStationEvent(AS.AssistanceName);
					if (!((IGNSSStation)Manager.GetAssistanceInterface(AS.AssistanceName)).Start(StreamRouter.TYPE.ASSISTANCE))
					{
						// When Start fails, the event registration and the session entry are
						// undone, so the next click takes the connect path again.
						UnRegisterStationEvent(AS.AssistanceName);
						AppSession.GetApplicationSession()?.RemoveAssistance(AS.AssistanceName);
						ToolMessageBoxes.Error($"Cannot start {AS.AssistanceName}\nPlease verify port availability");
					}
				}
				else
				{
					ToolMessageBoxes.Error($"Cannot load {AS.AssistanceName}\nPlease verify port availability");
				}
				return;
			}
			// An interface exists, so only a connected one is stopped and removed. Otherwise the
			// click only logs an error.
			if (Manager.GetAssistanceInformation(AS.AssistanceName).Connected)
			{
				((IGNSSStation)Manager.GetAssistanceInterface(AS.AssistanceName)).Stop(StreamRouter.TYPE.ASSISTANCE);
				UnRegisterStationEvent(AS.AssistanceName);
				AppSession.GetApplicationSession()?.RemoveAssistance(AS.AssistanceName);
				connected(on_off: false);
			}
			else
			{
				log.SetError("Assistance {0} does not answer to request", AS.AssistanceName);
			}
		}

		private void BT_QUIT_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void BT_REMOVE_Click(object sender, EventArgs e)
		{
			try
			{
				((IGNSSStation)Manager.GetAssistanceInterface(AS.AssistanceName))?.Stop(StreamRouter.TYPE.ALL);
				Manager.RemoveAssistance(AS.AssistanceName);
				File.Delete(Path.Combine(AppSettings.GetLocalUserData(), $"Assistance{Instance_Id}.xml"));
				log.SetInfo("Remove assistance {0}", Instance_Id);
				// SAVE comes back only once the Manager no longer knows the name typed in the box.
				if (Manager.GetAssistanceInformation(TB_ASSISTANCE_NAME.Text) == null)
				{
					BT_SAVE.Visible = true;
				}
			}
			catch (Exception ex)
			{
				log.SetError(ex);
			}
		}

		private void ReadWidgets()
		{
			AS.AssistanceName = TB_ASSISTANCE_NAME.Text;
			AS.AssType = AssistanceSetup.DString2AssistanceType[CB_ASSISTANCE_TYPE.Text];
			AS.ConnectAtStartup = CB_CONNECT_AT_STARTUP.Checked;
			if (AS.AssType == AssistanceSetup.AssistanceType.UART)
			{
				// The cast expects the control in row 1 to match AS.AssType.
				// CB_ASSISTANCE_TYPE_SelectedIndexChanged keeps the two aligned.
				AS.SerialSetup = ((UARTSetup)TLP_MAIN.GetControlFromPosition(0, 1)).LoadChoice();
			}
			else
			{
				AS.EthSetup = ((EthernetSetup)TLP_MAIN.GetControlFromPosition(0, 1)).LoadChoice();
			}
		}

		private void BT_SAVE_Click(object sender, EventArgs e)
		{
			try
			{
				// Errors from ReadWidgets reach the outer catch and file errors reach the inner
				// one. Both are only logged, so the caller is not told of a failure.
				ReadWidgets();
				string fileName = Path.Combine(AppSettings.GetLocalUserData(), $"Assistance{Instance_Id}.xml");
				try
				{
					using (StreamWriter textWriter = new StreamWriter(fileName))
					{
						XmlSerializer serializer = new XmlSerializer(AS.GetType());
						serializer.Serialize(textWriter, AS);
						textWriter.Flush();
						textWriter.Close();
					}
				}
				catch (Exception ex)
				{
					log.SetError(ex);
				}
			}
			catch (Exception ex)
			{
				log.SetError(ex);
			}
		}

		private void CB_CONNECT_AT_STARTUP_CheckedChanged(object sender, EventArgs e)
		{
			AS.ConnectAtStartup = CB_CONNECT_AT_STARTUP.Checked;
		}

		private void CB_ASSISTANCE_TYPE_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (AS != null)
			{
				// Choosing the type already set keeps the current panel. Switching, for example
				// from UART to ETHERNET, removes the panel and discards the serial settings in
				// favour of blank Ethernet settings.
				if (AS.AssType != AssistanceSetup.DString2AssistanceType[CB_ASSISTANCE_TYPE.Text])
				{
					TLP_MAIN.Controls.Remove(TLP_MAIN.GetControlFromPosition(0, 1));
				}
				else
				{
					return;
				}
				AS.AssType = AssistanceSetup.DString2AssistanceType[CB_ASSISTANCE_TYPE.Text];
				switch (AS.AssType)
				{
				case AssistanceSetup.AssistanceType.UART:
					AS.EthSetup = null;
					AS.SerialSetup = new TSerialSettings("");
					break;
				case AssistanceSetup.AssistanceType.ETHERNET:
					AS.EthSetup = new EthernetSettings();
					AS.SerialSetup = null;
					break;
				}
				// LoadWidgets also resets the name box from AS.AssistanceName, which ReadWidgets
				// has not updated, so a name typed but not yet saved reverts.
				LoadWidgets();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// TLP_MAIN has three rows: 148 pixels for the name, type and connect panel, a stretching
		/// row 1 for the setup control added at run time, and 40 pixels for the buttons.
		/// </summary>
		private void InitializeComponent()
		{
			this.TLP_MAIN = new System.Windows.Forms.TableLayoutPanel();
			this.TLP_BUTTON = new System.Windows.Forms.TableLayoutPanel();
			this.BT_SAVE = new System.Windows.Forms.Button();
			this.BT_REMOVE = new System.Windows.Forms.Button();
			this.BT_QUIT = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this.BT_CONNECT = new System.Windows.Forms.Button();
			this.CB_CONNECT_AT_STARTUP = new System.Windows.Forms.CheckBox();
			this.CB_ASSISTANCE_TYPE = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.TB_ASSISTANCE_NAME = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.TLP_MAIN.SuspendLayout();
			this.TLP_BUTTON.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// TLP_MAIN
			// 
			this.TLP_MAIN.ColumnCount = 1;
			this.TLP_MAIN.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.TLP_MAIN.Controls.Add(this.TLP_BUTTON, 0, 2);
			this.TLP_MAIN.Controls.Add(this.panel1, 0, 0);
			this.TLP_MAIN.Dock = System.Windows.Forms.DockStyle.Fill;
			this.TLP_MAIN.Location = new System.Drawing.Point(0, 0);
			this.TLP_MAIN.Name = "TLP_MAIN";
			this.TLP_MAIN.RowCount = 3;
			this.TLP_MAIN.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 148F));
			this.TLP_MAIN.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.TLP_MAIN.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
			this.TLP_MAIN.Size = new System.Drawing.Size(257, 497);
			this.TLP_MAIN.TabIndex = 0;
			// 
			// TLP_BUTTON
			// 
			this.TLP_BUTTON.ColumnCount = 3;
			this.TLP_BUTTON.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
			this.TLP_BUTTON.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
			this.TLP_BUTTON.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
			this.TLP_BUTTON.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.TLP_BUTTON.Controls.Add(this.BT_SAVE, 0, 0);
			this.TLP_BUTTON.Controls.Add(this.BT_REMOVE, 1, 0);
			this.TLP_BUTTON.Controls.Add(this.BT_QUIT, 2, 0);
			this.TLP_BUTTON.Dock = System.Windows.Forms.DockStyle.Fill;
			this.TLP_BUTTON.Location = new System.Drawing.Point(3, 460);
			this.TLP_BUTTON.Name = "TLP_BUTTON";
			this.TLP_BUTTON.RowCount = 1;
			this.TLP_BUTTON.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.TLP_BUTTON.Size = new System.Drawing.Size(251, 34);
			this.TLP_BUTTON.TabIndex = 0;
			// 
			// BT_SAVE
			// 
			this.BT_SAVE.Dock = System.Windows.Forms.DockStyle.Fill;
			this.BT_SAVE.Location = new System.Drawing.Point(3, 3);
			this.BT_SAVE.Name = "BT_SAVE";
			this.BT_SAVE.Size = new System.Drawing.Size(77, 28);
			this.BT_SAVE.TabIndex = 0;
			this.BT_SAVE.Text = "SAVE";
			this.BT_SAVE.UseVisualStyleBackColor = true;
			this.BT_SAVE.Click += new System.EventHandler(this.BT_SAVE_Click);
			// 
			// BT_REMOVE
			// 
			this.BT_REMOVE.Dock = System.Windows.Forms.DockStyle.Fill;
			this.BT_REMOVE.Location = new System.Drawing.Point(86, 3);
			this.BT_REMOVE.Name = "BT_REMOVE";
			this.BT_REMOVE.Size = new System.Drawing.Size(77, 28);
			this.BT_REMOVE.TabIndex = 2;
			this.BT_REMOVE.Text = "DELETE";
			this.BT_REMOVE.UseVisualStyleBackColor = true;
			this.BT_REMOVE.Click += new System.EventHandler(this.BT_REMOVE_Click);
			// 
			// BT_QUIT
			// 
			this.BT_QUIT.Dock = System.Windows.Forms.DockStyle.Fill;
			this.BT_QUIT.Location = new System.Drawing.Point(169, 3);
			this.BT_QUIT.Name = "BT_QUIT";
			this.BT_QUIT.Size = new System.Drawing.Size(79, 28);
			this.BT_QUIT.TabIndex = 3;
			this.BT_QUIT.Text = "QUIT";
			this.BT_QUIT.UseVisualStyleBackColor = true;
			this.BT_QUIT.Click += new System.EventHandler(this.BT_QUIT_Click);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.BT_CONNECT);
			this.panel1.Controls.Add(this.CB_CONNECT_AT_STARTUP);
			this.panel1.Controls.Add(this.CB_ASSISTANCE_TYPE);
			this.panel1.Controls.Add(this.label2);
			this.panel1.Controls.Add(this.TB_ASSISTANCE_NAME);
			this.panel1.Controls.Add(this.label1);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(3, 3);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(251, 142);
			this.panel1.TabIndex = 1;
			// 
			// BT_CONNECT
			// 
			this.BT_CONNECT.Location = new System.Drawing.Point(196, 91);
			this.BT_CONNECT.Name = "BT_CONNECT";
			this.BT_CONNECT.Size = new System.Drawing.Size(42, 43);
			this.BT_CONNECT.TabIndex = 5;
			this.BT_CONNECT.UseVisualStyleBackColor = true;
			this.BT_CONNECT.Click += new System.EventHandler(this.BT_CONNECT_Click);
			// 
			// CB_CONNECT_AT_STARTUP
			// 
			this.CB_CONNECT_AT_STARTUP.AutoSize = true;
			this.CB_CONNECT_AT_STARTUP.Location = new System.Drawing.Point(7, 100);
			this.CB_CONNECT_AT_STARTUP.Name = "CB_CONNECT_AT_STARTUP";
			this.CB_CONNECT_AT_STARTUP.Size = new System.Drawing.Size(170, 17);
			this.CB_CONNECT_AT_STARTUP.TabIndex = 4;
			this.CB_CONNECT_AT_STARTUP.Text = "Connect at application start-up";
			this.CB_CONNECT_AT_STARTUP.UseVisualStyleBackColor = true;
			this.CB_CONNECT_AT_STARTUP.CheckedChanged += new System.EventHandler(this.CB_CONNECT_AT_STARTUP_CheckedChanged);
			// 
			// CB_ASSISTANCE_TYPE
			// 
			this.CB_ASSISTANCE_TYPE.FormattingEnabled = true;
			this.CB_ASSISTANCE_TYPE.Location = new System.Drawing.Point(3, 64);
			this.CB_ASSISTANCE_TYPE.Name = "CB_ASSISTANCE_TYPE";
			this.CB_ASSISTANCE_TYPE.Size = new System.Drawing.Size(235, 21);
			this.CB_ASSISTANCE_TYPE.TabIndex = 3;
			this.CB_ASSISTANCE_TYPE.SelectedIndexChanged += new System.EventHandler(this.CB_ASSISTANCE_TYPE_SelectedIndexChanged);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(4, 43);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(87, 13);
			this.label2.TabIndex = 2;
			this.label2.Text = "Assistance type :";
			// 
			// TB_ASSISTANCE_NAME
			// 
			this.TB_ASSISTANCE_NAME.Location = new System.Drawing.Point(3, 20);
			this.TB_ASSISTANCE_NAME.Name = "TB_ASSISTANCE_NAME";
			this.TB_ASSISTANCE_NAME.Size = new System.Drawing.Size(235, 20);
			this.TB_ASSISTANCE_NAME.TabIndex = 1;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(4, 4);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(93, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Assistance name :";
			// 
			// FormAssistanceEdition
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(257, 497);
			this.ControlBox = false;
			this.Controls.Add(this.TLP_MAIN);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormAssistanceEdition";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Assistance Editor";
			this.TLP_MAIN.ResumeLayout(false);
			this.TLP_BUTTON.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);

		}
	}
}
