/*
 * A WinForms panel that shows and edits a GNSSConfiguration's debug-message switch and its NMEA
 * and debug output redirection flags. LoadGNSSconfig clears every box and copies the configuration
 * into them, and GetGNSSconfig builds a new configuration from the boxes. The USB boxes are
 * enabled only when the configuration reports a 48 MHz TCXO. The CheckedChanged handlers keep the
 * boxes consistent: they clear conflicting outputs and keep the two SD card boxes in step. Because
 * the handlers also run on programmatic changes, the order of assignments during a load affects
 * the result.
 */
using AlraLio.GNSSConfig;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
namespace AlraLio.Controls
{
	public class NMEADebugSettingsPanel : UserControl
	{
		public NMEADebugSettingsPanel()
		{
			this.InitializeComponent();
		}

		public void LoadGNSSconfig(GNSSConfiguration CfgIn)
		{
			// Clearing first matters for the USB boxes, which keep this unchecked state when they
			// are disabled below.
			this.ClearAll();
			if (CfgIn.Debug_mode == GNSSConfiguration.DEBUG_MODE.E_DEBUG_MESSAGES_ON)
			{
				this.cbDbgMsgONOFF.Checked = true;
			}
			else
			{
				this.cbDbgMsgONOFF.Checked = false;
			}
			// When the TCXO is not 48 MHz, the USB flags in CfgIn are ignored, both here and in
			// GetGNSSconfig.
			if (CfgIn.IsTCXOFreq48MHz())
			{
				this.cbDbgUSB.Enabled = true;
				this.cbNMEAUsb.Enabled = true;
			}
			else
			{
				this.cbDbgUSB.Enabled = false;
				this.cbNMEAUsb.Enabled = false;
			}
			this.NMEA_UART_REDIR = CfgIn.IsOutputRedirSet(GNSSConfiguration.OUTPUT_REDIRECTION.E_NMEA_TO_UART);
			this.NMEA_SD_REDIR = CfgIn.IsOutputRedirSet(GNSSConfiguration.OUTPUT_REDIRECTION.E_NMEA_TO_SDCARD);
			if (this.cbNMEAUsb.Enabled)
			{
				this.NMEA_USB_REDIR = CfgIn.IsOutputRedirSet(GNSSConfiguration.OUTPUT_REDIRECTION.E_NMEA_TO_USB);
			}
			this.DBG_UART_REDIR = CfgIn.IsOutputRedirSet(GNSSConfiguration.OUTPUT_REDIRECTION.E_DEBUG_TO_UART);
			this.DBG_SD_REDIR = CfgIn.IsOutputRedirSet(GNSSConfiguration.OUTPUT_REDIRECTION.E_DEBUG_TO_SDCARD);
			if (this.cbDbgUSB.Enabled)
			{
				this.DBG_USB_REDIR = CfgIn.IsOutputRedirSet(GNSSConfiguration.OUTPUT_REDIRECTION.E_DEBUG_TO_USB);
			}
		}

