/*
 * The constructor fills the check list in manifest order, so list index i is manifest i. It fills
 * the device combo from the session and falls back to the defaults option when there is no device.
 * SelectedDevice and SelectedBinImage read the option buttons and give null for a source that is
 * not chosen, so each WizardInfoEventArgs carries at most one of them. btStart_Click validates the
 * input, compares each checked manifest with TargetSWVersion and raises _WizInfoInfoEvt once with
 * the whole list. btPatch_Click raises it through Notify with a single entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Manifest;
using Tools.MessageBoxes;

namespace AlraLio.Forms
{
    /// <summary>
    /// Lists the configuration wizards of the wizard folder (one a manifest) and what they will
    /// work on: a connected device, a binary image, or the data model defaults. Start tells the
    /// observers the checked wizards, in list order; Patch tells them a patch file to review.
    /// A wizard written for other firmware versions than the device's or the image's is only
    /// started once the user agrees.
    /// </summary>
    public class FormWizardChoice : Form, IWizardSelectSubjet
    {
        /// <summary>
        /// Starting from an empty delegate lets the event be raised with no observer registered and
        /// without a null check.
        /// </summary>
        public event delWizardInfoObserver _WizInfoInfoEvt = delegate { };

        private TSession _objSession;
        /// <summary>
        /// Kept in the same order as clbWizards.Items, so a check-list index picks the matching
        /// manifest.
        /// </summary>
        private List<AManifest> _LManifest;

        public FormWizardChoice(TSession objSessionIn, List<AManifest> LManifest)
        {
            InitializeComponent();
            _objSession = objSessionIn;
            _LManifest = LManifest;

            foreach (AManifest manifest in _LManifest)
            {
                clbWizards.Items.Add(manifest.WizardName);
            }
            // With no manifest the list stays empty and the description box gives the folder that
            // was searched.
            if (_LManifest.Count == 0)
            {
                tbDescription.Text = "No wizard found in " + Tools.AppSettings.GetWizardFolder;
            }

            cbDevice.Items.Clear();
            if (_objSession != null)
            {
                foreach (string device in _objSession.getListDeviceWithControlPortNotVirtual())
                {
                    cbDevice.Items.Add(device);
                }
            }
            // With no listed device the Device option is disabled and the defaults option is
            // checked, so SelectedDevice stays null.
            if (cbDevice.Items.Count > 0)
            {
                cbDevice.SelectedIndex = 0;
                rbDevice.Checked = true;
            }
            else
            {
                rbDevice.Enabled = false;
                rbDefaults.Checked = true;
            }
        }

        #region IWizardSelectSubjet
        public void RegisterObserver(delWizardInfoObserver obs)
        {
            _WizInfoInfoEvt += obs;
        }

        public void UnregisterObserver(delWizardInfoObserver obs)
        {
            _WizInfoInfoEvt -= obs;
        }

        public void Notify(WizardInfoEventArgs args)
        {
            // The single entry is wrapped in a list because observers receive a list, the same
            // shape btStart_Click sends.
            _WizInfoInfoEvt(this, new List<WizardInfoEventArgs>() { args });
        }
        #endregion

        private string SelectedDevice
        {
            // Null unless the Device option is checked and an item is picked, so a device left in
            // the combo does not count once another source is chosen.
            get { return (rbDevice.Checked && cbDevice.SelectedItem != null) ? cbDevice.SelectedItem.ToString() : null; }
        }

        private string SelectedBinImage
        {
            // Gives the trimmed path, or null when the Binary image option is off or the box holds
            // only spaces.
            get { return (rbBinImage.Checked && tbBinImage.Text.Trim() != "") ? tbBinImage.Text.Trim() : null; }
        }

        /// <summary>
        /// Firmware version of what the wizard will work on (device or image), null when it is not known.
        /// </summary>
        private string TargetSWVersion()
        {
            if (SelectedDevice != null)
            {
                // A version is read only when the product info describes a binary image. Otherwise
                // null is returned, and btStart_Click then warns once for each checked wizard.
                GNSSStationCore.IProduct product = GNSSStationCore.GSM.GetProduct(SelectedDevice);
                if (product != null && product.GetInfo().IsBINIMG)
                {
                    return product.GetInfo().BINIMG.VersionNumbersAsString;
                }
                return null;
            }
            if (SelectedBinImage != null)
            {
                return ManifestUtils.GetBinImageSWVersion(SelectedBinImage);
            }
            return null;
        }

        private void clbWizards_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (clbWizards.SelectedIndex >= 0)
            {
                AManifest manifest = _LManifest[clbWizards.SelectedIndex];
                // Shows the description of the highlighted wizard together with its compatible
                // firmware versions, joined with commas.
                tbDescription.Text = string.Format("{0}\r\nFirmware versions: {1}", manifest.Description, string.Join(", ", manifest.GetCompatibleSWVersions));
            }
        }

        private void btSelectBin_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Title = "Select a binary image";
            ofd.Filter = "Binary images (*.bin)|*.bin|All files (*.*)|*.*";
            ofd.FilterIndex = 1;
            ofd.RestoreDirectory = true;
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                tbBinImage.Text = ofd.FileName;
                rbBinImage.Checked = true;
            }
        }

        private void btStart_Click(object sender, EventArgs e)
        {
            if (clbWizards.CheckedIndices.Count == 0)
            {
                ToolMessageBoxes.Warning("Please check at least one wizard");
                return;
            }
            // Runs before any version lookup, so GetBinImageSWVersion is not reached with a blank
            // or missing path.
            if (rbBinImage.Checked && (SelectedBinImage == null || !File.Exists(SelectedBinImage)))
            {
                ToolMessageBoxes.Warning("Binary image not found");
                return;
            }

            // Read once for all checked wizards, because the target cannot change during a single
            // click.
            string version = TargetSWVersion();
            List<WizardInfoEventArgs> LWizards = new List<WizardInfoEventArgs>();
            foreach (int index in clbWizards.CheckedIndices)
            {
                AManifest manifest = _LManifest[index];
                // Only a device or an image is version-checked. With the defaults option every
                // checked wizard is added as is.
                if (SelectedDevice != null || SelectedBinImage != null)
                {
                    if (version == null)
                    {
                        // An unknown version only warns, and the wizard is still added to the
                        // list.
                        ToolMessageBoxes.Warning(string.Format("We are not able to verify if your target is compliant with the wizard {0}", manifest.WizardName));
                    }
                    else if (!ManifestUtils.IsCompatibleSWVersion(manifest, version)
                        && ToolMessageBoxes.QuestionYesNo(string.Format("The version of your target [{0}] \nis not compliant with the wizard {1}.\nDo you want to continue ? ", version, manifest.WizardName)) == DialogResult.No)
                    {
                        // Answering No cancels the whole start, including wizards already accepted
                        // earlier in the loop, and no event is raised.
                        return;
                    }
                }
                LWizards.Add(new WizardInfoEventArgs(manifest.WizardDirectory, manifest.WizardName, SelectedDevice, SelectedBinImage));
            }
            // One event carries every checked wizard in ascending list order. Checking the first
            // and third wizards sends two entries: manifest 0, then manifest 2.
            _WizInfoInfoEvt(this, LWizards);
        }

        private void btPatch_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            // The dialog's own default folder is used when settings are not loaded or the
            // configured path no longer exists.
            if (Tools.AppSettings.Settings != null && Directory.Exists(Tools.AppSettings.Settings.User.FWConfigPath))
            {
                ofd.InitialDirectory = Tools.AppSettings.Settings.User.FWConfigPath;
            }
            ofd.Title = "Select a configuration patch";
            ofd.Filter = "Patch files (*.xml)|*.xml|All files (*.*)|*.*";
            ofd.FilterIndex = 1;
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                // The patch path takes the directory slot and its file name without extension
                // takes the name slot. The extra true argument sets this entry apart from the ones
                // built in btStart_Click.
                Notify(new WizardInfoEventArgs(ofd.FileName, Path.GetFileNameWithoutExtension(ofd.FileName), SelectedDevice, SelectedBinImage, true));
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.clbWizards = new System.Windows.Forms.CheckedListBox();
            this.tbDescription = new System.Windows.Forms.TextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.rbDefaults = new System.Windows.Forms.RadioButton();
            this.rbDevice = new System.Windows.Forms.RadioButton();
            this.cbDevice = new System.Windows.Forms.ComboBox();
            this.rbBinImage = new System.Windows.Forms.RadioButton();
            this.tbBinImage = new System.Windows.Forms.TextBox();
            this.btSelectBin = new System.Windows.Forms.Button();
            this.btPatch = new System.Windows.Forms.Button();
            this.btStart = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.clbWizards);
            this.groupBox1.Controls.Add(this.tbDescription);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(460, 200);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Wizards";
            // 
            // clbWizards
            // 
            this.clbWizards.CheckOnClick = true;
            this.clbWizards.Location = new System.Drawing.Point(8, 19);
            this.clbWizards.Name = "clbWizards";
            this.clbWizards.Size = new System.Drawing.Size(444, 109);
            this.clbWizards.TabIndex = 0;
            this.clbWizards.SelectedIndexChanged += new System.EventHandler(this.clbWizards_SelectedIndexChanged);
            // 
            // tbDescription
            // 
            this.tbDescription.Location = new System.Drawing.Point(8, 134);
            this.tbDescription.Multiline = true;
            this.tbDescription.Name = "tbDescription";
            this.tbDescription.ReadOnly = true;
            this.tbDescription.Size = new System.Drawing.Size(444, 58);
            this.tbDescription.TabIndex = 1;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.rbDefaults);
            this.groupBox2.Controls.Add(this.rbDevice);
            this.groupBox2.Controls.Add(this.cbDevice);
            this.groupBox2.Controls.Add(this.rbBinImage);
            this.groupBox2.Controls.Add(this.tbBinImage);
            this.groupBox2.Controls.Add(this.btSelectBin);
            this.groupBox2.Location = new System.Drawing.Point(12, 218);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(460, 100);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Configuration source";
            // 
            // rbDefaults
            // 
            this.rbDefaults.Location = new System.Drawing.Point(8, 19);
            this.rbDefaults.Name = "rbDefaults";
            this.rbDefaults.Size = new System.Drawing.Size(200, 20);
            this.rbDefaults.TabIndex = 0;
            this.rbDefaults.Text = "Data model defaults";
            // 
            // rbDevice
            // 
            this.rbDevice.Location = new System.Drawing.Point(8, 44);
            this.rbDevice.Name = "rbDevice";
            this.rbDevice.Size = new System.Drawing.Size(110, 20);
            this.rbDevice.TabIndex = 1;
            this.rbDevice.Text = "Device";
            // 
            // cbDevice
            // 
            this.cbDevice.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDevice.Location = new System.Drawing.Point(124, 43);
            this.cbDevice.Name = "cbDevice";
            this.cbDevice.Size = new System.Drawing.Size(328, 21);
            this.cbDevice.TabIndex = 2;
            // 
            // rbBinImage
            // 
            this.rbBinImage.Location = new System.Drawing.Point(8, 70);
            this.rbBinImage.Name = "rbBinImage";
            this.rbBinImage.Size = new System.Drawing.Size(110, 20);
            this.rbBinImage.TabIndex = 3;
            this.rbBinImage.Text = "Binary image";
            // 
            // tbBinImage
            // 
            this.tbBinImage.Location = new System.Drawing.Point(124, 70);
            this.tbBinImage.Name = "tbBinImage";
            this.tbBinImage.Size = new System.Drawing.Size(292, 20);
            this.tbBinImage.TabIndex = 4;
            // 
            // btSelectBin
            // 
            this.btSelectBin.Location = new System.Drawing.Point(422, 68);
            this.btSelectBin.Name = "btSelectBin";
            this.btSelectBin.Size = new System.Drawing.Size(30, 23);
            this.btSelectBin.TabIndex = 5;
            this.btSelectBin.Text = "..";
            this.btSelectBin.Click += new System.EventHandler(this.btSelectBin_Click);
            // 
            // btPatch
            // 
            this.btPatch.Location = new System.Drawing.Point(12, 326);
            this.btPatch.Name = "btPatch";
            this.btPatch.Size = new System.Drawing.Size(100, 28);
            this.btPatch.TabIndex = 2;
            this.btPatch.Text = "Open patch...";
            this.btPatch.Click += new System.EventHandler(this.btPatch_Click);
            // 
            // btStart
            // 
            this.btStart.Location = new System.Drawing.Point(372, 326);
            this.btStart.Name = "btStart";
            this.btStart.Size = new System.Drawing.Size(100, 28);
            this.btStart.TabIndex = 3;
            this.btStart.Text = "Start";
            this.btStart.Click += new System.EventHandler(this.btStart_Click);
            // 
            // FormWizardChoice
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(484, 366);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.btPatch);
            this.Controls.Add(this.btStart);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "FormWizardChoice";
            this.ShowIcon = false;
            this.Text = "Configuration wizards";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckedListBox clbWizards;
        private System.Windows.Forms.TextBox tbDescription;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.RadioButton rbDefaults;
        private System.Windows.Forms.RadioButton rbDevice;
        private System.Windows.Forms.ComboBox cbDevice;
        private System.Windows.Forms.RadioButton rbBinImage;
        private System.Windows.Forms.TextBox tbBinImage;
        private System.Windows.Forms.Button btSelectBin;
        private System.Windows.Forms.Button btPatch;
        private System.Windows.Forms.Button btStart;
    }
}
