using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GNSSStationCore;

namespace AlraLio.Forms
{
    /// <summary>
    /// Choice of the receiver type and of the decoders of a replayed log.
    /// </summary>
    public class FormReplaySetup : Form
    {
        private System.ComponentModel.IContainer components = null;

        private ComboBox cbHWType;
        private CheckedListBox clbDecoders;
        private Button btOK;
        private Button btCancel;

        /// <summary> Receiver that recorded the log </summary>
        public ST_Product.product HWType { get; private set; }

        /// <summary> Decoders of the replay </summary>
        public List<Decoder.DECODER_TYPE> Decoders { get; private set; }

        public FormReplaySetup()
        {
            InitializeComponent();

            cbHWType = new ComboBox();
            cbHWType.DropDownStyle = ComboBoxStyle.DropDownList;
            cbHWType.Dock = DockStyle.Top;
            foreach (ST_Product.product p in Enum.GetValues(typeof(ST_Product.product)))
                cbHWType.Items.Add(p);
            cbHWType.SelectedItem = ST_Product.product.GENERIC;

            clbDecoders = new CheckedListBox();
            clbDecoders.Dock = DockStyle.Fill;
            clbDecoders.CheckOnClick = true;
            foreach (Decoder.DECODER_TYPE d in Enum.GetValues(typeof(Decoder.DECODER_TYPE)))
                clbDecoders.Items.Add(d, d == Decoder.DECODER_TYPE.NMEA_3_X);

            btOK = new Button();
            btOK.Text = "OK";
            btOK.Dock = DockStyle.Bottom;
            btOK.Click += btOK_Click;
            btCancel = new Button();
            btCancel.Text = "Cancel";
            btCancel.Dock = DockStyle.Bottom;
            btCancel.DialogResult = DialogResult.Cancel;

            this.Controls.Add(clbDecoders);
            this.Controls.Add(cbHWType);
            this.Controls.Add(btOK);
            this.Controls.Add(btCancel);
            this.AcceptButton = btOK;
            this.CancelButton = btCancel;
            HWType = ST_Product.product.GENERIC;
            Decoders = new List<Decoder.DECODER_TYPE>();
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            HWType = (ST_Product.product)cbHWType.SelectedItem;
            Decoders = new List<Decoder.DECODER_TYPE>();
            foreach (object d in clbDecoders.CheckedItems)
                Decoders.Add((Decoder.DECODER_TYPE)d);
            this.DialogResult = DialogResult.OK;
            this.Close();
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
            this.SuspendLayout();
            // 
            // FormReplaySetup
            // 
            this.ClientSize = new System.Drawing.Size(300, 260);
            this.Name = "FormReplaySetup";
            this.Text = "Replay setup";
            this.ResumeLayout(false);
        }
    }
}
