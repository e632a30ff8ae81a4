/*
 * A WinForms user control that frames one rover device's view. A table area takes a content
 * control through AddMain, and a footer bar shows the device name, its port and a decoder-protocol
 * button. The constructor looks up the rover's information in the GSM manager by device name to
 * choose which playback buttons show, what port text appears and which protocol image is used. For
 * a rover that is not replaying, clicking the protocol button raises an edit-device session event
 * carrying the displayed device name.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.IO.Ports;

using GNSSStationCore;
using static GNSSStationCore.GSM;
using static GNSSStationCore.Decoder;
using AlraLio.Properties;
using Tools.GNSS;

namespace AlraLio
{
    public class TMLC : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.IContainer components;
        private string _Device;

        private System.Windows.Forms.TableLayoutPanel TLP_Main;
        private System.Windows.Forms.Panel PANEL_FOOT_BAR;
        private System.Windows.Forms.Button BT_GO_FIRST;
        private System.Windows.Forms.Button BT_PLAY_PAUSE;
        private System.Windows.Forms.Button BT_GO_LAST;
        private System.Windows.Forms.TextBox TB_DEVICE_NAME;
        private System.Windows.Forms.TextBox TB_PORT_COM;
        private System.Windows.Forms.Button BT_PROTOCOL;

        public string DeviceName
        {
            get 
            {
                return TB_DEVICE_NAME.Text;
            }

            set
            {
                this.TB_DEVICE_NAME.Text = value;
            }
        }

        public string DevicePortName
        {
            get
            {
                return TB_PORT_COM.Text;
            }

            set
            {
                TB_PORT_COM.Text = value;
            }
        }

        /// <summary>
        /// InitializeComponent must run first because it creates the buttons and text boxes that
        /// the following lines tag and fill. The ACTION tags are what BT_CLICK casts back to pick a
        /// case.
        /// </summary>
        public TMLC(string Device)
        {
            this._Device = Device;
            
            InitializeComponent();
            
            BT_GO_FIRST.Tag = ACTION.ACT_GO_FIRST;
            BT_GO_LAST.Tag = ACTION.ACT_GO_LAST;
            BT_PLAY_PAUSE.Tag = ACTION.ACT_PLAY;

            this.DeviceName = this._Device;
            // A live rover hides all three playback buttons. A replay rover hides go-last and
            // play/pause and only disables go-first, so go-first is the single playback button
            // left visible.
            if (!GNSSStationCore.GSM.Manager.GetRoverInformation(_Device).Replay)
            {
                this.BT_GO_FIRST.Visible = false;
                this.BT_GO_LAST.Visible = false;
                this.BT_PLAY_PAUSE.Visible = false;
            }
            else
            {
                this.BT_GO_FIRST.Enabled = false;
                this.BT_GO_LAST.Visible = false;
                this.BT_PLAY_PAUSE.Visible = false;
            }
            if (!GNSSStationCore.GSM.Manager.GetRoverInformation(_Device).Replay)
            {
                this.DevicePortName = GNSSStationCore.GSM.Manager.GetRoverInformation(_Device).Connected_control_PortName;
            }
            else
            {
                // Replay rovers have no control port, so a fixed label is shown instead.
                this.DevicePortName = "VIRTUAL";
            }

            // Only the first decoder chooses the image. Any type other than BINARY or NMEA_3_X
            // keeps the designer default, ViewDecode_B.
            switch (GNSSStationCore.GSM.Manager.GetRoverInformation(_Device).Decoders[0])
            {
                case Decoder.DECODER_TYPE.BINARY:
                    BT_PROTOCOL.Image = Resources.ViewDecode_B;
                    break;
                case Decoder.DECODER_TYPE.NMEA_3_X:
                    BT_PROTOCOL.Image = Resources.ViewDecode_N;
                    break;
            }
            if (!GNSSStationCore.GSM.Manager.GetRoverInformation(_Device).Replay)
            {
                // The handler is attached only for live rovers, so clicking the protocol button on
                // a replay rover does nothing.
                BT_PROTOCOL.Click += new EventHandler(BT_PROTOCOL_Click);
            }
        }

        #region --- UI Event Handler ---

        private void BT_PROTOCOL_Click(object sender, EventArgs e)
        {
            try
            {
                // Any exception from the session request is discarded here and never reaches the
                // UI thread's caller.
                AppSession.GetApplicationSession().RequestSessionEvt(new TSessionEventArgs(this.DeviceName, TSessionEventArgs.evt.EDIT_DEVICE));
            }
            catch (System.Exception)
            {
                
            }
        }

        public void AddMain(Control Ctrl)
        {
            // Layout is suspended so it runs once after the add. With no cell given, the control
            // takes the first free cell, which is row 0 above the footer while row 0 is empty.
            this.TLP_Main.SuspendLayout();
            this.TLP_Main.Controls.Add(Ctrl);
            this.TLP_Main.ResumeLayout();
        }

        private void BT_CLICK(object sender, EventArgs e)
        {
            switch((ACTION)((Button)sender).Tag)
            {
                case ACTION.ACT_PLAY:
                    break;
                case ACTION.ACT_GO_FIRST:
                    break;
                case ACTION.ACT_GO_LAST:
                    break;
            }
        }

        #endregion

        #region --- PRIVATE - Enum ---

        /// <summary>
        /// These values are stored in the buttons' Tag properties and decoded in BT_CLICK.
        /// </summary>
        enum ACTION
        {
            ACT_PLAY = 0,
            ACT_GO_FIRST,
            ACT_GO_LAST
        }
        #endregion

        public void FullFill()
        {
            this.Dock = DockStyle.Fill;
        }
        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The main table has one column and two rows: a percent row that takes all remaining
        /// height for content, and a 40-pixel absolute row for the footer.
        /// </summary>
        private void InitializeComponent()
        {
            this.TLP_Main = new System.Windows.Forms.TableLayoutPanel();
            this.PANEL_FOOT_BAR = new System.Windows.Forms.Panel();
            this.BT_PROTOCOL = new System.Windows.Forms.Button();
            this.TB_DEVICE_NAME = new System.Windows.Forms.TextBox();
            this.TB_PORT_COM = new System.Windows.Forms.TextBox();
            this.BT_GO_LAST = new System.Windows.Forms.Button();
            this.BT_GO_FIRST = new System.Windows.Forms.Button();
            this.BT_PLAY_PAUSE = new System.Windows.Forms.Button();
            this.TLP_Main.SuspendLayout();
            this.PANEL_FOOT_BAR.SuspendLayout();
            this.SuspendLayout();
            // 
            // TLP_Main
            // 
            this.TLP_Main.ColumnCount = 1;
            this.TLP_Main.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TLP_Main.Controls.Add(this.PANEL_FOOT_BAR, 0, 1);
            this.TLP_Main.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TLP_Main.Location = new System.Drawing.Point(0, 0);
            this.TLP_Main.MinimumSize = new System.Drawing.Size(222, 220);
            this.TLP_Main.Name = "TLP_Main";
            this.TLP_Main.RowCount = 2;
            this.TLP_Main.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TLP_Main.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.TLP_Main.Size = new System.Drawing.Size(222, 300);
            this.TLP_Main.TabIndex = 0;
            // 
            // PANEL_FOOT_BAR
            // 
            this.PANEL_FOOT_BAR.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.PANEL_FOOT_BAR.BackColor = System.Drawing.SystemColors.WindowFrame;
            this.PANEL_FOOT_BAR.Controls.Add(this.BT_PROTOCOL);
            this.PANEL_FOOT_BAR.Controls.Add(this.TB_DEVICE_NAME);
            this.PANEL_FOOT_BAR.Controls.Add(this.TB_PORT_COM);
            this.PANEL_FOOT_BAR.Controls.Add(this.BT_GO_LAST);
            this.PANEL_FOOT_BAR.Controls.Add(this.BT_GO_FIRST);
            this.PANEL_FOOT_BAR.Controls.Add(this.BT_PLAY_PAUSE);
            this.PANEL_FOOT_BAR.Location = new System.Drawing.Point(3, 263);
            this.PANEL_FOOT_BAR.MinimumSize = new System.Drawing.Size(220, 0);
            this.PANEL_FOOT_BAR.Name = "PANEL_FOOT_BAR";
            this.PANEL_FOOT_BAR.Size = new System.Drawing.Size(220, 34);
            this.PANEL_FOOT_BAR.TabIndex = 0;
            // 
            // BT_PROTOCOL
            // 
            this.BT_PROTOCOL.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.BT_PROTOCOL.Image = global::AlraLio.Properties.Resources.ViewDecode_B;
            this.BT_PROTOCOL.Location = new System.Drawing.Point(-23, 2);
            this.BT_PROTOCOL.Name = "BT_PROTOCOL";
            this.BT_PROTOCOL.Size = new System.Drawing.Size(29, 27);
            this.BT_PROTOCOL.TabIndex = 5;
            this.BT_PROTOCOL.UseVisualStyleBackColor = true;
            // 
            // TB_DEVICE_NAME
            // 
            this.TB_DEVICE_NAME.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.TB_DEVICE_NAME.Location = new System.Drawing.Point(12, 5);
            this.TB_DEVICE_NAME.Name = "TB_DEVICE_NAME";
            this.TB_DEVICE_NAME.ReadOnly = true;
            this.TB_DEVICE_NAME.Size = new System.Drawing.Size(130, 20);
            this.TB_DEVICE_NAME.TabIndex = 4;
            this.TB_DEVICE_NAME.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // TB_PORT_COM
            // 
            this.TB_PORT_COM.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.TB_PORT_COM.Location = new System.Drawing.Point(148, 5);
            this.TB_PORT_COM.Name = "TB_PORT_COM";
            this.TB_PORT_COM.ReadOnly = true;
            this.TB_PORT_COM.Size = new System.Drawing.Size(69, 20);
            this.TB_PORT_COM.TabIndex = 3;
            this.TB_PORT_COM.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // BT_GO_LAST
            // 
            this.BT_GO_LAST.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.BT_GO_LAST.Image = global::AlraLio.Properties.Resources.go_last;
            this.BT_GO_LAST.Location = new System.Drawing.Point(73, 2);
            this.BT_GO_LAST.Name = "BT_GO_LAST";
            this.BT_GO_LAST.Size = new System.Drawing.Size(29, 27);
            this.BT_GO_LAST.TabIndex = 2;
            this.BT_GO_LAST.UseVisualStyleBackColor = true;
            // 
            // BT_GO_FIRST
            // 
            this.BT_GO_FIRST.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.BT_GO_FIRST.Image = global::AlraLio.Properties.Resources.go_first;
            this.BT_GO_FIRST.Location = new System.Drawing.Point(38, 2);
            this.BT_GO_FIRST.Name = "BT_GO_FIRST";
            this.BT_GO_FIRST.Size = new System.Drawing.Size(29, 27);
            this.BT_GO_FIRST.TabIndex = 1;
            this.BT_GO_FIRST.UseVisualStyleBackColor = true;
            // 
            // BT_PLAY_PAUSE
            // 
            this.BT_PLAY_PAUSE.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.BT_PLAY_PAUSE.Image = global::AlraLio.Properties.Resources.Pause;
            this.BT_PLAY_PAUSE.Location = new System.Drawing.Point(3, 2);
            this.BT_PLAY_PAUSE.Name = "BT_PLAY_PAUSE";
            this.BT_PLAY_PAUSE.Size = new System.Drawing.Size(29, 27);
            this.BT_PLAY_PAUSE.TabIndex = 0;
            this.BT_PLAY_PAUSE.UseVisualStyleBackColor = true;
            // 
            // TMLC
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.TLP_Main);
            this.MinimumSize = new System.Drawing.Size(220, 300);
            this.Name = "TMLC";
            this.Size = new System.Drawing.Size(220, 300);
            this.TLP_Main.ResumeLayout(false);
            this.PANEL_FOOT_BAR.ResumeLayout(false);
            this.PANEL_FOOT_BAR.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
