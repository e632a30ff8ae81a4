/*
 * Two wizard frames, each with a title row above a body row. The caller puts one step panel at a
 * time into the body with LoadWizardPanel, sets the heading with LoadTitle and picks the
 * navigation controls with UpdateControlAvailable. Both frames report navigation back to listeners
 * through _ControlEvent as a CONTROL_EVENT value. EditionDataModelPanelLayout builds a new
 * ButtonDashboardPanel for its navigation row on each update. WizardPanelLayout keeps fixed
 * Previous and Next buttons on either side of the step and only shows or hides them.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;

using MenuLib;
using AlraLio;
using AlraLio.Serialization;
using drarovel;
using AlraLio.Wizard;

namespace AlraLio.Wizard
{
    /// <summary>
    /// Wizard frame whose navigation row, under the step panel, holds a ButtonDashboardPanel that
    /// UpdateControlAvailable replaces on each call.
    /// </summary>
    class EditionDataModelPanelLayout : MenuTableLayout
    {
        private MenuTableLayout ControlLayout;
        private TableLayoutPanel TitleLayout;
        private MenuTableLayout BodyLayout;
        private MenuTableLayout PrevLayout = null;
        private TableLayoutPanel PrevTableLayoutPanel = null;

        /// <summary>
        /// One enum does two jobs: it is the value raised to listeners, and it is the set of
        /// controls passed to UpdateControlAvailable, where ABORT_NEXT means Next plus Quit and
        /// ABORT_PREVIOUS_NEXT means all three.
        /// </summary>
        public enum CONTROL_EVENT { NEXT = 0, PREVIOUS, ABORT, ABORT_NEXT, ABORT_PREVIOUS_NEXT };
        public delegate void ControlEvent(CONTROL_EVENT Ctrl);
        public event ControlEvent _ControlEvent;
        /// <summary>
        /// Grid cells of the outer layout: the title goes in row 0 and the body in row 1, both in
        /// column 0.
        /// </summary>
        private int ROW_WIZARD = 1;
        private int ROW_TITLE = 0;
        private int COL_BTN_LEFT = 0;
        private int COL_BTN_RIGHT = 2;
        private int COL_TITLE = 0;
        private int COL_WIZARD = 0;
        private bool ButtonExit = false;

        /// <summary>
        /// The first row is 33 high for the title; the body row gets h - 66 - 20, so h = 600 gives
        /// 600 - 66 - 20 = 514.
        /// </summary>
        public EditionDataModelPanelLayout(int w, int h)
        {

            CellBorderStyle = TableLayoutPanelCellBorderStyle.OutsetDouble;
            AddColumnAuto();
            AddRow(33);
            AddRow(h - 66 - 20);

            BodyLayout = new MenuTableLayout();
            // Body row 0 takes all leftover height for the step panel; row 1 is a 33-high strip
            // that UpdateControlAvailable fills with buttons.
            BodyLayout.AddRowPercent(100);
            BodyLayout.AddRow(33);

            Controls.Add(BodyLayout, COL_WIZARD, ROW_WIZARD);


            TitleLayout = new TableLayoutPanel();
            TitleLayout.Height = 33;
            TitleLayout.Dock = DockStyle.Fill;
            Controls.Add(TitleLayout, COL_TITLE, ROW_TITLE);

            // A no-op subscriber lets the handlers raise _ControlEvent without a null check when
            // nobody has subscribed.
            _ControlEvent = new ControlEvent((CONTROL_EVENT a) => { });

        }

        /// <summary>
        /// NEXT raises NEXT; QUIT raises ABORT. Other models raise nothing from
        /// this handler.
        /// </summary>
        void DSHBut_BTEvent(object sender, Tools.ButtonDashboard.ButtonEvent evt)
        {
            switch ((Tools.ButtonDashboard.ButtonDashboardPanel.MODEL)evt.type)
            {
                case Tools.ButtonDashboard.ButtonDashboardPanel.MODEL.NEXT:
                    _ControlEvent(CONTROL_EVENT.NEXT);
                    break;
                case Tools.ButtonDashboard.ButtonDashboardPanel.MODEL.QUIT:
                    _ControlEvent(CONTROL_EVENT.ABORT);
                    break;
            }
        }

        public void LoadWizardPanel(MenuTableLayout MTLB)
        {
            // The frame is hidden and layout suspended while panels are swapped, then shown again
            // once the new step is in place.
            Hide();
            SuspendLayout();

            // Both tracking fields are checked because the previous step may have come from either
            // overload; clearing them leaves at most one tracked step panel in the body.
            if (PrevLayout != null)
            {
                BodyLayout.Controls.Remove(PrevLayout);
                PrevLayout = null;
            }

            if(PrevTableLayoutPanel != null)
            {
                BodyLayout.Controls.Remove(PrevTableLayoutPanel);
                PrevTableLayoutPanel = null;
            }
            // The step goes into the stretching row 0, above the navigation strip.
            BodyLayout.Controls.Add(MTLB, 0, 0);
            PrevLayout = MTLB;
            Refresh();
            ResumeLayout();
            Show();
        }

        /// <summary>
        /// Same swap as the other overload, but the new panel is tracked in PrevTableLayoutPanel so
        /// the next load removes it.
        /// </summary>
        public void LoadWizardPanel(TableLayoutPanel TLP)
        {
            Hide();
            SuspendLayout();
            if(PrevLayout != null)
            {
                BodyLayout.Controls.Remove(PrevLayout);
                PrevLayout = null;
            }
            
            if(PrevTableLayoutPanel != null)
            {
                BodyLayout.Controls.Remove(PrevTableLayoutPanel);
                PrevTableLayoutPanel = null;
            }
            BodyLayout.Controls.Add(TLP, 0, 0);
            PrevTableLayoutPanel = TLP;
            Refresh();
            ResumeLayout();
            Show();
        }

        public void LoadTitle(string Title)
        {
            Label LabelTitle = new Label();
            LabelTitle.Text = Title;
            LabelTitle.TextAlign = ContentAlignment.MiddleCenter;
            LabelTitle.Font = new Font("Arial Rounded MT Bold", 15.75f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            LabelTitle.AutoSize = true;
            LabelTitle.Dock = DockStyle.Fill;
            // Clearing first means repeated calls replace the heading instead of stacking labels.
            TitleLayout.Controls.Clear();
            TitleLayout.Controls.Add(LabelTitle);
        }

        /// <summary>
        /// Each call builds a new button panel from the chosen set; a value outside the five cases
        /// leaves t null and the current buttons stay as they are.
        /// </summary>
        public void UpdateControlAvailable(CONTROL_EVENT CtrlEventMask)
        {
            Tools.ButtonDashboard.ButtonDashboardPanel t = null;
            switch(CtrlEventMask)
            {
                case CONTROL_EVENT.NEXT:
                    t = new Tools.ButtonDashboard.ButtonDashboardPanel(new List<Tools.ButtonDashboard.ButtonDashboardPanel.MODEL>() { Tools.ButtonDashboard.ButtonDashboardPanel.MODEL.NEXT});
                    break;
                case CONTROL_EVENT.PREVIOUS:
                    t = new Tools.ButtonDashboard.ButtonDashboardPanel(new List<Tools.ButtonDashboard.ButtonDashboardPanel.MODEL>() { Tools.ButtonDashboard.ButtonDashboardPanel.MODEL.PREVIOUS});
                    break;
                case CONTROL_EVENT.ABORT:
                    t = new Tools.ButtonDashboard.ButtonDashboardPanel(new List<Tools.ButtonDashboard.ButtonDashboardPanel.MODEL>() { Tools.ButtonDashboard.ButtonDashboardPanel.MODEL.QUIT });
                    break;
                case CONTROL_EVENT.ABORT_NEXT:
                    t = new Tools.ButtonDashboard.ButtonDashboardPanel(new List<Tools.ButtonDashboard.ButtonDashboardPanel.MODEL>() { Tools.ButtonDashboard.ButtonDashboardPanel.MODEL.NEXT, Tools.ButtonDashboard.ButtonDashboardPanel.MODEL.QUIT});
                    break;
                case CONTROL_EVENT.ABORT_PREVIOUS_NEXT:
                    t = new Tools.ButtonDashboard.ButtonDashboardPanel(new List<Tools.ButtonDashboard.ButtonDashboardPanel.MODEL>() { Tools.ButtonDashboard.ButtonDashboardPanel.MODEL.PREVIOUS, Tools.ButtonDashboard.ButtonDashboardPanel.MODEL.NEXT, Tools.ButtonDashboard.ButtonDashboardPanel.MODEL.QUIT });
                    break;
            }
            if (t != null)
            {
                // The new panel's button events are routed through DSHBut_BTEvent, which turns
                // NEXT and QUIT into NEXT and ABORT.
                t.BTEvent += new Tools.ButtonDashboard.ButtonDashboardPanel.ControlEvent(DSHBut_BTEvent);
                // Whatever sits in the navigation cell (0, 1) is removed before the new panel is
                // added, so on the first call the cell is empty and nothing is removed.
                BodyLayout.Controls.Remove(BodyLayout.GetControlFromPosition(0, 1));
                BodyLayout.Controls.Add(t, 0, 1);
            }
        }
    }

    /// <summary>
    /// Wizard frame with fixed Previous and Next buttons; its body row has three columns, 50%, auto
    /// and 50%, with the step panel in the middle.
    /// </summary>
    class WizardPanelLayout : MenuTableLayout
    {
        private Button BT_NEXT;
        private Button BT_PREVIOUS;
        private Button BT_EXIT;
        private MenuTableLayout ControlLayout;
        private TableLayoutPanel TitleLayout;
        private MenuTableLayout BodyLayout;
        private MenuTableLayout PrevLayout = null;
        private TableLayoutPanel PrevTableLayoutPanel = null;

        public enum CONTROL_EVENT { NEXT = 0, PREVIOUS, ABORT, ABORT_NEXT, ABORT_PREVIOUS_NEXT };
        public delegate void ControlEvent(CONTROL_EVENT Ctrl);
        public event ControlEvent _ControlEvent;
        private int ROW_WIZARD = 1;
        private int ROW_TITLE = 0;
        private int COL_BTN_LEFT = 0;
        private int COL_BTN_RIGHT = 2;
        private int COL_TITLE = 0;
        private int COL_WIZARD = 0;

        public WizardPanelLayout(int w, int h)
        {

            CellBorderStyle = TableLayoutPanelCellBorderStyle.OutsetDouble;
            AddColumnAuto();
            AddRow(33);
            // Same row sizing as the other frame: h = 600 gives a body row of 514.
            AddRow(h - 66 - 20);

            BodyLayout = new MenuTableLayout();
            BodyLayout.AddRowPercent(100f);
            BodyLayout.AddColumnPercent(50f);
            BodyLayout.AddColumnAuto();
            BodyLayout.AddColumnPercent(50f);

            BT_NEXT = new Button();
            BT_NEXT.Text = "Next";
            BT_NEXT.TextAlign = ContentAlignment.MiddleCenter;
            BT_NEXT.Click += new EventHandler(BT_NEXT_Click);
            BT_NEXT.Dock = DockStyle.Fill;

            BT_PREVIOUS = new Button();
            BT_PREVIOUS.Text = "Previous";
            BT_PREVIOUS.Click += new EventHandler(BT_PREVIOUS_Click);
            BT_PREVIOUS.Dock = DockStyle.Fill;
            // Previous starts hidden, so only Next shows until UpdateControlAvailable is called.
            BT_PREVIOUS.Hide();

            // The buttons take the outer columns 0 and 2; LoadWizardPanel puts the step into
            // column 1 between them.
            BodyLayout.Controls.Add(BT_PREVIOUS, 0, 0);
            BodyLayout.Controls.Add(BT_NEXT, 2, 0);

            Controls.Add(BodyLayout, COL_WIZARD, ROW_WIZARD);


            TitleLayout = new TableLayoutPanel();
            TitleLayout.Height = 33;
            TitleLayout.Dock = DockStyle.Fill;
            Controls.Add(TitleLayout, COL_TITLE, ROW_TITLE);

            // No-op subscriber so the click handlers can raise _ControlEvent even when no listener
            // is attached.
            _ControlEvent = new ControlEvent((CONTROL_EVENT a) => { });

        }

        void BT_PREVIOUS_Click(object sender, EventArgs e)
        {
            // Clicking Previous only raises PREVIOUS; moving to another step is left to the
            // listener, which calls LoadWizardPanel.
            _ControlEvent(CONTROL_EVENT.PREVIOUS);
        }

        void BT_NEXT_Click(object sender, EventArgs e)
        {
            _ControlEvent(CONTROL_EVENT.NEXT);
        }

        void BT_EXIT_Click(object sender, EventArgs e)
        {
            _ControlEvent(CONTROL_EVENT.ABORT);
        }

        public void LoadWizardPanel(MenuTableLayout MTLB)
        {
            Hide();
            SuspendLayout();

            if (PrevLayout != null)
            {
                BodyLayout.Controls.Remove(PrevLayout);
                PrevLayout = null;
            }

            if (PrevTableLayoutPanel != null)
            {
                BodyLayout.Controls.Remove(PrevTableLayoutPanel);
                PrevTableLayoutPanel = null;
            }
            // The step goes into the auto-sized middle column, between the Previous and Next
            // buttons.
            BodyLayout.Controls.Add(MTLB, 1, 0);
            PrevLayout = MTLB;
            Refresh();
            ResumeLayout();
            Show();
        }

        public void LoadWizardPanel(TableLayoutPanel TLP)
        {
            Hide();
            SuspendLayout();
            if (PrevLayout != null)
            {
                BodyLayout.Controls.Remove(PrevLayout);
                PrevLayout = null;
            }

            if (PrevTableLayoutPanel != null)
            {
                BodyLayout.Controls.Remove(PrevTableLayoutPanel);
                PrevTableLayoutPanel = null;
            }
            // Same placement as the other overload, tracked in PrevTableLayoutPanel so a later
            // load of either kind removes it.
            BodyLayout.Controls.Add(TLP, 1, 0);
            PrevTableLayoutPanel = TLP;
            Refresh();
            ResumeLayout();
            Show();
        }

        public void LoadTitle(string Title)
        {
            Label LabelTitle = new Label();
            LabelTitle.Text = Title;
            LabelTitle.TextAlign = ContentAlignment.MiddleCenter;
            LabelTitle.Font = new Font("Arial Rounded MT Bold", 15.75f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            LabelTitle.AutoSize = true;
            LabelTitle.Dock = DockStyle.Fill;
            TitleLayout.Controls.Clear();
            TitleLayout.Controls.Add(LabelTitle);
        }

        /// <summary>
        /// Both buttons are hidden first so each call sets visibility from nothing. With no exit
        /// button in this frame, ABORT shows neither button and ABORT_NEXT shows the same as NEXT.
        /// </summary>
        public void UpdateControlAvailable(CONTROL_EVENT CtrlEventMask)
        {
            BT_NEXT.Hide();
            BT_PREVIOUS.Hide();
            switch (CtrlEventMask)
            {
                case CONTROL_EVENT.NEXT:
                    BT_NEXT.Show();
                    break;
                case CONTROL_EVENT.PREVIOUS:
                    BT_PREVIOUS.Show();
                    break;
                case CONTROL_EVENT.ABORT:
                    break;
                case CONTROL_EVENT.ABORT_NEXT:
                    BT_NEXT.Show();
                    break;
                case CONTROL_EVENT.ABORT_PREVIOUS_NEXT:
                    BT_NEXT.Show();
                    BT_PREVIOUS.Show();
                    break;
            }
        }
    }
}