		public GNSSConfiguration GetGNSSconfig()
		{
			// UART flags are set or unset explicitly. USB and SD flags are only ever set, so when
			// unchecked they keep whatever a new GNSSConfiguration holds.
			GNSSConfiguration gnssconfiguration = new GNSSConfiguration();
			if (this.cbDbgMsgONOFF.Checked)
			{
				gnssconfiguration.SetDebugMessages = GNSSConfiguration.DEBUG_MODE.E_DEBUG_MESSAGES_ON;
			}
			else
			{
				gnssconfiguration.SetDebugMessages = GNSSConfiguration.DEBUG_MODE.E_DEBUG_MESSAGES_OFF;
			}
			if (this.cbNMEAUart.Checked)
			{
				gnssconfiguration.SetOutputRedirectionFlag = GNSSConfiguration.OUTPUT_REDIRECTION.E_NMEA_TO_UART;
			}
			else
			{
				gnssconfiguration.UnsetOutputRedirectionFlag = GNSSConfiguration.OUTPUT_REDIRECTION.E_NMEA_TO_UART;
			}
			// A checked but disabled USB box contributes nothing.
			if (this.cbNMEAUsb.Enabled && this.cbNMEAUsb.Checked)
			{
				gnssconfiguration.SetOutputRedirectionFlag = GNSSConfiguration.OUTPUT_REDIRECTION.E_NMEA_TO_USB;
			}
			if (this.cbNMEASDcard.Checked)
			{
				gnssconfiguration.SetOutputRedirectionFlag = GNSSConfiguration.OUTPUT_REDIRECTION.E_NMEA_TO_SDCARD;
			}
			if (this.cbDbgUart.Checked)
			{
				gnssconfiguration.SetOutputRedirectionFlag = GNSSConfiguration.OUTPUT_REDIRECTION.E_DEBUG_TO_UART;
			}
			else
			{
				gnssconfiguration.UnsetOutputRedirectionFlag = GNSSConfiguration.OUTPUT_REDIRECTION.E_DEBUG_TO_UART;
			}
			if (this.cbDbgUSB.Enabled && this.cbDbgUSB.Checked)
			{
				gnssconfiguration.SetOutputRedirectionFlag = GNSSConfiguration.OUTPUT_REDIRECTION.E_DEBUG_TO_USB;
			}
			if (this.cbDbgSDCard.Checked)
			{
				gnssconfiguration.SetOutputRedirectionFlag = GNSSConfiguration.OUTPUT_REDIRECTION.E_DEBUG_TO_SDCARD;
			}
			return gnssconfiguration;
		}

		/// <summary>
		/// Unchecking the boxes runs their handlers, but the only unchecked-branch effect is the
		/// two SD boxes clearing each other, so every box ends unchecked.
		/// </summary>
		public void ClearAll()
		{
			this.cbDbgMsgONOFF.Checked = false;
			this.cbDbgSDCard.Checked = false;
			this.cbDbgUSB.Checked = false;
			this.cbDbgUart.Checked = false;
			this.cbNMEASDcard.Checked = false;
			this.cbNMEAUsb.Checked = false;
			this.cbNMEAUart.Checked = false;
		}

		/// <summary>
		/// Checking UART clears the other NMEA outputs and debug SD. Debug UART and debug USB may
		/// stay checked.
		/// </summary>
		private void cbNMEAUart_CheckedChanged(object sender, EventArgs e)
		{
			if (this.cbNMEAUart.Checked)
			{
				if (this.cbNMEAUsb.Enabled)
				{
					this.cbNMEAUsb.Checked = false;
				}
				this.cbNMEASDcard.Checked = false;
				this.cbDbgSDCard.Checked = false;
			}
		}

		private void cbNMEAUsb_CheckedChanged(object sender, EventArgs e)
		{
			if (this.cbNMEAUsb.Checked)
			{
				this.cbNMEAUart.Checked = false;
				this.cbNMEASDcard.Checked = false;
				if (this.cbDbgUSB.Enabled)
				{
					this.cbDbgUSB.Checked = false;
				}
			}
		}

		/// <summary>
		/// Checking NMEA SD clears UART and USB in both columns and checks debug SD. Unchecking it
		/// unchecks debug SD. The nested handler call re-checks NMEA SD, which is already checked,
		/// so no further event fires.
		/// </summary>
		private void cbNMEASDcard_CheckedChanged(object sender, EventArgs e)
		{
			if (this.cbNMEASDcard.Checked)
			{
				this.cbNMEAUart.Checked = false;
				if (this.cbNMEAUsb.Enabled)
				{
					this.cbNMEAUsb.Checked = false;
				}
				this.cbDbgUart.Checked = false;
				if (this.cbDbgUSB.Enabled)
				{
					this.cbDbgUSB.Checked = false;
				}
				this.cbDbgSDCard.Checked = true;
				return;
			}
			this.cbDbgSDCard.Checked = false;
		}

