/*
 * Defines the bit flags that select steps of a run, along with three WinForms controls. The flag
 * helpers test single bits of an int option value. The history text box persists its text through
 * Serialization.THistoryText to the location given by Load. The tool strip item hosts a TrackBar
 * and passes its events on. The separator paints its whole surface in one color.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace AlraLio.Controls
{
    public static class RTOption
    {
        /// <summary>
        /// Each option is one bit, so options combine with | and are tested with &amp;.
        /// </summary>
        public const int DOWNLOAD = 1;
        public const int CONVERT = 2;
        public const int SEND = 4;
        /// <summary>
        /// ALL is 1|2|4 = 7 and leaves out SEND_COLD_START, SEND_WARM_START and Acq.
        /// </summary>
        public const int ALL = DOWNLOAD | CONVERT | SEND;
        public const int SEND_COLD_START = 8;
        public const int SEND_WARM_START = 16;
        /// <summary>
        /// Acquisition test: a cold start is sent and the time to first fix measured around the
        /// transfer of the assistance data.
        /// </summary>
        public const int Acq = 32;

        /// <summary>
        /// Returns true only when every bit of any is set in val. For example, IsAny(5, 1) is true
        /// because 5&amp;1 = 1, but IsAny(5, 3) is false because 5&amp;3 = 1, not 3.
        /// </summary>
        private static bool IsAny(int val, int any)
        {
            return (val & any) == any;
        }
        public static bool IsDownload(int val) { return IsAny(val, DOWNLOAD); }
        public static bool IsConvert(int val) { return IsAny(val, CONVERT); }
        public static bool IsSend(int val) { return IsAny(val, SEND); }
        public static bool IsWarm(int val) { return IsAny(val, AlraLio.Controls.RTOption.SEND_WARM_START); }
        public static bool IsCold(int val) { return IsAny(val, SEND_COLD_START); }
    }

    public class RichTextBoxHistory : RichTextBox
    {
        /// <summary>
        /// Stays null until Load runs, and every later save goes to this location.
        /// </summary>
        private string HistoryLocationStorage;


        public RichTextBoxHistory()
        {
            this.TextChanged += new EventHandler(RichTextBoxHistory_TextChanged);
        }

        /// <summary>
        /// The stored text is read first and then assigned to Text, and that assignment raises
        /// TextChanged. As a result, the restored value is saved straight back to the same
        /// location.
        /// </summary>
        public void Load(string historyLocation)
        {
            HistoryLocationStorage = historyLocation;
            string val = "";
            Serialization.THistoryText.Restore(HistoryLocationStorage, out val);
            Text = val;
        }

        /// <summary>
        /// Saves on every change, so storage follows the box keystroke by keystroke.
        /// </summary>
        private void RichTextBoxHistory_TextChanged(object sender, EventArgs e)
        {
            ForceValidated();
        }

        /// <summary>
        /// Hides RichTextBox.Clear rather than overriding it, so the explicit save runs only when
        /// the call is made through a RichTextBoxHistory reference.
        /// </summary>
        public new void Clear()
        {
            base.Clear();
            this.ForceValidated();
        }

        private void ComboBoxHistory_Validated(object sender, EventArgs e)
        {
            // store this string
            ForceValidated();
        }

        public void ForceValidated()
        {
            Serialization.THistoryText.Save(HistoryLocationStorage, Text);
        }
    }

    [System.ComponentModel.DesignerCategory("")]
    [System.Windows.Forms.Design.ToolStripItemDesignerAvailability(
System.Windows.Forms.Design.ToolStripItemDesignerAvailability.ToolStrip)]
    public class ToolStripTrackBarItem : ToolStripControlHost
    {
        /// <summary>
        /// The base constructor needs the hosted control already built, so a static factory
        /// supplies it.
        /// </summary>
        public ToolStripTrackBarItem() : base(CreateControlInstance()) { }

        /// <summary>
        /// Returns the hosted control cast to TrackBar. The Value, Minimum, Maximum and
        /// TickFrequency properties read and write through it.
        /// </summary>
        public TrackBar TrackBar
        {
            get
            {
                return Control as TrackBar;
            }
        }

        private static Control CreateControlInstance()
        {
            TrackBar trackbar = new TrackBar();
            trackbar.AutoSize = true;
            trackbar.TickStyle = System.Windows.Forms.TickStyle.BottomRight;
            trackbar.Minimum = 0;
            trackbar.Width = 300;
            return trackbar;
        }

        [System.ComponentModel.DefaultValue(0)]
        public int Value
        {
            get { return TrackBar.Value; }
            set { TrackBar.Value = value; }
        }

        [System.ComponentModel.DefaultValue(0)]
        public int Minimum
        {
            get { return TrackBar.Minimum; }
            set { TrackBar.Minimum = value; }
        }

        [System.ComponentModel.DefaultValue(100)]
        public int Maximum
        {
            get { return TrackBar.Maximum; }
            set { TrackBar.Maximum = value; }
        }

        public int TickFrequency { set { TrackBar.TickFrequency = value; } }

        public event EventHandler ValueChanged;
        public event EventHandler Scroll;

        protected override Size DefaultSize
        {
            get
            {
                return new Size(200, 16);
            }
        }

        /// <summary>
        /// Hooks the TrackBar events so they can be raised again as this item's events. The
        /// handlers pass the TrackBar's sender on, so subscribers receive the TrackBar, not the
        /// item.
        /// </summary>
        protected override void OnSubscribeControlEvents(Control control)
        {
            base.OnSubscribeControlEvents(control);
            (control as TrackBar).ValueChanged += new EventHandler(trackBar_ValueChanged);
            (control as TrackBar).Scroll += new EventHandler(trackBar_Scroll);
        }

        /// <summary>
        /// Removing a newly created delegate works because delegates with the same target and
        /// method compare equal. This detaches exactly the handlers added in
        /// OnSubscribeControlEvents.
        /// </summary>
        protected override void OnUnsubscribeControlEvents(Control control)
        {
            base.OnUnsubscribeControlEvents(control);
            (control as TrackBar).ValueChanged -= new EventHandler(trackBar_ValueChanged);
            (control as TrackBar).Scroll -= new EventHandler(trackBar_Scroll);
        }

        private void trackBar_Scroll(object sender, EventArgs e)
        {
            // The null check skips raising the event when nobody has subscribed.
            if (Scroll != null)
                Scroll(sender, e);
        }

        private void trackBar_ValueChanged(object sender, EventArgs e)
        {
            if (ValueChanged != null)
                ValueChanged(sender, e);
        }
    }
    public class LineSeparator : System.Windows.Forms.Control
    {
        private System.ComponentModel.IContainer components;
        private System.Drawing.Color m_LineColor = Color.Black;

        public LineSeparator()
        {
            InitializeComponent();
        }
        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Description("Gets or sets the color of the divider line")]
        public System.Drawing.Color LineColor
        {
            get { return m_LineColor; }
            set
            {
                // Invalidate forces a repaint, so a new color appears without waiting for another
                // paint.
                m_LineColor = value;
                Invalidate();
            }
        }
        /// <summary>
        /// Fills the clip rectangle with LineColor, so the control's own size sets the line's
        /// length and thickness.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pe)
        {
            using (SolidBrush lineBrush = new SolidBrush(LineColor))
            {
                pe.Graphics.FillRectangle(lineBrush, pe.ClipRectangle);
            }
        }

        /// <summary>
        /// Disposes the designer container before base disposal, and only on an explicit Dispose
        /// call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

    }
}
