/*
 * Provides the Y-axis controls for one chart area of a TChartView: a "Y range" check box with
 * Start and End boxes, and YFull, YZero and Grid buttons. While the check box is ticked, each edit
 * to a box whose text parses as a number is sent straight to the chart as the new axis minimum or
 * maximum, and unticking it restores the full range. YFull and YZero act only while the manual
 * range is off, so they cannot override typed limits.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AlraLio
{
    public class TGraphicCtrlYAxis : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Chart that receives every axis command; _sAreaName selects which of its areas this
        /// control drives.
        /// </summary>
        private TChartView _chartview;
        private string _sAreaName;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.CheckBox cbYrange;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox tbYAxisStart;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.TextBox tbYAxisEnd;
        private System.Windows.Forms.Button YFullScale;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Button YZeroChart;
        private System.Windows.Forms.Button GridChart;
        private System.Windows.Forms.ToolTip ttGraphic;

        public TGraphicCtrlYAxis(TChartView objChartView, string sAreaName)
        {
            InitializeComponent();
            this.Dock = System.Windows.Forms.DockStyle.Fill;
            _chartview = objChartView;
            _sAreaName = sAreaName;

            ttGraphic.SetToolTip(YFullScale, "Y-axis full scale");
            ttGraphic.SetToolTip(GridChart, "Shows major grid lines");
            ttGraphic.SetToolTip(YZeroChart, "Minimum value of the axis will be automatically set to zero if all values are > 0");

        }

        /// <summary>
        /// Values are parsed with the invariant culture, so the decimal separator is a dot: "2.5"
        /// sets 2.5. Text rejected by CanParseDouble is ignored and the previous limit stays.
        /// </summary>
        private void tbYAxisStart_TextChanged(object sender, EventArgs e)
        {
            if (cbYrange.Checked && AlraLio.Utils.StringUtils.CanParseDouble(tbYAxisStart.Text, true))
            {
                _chartview.YAxisSetMin(_sAreaName, double.Parse(tbYAxisStart.Text, System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        private void tbYAxisEnd_TextChanged(object sender, EventArgs e)
        {
            if (cbYrange.Checked && AlraLio.Utils.StringUtils.CanParseDouble(tbYAxisEnd.Text, true))
            {
                _chartview.YAxisSetMax(_sAreaName, double.Parse(tbYAxisEnd.Text, System.Globalization.CultureInfo.InvariantCulture));
            }
 
        }

        /// <summary>
        /// Ticking applies both boxes at once, skipping any that does not parse, because edits made
        /// while unticked were not sent to the chart.
        /// </summary>
        private void cbYrange_CheckedChanged(object sender, EventArgs e)
        {
            if (cbYrange.Checked)
            {
                if (AlraLio.Utils.StringUtils.CanParseDouble(tbYAxisEnd.Text, true))
                {
                    _chartview.YAxisSetMax(_sAreaName, double.Parse(tbYAxisEnd.Text, System.Globalization.CultureInfo.InvariantCulture));
                }

                if (AlraLio.Utils.StringUtils.CanParseDouble(tbYAxisStart.Text, true))
                {
                    _chartview.YAxisSetMin(_sAreaName, double.Parse(tbYAxisStart.Text, System.Globalization.CultureInfo.InvariantCulture));
                }
            }
            else
            {
                _chartview.YAxisSetFullRange(_sAreaName);
            }            
        }

        private void GridChart_Click(object sender, EventArgs e)
        {
            // Acts regardless of the Y range check box.
            _chartview.ShowChartMajorGrid(_sAreaName);
        }

        private void YZeroChart_Click(object sender, EventArgs e)
        {
            if (!cbYrange.Checked) 
            {
                _chartview.YAxisStartFromZero(_sAreaName);
            }
        }

        /// <summary>
        /// Sets the axis to exactly the minimum and maximum of the area's active series; a series
        /// spanning -3 to 12 gives an axis from -3 to 12.
        /// </summary>
        private void YFullScale_Click(object sender, EventArgs e)
        {

            if (!cbYrange.Checked) 
            {
                double dbYMax, dbYMin;
                string sActiveSerie;

                sActiveSerie = _chartview.GetActiveSerie(_sAreaName);

                dbYMax = _chartview.GetSerieYMaxValue(sActiveSerie);
                dbYMin = _chartview.GetSerieYMinValue(sActiveSerie);

                _chartview.YAxisSetMinMax(_sAreaName, dbYMin, dbYMax);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.cbYrange = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.tbYAxisStart = new System.Windows.Forms.TextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.tbYAxisEnd = new System.Windows.Forms.TextBox();
            this.YFullScale = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.YZeroChart = new System.Windows.Forms.Button();
            this.GridChart = new System.Windows.Forms.Button();
            this.ttGraphic = new System.Windows.Forms.ToolTip(this.components);
            this.groupBox5.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.cbYrange);
            this.groupBox5.Controls.Add(this.groupBox1);
            this.groupBox5.Controls.Add(this.groupBox2);
            this.groupBox5.Location = new System.Drawing.Point(3, -3);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(168, 69);
            this.groupBox5.TabIndex = 16;
            this.groupBox5.TabStop = false;
            // 
            // cbYrange
            // 
            this.cbYrange.AutoSize = true;
            this.cbYrange.Location = new System.Drawing.Point(7, 8);
            this.cbYrange.Name = "cbYrange";
            this.cbYrange.Size = new System.Drawing.Size(66, 17);
            this.cbYrange.TabIndex = 8;
            this.cbYrange.Text = "Y range:";
            this.cbYrange.UseVisualStyleBackColor = true;
            this.cbYrange.CheckedChanged += new System.EventHandler(this.cbYrange_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.tbYAxisStart);
            this.groupBox1.Location = new System.Drawing.Point(15, 24);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(65, 41);
            this.groupBox1.TabIndex = 6;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Start";
            // 
            // tbYAxisStart
            // 
            this.tbYAxisStart.Location = new System.Drawing.Point(6, 15);
            this.tbYAxisStart.Name = "tbYAxisStart";
            this.tbYAxisStart.Size = new System.Drawing.Size(53, 20);
            this.tbYAxisStart.TabIndex = 1;
            this.tbYAxisStart.TextChanged += new System.EventHandler(this.tbYAxisStart_TextChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.tbYAxisEnd);
            this.groupBox2.Location = new System.Drawing.Point(86, 24);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(65, 41);
            this.groupBox2.TabIndex = 7;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "End";
            // 
            // tbYAxisEnd
            // 
            this.tbYAxisEnd.Location = new System.Drawing.Point(6, 15);
            this.tbYAxisEnd.Name = "tbYAxisEnd";
            this.tbYAxisEnd.Size = new System.Drawing.Size(53, 20);
            this.tbYAxisEnd.TabIndex = 2;
            this.tbYAxisEnd.TextChanged += new System.EventHandler(this.tbYAxisEnd_TextChanged);
            // 
            // YFullScale
            // 
            this.YFullScale.Location = new System.Drawing.Point(11, 11);
            this.YFullScale.Name = "YFullScale";
            this.YFullScale.Size = new System.Drawing.Size(45, 23);
            this.YFullScale.TabIndex = 6;
            this.YFullScale.Text = "YFull";
            this.YFullScale.UseVisualStyleBackColor = true;
            this.YFullScale.Click += new System.EventHandler(this.YFullScale_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.YFullScale);
            this.groupBox3.Controls.Add(this.YZeroChart);
            this.groupBox3.Controls.Add(this.GridChart);
            this.groupBox3.Location = new System.Drawing.Point(3, 65);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(168, 40);
            this.groupBox3.TabIndex = 17;
            this.groupBox3.TabStop = false;
            // 
            // YZeroChart
            // 
            this.YZeroChart.Location = new System.Drawing.Point(62, 11);
            this.YZeroChart.Name = "YZeroChart";
            this.YZeroChart.Size = new System.Drawing.Size(45, 23);
            this.YZeroChart.TabIndex = 4;
            this.YZeroChart.Text = "YZero";
            this.YZeroChart.UseVisualStyleBackColor = true;
            this.YZeroChart.Click += new System.EventHandler(this.YZeroChart_Click);
            // 
            // GridChart
            // 
            this.GridChart.Location = new System.Drawing.Point(113, 11);
            this.GridChart.Name = "GridChart";
            this.GridChart.Size = new System.Drawing.Size(45, 23);
            this.GridChart.TabIndex = 3;
            this.GridChart.Text = "Grid";
            this.GridChart.UseVisualStyleBackColor = true;
            this.GridChart.Click += new System.EventHandler(this.GridChart_Click);
            // 
            // TGraphicCtrlYAxis
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.AliceBlue;
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox5);
            this.Name = "TGraphicCtrlYAxis";
            this.Size = new System.Drawing.Size(175, 106);
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
