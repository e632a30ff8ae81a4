/*
 * A small control with three buttons, each sending a cold, warm or hot start command to one device
 * through TCmdSystem. The device is fixed when the control is created.
 */
namespace AlraLio
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using AlraLio.Properties;

    public class TInitCmd : UserControl
    {
        private IContainer components;
        private string _device;
        private Button btnColdStart;
        private Button btnHotStart;
        private Button btnWarmStart;
        private GroupBox groupBox1;
        private ToolTip toolTip1;

        /// <summary>
        /// Builds the buttons first and then stores the device, which every click afterwards
        /// targets.
        /// </summary>
        public TInitCmd(string dev)
        {
            this.InitializeComponent();
            this._device = dev;
        }

        private void btnColdStart_Click(object sender, EventArgs e)
        {
            TCmdSystem.SendColdStart(this._device);
        }

        private void btnHotStart_Click(object sender, EventArgs e)
        {
            TCmdSystem.SendHotStart(this._device);
        }

        private void btnWarmStart_Click(object sender, EventArgs e)
        {
            TCmdSystem.SendWarmStart(this._device);
        }

        /// <summary>
        /// The components container owns the tooltip, so disposing it releases the tooltip as well.
        /// </summary>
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
            this.toolTip1 = new ToolTip(this.components);
            this.groupBox1 = new GroupBox();
            this.btnHotStart = new Button();
            this.btnWarmStart = new Button();
            this.btnColdStart = new Button();
            this.groupBox1.SuspendLayout();
            base.SuspendLayout();
            this.toolTip1.ToolTipIcon = ToolTipIcon.Info;
            this.groupBox1.Controls.Add(this.btnHotStart);
            this.groupBox1.Controls.Add(this.btnWarmStart);
            this.groupBox1.Controls.Add(this.btnColdStart);
            this.groupBox1.Location = new Point(2, -5);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(0x68, 0x2a);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.btnHotStart.BackgroundImage = Resources.temperature_5_icon1616;
            this.btnHotStart.BackgroundImageLayout = ImageLayout.Center;
            this.btnHotStart.Location = new Point(70, 9);
            this.btnHotStart.Name = "btnHotStart";
            this.btnHotStart.Size = new Size(0x1e, 30);
            this.btnHotStart.TabIndex = 1;
            this.btnHotStart.TextAlign = ContentAlignment.MiddleRight;
            this.btnHotStart.TextImageRelation = TextImageRelation.ImageAboveText;
            this.toolTip1.SetToolTip(this.btnHotStart, "Hot Start");
            this.btnHotStart.UseVisualStyleBackColor = true;
            this.btnHotStart.Click += new EventHandler(this.btnHotStart_Click);
            this.btnWarmStart.BackgroundImage = Resources.temperature_3_icon1616;
            this.btnWarmStart.BackgroundImageLayout = ImageLayout.Center;
            this.btnWarmStart.Location = new Point(0x25, 9);
            this.btnWarmStart.Name = "btnWarmStart";
            this.btnWarmStart.Size = new Size(0x1e, 30);
            this.btnWarmStart.TabIndex = 2;
            this.btnWarmStart.TextAlign = ContentAlignment.MiddleRight;
            this.btnWarmStart.TextImageRelation = TextImageRelation.ImageAboveText;
            this.toolTip1.SetToolTip(this.btnWarmStart, "Warm Start");
            this.btnWarmStart.UseVisualStyleBackColor = true;
            this.btnWarmStart.Click += new EventHandler(this.btnWarmStart_Click);
            this.btnColdStart.BackgroundImage = Resources.temperature_1_icon1616;
            this.btnColdStart.BackgroundImageLayout = ImageLayout.Center;
            this.btnColdStart.Location = new Point(4, 9);
            this.btnColdStart.Name = "btnColdStart";
            this.btnColdStart.Size = new Size(30, 30);
            this.btnColdStart.TabIndex = 0;
            this.btnColdStart.TextAlign = ContentAlignment.MiddleRight;
            this.btnColdStart.TextImageRelation = TextImageRelation.ImageAboveText;
            this.toolTip1.SetToolTip(this.btnColdStart, "Cold Start");
            this.btnColdStart.UseVisualStyleBackColor = true;
            this.btnColdStart.Click += new EventHandler(this.btnColdStart_Click);
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(this.groupBox1);
            base.Name = "TInitCmd";
            base.Size = new Size(0x6c, 0x27);
            this.groupBox1.ResumeLayout(false);
            base.ResumeLayout(false);
        }
    }
}
