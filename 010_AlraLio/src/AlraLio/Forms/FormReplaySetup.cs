/*
 * Modal dialog that fills HWType and Decoders for the caller to read after ShowDialog returns OK.
 * The constructor offers every key of ST_Product.DString2Product, preselects GENERIC and ticks
 * NMEA 3.x. btnOk_Click then maps the combo text back through the same dictionary and rebuilds
 * Decoders from the check boxes. A dialog closed with Cancel therefore still reports GENERIC and
 * an empty list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using GNSSStationCore;

namespace AlraLio.Forms
{
    /// <summary>
    /// Asks which receiver wrote the log about to be replayed and which decoders read it.
    /// </summary>
    public class FormReplaySetup : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label labelHWType;
        private ComboBox cbHWType;
        private GroupBox gbDecoders;
        private CheckBox cb_nmea3x;
        private CheckBox cb_nmea410;
        private CheckBox cb_rtcm35;
        private CheckBox cb_debug;
        private Button btnOk;
        private Button btnCancel;

        /// <summary> Hardware type chosen, read once the dialog closes with OK </summary>
        public ST_Product.product HWType { get; private set; }

        /// <summary> Decoders chosen, in the order RTCM, NMEA 3.x, NMEA 4.10, DEBUG </summary>
        public List<GNSSStationCore.Decoder.DECODER_TYPE> Decoders { get; private set; }

        public FormReplaySetup()
        {
            InitializeComponent();
            foreach (string hw in ST_Product.DString2Product.Keys)
            {
                cbHWType.Items.Add(hw);
            }
            // This preselection matches only when the name of GENERIC is one of the keys added
            // above.
            cbHWType.SelectedItem = ST_Product.product.GENERIC.ToString();
            cb_nmea3x.Checked = true;

            HWType = ST_Product.product.GENERIC;
            Decoders = new List<GNSSStationCore.Decoder.DECODER_TYPE>();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // The combo is a DropDownList, so a selected item's text is one of the keys added in
            // the constructor, which this lookup relies on.
            HWType = ST_Product.DString2Product[cbHWType.Text];

            // A fresh list is built on each OK, and its order comes from these tests rather than
            // from the order the boxes were ticked: ticking DEBUG then NMEA 3.x gives NMEA_3_X,
            // DEBUG.
            Decoders = new List<GNSSStationCore.Decoder.DECODER_TYPE>();
            if (cb_rtcm35.Checked)
                Decoders.Add(GNSSStationCore.Decoder.DECODER_TYPE.RTCM_3_5);
            if (cb_nmea3x.Checked)
                Decoders.Add(GNSSStationCore.Decoder.DECODER_TYPE.NMEA_3_X);
            if (cb_nmea410.Checked)
                Decoders.Add(GNSSStationCore.Decoder.DECODER_TYPE.NMEA_4_10);
            if (cb_debug.Checked)
                Decoders.Add(GNSSStationCore.Decoder.DECODER_TYPE.DEBUG);

            // Setting DialogResult before Close makes ShowDialog return OK. The Enter key also
            // lands here through AcceptButton.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.labelHWType = new System.Windows.Forms.Label();
            this.cbHWType = new System.Windows.Forms.ComboBox();
            this.gbDecoders = new System.Windows.Forms.GroupBox();
            this.cb_nmea3x = new System.Windows.Forms.CheckBox();
            this.cb_nmea410 = new System.Windows.Forms.CheckBox();
            this.cb_rtcm35 = new System.Windows.Forms.CheckBox();
            this.cb_debug = new System.Windows.Forms.CheckBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.gbDecoders.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelHWType
            // 
            this.labelHWType.Location = new System.Drawing.Point(12, 15);
            this.labelHWType.Name = "labelHWType";
            this.labelHWType.Size = new System.Drawing.Size(90, 20);
            this.labelHWType.Text = "Hardware type";
            // 
            // cbHWType
            // 
            this.cbHWType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbHWType.Location = new System.Drawing.Point(108, 12);
            this.cbHWType.Name = "cbHWType";
            this.cbHWType.Size = new System.Drawing.Size(164, 21);
            this.cbHWType.TabIndex = 0;
            // 
            // gbDecoders
            // 
            this.gbDecoders.Controls.Add(this.cb_nmea3x);
            this.gbDecoders.Controls.Add(this.cb_nmea410);
            this.gbDecoders.Controls.Add(this.cb_rtcm35);
            this.gbDecoders.Controls.Add(this.cb_debug);
            this.gbDecoders.Location = new System.Drawing.Point(12, 42);
            this.gbDecoders.Name = "gbDecoders";
            this.gbDecoders.Size = new System.Drawing.Size(260, 74);
            this.gbDecoders.TabIndex = 1;
            this.gbDecoders.TabStop = false;
            this.gbDecoders.Text = "Decoders";
            // 
            // cb_nmea3x
            // 
            this.cb_nmea3x.Location = new System.Drawing.Point(10, 20);
            this.cb_nmea3x.Name = "cb_nmea3x";
            this.cb_nmea3x.Size = new System.Drawing.Size(110, 20);
            this.cb_nmea3x.TabIndex = 0;
            this.cb_nmea3x.Text = "NMEA 3.x";
            // 
            // cb_nmea410
            // 
            this.cb_nmea410.Location = new System.Drawing.Point(130, 20);
            this.cb_nmea410.Name = "cb_nmea410";
            this.cb_nmea410.Size = new System.Drawing.Size(110, 20);
            this.cb_nmea410.TabIndex = 1;
            this.cb_nmea410.Text = "NMEA 4.10";
            // 
            // cb_rtcm35
            // 
            this.cb_rtcm35.Location = new System.Drawing.Point(10, 44);
            this.cb_rtcm35.Name = "cb_rtcm35";
            this.cb_rtcm35.Size = new System.Drawing.Size(110, 20);
            this.cb_rtcm35.TabIndex = 2;
            this.cb_rtcm35.Text = "RTCM 3.x";
            // 
            // cb_debug
            // 
            this.cb_debug.Location = new System.Drawing.Point(130, 44);
            this.cb_debug.Name = "cb_debug";
            this.cb_debug.Size = new System.Drawing.Size(110, 20);
            this.cb_debug.TabIndex = 3;
            this.cb_debug.Text = "DEBUG";
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(116, 126);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 2;
            this.btnOk.Text = "OK";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(197, 126);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // FormReplaySetup
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(284, 158);
            this.Controls.Add(this.labelHWType);
            this.Controls.Add(this.cbHWType);
            this.Controls.Add(this.gbDecoders);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormReplaySetup";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Replay setup";
            this.gbDecoders.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
