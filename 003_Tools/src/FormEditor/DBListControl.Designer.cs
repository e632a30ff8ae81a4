using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Tools.ButtonDashboard;
using Tools.CompletionToolWindows;
using Tools.DataBaseList;

namespace Tools.FormEditor
{
    public partial class DBListControl : TableLayoutPanel
    {
        private void BuildUI(bool read_only, bool buttons)
        {
            this.TB_NEW_ITEM = new System.Windows.Forms.TextBox();
            this.CLB_LIST = new System.Windows.Forms.CheckedListBox();
            this.LB_TITLE = new System.Windows.Forms.Label();

            this.SuspendLayout();

            //
            // TLP_MAIN
            //
            this.ColumnCount = 1;
            this.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            this.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "TLP_MAIN";
            int count = 4;
            if (read_only)
            {
                count--;
            }
            if (!buttons)
            {
                count--;
            }
            this.RowCount = count;

            //
            // LB_TITLE
            //
            this.RowStyles.Add(new RowStyle(SizeType.Absolute, 33));
            this.Controls.Add(this.LB_TITLE, 0, 0);

            //
            // CLB_MAIN
            //
            this.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            this.Controls.Add(this.CLB_LIST, 0, 1);

            //
            // TB_NEW_ITEM
            //
            if (!read_only)
            {
                this.RowStyles.Add(new RowStyle(SizeType.Absolute, 33));
                this.Controls.Add(this.TB_NEW_ITEM, 0, 2);
            }

            if (buttons)
            {
                this.RowStyles.Add(new RowStyle(SizeType.Absolute, 33));
            }

            this.Size = new System.Drawing.Size(286, 406);
            this.TabIndex = 0;

            if (!read_only)
            {
                this.TB_NEW_ITEM.Dock = System.Windows.Forms.DockStyle.Fill;
                this.TB_NEW_ITEM.Location = new System.Drawing.Point(3, 343);
                this.TB_NEW_ITEM.Name = "TB_NEW_ITEM";
                this.TB_NEW_ITEM.Size = new System.Drawing.Size(280, 20);
            }

            this.CLB_LIST.CheckOnClick = true;
            this.CLB_LIST.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CLB_LIST.FormattingEnabled = true;

            this.LB_TITLE.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LB_TITLE.Location = new System.Drawing.Point(3, 0);
            this.LB_TITLE.Name = "LB_TITLE";
            this.LB_TITLE.Text = "label1";
            this.LB_TITLE.TextAlign = ContentAlignment.MiddleCenter;

            this.Name = "DBListControl";
            this.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ResumeLayout();
            this.Show();
        }

        private ButtonDashboardPanel BD;
        private TextBox TB_NEW_ITEM;
        private CheckedListBox CLB_LIST;
        private Label LB_TITLE;
        private FormCompletionToolWindows PCT;

        public delegate void DBListControlEvent(object sender, DBListControlEventArgs evt);
        public event DBListControlEvent LEEvent = delegate { };

        private IDbList Idblist;

        public enum MODE_SELECTION
        {
            ONE,
            MULTIPLE,
            ALL
        };

        private MODE_SELECTION MultiSelection = MODE_SELECTION.MULTIPLE;

        public DBListControl(IDBListControl ILC)
        {
            this.BuildUI(ILC.IsReadOnly(),
                ILC.GetDashBoardModel().Count()>0);

            if( ILC.GetListInterface() != null)
            {
                Idblist = ILC.GetListInterface();
                LB_TITLE.Text = (Idblist.Title());
            }
            else
            {
                LB_TITLE.Text = (ILC.GetTitle());
            }

            MultiSelection = ILC.GetSelectionRules();

            BD = new ButtonDashboardPanel(ILC.GetDashBoardModel());
            BD.BTEvent += btd_BTEvent;


            if (ILC.GetDashBoardModel().Count() > 0)
            {
                this.Controls.Add(BD, 0, RowCount - 1);
            }

            if(!ILC.IsReadOnly())
            {
                CLB_LIST.DoubleClick += DBListControl_DoubleClick;
            }

            if(ILC.IsAutoCompletion())
            {
                TB_NEW_ITEM.TextChanged +=TB_NEW_ITEM_TextChanged;
                TB_NEW_ITEM.KeyPress +=TB_NEW_ITEM_TextChanged;
                PCT = new FormCompletionToolWindows( ILC.GetAutoCompletion());
                PCT.RefreshEntry("", 0);
                PCT.Event+=PCT_Event;
                TB_NEW_ITEM.Focus();
            }
        }

