/*
 * User control that narrows the X axis of one chart area in a TChartView to typed start and end
 * values. The chart view and area name given to the constructor are passed to every axis call, so
 * each instance drives a single area. The checkbox switches between the typed range and the full
 * range. While it is checked, the two text boxes apply their values as the user types.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AlraLio.Utils;
using System.Globalization;

namespace AlraLio
{
    public class GraphicCtrl : UserControl
    {
        TChartView _chartview;
        string _sAreaName;

        public GraphicCtrl(TChartView objChartView, string sAreaName)
        {
            InitializeComponent();
            // Fills its parent container, whatever size the designer gave it.
            this.Dock = DockStyle.Fill;

            _chartview = objChartView;
            _sAreaName = sAreaName;
        }


        private void cbXrange_CheckedChanged(object sender, EventArgs e)
        {
            // When checked, both typed limits are applied, end first and then start. A box whose
            // text fails CanParseDouble leaves that limit as the chart already had it.
            if (cbXrange.Checked)
            {
                if (StringUtils.CanParseDouble(tbXAxisEnd.Text, true))
                {
                    // Parsing uses the invariant culture, so the decimal separator is a dot, e.g.
                    // 2.5, whatever the system locale.
                    _chartview.XAxisSetMax(_sAreaName, double.Parse(tbXAxisEnd.Text, CultureInfo.InvariantCulture));
                }

                if (StringUtils.CanParseDouble(tbXAxisStart.Text, true))
                {
                    _chartview.XAxisSetMin(_sAreaName, double.Parse(tbXAxisStart.Text, CultureInfo.InvariantCulture));
                }
            }
            else
            {
                // The typed values stay in the boxes and are applied again the next time the box
                // is checked.
                _chartview.XAxisSetFullRange(_sAreaName);
            }
        }

        private void tbXAxisStart_TextChanged(object sender, EventArgs e)
        {
            // Each edit that leaves parsable text sets the minimum immediately; text that fails to
            // parse is ignored and the axis keeps its last minimum.
            if (cbXrange.Checked && StringUtils.CanParseDouble(tbXAxisStart.Text, true))
            {
                _chartview.XAxisSetMin(_sAreaName, double.Parse(tbXAxisStart.Text, CultureInfo.InvariantCulture));
            }
        }

        private void tbXAxisEnd_TextChanged(object sender, EventArgs e)
        {
            if (cbXrange.Checked && StringUtils.CanParseDouble(tbXAxisEnd.Text, true))
            {
                _chartview.XAxisSetMax(_sAreaName, double.Parse(tbXAxisEnd.Text, CultureInfo.InvariantCulture));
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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.tbXAxisEnd = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.tbXAxisStart = new System.Windows.Forms.TextBox();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.cbXrange = new System.Windows.Forms.CheckBox();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.tbXAxisEnd);
            this.groupBox2.Location = new System.Drawing.Point(86, 25);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(65, 41);
            this.groupBox2.TabIndex = 7;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "End";
            // 
            // tbXAxisEnd
            // 
            this.tbXAxisEnd.Location = new System.Drawing.Point(6, 15);
            this.tbXAxisEnd.Name = "tbXAxisEnd";
            this.tbXAxisEnd.Size = new System.Drawing.Size(53, 20);
            this.tbXAxisEnd.TabIndex = 2;
            this.tbXAxisEnd.TextChanged += new System.EventHandler(this.tbXAxisEnd_TextChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.tbXAxisStart);
            this.groupBox1.Location = new System.Drawing.Point(15, 25);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(65, 41);
            this.groupBox1.TabIndex = 6;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Start";
            // 
            // tbXAxisStart
            // 
            this.tbXAxisStart.Location = new System.Drawing.Point(6, 15);
            this.tbXAxisStart.Name = "tbXAxisStart";
            this.tbXAxisStart.Size = new System.Drawing.Size(53, 20);
            this.tbXAxisStart.TabIndex = 1;
            this.tbXAxisStart.TextChanged += new System.EventHandler(this.tbXAxisStart_TextChanged);
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.cbXrange);
            this.groupBox5.Controls.Add(this.groupBox1);
            this.groupBox5.Controls.Add(this.groupBox2);
            this.groupBox5.Location = new System.Drawing.Point(3, -5);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(168, 70);
            this.groupBox5.TabIndex = 15;
            this.groupBox5.TabStop = false;
            // 
            // cbXrange
            // 
            this.cbXrange.AutoSize = true;
            this.cbXrange.Location = new System.Drawing.Point(7, 10);
            this.cbXrange.Name = "cbXrange";
            this.cbXrange.Size = new System.Drawing.Size(66, 17);
            this.cbXrange.TabIndex = 8;
            this.cbXrange.Text = "X range:";
            this.cbXrange.UseVisualStyleBackColor = true;
            this.cbXrange.CheckedChanged += new System.EventHandler(this.cbXrange_CheckedChanged);
            // 
            // GraphicCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.AliceBlue;
            this.Controls.Add(this.groupBox5);
            this.Name = "GraphicCtrl";
            this.Size = new System.Drawing.Size(175, 65);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.TextBox tbXAxisEnd;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox tbXAxisStart;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.CheckBox cbXrange;

    }
}
