/*
 * Builds a single-row WinForms strip of buttons, one per requested MODEL value, and raises BTEvent
 * with that value whenever one is clicked. The constructor creates one AutoSize column per button
 * and records each button in DModel2Position, which Enable later uses to find it. An optional
 * progress bar can be appended as an extra last column and then updated or removed. Enable,
 * ShadowProgressbarUpdate and ShadowProgressbarDisable marshal their work onto the control's UI
 * thread with BeginInvoke and swallow any exception. ShadowProgressbar works directly on the
 * calling thread.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace AlraLio.Layout.ButtonDashBoard
{
/// <summary>
/// Carries the MODEL of the clicked button to BTEvent subscribers so one handler can tell the
/// buttons apart.
/// </summary>
public class ButtonEvent : EventArgs {
	public ButtonDashboardPanel.MODEL type { get; set; }
	public ButtonEvent(ButtonDashboardPanel.MODEL bt_type) {
		this.type = bt_type;
	}
}

public class ButtonDashboardPanel : TableLayoutPanel {
    /// <summary>
    /// The button kinds a caller can ask for; each value is both the key for the button's label and
    /// the value sent back in ButtonEvent.
    /// </summary>
    public enum MODEL {
        ADD,
        REMOVE,
        SELECT,
        CANCEL,
        QUIT,
        SAVE,
        RESTORE,
        REFRESH,
        DUPLICATE,
        CREATE,
        LOAD,
        UNLOAD,
        EXPORT,
        SAVE_EXPORT,
        QUERY,
        CHECK,
        DIFF,
        CLEAR,
        SEND,
        OK,
        APPLY,
    };
        
    public delegate void ControlEvent(object sender, ButtonEvent evt);
    /// <summary>
    /// Starting with an empty delegate means Invoke in bt_Click works even when nobody has
    /// subscribed.
    /// </summary>
    public event ControlEvent BTEvent = delegate { };
    /// <summary>
    /// Gives the caption for each MODEL; it has an entry for all 21 enum values, and each caption
    /// is the value's own name, so SAVE_EXPORT is shown as "SAVE_EXPORT".
    /// </summary>
    Dictionary<MODEL, string> DLabelButton = new Dictionary<MODEL, string>() { 
                                                                                        {ButtonDashboardPanel.MODEL.ADD, "ADD"},
                                                                                        {ButtonDashboardPanel.MODEL.REMOVE, "REMOVE"},
                                                                                        {ButtonDashboardPanel.MODEL.SELECT,"SELECT" },
                                                                                        {ButtonDashboardPanel.MODEL.CANCEL, "CANCEL"},
                                                                                        {ButtonDashboardPanel.MODEL.QUIT, "QUIT"},
                                                                                        {ButtonDashboardPanel.MODEL.SAVE, "SAVE"},
                                                                                        {ButtonDashboardPanel.MODEL.RESTORE, "RESTORE"},
                                                                                        {ButtonDashboardPanel.MODEL.REFRESH, "REFRESH"},
                                                                                        {ButtonDashboardPanel.MODEL.DUPLICATE, "DUPLICATE"},
                                                                                        {ButtonDashboardPanel.MODEL.CREATE, "CREATE"},
                                                                                        {ButtonDashboardPanel.MODEL.LOAD, "LOAD"},
                                                                                        {ButtonDashboardPanel.MODEL.UNLOAD, "UNLOAD"},
                                                                                        {ButtonDashboardPanel.MODEL.EXPORT, "EXPORT"},
                                                                                        {ButtonDashboardPanel.MODEL.QUERY, "QUERY"},
                                                                                        {ButtonDashboardPanel.MODEL.CHECK, "CHECK"},
                                                                                        {ButtonDashboardPanel.MODEL.DIFF, "DIFF"},
                                                                                        {ButtonDashboardPanel.MODEL.CLEAR, "CLEAR"},
                                                                                        {ButtonDashboardPanel.MODEL.SAVE_EXPORT, "SAVE_EXPORT"},
                                                                                        {ButtonDashboardPanel.MODEL.SEND, "SEND"},
                                                                                        {ButtonDashboardPanel.MODEL.OK, "OK"},
                                                                                        {ButtonDashboardPanel.MODEL.APPLY, "APPLY"},
                };

    Dictionary<MODEL, string> DTripsFunction = new Dictionary<MODEL, string>() {
                                                                                        {ButtonDashboardPanel.MODEL.ADD, "ADD"},
                                                                                        {ButtonDashboardPanel.MODEL.REMOVE, "REMOVE"},
                                                                                        {ButtonDashboardPanel.MODEL.SELECT,"SELECT" },
                                                                                        {ButtonDashboardPanel.MODEL.CANCEL, "CANCEL"},
                                                                                        {ButtonDashboardPanel.MODEL.QUIT, "QUIT"},
                                                                                        {ButtonDashboardPanel.MODEL.SAVE, "SAVE"},
                                                                                        {ButtonDashboardPanel.MODEL.RESTORE, "RESTORE"},
                                                                                        {ButtonDashboardPanel.MODEL.REFRESH, "REFRESH"},
                                                                                        {ButtonDashboardPanel.MODEL.DUPLICATE, "DUPLICATE"},
                                                                                        {ButtonDashboardPanel.MODEL.CREATE, "CREATE"},
                                                                                        {ButtonDashboardPanel.MODEL.LOAD, "LOAD"},
                                                                                        {ButtonDashboardPanel.MODEL.UNLOAD, "UNLOAD"},
                                                                                        {ButtonDashboardPanel.MODEL.EXPORT, "EXPORT"},
                                                                                        {ButtonDashboardPanel.MODEL.QUERY, "QUERY"},
                                                                                        {ButtonDashboardPanel.MODEL.CHECK, "CHECK"},
                                                                                        {ButtonDashboardPanel.MODEL.DIFF, "DIFF"},
                                                                                        {ButtonDashboardPanel.MODEL.CLEAR, "CLEAR"},
                                                                                        {ButtonDashboardPanel.MODEL.SAVE_EXPORT, "SAVE_EXPORT"},
                                                                                        {ButtonDashboardPanel.MODEL.SEND, "SEND"},
                                                                                        {ButtonDashboardPanel.MODEL.OK, "OK"},
                                                                                        {ButtonDashboardPanel.MODEL.APPLY, "APPLY"},
                };
    /// <summary>
    /// Maps each MODEL shown to its Button; Enable relies on it, and because Dictionary.Add rejects
    /// duplicate keys, a MODEL listed twice in the constructor argument throws.
    /// </summary>
    Dictionary<MODEL, Button> DModel2Position = new Dictionary<MODEL, Button>();

    /// <summary>
    /// Holds the progress bar added by ShadowProgressbar; null when no bar is shown, which the
    /// update and disable methods check before touching it.
    /// </summary>
    ProgressBar PB;

    /// <summary>
    /// The order of model is the left-to-right order of the buttons; the row has a fixed height of
    /// 30 pixels.
    /// </summary>
    public ButtonDashboardPanel(List<MODEL> model)
    {
        this.RowCount = 1;
        this.RowStyles.Add(new RowStyle(SizeType.Absolute, 30));

        this.ColumnCount = 0;

        // Layout is suspended while the columns and buttons are added, so the panel is laid out
        // once at ResumeLayout instead of once per change.
        this.SuspendLayout();

        // The first pass sizes the grid before any control is placed: with model = [SAVE, QUIT],
        // ColumnCount goes 0 → 2, with two AutoSize styles.
        foreach (MODEL bt_type in model) {
            this.ColumnCount++;
            this.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));            
        }

        int ButtonCnt = 0;
        // The second pass puts button n in column n of row 0; the MODEL is stored in Tag so
        // bt_Click can recover it from the sender.
        foreach (MODEL bt_type in model)
        {
            Button bt = new Button();
            bt.Text = DLabelButton[bt_type];
            bt.Click += new EventHandler(bt_Click);
            bt.Tag = bt_type;
            bt.Dock = DockStyle.Fill;
            this.Controls.Add(bt, ButtonCnt, 0);
            DModel2Position.Add(bt_type, bt);
            ButtonCnt++;
        }
        this.ResumeLayout();
        this.Dock = DockStyle.Fill;
    }

    /// <summary>
    /// Every button shares this handler; the unboxed Tag tells which one fired, and the panel
    /// itself, not the button, is passed as sender.
    /// </summary>
    void bt_Click(object sender, EventArgs e)
    {
        MODEL bt_type = (MODEL)((Button)sender).Tag;
        BTEvent.Invoke(this, new ButtonEvent(bt_type));
    }

    
    /// <summary>
    /// Appends a new AutoSize column and places the bar in it; the index ColumnStyles.Count - 1 is
    /// the column just added. The value wraps modulo 101 to stay within 0..100 for non-negative
    /// input, e.g. 150 % 101 = 49.
    /// </summary>
    public void ShadowProgressbar(int progress)
    {
        PB = new ProgressBar();
        PB.Maximum = 100;
        PB.Value = (progress) % 101;
        PB.Width = 150;
        PB.Dock = DockStyle.Fill;
        this.ColumnCount++;
        this.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
        this.Controls.Add(PB, this.ColumnStyles.Count - 1, 0);
}

    //remove the progress bar
    public void ShadowProgressbarDisable()
    {
        // Undoes ShadowProgressbar by removing the bar and then dropping the last column and its
        // style, which is where the bar was placed.
        MethodInvoker action = delegate
        {
            try
            {
                if (PB != null)
                {
                    this.Controls.Remove(PB);
                    // Clearing PB makes later update or disable calls do nothing until a new bar
                    // is created.
                    PB = null;
                    this.ColumnCount--;
                    this.ColumnStyles.RemoveAt(this.ColumnStyles.Count - 1);
                    this.Refresh();
                }
            }
            catch (Exception)
            {
                return;
            }
        };
        try
        {
            // From a worker thread the work is queued to the UI thread with BeginInvoke, so it
            // runs after this method returns; on the UI thread it runs at once.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(action);
            }
            else
            {
                action();
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Sets the bar's value with the same modulo-101 wrap used at creation; if no bar is shown, the
    /// call does nothing.
    /// </summary>
    public void ShadowProgressbarUpdate(int progress)
    {
        MethodInvoker action = delegate
        {
            try
            {
                if (PB != null)
                {
                    PB.Value = (progress) % 101;
                }
            }
            catch (Exception)
            {               
                return;
            }
        };
        try
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(action);
            }
            else
            {
                action();
            }
        }
        catch (Exception)
        {
        }
    }


    /// <summary>
    /// Turns one button on or off by its MODEL; a MODEL that was not in the constructor list is
    /// ignored.
    /// </summary>
    public void Enable(MODEL model, bool status) {
        MethodInvoker action = delegate {
            try {
                if (DModel2Position.ContainsKey(model)) {
                    DModel2Position[model].Enabled = status;
                    this.Refresh();
                }
            } catch (Exception) {
            }
        };
        try {
                // Same thread marshalling as the progress bar methods: BeginInvoke when called off
                // the UI thread, otherwise a direct call.
                if (this.InvokeRequired) {
                    this.BeginInvoke(action);
                } else {
                    action();
                }
        } catch (Exception) {
        }        
    }
}
}