        private void PCT_Event(object sender, FormCompletionToolWindowsEventArgs evt)
        {
            int IB = 0;
            int ISTOP = 0;
            if (TB_NEW_ITEM.SelectionStart >= 0)
            {
                if (TB_NEW_ITEM.Text.Substring(0,TB_NEW_ITEM.SelectionStart).LastIndexOf(" ") >= 0)
                {
                    IB = TB_NEW_ITEM.Text.Substring(0,TB_NEW_ITEM.SelectionStart).LastIndexOf(" ") + 1;
                }
                else
                {
                    IB = 0;
                }
                TSConsole.WriteLine(TB_NEW_ITEM.Text.Substring(TB_NEW_ITEM.SelectionStart));
                int ST = TB_NEW_ITEM.Text.Substring(TB_NEW_ITEM.SelectionStart, TB_NEW_ITEM.Text.Count() - (int)TB_NEW_ITEM.SelectionStart).IndexOf(" ");
                if (ST >= 0)
                {
                    ISTOP = ST+TB_NEW_ITEM.SelectionStart - IB ;
                }
                else
                {
                    ISTOP = TB_NEW_ITEM.Text.Count()-IB  ;
                }

                if(ISTOP > 0)
                    TB_NEW_ITEM.Text = TB_NEW_ITEM.Text.Remove(IB, ISTOP);
                TB_NEW_ITEM.Text = TB_NEW_ITEM.Text.Insert(IB , evt.Label);
            }
        }

        private void TB_NEW_ITEM_TextChanged(object sender, EventArgs e)
        {
            PCT.RefreshEntry(TB_NEW_ITEM.Text,TB_NEW_ITEM.SelectionStart);

            TB_NEW_ITEM.Focus();
        }

        private void DBListControl_DoubleClick(object sender, EventArgs e)
        {
            if (((CheckedListBox)sender).SelectedItem != null)
            { 
                TB_NEW_ITEM.Text = (string)((CheckedListBox)sender).SelectedItem;
            }
        }

        private void btd_BTEvent(object sender, ButtonEvent evt)
        {
            switch(evt.type)
            {
                case  ButtonDashboardPanel.MODEL.ADD:
                    BT_ADD();
                    break;
                case  ButtonDashboardPanel.MODEL.REMOVE:
                    BT_REMOVE();
                    break;
                case  ButtonDashboardPanel.MODEL.CANCEL:
                    BT_CANCEL();
                    break;
                case  ButtonDashboardPanel.MODEL.SAVE:
                    BT_SAVE();
                    break;
                case  ButtonDashboardPanel.MODEL.REFRESH:
                    BT_REFRESH();
                    break;
                case  ButtonDashboardPanel.MODEL.DUPLICATE:
                    BT_DUPLICATE();
                    break;
                case  ButtonDashboardPanel.MODEL.CREATE:
                    BT_CREATE();
                    break;
                case  ButtonDashboardPanel.MODEL.LOAD:
                    BT_LOAD();
                    break;
                case  ButtonDashboardPanel.MODEL.EXPORT:
                    BT_EXPORT();
                    break;
                case  ButtonDashboardPanel.MODEL.SAVE_EXPORT:
                    BT_SAVE_EXPORT();
                    break;
                case  ButtonDashboardPanel.MODEL.DIFF:
                    BT_DIFF();
                    break;
                default:
                    break;
    
            }
        }
        private void BT_LOAD()
        {
            if (CLB_LIST.CheckedItems.Count!= 1)
            {
                MessageBox.Show("Please select one filter before",
                                   "Warning",
                                   MessageBoxButtons.OK,
                                   MessageBoxIcon.Warning);
                return;
            }
            LEEvent(this, new DBListControlEventArgs(ButtonDashboardPanel.MODEL.LOAD, GetItemsChecked()));
        }
        private void BT_CREATE()
        {
            if (TB_NEW_ITEM.Text.Length > 0)
            {
                LEEvent(this, new DBListControlEventArgs(ButtonDashboardPanel.MODEL.CREATE, TB_NEW_ITEM.Text));
            }
            else
            {
                MessageBox.Show("Please give a name to new item",
                                   "Warning",
                                   MessageBoxButtons.OK,
                                   MessageBoxIcon.Warning);
            }
        }
        private void BT_DUPLICATE()
        {
            if (GetItemsChecked().Count()!= 1)
            {
                MessageBox.Show("Please select only one element",
                                   "Warning",
                                   MessageBoxButtons.OK,
                                   MessageBoxIcon.Warning);
                return;
            }
            if (TB_NEW_ITEM.Text.Length > 0) 
            {
                LEEvent(this, new DBListControlEventArgs(ButtonDashboardPanel.MODEL.DUPLICATE, TB_NEW_ITEM.Text,GetItemsChecked()));
            }
            else
            {
                MessageBox.Show("Please fill text box with new value",
                                   "Warning",
                                   MessageBoxButtons.OK,
                                   MessageBoxIcon.Warning);
            }
        }
        private void BT_ADD()
        {
            if (TB_NEW_ITEM.Text.Length > 0)
            {
                if (Idblist != null)
                {
                    LEEvent(this, new DBListControlEventArgs(ButtonDashboardPanel.MODEL.ADD, TB_NEW_ITEM.Text));
                }
                else
                {
                    CLB_LIST.Items.Add(TB_NEW_ITEM.Text);
                }
            }
        }
        private void BT_REMOVE()
        {
            List<string> items_to_remove = new List<string>();
            if (Idblist != null)
            {
                foreach (string s in CLB_LIST.CheckedItems)
                {
                    items_to_remove.Add(s);
                }
                LEEvent(this, new DBListControlEventArgs(ButtonDashboardPanel.MODEL.REMOVE, items_to_remove));
            }
            else
            {

                List<string> Field_out = new List<string>();
                foreach (string s in CLB_LIST.Items)
                {
                    Field_out.Add(s);
                }
                foreach (string s in CLB_LIST.CheckedItems)
                {
                    Field_out.Remove(s);
                }
                UpdateListContent(Field_out);
            }
        }
        public void BT_CANCEL()
        {   
            LEEvent(this, new DBListControlEventArgs(ButtonDashboardPanel.MODEL.CANCEL));
        }
        public void BT_SAVE()
        {
            List<string> items_saved = new List<string>();
            List<string> items_to_save = new List<string>();
            foreach (string s in CLB_LIST.Items)
            {
                items_saved.Add(s);
            }
            foreach (string s in CLB_LIST.CheckedItems)
            {
                items_to_save.Add(s);
            }
            if (MultiSelection == MODE_SELECTION.ONE)
            {
                if (items_to_save.Count != 1)
                {
                    MessageBox.Show("Please select only one element in the list",
                           "Error",
                           MessageBoxButtons.OK,
                           MessageBoxIcon.Error);
                    return;
                }
            }
            LEEvent(this, new DBListControlEventArgs(ButtonDashboardPanel.MODEL.SAVE, items_saved,items_to_save));

        }
        public void BT_REFRESH()
        {
            List<string> items_saved = new List<string>();
            List<string> items_to_save = new List<string>();
            foreach (string s in CLB_LIST.Items)
            {
                items_saved.Add(s);
            }
            foreach (string s in CLB_LIST.CheckedItems)
            {
                items_to_save.Add(s);
            }
            LEEvent(this, new DBListControlEventArgs(ButtonDashboardPanel.MODEL.REFRESH, items_saved, items_to_save));                
        }

