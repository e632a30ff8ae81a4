/*
 * Builds a single-column panel that fills its parent. The top row stretches to take the remaining
 * height and holds an FWDataModelTree built from the config manager and the data model. The bottom
 * row is 33 pixels high and holds a ButtonDashboardPanel built from the given models. Button
 * events from that dashboard are relayed outward through BTEvent with this panel as sender, so
 * callers subscribe here and not on the inner dashboard.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

/// <summary>
/// FWDataModelPreview class contains a TreeView control that can display the parameter that are contained in the Data Model and 
/// a group of button enabled for packet generation 
/// </summary>



namespace AlraLio.Layout
{
    class FWDataModelPreview : TableLayoutPanel
    {
        public delegate void ControlEvent(object sender, AlraLio.Layout.ButtonDashBoard.ButtonEvent evt);
        /// <summary>
        /// Starts as an empty delegate, so the relay never invokes a null event.
        /// </summary>
        public event ControlEvent BTEvent = delegate { };

        public ButtonDashBoard.ButtonDashboardPanel BTDashBoard;

        public FWDataModelPreview(
            FW_Config_Manager.IFWConfigManagerInterface IFWCfgMng,
            FWDataModel.IDataModelInterface IDataModel,
            List<AlraLio.Layout.ButtonDashBoard.ButtonDashboardPanel.MODEL> LModel,
            bool only_modified_element = false
            )
            : base()
        {
            // Layout is suspended while the rows and columns are set up, then resumed without
            // forcing an immediate layout pass.
            this.SuspendLayout();
            this.AutoScroll = true;
            this.ColumnCount = 1;
            this.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RowCount = 2;
            this.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 33F));
            this.Size = new System.Drawing.Size(744, 397);
            this.TabIndex = 0;
            this.ResumeLayout(false);

            // only_modified_element is passed straight to the tree, which goes in cell (0, 0), the
            // stretching row.
            this.Controls.Add(new FWDataModelTree(IFWCfgMng, IDataModel, only_modified_element), 0, 0);
            BTDashBoard = new AlraLio.Layout.ButtonDashBoard.ButtonDashboardPanel(LModel);
            BTDashBoard.BTEvent += new AlraLio.Layout.ButtonDashBoard.ButtonDashboardPanel.ControlEvent(BTDashBoard_BTEvent);
            this.Controls.Add(BTDashBoard, 0, 1);
        }

        void BTDashBoard_BTEvent(object sender, AlraLio.Layout.ButtonDashBoard.ButtonEvent evt)
        {
            // Swaps the dashboard out as sender for this panel and passes evt on unchanged.
            BTEvent(this, evt);
        }

    }
}
