#region

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace FWUpgrade
{
    public class InfoForm : Form
    {
        #region form controls

        private IContainer components;

        private Label info_label;

        private Button ok_button;

        #endregion

        public InfoForm()
        {
            this.InitializeComponent();
        }

        #region designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.info_label = new Label();
            this.ok_button = new Button();
            this.SuspendLayout();

            this.info_label.Location = new Point(12, 12);
            this.info_label.Name = "info_label";
            this.info_label.Size = new Size(340, 80);
            this.info_label.TabIndex = 0;
            this.info_label.Text = "UART mode: the firmware upgrade command is sent over the NMEA port, then the image is "
                + "downloaded at the selected baud rate.\r\nUSB mode: the receiver reopens as a CDC port "
                + "and the image is downloaded over it.\r\nRecovery: the receiver is held in reset through "
                + "DTR or RTS and the NMEA command is skipped.";

            this.ok_button.DialogResult = DialogResult.OK;
            this.ok_button.Location = new Point(277, 100);
            this.ok_button.Name = "ok_button";
            this.ok_button.Size = new Size(75, 23);
            this.ok_button.TabIndex = 1;
            this.ok_button.Text = "OK";
            this.ok_button.UseVisualStyleBackColor = true;

            this.AcceptButton = this.ok_button;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(364, 135);
            this.Controls.Add(this.ok_button);
            this.Controls.Add(this.info_label);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InfoForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Information";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
