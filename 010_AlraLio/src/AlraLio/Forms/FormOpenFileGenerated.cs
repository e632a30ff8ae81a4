/*
 * Shows the folder and the file paths the caller passes in, and hands a double-clicked path or the
 * folder to the shell through OpenWithShell. The constructor keeps the folder for the button
 * handler and fills the list once. Each handler checks that its path still exists on disk before
 * opening it, so a file or folder removed since the list was built is silently ignored.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace AlraLio.Forms
{
    /// <summary>
    /// Lists the log files a recording has just closed; a double click opens a file, the button
    /// opens their folder.
    /// </summary>
    public class FormOpenFileGenerated : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label LBL_FOLDER;
        private ListBox LB_FILES;
        private Button BT_OPEN_FOLDER;
        private Button BT_CLOSE;
        private string _folder;

        public FormOpenFileGenerated(string folder, List<string> files)
        {
            InitializeComponent();
            _folder = folder;
            LBL_FOLDER.Text = "Files recorded in " + folder;
            foreach (string file in files)
            {
                LB_FILES.Items.Add(file);
            }
        }

        private void LB_FILES_DoubleClick(object sender, EventArgs e)
        {
            // SelectedItem is null when no row is selected. The cast back to string holds because
            // the constructor adds only strings.
            if (LB_FILES.SelectedItem != null && File.Exists((string)LB_FILES.SelectedItem))
                OpenWithShell((string)LB_FILES.SelectedItem);
        }

        private void BT_OPEN_FOLDER_Click(object sender, EventArgs e)
        {
            if (Directory.Exists(_folder))
                OpenWithShell(_folder);
        }

        /// <summary>
        /// Opens a file or a folder with the program the system gives it; a system without one
        /// says so.
        /// </summary>
        private void OpenWithShell(string path)
        {
            try
            {
                Process.Start(path);
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                // A path with no program associated makes Process.Start throw Win32Exception. Its
                // message is shown in a warning instead of leaving the click handler.
                Tools.MessageBoxes.ToolMessageBoxes.Warning(String.Format("Cannot open {0}: {1}", path, ex.Message));
            }
        }

        private void BT_CLOSE_Click(object sender, EventArgs e)
        {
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
            this.LBL_FOLDER = new System.Windows.Forms.Label();
            this.LB_FILES = new System.Windows.Forms.ListBox();
            this.BT_OPEN_FOLDER = new System.Windows.Forms.Button();
            this.BT_CLOSE = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // LBL_FOLDER
            // 
            this.LBL_FOLDER.Location = new System.Drawing.Point(12, 9);
            this.LBL_FOLDER.Name = "LBL_FOLDER";
            this.LBL_FOLDER.Size = new System.Drawing.Size(460, 20);
            // 
            // LB_FILES
            // 
            this.LB_FILES.HorizontalScrollbar = true;
            this.LB_FILES.Location = new System.Drawing.Point(12, 32);
            this.LB_FILES.Name = "LB_FILES";
            this.LB_FILES.Size = new System.Drawing.Size(460, 134);
            this.LB_FILES.TabIndex = 0;
            this.LB_FILES.DoubleClick += new System.EventHandler(this.LB_FILES_DoubleClick);
            // 
            // BT_OPEN_FOLDER
            // 
            this.BT_OPEN_FOLDER.Location = new System.Drawing.Point(286, 175);
            this.BT_OPEN_FOLDER.Name = "BT_OPEN_FOLDER";
            this.BT_OPEN_FOLDER.Size = new System.Drawing.Size(105, 23);
            this.BT_OPEN_FOLDER.TabIndex = 1;
            this.BT_OPEN_FOLDER.Text = "Open folder";
            this.BT_OPEN_FOLDER.Click += new System.EventHandler(this.BT_OPEN_FOLDER_Click);
            // 
            // BT_CLOSE
            // 
            this.BT_CLOSE.Location = new System.Drawing.Point(397, 175);
            this.BT_CLOSE.Name = "BT_CLOSE";
            this.BT_CLOSE.Size = new System.Drawing.Size(75, 23);
            this.BT_CLOSE.TabIndex = 2;
            this.BT_CLOSE.Text = "Close";
            this.BT_CLOSE.Click += new System.EventHandler(this.BT_CLOSE_Click);
            // 
            // FormOpenFileGenerated
            // 
            this.ClientSize = new System.Drawing.Size(484, 206);
            this.Controls.Add(this.LBL_FOLDER);
            this.Controls.Add(this.LB_FILES);
            this.Controls.Add(this.BT_OPEN_FOLDER);
            this.Controls.Add(this.BT_CLOSE);
            this.Name = "FormOpenFileGenerated";
            this.Text = "Recorded files";
            this.ResumeLayout(false);
        }
    }
}
