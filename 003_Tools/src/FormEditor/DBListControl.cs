/*
 * Carries the payload of the events the list control raises: the dashboard button type that fired,
 * an optional list of items, a list of checked items and a text tag. The partial class part
 * declared here adds no members.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Tools.ButtonDashboard;
using static Tools.ButtonDashboard.ButtonDashboardPanel;

namespace Tools.FormEditor
{
    public partial class DBListControl : TableLayoutPanel
    {
    }

    public class DBListControlEventArgs : EventArgs
    {
        public MODEL type { get; set; }
        public List<string> Items;
        public List<string> ItemsChecked;
        public string Tag;

        /// <summary>
        /// Items is always a fresh empty list, while ItemsChecked stays null when omitted, as when
        /// CANCEL is raised.
        /// </summary>
        public DBListControlEventArgs(MODEL bt_type, List<string> itemschecked = null)
        {
            type = bt_type;
            this.Items = new List<string>();
            this.ItemsChecked = itemschecked;
            this.Tag = "";
        }
        /// <summary>
        /// Stores both lists as given; SAVE and REFRESH pass every entry of the list box as items
        /// and the checked entries as itemschecked.
        /// </summary>
        public DBListControlEventArgs(MODEL bt_type, List<string> items, List<string> itemschecked)
        {
            type = bt_type;
            this.Items = items;
            this.ItemsChecked = itemschecked;
            this.Tag = "";
        }

        public DBListControlEventArgs(MODEL bt_type, string tag)
        {
            type = bt_type;
            this.Items = new List<string>();
            this.ItemsChecked = new List<string>();
            this.Tag = tag;
        }

        public DBListControlEventArgs(MODEL bt_type, string tag, List<string> itemschecked)
        {
            type = bt_type;
            this.Items = new List<string>();
            this.ItemsChecked = itemschecked;
            this.Tag = tag;
        }
    }
}
