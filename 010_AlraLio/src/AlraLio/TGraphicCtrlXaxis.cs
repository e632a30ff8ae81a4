/*
 * A docked control that sets how one named chart area of a TChartView shows its X axis: a sliding
 * window over a chosen number of points, or full scale, plus a button that resets the zoom. The
 * point count runs from 60 to 6000 in steps of 60 and starts at 120. Every handler writes straight
 * to the shared TChartView, always for the area name given at construction.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using AlraLio;

namespace AlraLio
{
    public class TGraphicCtrlXaxis : System.Windows.Forms.UserControl
    {
        private System.Windows.Forms.RadioButton rbFullScale;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.RadioButton rbSliding;
        private System.Windows.Forms.Button btnResetZoom;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.NumericUpDown NbPoints;
 
        /// <summary>
        /// Variabile di progettazione necessaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Chart view and area name that every handler acts on.
        /// </summary>
        TChartView _chartview;
        string _sAreaName;


        ///********************************************************
        ///********************************************************
        public TGraphicCtrlXaxis(TChartView objChartView, string sAreaName)
        {
		    InitializeComponent();
            Dock = DockStyle.Fill;
            _chartview = objChartView;
            _sAreaName= sAreaName;

            // The designer starts with sliding checked, so a new control puts the chart into a
            // 120-point sliding window.
            if (rbSliding.Checked == true)
            {
                objChartView.IsSlidingWindow = true;
                objChartView.NbPointsInDisplay = (int)NbPoints.Value;
            }
            else
            {
                objChartView.IsSlidingWindow = false;
            }
        }

        ///********************************************************
        ///********************************************************
        private void btnResetZoom_Click(object sender, System.EventArgs e)
        {
            _chartview.ResetScaleView(_sAreaName);
        }

        //*********************************************************
        //SLIDING CONTROLS
        private void rbSliding_CheckedChanged(object sender, System.EventArgs e)
        {            
            if(rbSliding.Checked == true)
            {
                _chartview.IsSlidingWindow = true;
                _chartview.NbPointsInDisplay = (int)NbPoints.Value;
            }
            else
            {
                _chartview.IsSlidingWindow = false;
            }
        }

        /// <summary>
        /// Runs on every change of the full-scale button, checked or unchecked, and each time sets
        /// the area's X axis to its full range.
        /// </summary>
        private void rbFullScale_CheckedChanged(object sender, System.EventArgs e)
        {
            _chartview.XAxisSetFullRange(_sAreaName);
        }

        /// <summary>
        /// A new count is applied only in sliding mode; in full-scale mode it waits until sliding
        /// is chosen again, when rbSliding_CheckedChanged reads it.
        /// </summary>
        private void NbPoints_ValueChanged(object sender, System.EventArgs e)
        {
            if(rbSliding.Checked==true)
            {
                _chartview.IsSlidingWindow = true;
                _chartview.NbPointsInDisplay = (int)NbPoints.Value;
            }
        }

        /// <summary>
        /// Pulire le risorse in uso.
        /// </summary>
        /// <param name="disposing">true se le risorse gestite devono essere eliminate, false in caso contrario.</param>
        protected override void Dispose( bool disposing )
        {
            // Releases the designer's component container before the base control cleans up.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

		#region Component Designer generated code
		/// <summary>
		/// Metodo necessario per il supporto della finestra di progettazione. Non modificare
		/// il contenuto del metodo con l'editor di codice.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TGraphicCtrlXaxis));
			this.rbFullScale = new System.Windows.Forms.RadioButton();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.NbPoints = new System.Windows.Forms.NumericUpDown();
			this.rbSliding = new System.Windows.Forms.RadioButton();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.btnResetZoom = new System.Windows.Forms.Button();
			this.groupBox4.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.NbPoints)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// rbFullScale
			// 
			resources.ApplyResources(this.rbFullScale, "rbFullScale");
			this.rbFullScale.Name = "rbFullScale";
			this.rbFullScale.UseVisualStyleBackColor = true;
			this.rbFullScale.CheckedChanged += new System.EventHandler(this.rbFullScale_CheckedChanged);
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.NbPoints);
			resources.ApplyResources(this.groupBox4, "groupBox4");
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.TabStop = false;
			// 
			// NbPoints
			// 
			this.NbPoints.Increment = new decimal(new int[] {
            60,
            0,
            0,
            0});
			resources.ApplyResources(this.NbPoints, "NbPoints");
			this.NbPoints.Maximum = new decimal(new int[] {
            6000,
            0,
            0,
            0});
			this.NbPoints.Minimum = new decimal(new int[] {
            60,
            0,
            0,
            0});
			this.NbPoints.Name = "NbPoints";
			this.NbPoints.Value = new decimal(new int[] {
            120,
            0,
            0,
            0});
			this.NbPoints.ValueChanged += new System.EventHandler(this.NbPoints_ValueChanged);
			// 
			// rbSliding
			// 
			resources.ApplyResources(this.rbSliding, "rbSliding");
			this.rbSliding.Checked = true;
			this.rbSliding.Name = "rbSliding";
			this.rbSliding.TabStop = true;
			this.rbSliding.UseVisualStyleBackColor = true;
			this.rbSliding.CheckedChanged += new System.EventHandler(this.rbSliding_CheckedChanged);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.btnResetZoom);
			this.groupBox1.Controls.Add(this.rbSliding);
			this.groupBox1.Controls.Add(this.rbFullScale);
			this.groupBox1.Controls.Add(this.groupBox4);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// btnResetZoom
			// 
			this.btnResetZoom.Image = global::AlraLio.Properties.Resources.zoom_out_3_1616;
			resources.ApplyResources(this.btnResetZoom, "btnResetZoom");
			this.btnResetZoom.Name = "btnResetZoom";
			this.btnResetZoom.UseVisualStyleBackColor = true;
			this.btnResetZoom.Click += new System.EventHandler(this.btnResetZoom_Click);
			// 
			// TGraphicCtrlXaxis
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.AliceBlue;
			this.Controls.Add(this.groupBox1);
			this.Name = "TGraphicCtrlXaxis";
			this.groupBox4.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.NbPoints)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);

        }
		#endregion
	}

    
}
