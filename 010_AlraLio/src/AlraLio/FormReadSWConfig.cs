/*
 * Lets the user pick a binary image and lists the firmware configuration parameters read from it.
 * The browse button fills the path box and remembers the image's folder in the user settings. The
 * Read button passes that path to FWConfigEngine and shows one row per returned parameter, or an
 * error box.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using static Tools.AppSettings;
using FWConfig;
using Tools.MessageBoxes;

namespace AlraLio
{
    /// <summary>
    /// Reads the firmware configuration stored in a binary image with FWConfigEngine and lists its
    /// values (the twin of FormWriteSWconfig).
    /// </summary>
    public class FormReadSWConfig : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label lblBinFile;
        private TextBox tbBinFile;
        private Button btSelectBin;
        private Button btRead;
        private ListView lvValues;
        private ColumnHeader chId;
        private ColumnHeader chValue;

        public FormReadSWConfig()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Empties the file and the values read
        /// </summary>
        public void Clear()
        {
            tbBinFile.Text = "";
            lvValues.Items.Clear();
        }

        private void btSelectBin_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            // Browsing starts in the Personal folder when no folder is remembered or the
            // remembered one no longer exists.
            if (Settings.User.LastBinImagePath == "" || !Directory.Exists(Settings.User.LastBinImagePath))
            {
                ofd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }
            else
            {
                ofd.InitialDirectory = Settings.User.LastBinImagePath;
            }
            ofd.Title = "Select a binary image";
            ofd.Filter = "Binary images (*.bin)|*.bin|All files (*.*)|*.*";
            ofd.FilterIndex = 1;
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                tbBinFile.Text = ofd.FileName;
                // Only the folder is stored, for the next browse; a cancelled dialog changes
                // neither the path box nor the setting.
                Settings.User.LastBinImagePath = Path.GetDirectoryName(ofd.FileName);
            }
        }

        private void btRead_Click(object sender, EventArgs e)
        {
            // The list is emptied first, so a failed read leaves no rows from an earlier image.
            lvValues.Items.Clear();
            FWConfigEngine fwconfig = new FWConfigEngine();
            // Without the engine's DLL no read is tried, and the engine's own status message is
            // shown.
            if (fwconfig.getFwEngLoadingStatus != FWConfigEngine.FW_CONFIG_AVAILABILITY.DLL_AVAILABLE)
            {
                ToolMessageBoxes.Error(fwconfig.getFWEngStatusMsg);
                return;
            }

            Dictionary<string, string> values = new Dictionary<string, string>();
            // The path goes to the engine exactly as it stands in the box; any result other than
            // NO_ERROR is turned into text through DLabelError.
            FWConfigEngine.OPERATION_RESULT result = fwconfig.ReadFirwareSettings(tbBinFile.Text, ref values);
            if (result != FWConfigEngine.OPERATION_RESULT.NO_ERROR)
            {
                ToolMessageBoxes.Error(fwconfig.DLabelError[result]);
                return;
            }
            foreach (KeyValuePair<string, string> kv in values)
            {
                lvValues.Items.Add(new ListViewItem(new string[] { kv.Key, kv.Value }));
            }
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
            this.lblBinFile = new System.Windows.Forms.Label();
            this.tbBinFile = new System.Windows.Forms.TextBox();
            this.btSelectBin = new System.Windows.Forms.Button();
            this.btRead = new System.Windows.Forms.Button();
            this.lvValues = new System.Windows.Forms.ListView();
            this.chId = new System.Windows.Forms.ColumnHeader();
            this.chValue = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // lblBinFile
            // 
            this.lblBinFile.Location = new System.Drawing.Point(12, 15);
            this.lblBinFile.Name = "lblBinFile";
            this.lblBinFile.Size = new System.Drawing.Size(80, 20);
            this.lblBinFile.Text = "Binary image:";
            // 
            // tbBinFile
            // 
            this.tbBinFile.Location = new System.Drawing.Point(95, 12);
            this.tbBinFile.Name = "tbBinFile";
            this.tbBinFile.Size = new System.Drawing.Size(260, 20);
            this.tbBinFile.TabIndex = 0;
            // 
            // btSelectBin
            // 
            this.btSelectBin.Location = new System.Drawing.Point(361, 10);
            this.btSelectBin.Name = "btSelectBin";
            this.btSelectBin.Size = new System.Drawing.Size(30, 23);
            this.btSelectBin.TabIndex = 1;
            this.btSelectBin.Text = "...";
            this.btSelectBin.Click += new System.EventHandler(this.btSelectBin_Click);
            // 
            // btRead
            // 
            this.btRead.Location = new System.Drawing.Point(316, 40);
            this.btRead.Name = "btRead";
            this.btRead.Size = new System.Drawing.Size(75, 23);
            this.btRead.TabIndex = 2;
            this.btRead.Text = "Read";
            this.btRead.Click += new System.EventHandler(this.btRead_Click);
            // 
            // chId
            // 
            this.chId.Text = "Parameter";
            this.chId.Width = 120;
            // 
            // chValue
            // 
            this.chValue.Text = "Value";
            this.chValue.Width = 240;
            // 
            // lvValues
            // 
            this.lvValues.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.chId, this.chValue });
            this.lvValues.FullRowSelect = true;
            this.lvValues.Location = new System.Drawing.Point(12, 70);
            this.lvValues.Name = "lvValues";
            this.lvValues.Size = new System.Drawing.Size(379, 250);
            this.lvValues.TabIndex = 3;
            this.lvValues.View = System.Windows.Forms.View.Details;
            // 
            // FormReadSWConfig
            // 
            this.ClientSize = new System.Drawing.Size(403, 332);
            this.Controls.Add(this.lblBinFile);
            this.Controls.Add(this.tbBinFile);
            this.Controls.Add(this.btSelectBin);
            this.Controls.Add(this.btRead);
            this.Controls.Add(this.lvValues);
            this.Name = "FormReadSWConfig";
            this.Text = "Read bin image configuration";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
