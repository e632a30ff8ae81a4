using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace AlraLio
{
    /// <summary>
    /// Binary decoding window of a device; the session only uses its acknowledge states.
    /// </summary>
    public class FormBinaryDecoding : Form
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary> Answer of the receiver to a binary command </summary>
        public enum EAckNack
        {
            E_UNDEFINED = 0,
            E_ACK,
            E_NACK
        }

        public FormBinaryDecoding()
        {
            InitializeComponent();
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
            // FormBinaryDecoding
            // 
            this.ClientSize = new System.Drawing.Size(400, 300);
            this.Name = "FormBinaryDecoding";
            this.Text = "Binary decoding";
            this.ResumeLayout(false);
        }
    }
}
