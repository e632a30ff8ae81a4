/*
 * Lets the user pick a binary image, a configuration text file, an output folder and an output
 * file name, then hands them to an FWConfigEngine, which writes the configuration into a new image
 * file. The Load handler and the two file pickers prefill the text boxes from Settings.User and
 * store new selections back into it. Those settings are saved only when btnWrite_Click calls
 * Settings.SaveUserSettings. The write handler reads only the text boxes, so text typed by hand
 * wins over what the pickers stored. It checks the engine library, both input files, the space
 * rule and the output folder, and stops with a warning at the first check that fails.
 */
using System;
using System.IO;
using System.Windows.Forms;
using static Tools.AppSettings;
using FWConfig;
using Tools.MessageBoxes;

namespace AlraLio
{
    using System.ComponentModel;
    public class FormWriteSWconfig : Form
    {
        /// <summary>
        /// Copied from tbOutFolder on each Write click. When it is empty, the output name is
        /// resolved relative to the process working directory.
        /// </summary>
        string targetPath = string.Empty;
        String sourcePath = Application.StartupPath;
        /// <summary>
        /// Full output path built by Path.Combine from the folder box and the name box, e.g. C:\fw
        /// and cfg_img.bin give C:\fw\cfg_img.bin.
        /// </summary>
        String OutFileName = string.Empty;
        string exePath;

        public FormWriteSWconfig()
        {
            InitializeComponent();
        }

        private void FormWriteSWconfig_Load(object sender, EventArgs e)
        {
            // Restores the last image only if the setting is non-empty and the file still exists.
            // The output folder and name are derived from it, e.g. D:\fw\img.bin gives folder
            // D:\fw and name cfg_img.bin, which replaces the designer default name.
            if (Settings.User.LastBinImageFile != "" && File.Exists(Settings.User.LastBinImageFile))
            {
                tbBinFile.Text = Settings.User.LastBinImageFile;
                tbOutFolder.Text = Path.GetDirectoryName(Settings.User.LastBinImageFile);
                tbOutFileName.Text = "cfg_" + Path.GetFileName(Settings.User.LastBinImageFile);
            }
            // The configuration file is restored independently, so one box can be filled while the
            // other stays empty.
            if (Settings.User.LastScriptSWConfigFile != "" && File.Exists(Settings.User.LastScriptSWConfigFile))
            {
                tbConfigFile.Text = Settings.User.LastScriptSWConfigFile;
            }
        }

        private void btSelectBin_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            // Falls back to the user's Documents folder when no previous directory is stored or
            // that directory no longer exists.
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
            // RestoreDirectory puts the process working directory back after the dialog closes,
            // which matters because an empty output folder makes the output path relative to it.
            ofd.RestoreDirectory = true;

            if (ofd.ShowDialog() == DialogResult.OK)
            {
                string filePath = Path.GetDirectoryName(ofd.FileName);
                // Only the directory part is tested, so a space in the file name itself passes
                // here. btnWrite_Click later tests the whole path, but only when the engine
                // reports that spaces are not allowed.
                if (filePath.Contains(" "))
                {
                    MessageBox.Show("Binary image path must not contain spaces", "Abort", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    tbBinFile.Clear();
                    return;
                }
                // Changes only the in-memory Settings.User; nothing is saved to disk until Write
                // is clicked.
                if (Settings.User.LastBinImagePath != filePath)
                {
                    Settings.User.LastBinImagePath = filePath;
                }

                if (Settings.User.LastBinImageFile != ofd.FileName)
                {
                    Settings.User.LastBinImageFile = ofd.FileName;
                }

                tbBinFile.Text = ofd.FileName;
                // The output name becomes cfg_ plus the picked file name, and the output folder is
                // reset to the image's own directory, replacing any folder chosen earlier.
                tbOutFileName.Text = string.Format("cfg_" + ofd.SafeFileName);
                tbOutFolder.Text = filePath;
            }
        }

        private void btSelectConfig_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            // Same fallback as the image picker, but it uses its own stored configuration
            // directory.
            if (Settings.User.LastScriptSWConfigPath == "" || !Directory.Exists(Settings.User.LastScriptSWConfigPath))
            {
                ofd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }
            else
            {
                ofd.InitialDirectory = Settings.User.LastScriptSWConfigPath;

            }
            ofd.Title = "Select a configuration file";
            ofd.Filter = "Config files (*.txt)|*.txt|All files (*.*)|*.*";
            ofd.FilterIndex = 1;
            ofd.RestoreDirectory = true;

            if (ofd.ShowDialog() == DialogResult.OK)
            {
                string filePath = Path.GetDirectoryName(ofd.FileName);
                // Same directory-only space test as for the image. On rejection the box is cleared
                // and the stored settings are left unchanged.
                if (filePath.Contains(" "))
                {
                    MessageBox.Show("Binary image path must not contain spaces", "Abort", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    tbConfigFile.Clear();
                    return;
                }
                if (Settings.User.LastScriptSWConfigPath != filePath)
                {
                    Settings.User.LastScriptSWConfigPath = filePath;
                }

                if (Settings.User.LastScriptSWConfigFile != ofd.FileName)
                {
                    Settings.User.LastScriptSWConfigFile = ofd.FileName;
                }

                tbConfigFile.Text = ofd.FileName;
            }
        }


