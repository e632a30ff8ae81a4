/*
 * Shows a three-column table: a header row, then one row per drive holding the drive name, a
 * checked list of its firmware file names and an upload button. The list and the button for a
 * drive are linked through the drive string, which is stored as the button's Tag and as the key in
 * `LCHK`. Each list keeps the index of its single checked item in its own Tag. On a click, the
 * checked items are copied from their full paths to the root of that drive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Reflection;
using Tools.MessageBoxes;

namespace Tools
{
    /// <summary>
    /// Lists the attached IXVIRO32 boards with their compatible firmwares and lets the user push one to each board.
    /// </summary>
    public class IXVIRO32DiscoveryLayout : TableLayoutPanel
    {
        /// <summary>
        /// drive to binaries association.
        /// </summary>
        private Dictionary<string,List<string>> _DDrive2Binaries { get; set; }

        /// <summary>
        /// CheckList for each drive.
        /// </summary>
        private Dictionary<string, CheckedListBox> LCHK;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="DDrive2Binaries">drive to binaries association</param>
        public IXVIRO32DiscoveryLayout(Dictionary<string,List<string>> DDrive2Binaries)
        {
            this.AutoSize = true;
            _DDrive2Binaries = DDrive2Binaries;
            // One row per drive plus the header row.
            RowCount = DDrive2Binaries.Count() + 1;
            // The header row has a fixed height of 20 pixels; each drive row added below sizes
            // itself to its content.
            this.RowStyles.Add(new RowStyle(SizeType.Absolute, 20));
            Label LAB = new Label();
            LAB.Text = "Drive";
            LAB.Dock = DockStyle.Fill;
            Controls.Add(LAB, 0, 0);
            Label LAB2 = new Label();
            LAB2.Text = "Firmwares";
            LAB2.Dock = DockStyle.Fill;
            Controls.Add(LAB2, 1, 0);
            Label LAB3 = new Label();
            LAB3.Text = "Upload";
            LAB3.Dock = DockStyle.Fill;
            Controls.Add(LAB3, 2, 0);
            for (int i = 0; i < DDrive2Binaries.Count(); i++)
            {
                this.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            }
            ColumnCount = 3;
            this.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            this.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 300));
            this.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            this.CellBorderStyle = TableLayoutPanelCellBorderStyle.Outset;
            int j = 1;
            LCHK = new Dictionary<string, CheckedListBox>();
            foreach (string drive in DDrive2Binaries.Keys)
            {

                Label LAB1 = new Label();
                LAB1.Text = drive;
                LAB1.Dock = DockStyle.Fill;
                Controls.Add(LAB1, 0, j);
                Button BTUPGRADE = new Button();
                try
                {
                    // The button image comes from an embedded resource. If the resource is missing
                    // or the image cannot be read, the button falls back to the text "Load".
                    Stream pStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Tools.DiscoveryBoard.IXVIRO32.jpg");
                    if (pStream == null)
                    {
                        BTUPGRADE.Text = "Load";
                    }
                    else
                    {
                        Image img = Image.FromStream(pStream);
                        BTUPGRADE.Image = img;
                    }
                }
                catch
                {
                    BTUPGRADE.Text = "Load";
                }
                BTUPGRADE.Size = new Size(60, 60);
                // The drive is kept on the button so the one shared click handler knows which
                // row's list to read.
                BTUPGRADE.Tag = drive;
                BTUPGRADE.Click += new EventHandler(BTUpgrade_Click);
                if (DDrive2Binaries.Count() == 0)
                {
                    BTUPGRADE.Enabled = false;
                }
                Controls.Add(BTUPGRADE, 2, j);
                if (DDrive2Binaries.Count() != 0)
                {
                    CheckedListBox CHKL = new CheckedListBox();
                    // allows the selection from a single firmware. It is not necessary to check the box
                    CHKL.CheckOnClick = true;
                    CHKL.Dock = DockStyle.Fill;
                    CHKL.ItemCheck += new ItemCheckEventHandler(CHKL_ItemCheck);
                    CHKL.AutoSize = true;
                    // Keyed by drive so that `BTUpgrade_Click` can find this row's list from the
                    // button Tag.
                    LCHK.Add(drive, CHKL);
                    foreach (string bin in DDrive2Binaries[drive])
                    {
                        // Only file names are shown; the full path stays in `_DDrive2Binaries` at
                        // the same index, which the click handler relies on. The first item is
                        // added already checked.
                        CHKL.Items.Add(Path.GetFileName(bin), CHKL.Items.Count == 0);
                    }
                    // The Tag is set only after filling, so the handler's null check ignores any
                    // check events raised while items are added. 0 records the pre-checked first
                    // item.
                    CHKL.Tag = 0;
                    Controls.Add(CHKL, 1, j);
                }
                else
                {
                    Label LAB11 = new Label();
                    LAB11.Text = "No software available for this board";
                    LAB11.Dock = DockStyle.Fill;
                    Controls.Add(LAB11, 1, j);
                }
                j++;
            }
        }

        /// <summary>
        /// Keeps at most one item checked. When a different item is checked, the one recorded in
        /// Tag is unchecked and Tag moves to the new index. The nested ItemCheck event raised by
        /// that uncheck sees Tag still equal to its own index and does nothing, which is why Tag is
        /// updated afterwards. Unchecking the current item leaves Tag unchanged, so the list may
        /// end up with none checked.
        /// </summary>
        private void CHKL_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if ((sender as CheckedListBox).Tag == null)
            {
                return;
            }
            if ((int)(sender as CheckedListBox).Tag != e.Index)
            {
                (sender as CheckedListBox).SetItemChecked((int)(sender as CheckedListBox).Tag, false);
                (sender as CheckedListBox).Tag = e.Index;
            }
        }

        /// <summary>
        /// Walks every item of the drive's list and copies each checked one. The list index doubles
        /// as the index into the drive's path list.
        /// </summary>
        private void BTUpgrade_Click(object sender, EventArgs e)
        {
            string drive = (string)(sender as Button).Tag;
            for (int i = 0; i <= LCHK[drive].Items.Count - 1; i++)
            {
                if (LCHK[drive].GetItemChecked(i))
                {
                    try
                    {
                        // The target is the file name at the drive root. `File.Copy` without
                        // overwrite throws if that name already exists there, which ends in the
                        // error message.
                        File.Copy(_DDrive2Binaries[drive].ElementAt(i), Path.Combine(drive, Path.GetFileName(_DDrive2Binaries[drive].ElementAt(i))));
                        ToolMessageBoxes.Information("The bridging software to drive X-NUCLEO-GNSS1 has been pushed to your virtual drive for upload.");
                    }
                    catch (Exception)
                    {
                        ToolMessageBoxes.Error("Upload has failed.\nPlease verify connexion with your IXVIRO32 board.");
                    }
                }
            }
        }
    }
}