		private void cbDbgUart_CheckedChanged(object sender, EventArgs e)
		{
			if (this.cbDbgUart.Checked)
			{
				if (this.cbDbgUSB.Enabled)
				{
					this.cbDbgUSB.Checked = false;
				}
				this.cbDbgSDCard.Checked = false;
				this.cbNMEASDcard.Checked = false;
			}
		}

		private void cbDbgUSB_CheckedChanged(object sender, EventArgs e)
		{
			if (this.cbDbgUSB.Checked)
			{
				this.cbDbgUart.Checked = false;
				this.cbDbgSDCard.Checked = false;
				if (this.cbNMEAUsb.Enabled)
				{
					this.cbNMEAUsb.Checked = false;
				}
			}
		}

		/// <summary>
		/// This mirrors cbNMEASDcard_CheckedChanged from the debug side.
		/// </summary>
		private void cbDbgSDCard_CheckedChanged(object sender, EventArgs e)
		{
			if (this.cbDbgSDCard.Checked)
			{
				this.cbDbgUart.Checked = false;
				if (this.cbDbgUSB.Enabled)
				{
					this.cbDbgUSB.Checked = false;
				}
				this.cbNMEAUart.Checked = false;
				if (this.cbNMEAUsb.Enabled)
				{
					this.cbNMEAUsb.Checked = false;
				}
				this.cbNMEASDcard.Checked = true;
				return;
			}
			this.cbNMEASDcard.Checked = false;
		}

		/// <summary>
		/// The redirection properties read and write the boxes directly, so setting them triggers
		/// the same handlers a click would.
		/// </summary>
		public bool NMEA_UART_REDIR
		{
			get
			{
				return this.cbNMEAUart.Checked;
			}
			set
			{
				this.cbNMEAUart.Checked = value;
			}
		}

		public bool NMEA_USB_REDIR
		{
			get
			{
				return this.cbNMEAUsb.Checked;
			}
			set
			{
				this.cbNMEAUsb.Checked = value;
			}
		}

		public bool NMEA_SD_REDIR
		{
			get
			{
				return this.cbNMEASDcard.Checked;
			}
			set
			{
				this.cbNMEASDcard.Checked = value;
			}
		}

		public bool DBG_UART_REDIR
		{
			get
			{
				return this.cbDbgUart.Checked;
			}
			set
			{
				this.cbDbgUart.Checked = value;
			}
		}

		public bool DBG_USB_REDIR
		{
			get
			{
				return this.cbDbgUSB.Checked;
			}
			set
			{
				this.cbDbgUSB.Checked = value;
			}
		}

		public bool DBG_SD_REDIR
		{
			get
			{
				return this.cbDbgSDCard.Checked;
			}
			set
			{
				this.cbDbgSDCard.Checked = value;
			}
		}