        private void btnOutFolder_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            // RootFolder limits the browse tree to the Documents folder and below; a folder
            // outside it has to be typed into tbOutFolder.
            fbd.RootFolder = Environment.SpecialFolder.Personal;
            fbd.Description = "Select a folder to save the modified binary image";
            if (fbd.ShowDialog() == DialogResult.OK)
            {
                tbOutFolder.Text = fbd.SelectedPath;
            }
        }

        private void btnWrite_Click(object sender, EventArgs e)
        {
            string pathBinaryImage = string.Empty;
            string pathConfigFile = string.Empty;

            // Values come from the text boxes rather than the settings, so a path typed by hand
            // skips the pickers' space checks and is validated only by the checks below.
            pathBinaryImage = tbBinFile.Text;
            pathConfigFile = tbConfigFile.Text;
            targetPath = tbOutFolder.Text;
            OutFileName = Path.Combine(targetPath, tbOutFileName.Text);

            // check paths
            FWConfigEngine fwconfig = new FWConfigEngine();
            // The engine's availability is checked before any path, so a library that failed to
            // load is reported even when all inputs are valid.
            if (fwconfig.getFwEngLoadingStatus != FWConfigEngine.FW_CONFIG_AVAILABILITY.DLL_AVAILABLE)
            {
                ToolMessageBoxes.Error(fwconfig.getFWEngStatusMsg);
                return;
            }

            if (!File.Exists(pathBinaryImage))
            {
                MessageBox.Show("Binary image not found", "Abort", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            else
            {
                // Spaces are refused here only when the engine says so. This flag has no effect on
                // the directory-only checks in the pickers.
                if (pathBinaryImage.Contains(" ") && fwconfig.SpaceInPathNotAllowed)
                {
                    MessageBox.Show("Binary image path must not contain spaces", "Abort", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }

            if (!File.Exists(pathConfigFile))
            {
                MessageBox.Show("Config file not found", "Abort", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            else
            {
                if (pathConfigFile.Contains(" ") && fwconfig.SpaceInPathNotAllowed)
                {
                    MessageBox.Show("Config file path must not contain spaces", "Abort", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }

            // OutFileName is the combined path, and Path.Combine returns an empty string only when
            // both of its parts are empty.
            if (OutFileName == "")
            {
                MessageBox.Show("Please give an output file name", "Abort", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // This tests the output folder itself. With an empty folder box
            // the test is skipped and the output name is treated as relative to the working
            // directory.
            if (targetPath != "" && !System.IO.Directory.Exists(targetPath))
            {
                MessageBox.Show("Output folder not found", "Abort", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }


            // Save settings
            Settings.SaveUserSettings(Settings.User);

            FWConfigEngine.OPERATION_RESULT result = fwconfig.WriteFirwareSettings(pathBinaryImage, OutFileName, pathConfigFile);

            // Any other result is turned into an error message by looking up DLabelError with the
            // result value.
            if (result == FWConfigEngine.OPERATION_RESULT.NO_ERROR)
            {
                ToolMessageBoxes.Information("Done");
            }
            else
            {
                ToolMessageBoxes.Error(fwconfig.DLabelError[result]);
            }
        }

        private bool MoveOutputFile()
        {
            bool bRtn = true;
            if (targetPath != "")
            {
                try
                {
                    string destFile = System.IO.Path.Combine(sourcePath, OutFileName);
                    string destDir = System.IO.Path.Combine(targetPath, OutFileName);
                    if (File.Exists(destDir))
                    {
                        // if the file already exists, ask for overwrite it
                        if (MessageBox.Show(destDir + " already exists. Do you want to delete it?", "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
                        {
                            try
                            {
                                File.Delete(destDir);
                            }
                            catch (IOException ioe)
                            {
                                bRtn = false;
                                MessageBox.Show(String.Format("Application has encountered an error: {0}", ioe), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                        else
                            return bRtn;
                    }
                    File.Move(destFile, destDir);
                }
                catch (IOException ioe)
                {
                    bRtn = false;
                    MessageBox.Show(String.Format("Application has encountered an error: {0}", ioe), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            return bRtn;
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btSelectBin = new System.Windows.Forms.Button();
            this.btSelectConfig = new System.Windows.Forms.Button();
            this.tbBinFile = new System.Windows.Forms.TextBox();
            this.tbConfigFile = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.tbOutFolder = new System.Windows.Forms.TextBox();
            this.btnOutFolder = new System.Windows.Forms.Button();
            this.btnWrite = new System.Windows.Forms.Button();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.tbOutFileName = new System.Windows.Forms.TextBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.SuspendLayout();
            // 
            // btSelectBin
            // 
            this.btSelectBin.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btSelectBin.Location = new System.Drawing.Point(666, 16);
            this.btSelectBin.Name = "btSelectBin";
            this.btSelectBin.Size = new System.Drawing.Size(26, 24);
            this.btSelectBin.TabIndex = 0;
            this.btSelectBin.Text = "..";
            this.btSelectBin.UseVisualStyleBackColor = true;
            this.btSelectBin.Click += new System.EventHandler(this.btSelectBin_Click);
            // 
            // btSelectConfig
            // 
            this.btSelectConfig.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btSelectConfig.Location = new System.Drawing.Point(666, 16);
            this.btSelectConfig.Name = "btSelectConfig";
            this.btSelectConfig.Size = new System.Drawing.Size(26, 24);
            this.btSelectConfig.TabIndex = 1;
            this.btSelectConfig.Text = "..";
            this.btSelectConfig.UseVisualStyleBackColor = true;
            this.btSelectConfig.Click += new System.EventHandler(this.btSelectConfig_Click);
            // 
            // tbBinFile
            // 
            this.tbBinFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbBinFile.Location = new System.Drawing.Point(7, 19);
            this.tbBinFile.Name = "tbBinFile";
            this.tbBinFile.Size = new System.Drawing.Size(653, 20);
            this.tbBinFile.TabIndex = 2;
            // 
            // tbConfigFile
            // 
            this.tbConfigFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbConfigFile.Location = new System.Drawing.Point(7, 19);
            this.tbConfigFile.Name = "tbConfigFile";
            this.tbConfigFile.Size = new System.Drawing.Size(653, 20);
            this.tbConfigFile.TabIndex = 3;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.btSelectBin);
            this.groupBox1.Controls.Add(this.tbBinFile);
            this.groupBox1.Location = new System.Drawing.Point(15, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(700, 47);
            this.groupBox1.TabIndex = 7;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Binary image";
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.tbConfigFile);
            this.groupBox2.Controls.Add(this.btSelectConfig);
            this.groupBox2.Location = new System.Drawing.Point(15, 64);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(700, 48);
            this.groupBox2.TabIndex = 8;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Configuration file";
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox3.Controls.Add(this.tbOutFolder);
            this.groupBox3.Controls.Add(this.btnOutFolder);
            this.groupBox3.Location = new System.Drawing.Point(15, 118);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(700, 50);
            this.groupBox3.TabIndex = 9;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Output folder";
            // 
            // tbOutFolder
            // 
            this.tbOutFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbOutFolder.Location = new System.Drawing.Point(7, 21);
            this.tbOutFolder.Name = "tbOutFolder";
            this.tbOutFolder.Size = new System.Drawing.Size(653, 20);
            this.tbOutFolder.TabIndex = 5;
            // 
            // btnOutFolder
            // 
            this.btnOutFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOutFolder.Location = new System.Drawing.Point(667, 17);
            this.btnOutFolder.Name = "btnOutFolder";
            this.btnOutFolder.Size = new System.Drawing.Size(26, 24);
            this.btnOutFolder.TabIndex = 4;
            this.btnOutFolder.Text = "..";
            this.btnOutFolder.UseVisualStyleBackColor = true;
            this.btnOutFolder.Click += new System.EventHandler(this.btnOutFolder_Click);
            // 
            // btnWrite
            // 
            this.btnWrite.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnWrite.Location = new System.Drawing.Point(645, 180);
            this.btnWrite.Name = "btnWrite";
            this.btnWrite.Size = new System.Drawing.Size(70, 43);
            this.btnWrite.TabIndex = 10;
            this.btnWrite.Text = "Write";
            this.btnWrite.UseVisualStyleBackColor = true;
            this.btnWrite.Click += new System.EventHandler(this.btnWrite_Click);
            // 
            // groupBox4
            // 
            this.groupBox4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox4.Controls.Add(this.tbOutFileName);
            this.groupBox4.Location = new System.Drawing.Point(15, 174);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(599, 50);
            this.groupBox4.TabIndex = 10;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Output file name";
            // 
            // tbOutFileName
            // 
            this.tbOutFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbOutFileName.Location = new System.Drawing.Point(7, 21);
            this.tbOutFileName.Name = "tbOutFileName";
            this.tbOutFileName.Size = new System.Drawing.Size(586, 20);
            this.tbOutFileName.TabIndex = 5;
            this.tbOutFileName.Text = "STA80xx.bin";
            // 
            // FormWriteSWconfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.AliceBlue;
            this.ClientSize = new System.Drawing.Size(727, 234);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.btnWrite);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.MaximumSize = new System.Drawing.Size(2000, 2710);
            this.Name = "FormWriteSWconfig";
            this.ShowIcon = false;
            this.Text = "Change binary SW configuration";
            this.Load += new System.EventHandler(this.FormWriteSWconfig_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btSelectBin;
        private System.Windows.Forms.Button btSelectConfig;
        private System.Windows.Forms.TextBox tbBinFile;
        private System.Windows.Forms.TextBox tbConfigFile;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.TextBox tbOutFolder;
        private System.Windows.Forms.Button btnOutFolder;
        private System.Windows.Forms.Button btnWrite;
        private System.Windows.Forms.GroupBox groupBox4;
        /// <summary>
        /// Its designer default text is replaced as soon as an image is restored at load or picked.
        /// </summary>
        private System.Windows.Forms.TextBox tbOutFileName;
    }
}
