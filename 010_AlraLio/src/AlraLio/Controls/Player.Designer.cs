using System;
using AlraLio.Utils;

namespace AlraLio.Controls
{
    partial class Player
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            this.components = new System.ComponentModel.Container();
            this.CMS_SpeedSelect = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.trackBar = new System.Windows.Forms.TrackBar();
            this.speed_1x = new System.Windows.Forms.ToolStripMenuItem();
            this.speed_2x = new System.Windows.Forms.ToolStripMenuItem();
            this.speed_5x = new System.Windows.Forms.ToolStripMenuItem();
            this.speed_10x = new System.Windows.Forms.ToolStripMenuItem();
            this.speed_max = new System.Windows.Forms.ToolStripMenuItem();
            this.toolTipBar = new System.Windows.Forms.ToolTip(this.components);
            this.btnGoLast = new System.Windows.Forms.Button();
            this.btnGoNext = new System.Windows.Forms.Button();
            this.btnGoFirst = new System.Windows.Forms.Button();
            this.btnPause = new System.Windows.Forms.Button();
            this.btnPlay = new System.Windows.Forms.Button();
            this.btnEject = new System.Windows.Forms.Button();
            this.CMS_SpeedSelect.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar)).BeginInit();
            this.SuspendLayout();
            // 
            // CMS_SpeedSelect
            // 
            this.CMS_SpeedSelect.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.speed_1x,
            this.speed_2x,
            this.speed_5x,
            this.speed_10x,
            this.speed_max});
            this.CMS_SpeedSelect.Name = "contextMenuStrip1";
            this.CMS_SpeedSelect.Size = new System.Drawing.Size(193, 114);
            this.CMS_SpeedSelect.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.CMS_SpeedSelect_ItemClicked);
            // 
            // trackBar
            // 
            this.trackBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.trackBar.Location = new System.Drawing.Point(118, 0);
            this.trackBar.Name = "trackBar";
            this.trackBar.Size = new System.Drawing.Size(346, 45);
            this.trackBar.TabIndex = 7;
            this.trackBar.Scroll += new System.EventHandler(this.trackBar_Scroll);
            this.trackBar.MouseUp += new System.Windows.Forms.MouseEventHandler(this.trackBar_MouseUp);
            // 
            // speed_1x
            // 
            this.speed_1x.Checked = true;
            this.speed_1x.CheckState = System.Windows.Forms.CheckState.Checked;
            this.speed_1x.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.speed_1x.Name = "speed_1x";
            this.speed_1x.Size = new System.Drawing.Size(192, 22);
            this.speed_1x.Text = "1x";
            // 
            // speed_2x
            // 
            this.speed_2x.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.speed_2x.Name = "speed_2x";
            this.speed_2x.Size = new System.Drawing.Size(192, 22);
            this.speed_2x.Text = "2x";
            // 
            // speed_5x
            // 
            this.speed_5x.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.speed_5x.Name = "speed_5x";
            this.speed_5x.Size = new System.Drawing.Size(192, 22);
            this.speed_5x.Text = "5x";
            // 
            // speed_10x
            // 
            this.speed_10x.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.speed_10x.Name = "speed_10x";
            this.speed_10x.Size = new System.Drawing.Size(192, 22);
            this.speed_10x.Text = "10x";
            // 
            // speed_max
            // 
            this.speed_max.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.speed_max.Name = "speed_max";
            this.speed_max.Size = new System.Drawing.Size(192, 22);
            this.speed_max.Text = "Maximum throughput";
            // 
            // btnGoLast
            // 
            this.btnGoLast.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnGoLast.Image = global::AlraLio.Properties.Resources.go_last;
            this.btnGoLast.Location = new System.Drawing.Point(470, 0);
            this.btnGoLast.Name = "btnGoLast";
            this.btnGoLast.Size = new System.Drawing.Size(23, 23);
            this.btnGoLast.TabIndex = 9;
            this.toolTipBar.SetToolTip(this.btnGoLast, "Go last");
            this.btnGoLast.UseVisualStyleBackColor = true;
            this.btnGoLast.Click += new System.EventHandler(this.btnGoLast_Click);
            // 
            // btnGoNext
            // 
            this.btnGoNext.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnGoNext.Image = global::AlraLio.Properties.Resources.control_stop_right_icon;
            this.btnGoNext.Location = new System.Drawing.Point(46, 0);
            this.btnGoNext.Name = "btnGoNext";
            this.btnGoNext.Size = new System.Drawing.Size(23, 23);
            this.btnGoNext.TabIndex = 8;
            this.toolTipBar.SetToolTip(this.btnGoNext, "Step forward");
            this.btnGoNext.UseVisualStyleBackColor = true;
            this.btnGoNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // btnGoFirst
            // 
            this.btnGoFirst.Image = global::AlraLio.Properties.Resources.go_first;
            this.btnGoFirst.Location = new System.Drawing.Point(92, 0);
            this.btnGoFirst.Name = "btnGoFirst";
            this.btnGoFirst.Size = new System.Drawing.Size(23, 23);
            this.btnGoFirst.TabIndex = 5;
            this.toolTipBar.SetToolTip(this.btnGoFirst, "Go first");
            this.btnGoFirst.UseVisualStyleBackColor = true;
            this.btnGoFirst.Click += new System.EventHandler(this.btnGoFirst_Click);
            // 
            // btnPause
            // 
            this.btnPause.Image = global::AlraLio.Properties.Resources.Pause;
            this.btnPause.Location = new System.Drawing.Point(23, 0);
            this.btnPause.Name = "btnPause";
            this.btnPause.Size = new System.Drawing.Size(23, 23);
            this.btnPause.TabIndex = 4;
            this.toolTipBar.SetToolTip(this.btnPause, "Pause");
            this.btnPause.UseVisualStyleBackColor = true;
            this.btnPause.Click += new System.EventHandler(this.btnPause_Click);
            // 
            // btnPlay
            // 
            this.btnPlay.ContextMenuStrip = this.CMS_SpeedSelect;
            this.btnPlay.Image = global::AlraLio.Properties.Resources.Play;
            this.btnPlay.Location = new System.Drawing.Point(69, 0);
            this.btnPlay.Name = "btnPlay";
            this.btnPlay.Size = new System.Drawing.Size(23, 23);
            this.btnPlay.TabIndex = 1;
            this.btnPlay.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.toolTipBar.SetToolTip(this.btnPlay, "Right-click to select replay speed");
            this.btnPlay.UseVisualStyleBackColor = true;
            this.btnPlay.Click += new System.EventHandler(this.btnPlay_Click);
            // 
            // btnEject
            // 
            this.btnEject.Image = global::AlraLio.Properties.Resources.Eject;
            this.btnEject.Location = new System.Drawing.Point(0, 0);
            this.btnEject.Name = "btnEject";
            this.btnEject.Size = new System.Drawing.Size(23, 23);
            this.btnEject.TabIndex = 0;
            this.toolTipBar.SetToolTip(this.btnEject, "Eject file");
            this.btnEject.UseVisualStyleBackColor = false;
            this.btnEject.Click += new System.EventHandler(this.btnEject_Click);
            // 
            // Player
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnGoLast);
            this.Controls.Add(this.btnGoNext);
            this.Controls.Add(this.trackBar);
            this.Controls.Add(this.btnGoFirst);
            this.Controls.Add(this.btnPause);
            this.Controls.Add(this.btnPlay);
            this.Controls.Add(this.btnEject);
            this.Name = "Player";
            this.Size = new System.Drawing.Size(494, 54);
            this.CMS_SpeedSelect.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.trackBar)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Button btnEject;
        private System.Windows.Forms.Button btnPlay;
        private System.Windows.Forms.ContextMenuStrip CMS_SpeedSelect;
        private System.Windows.Forms.Button btnPause;
        private System.Windows.Forms.Button btnGoFirst;
        private System.Windows.Forms.TrackBar trackBar;
        private System.Windows.Forms.Button btnGoNext;
        private System.Windows.Forms.Button btnGoLast;
        private System.Windows.Forms.ToolStripMenuItem speed_1x;
        private System.Windows.Forms.ToolStripMenuItem speed_2x;
        private System.Windows.Forms.ToolStripMenuItem speed_5x;
        private System.Windows.Forms.ToolStripMenuItem speed_10x;
        private System.Windows.Forms.ToolStripMenuItem speed_max;
        private System.Windows.Forms.ToolTip toolTipBar;
    }
}
