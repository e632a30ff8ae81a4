/*
 * Shows a cue banner through the native edit-control message and, while the box is disabled and
 * empty, writes the placeholder into Text so it stays visible. A flag records that substitution,
 * so re-enabling clears only text the control inserted, not a user value that happens to match.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.ComponentModel;


namespace AlraLio.Controls
{
    public class TextBox : System.Windows.Forms.TextBox
    {
        public TextBox()
            : base()
        {
             this.EnabledChanged += new EventHandler(TextBox_EnabledChanged);
        }

        void TextBox_EnabledChanged(object sender, EventArgs e)
        {
            // Example: disabled with Text "" and placeholder "Name" sets Text to "Name";
            // re-enabling with Text "Name" and the flag set restores "".
            if (!this.Enabled && this.Text == "")
            {
                this.Text = _placeholder;
                _placeholderWasSet = true;
            }
            else
            {
                if (this.Text == _placeholder && _placeholderWasSet)
                {
                    this.Text = "";
                    _placeholderWasSet = false;
                }
            }
        }
        private const uint EM_SETCUEBANNER = 0x1501;
	    private static class NativeMethods
	    {
		    [DllImport("user32.dll", CharSet = CharSet.Auto)]
		    public static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, [MarshalAs(UnmanagedType.LPWStr)] string lParam);
	    }

        bool _placeholderWasSet = false;
        string _placeholder = "";
        [DisplayName("Placeholder"), Description("Informative text"), Category("Appearance"), DefaultValue("")]
        public string Placeholder
        {
            set 
            {
                _placeholder = value;
                // Reading Handle creates the window handle if it does not exist yet, so the
                // message has a window to go to.
                NativeMethods.SendMessage(Handle, EM_SETCUEBANNER, (IntPtr)_placeholder.Length , _placeholder);
            }
            get
            {
                return _placeholder;
            }
        }

        public void SetPlaceholder(string placeholder)
        {
            Placeholder = placeholder;
        }



    }


}