		/// <summary>
		/// Checked by default in InitializeComponent. radioButton1 ("No") shares this container, so
		/// selecting it clears this button.
		/// </summary>
		public bool ResetSystem
		{
			get
			{
				return this.rbReset.Checked;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The CheckedChanged handlers are attached here, so they are already active when the
		/// constructor returns.
		/// </summary>
		private void InitializeComponent()
		{
			this.groupBox1 = new GroupBox();
			this.cbDbgMsgONOFF = new CheckBox();
			this.groupBox2 = new GroupBox();
			this.groupBox4 = new GroupBox();
			this.cbDbgSDCard = new CheckBox();
			this.cbDbgUSB = new CheckBox();
			this.cbDbgUart = new CheckBox();
			this.groupBox3 = new GroupBox();
			this.cbNMEASDcard = new CheckBox();
			this.cbNMEAUsb = new CheckBox();
			this.cbNMEAUart = new CheckBox();
			this.rbReset = new RadioButton();
			this.radioButton1 = new RadioButton();
			this.label1 = new Label();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.groupBox3.SuspendLayout();
			base.SuspendLayout();
			this.groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.groupBox1.Controls.Add(this.cbDbgMsgONOFF);
			this.groupBox1.Location = new Point(24, 27);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new Size(201, 49);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Debug Mode";
			this.cbDbgMsgONOFF.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.cbDbgMsgONOFF.AutoSize = true;
			this.cbDbgMsgONOFF.Location = new Point(55, 19);
			this.cbDbgMsgONOFF.Name = "cbDbgMsgONOFF";
			this.cbDbgMsgONOFF.RightToLeft = RightToLeft.Yes;
			this.cbDbgMsgONOFF.Size = new Size(127, 17);
			this.cbDbgMsgONOFF.TabIndex = 0;
			this.cbDbgMsgONOFF.Text = "Debug messages ON";
			this.cbDbgMsgONOFF.UseVisualStyleBackColor = true;
			this.groupBox2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.groupBox2.Controls.Add(this.groupBox4);
			this.groupBox2.Controls.Add(this.groupBox3);
			this.groupBox2.Location = new Point(24, 92);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new Size(201, 136);
			this.groupBox2.TabIndex = 1;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "NMEA / Debug Output Redirection";
			this.groupBox4.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right);
			this.groupBox4.Controls.Add(this.cbDbgSDCard);
			this.groupBox4.Controls.Add(this.cbDbgUSB);
			this.groupBox4.Controls.Add(this.cbDbgUart);
			this.groupBox4.Location = new Point(103, 19);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new Size(91, 111);
			this.groupBox4.TabIndex = 1;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "Debug";
			this.cbDbgSDCard.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.cbDbgSDCard.AutoSize = true;
			this.cbDbgSDCard.Location = new Point(13, 83);
			this.cbDbgSDCard.Name = "cbDbgSDCard";
			this.cbDbgSDCard.RightToLeft = RightToLeft.Yes;
			this.cbDbgSDCard.Size = new Size(66, 17);
			this.cbDbgSDCard.TabIndex = 6;
			this.cbDbgSDCard.Text = "SD Card";
			this.cbDbgSDCard.UseVisualStyleBackColor = true;
			this.cbDbgSDCard.CheckedChanged += this.cbDbgSDCard_CheckedChanged;
			this.cbDbgUSB.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.cbDbgUSB.AutoSize = true;
			this.cbDbgUSB.Location = new Point(31, 51);
			this.cbDbgUSB.Name = "cbDbgUSB";
			this.cbDbgUSB.RightToLeft = RightToLeft.Yes;
			this.cbDbgUSB.Size = new Size(48, 17);
			this.cbDbgUSB.TabIndex = 5;
			this.cbDbgUSB.Text = "USB";
			this.cbDbgUSB.UseVisualStyleBackColor = true;
			this.cbDbgUSB.CheckedChanged += this.cbDbgUSB_CheckedChanged;
			this.cbDbgUart.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.cbDbgUart.AutoSize = true;
			this.cbDbgUart.Location = new Point(23, 19);
			this.cbDbgUart.Name = "cbDbgUart";
			this.cbDbgUart.RightToLeft = RightToLeft.Yes;
			this.cbDbgUart.Size = new Size(56, 17);
			this.cbDbgUart.TabIndex = 4;
			this.cbDbgUart.Text = "UART";
			this.cbDbgUart.UseVisualStyleBackColor = true;
			this.cbDbgUart.CheckedChanged += this.cbDbgUart_CheckedChanged;
			this.groupBox3.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right | AnchorStyles.Left);
			this.groupBox3.Controls.Add(this.cbNMEASDcard);
			this.groupBox3.Controls.Add(this.cbNMEAUsb);
			this.groupBox3.Controls.Add(this.cbNMEAUart);
			this.groupBox3.Location = new Point(7, 19);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new Size(89, 111);
			this.groupBox3.TabIndex = 0;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "NMEA";
			this.cbNMEASDcard.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.cbNMEASDcard.AutoSize = true;
			this.cbNMEASDcard.Location = new Point(12, 83);
			this.cbNMEASDcard.Name = "cbNMEASDcard";
			this.cbNMEASDcard.RightToLeft = RightToLeft.Yes;
			this.cbNMEASDcard.Size = new Size(66, 17);
			this.cbNMEASDcard.TabIndex = 3;
			this.cbNMEASDcard.Text = "SD Card";
			this.cbNMEASDcard.UseVisualStyleBackColor = true;
			this.cbNMEASDcard.CheckedChanged += this.cbNMEASDcard_CheckedChanged;
			this.cbNMEAUsb.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.cbNMEAUsb.AutoSize = true;
			this.cbNMEAUsb.Location = new Point(30, 51);
			this.cbNMEAUsb.Name = "cbNMEAUsb";
			this.cbNMEAUsb.RightToLeft = RightToLeft.Yes;
			this.cbNMEAUsb.Size = new Size(48, 17);
			this.cbNMEAUsb.TabIndex = 2;
			this.cbNMEAUsb.Text = "USB";
			this.cbNMEAUsb.UseVisualStyleBackColor = true;
			this.cbNMEAUsb.CheckedChanged += this.cbNMEAUsb_CheckedChanged;
			this.cbNMEAUart.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.cbNMEAUart.AutoSize = true;
			this.cbNMEAUart.Location = new Point(22, 19);
			this.cbNMEAUart.Name = "cbNMEAUart";
			this.cbNMEAUart.RightToLeft = RightToLeft.Yes;
			this.cbNMEAUart.Size = new Size(56, 17);
			this.cbNMEAUart.TabIndex = 1;
			this.cbNMEAUart.Text = "UART";
			this.cbNMEAUart.UseVisualStyleBackColor = true;
			this.cbNMEAUart.CheckedChanged += this.cbNMEAUart_CheckedChanged;
			this.rbReset.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left);
			this.rbReset.AutoSize = true;
			this.rbReset.Checked = true;
			this.rbReset.Location = new Point(102, 234);
			this.rbReset.Name = "rbReset";
			this.rbReset.Size = new Size(43, 17);
			this.rbReset.TabIndex = 2;
			this.rbReset.TabStop = true;
			this.rbReset.Text = "Yes";
			this.rbReset.UseVisualStyleBackColor = true;
			this.radioButton1.AutoSize = true;
			this.radioButton1.Location = new Point(150, 234);
			this.radioButton1.Name = "radioButton1";
			this.radioButton1.Size = new Size(39, 17);
			this.radioButton1.TabIndex = 3;
			this.radioButton1.TabStop = true;
			this.radioButton1.Text = "No";
			this.radioButton1.UseVisualStyleBackColor = true;
			this.label1.AutoSize = true;
			this.label1.Location = new Point(21, 236);
			this.label1.Name = "label1";
			this.label1.Size = new Size(75, 13);
			this.label1.TabIndex = 4;
			this.label1.Text = "System Reset:";
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.Controls.Add(this.label1);
			base.Controls.Add(this.radioButton1);
			base.Controls.Add(this.rbReset);
			base.Controls.Add(this.groupBox2);
			base.Controls.Add(this.groupBox1);
			this.MinimumSize = new Size(247, 265);
			base.Name = "NMEADebugSettingsPanel";
			base.Size = new Size(247, 265);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox4.ResumeLayout(false);
			this.groupBox4.PerformLayout();
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		private IContainer components;

		private GroupBox groupBox1;

		private CheckBox cbDbgMsgONOFF;

		private GroupBox groupBox2;

		private GroupBox groupBox4;

		private CheckBox cbDbgSDCard;

		private CheckBox cbDbgUSB;

		private CheckBox cbDbgUart;

		private GroupBox groupBox3;

		private CheckBox cbNMEASDcard;

		private CheckBox cbNMEAUsb;

		private CheckBox cbNMEAUart;

		private RadioButton rbReset;

		private RadioButton radioButton1;

		private Label label1;
	}
}