        public bool CheckedListedItems(List<string> CheckedItems)
        {
            bool bRet = false;
            this.CLB_LIST.ClearSelected();
            List<string> items = new List<string>();
            foreach (object entry in CLB_LIST.Items)
            {
                items.Add(entry.ToString());
            }

            if (!ToolList.TL_AllInputListInRefList(CheckedItems, items))
            {
                bRet = true;
            }
            try
            {
                for (int i = 0; i < this.CLB_LIST.Items.Count; i++)
                {
                    if (CheckedItems.Contains(this.CLB_LIST.Items[i].ToString()))
                    {
                        this.CLB_LIST.SetItemChecked(i, true);
                    }
                }
            }
            catch (Exception )
            {
                bRet = true;
                TSConsole.WriteLine("CheckedListedItems !!!");
            }
            
            return bRet;
        }
        private void BT_EXPORT()
        {
            LEEvent(this, new DBListControlEventArgs(ButtonDashboardPanel.MODEL.EXPORT, TB_NEW_ITEM.Text));
        }

        private void BT_SAVE_EXPORT()
        {
            LEEvent(this, new DBListControlEventArgs(ButtonDashboardPanel.MODEL.SAVE_EXPORT, TB_NEW_ITEM.Text,GetItemsChecked()));
        }

        private void BT_DIFF()
        {
            LEEvent(this, new DBListControlEventArgs(ButtonDashboardPanel.MODEL.DIFF,GetItemsChecked()));
        }


        public bool UpdateListContent()
        {
            if (Idblist != null)
            {
                UpdateListContent(Idblist.Gets());
                return true;
            }
            return false;
        }

        public void UpdateListContent(List<string> Items, List<string> ItemsChecked=null)
        {
            CLB_LIST.Items.Clear();
            if (ItemsChecked == null)
            {
                ItemsChecked = (new List<string>());
            }
            foreach (string element in Items)
            {
                CLB_LIST.Items.Add(element, ItemsChecked.Contains(element));
            }
        }

        public void Refresh(List<string> Items, List<string> CheckedItems)
        {
            CLB_LIST.Items.Clear();
            foreach (string element in Items)
            {
                CLB_LIST.Items.Add(element, CheckedItems.Contains(element));
            }
        }


        public List<string> GetItemsChecked()
        {
            List<string> result = new List<string>();
            foreach (string s in CLB_LIST.CheckedItems)
            {
                result.Add(s);
            }
            return result;
        }
    }
}
