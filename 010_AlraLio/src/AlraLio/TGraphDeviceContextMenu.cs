using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace AlraLio
{
    /// <summary>
    /// This delegate file provide all functionalities to show 
    /// and manage the context menu environements in treeview node
    /// </summary>
    class TGraphDeviceContextMenu : IDisposable
    {
        private ContextMenuStrip GCMS;
        Action<String> AddRemoveDevice;
        private TSession _Session;


        /// <summary>
        /// Retreive the contect menu strip
        /// </summary>
        public ContextMenuStrip GetContextMenu
        {
            get
            {
                return GCMS;
            }
        }

        /// <summary>
        /// Set the actions associate to the context menu
        /// </summary>
        public Action<String> SetAddRemoveFromView
        {
            set
            {
                AddRemoveDevice = value;
            }
        }

        /// <summary>
        /// The class constructor
        /// </summary>
        public TGraphDeviceContextMenu()
        {
            this.GCMS = new ContextMenuStrip();
            this.AddRemoveDevice = null;
            // The session is fetched once here and reused for every opening and click.
            _Session = AppSession.GetApplicationSession();

            this.GCMS.Opening += new System.ComponentModel.CancelEventHandler(GCMS_Opening);
            this.GCMS.ShowImageMargin = false;
        }


        /// <summary>
        /// This function handle the opening event of the context menu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void GCMS_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            /* We receive the messages from the node selected or from the context menu item associated to the node selected */
            Control tn = this.GCMS.SourceControl;
            ToolStripItem tsi = this.GCMS.OwnerItem;

            /* based on the messages received from the node we handles the Lists in the context menu*/
            List<ToolStripMenuItem> ListOfNodeToAdd;
            List<string> DeviceList = _Session.getListDeviceWithControlPort();

            // Items are rebuilt on every opening, so the menu always lists the devices the session
            // reports at that moment. An empty device list leaves the menu with no items.
            this.GCMS.Items.Clear();
            if (DeviceList.Count > 0)
            {
              ListOfNodeToAdd = new List<ToolStripMenuItem>();

              foreach (String key in DeviceList)
              {
                  ListOfNodeToAdd.Add(new ToolStripMenuItem());
                  // Name and Text both hold the device name; tsm_Item_Click reads Text.
                  ListOfNodeToAdd[ListOfNodeToAdd.Count - 1].Name = key;
                  ListOfNodeToAdd[ListOfNodeToAdd.Count - 1].Size = new System.Drawing.Size(152, 22);
                  ListOfNodeToAdd[ListOfNodeToAdd.Count - 1].Text = key;
                        ListOfNodeToAdd[ListOfNodeToAdd.Count - 1].Click += new System.EventHandler(this.tsm_Item_Click);
                  GCMS.Items.Add(ListOfNodeToAdd[ListOfNodeToAdd.Count - 1]);
              }
            }
            // When the strip has no items, as on the first opening, WinForms raises Opening with
            // Cancel already set to true. Clearing it lets the freshly built menu show.
            e.Cancel = false;
        }

        /// <summary>
        /// This fucntion is eraised when user clikc on an item in the context menu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void tsm_Item_Click(object sender, EventArgs e)
        {
            // A clicked name is acted on only if it also appears in LstRovers. A device listed by
            // getListDeviceWithControlPort but absent from LstRovers does nothing.
            String strDev = null;
            // from the sender element we extract the element selected 
            String strName = (sender as ToolStripMenuItem).Text;
            // get all listed devices

            foreach (String strDevices in _Session.LstRovers)
            {
                // if the device name match add the to the list of device to update the graphs
                if (strDevices == strName)
                {
                    strDev = strDevices;
                    break;
                }
            }

            if (strDev != null)
            {
                // The action starts as null, so SetAddRemoveFromView must have been assigned
                // before a matching click.
                AddRemoveDevice(strDev);
            }
        }

        /// <summary>
        /// Dispose methode to free space
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // GCMS is set to null after disposal, so a second Dispose does nothing.
            if (disposing && GCMS != null)
            {
                GCMS.Dispose();
                GCMS = null;
            }
        }

        /// <summary>
        /// Dispose fonction
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

    }
}
