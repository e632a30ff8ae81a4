/*
 * A borderless, top-most startup window that shows a loading text, the application name and
 * version from Tools.AppInfo, and an optional progress bar. Its properties and methods repaint at
 * once through Update, so changes show while the caller is still busy loading.
 */
using System;
using System.Windows.Forms;

namespace AlraLio
{
    public partial class FormSplashscreen : System.Windows.Forms.Form
    {
        /// <summary>
        /// The progress bar starts hidden unless showProgress is true; Update paints the form right
        /// away, before any message loop can do it.
        /// </summary>
        public FormSplashscreen(bool showProgress = false, string loadingText = "Loading Teseo-Suite...")
        {
            InitializeComponent();

            this.LostFocus += FormSplashscreen_LostFocus;

            label_loading_text.Text = loadingText;
            progressBar1.Visible = showProgress;
            label_AppNameVersion.Text = Tools.AppInfo.Name + " - " + Tools.AppInfo.VersionString;
            this.Text = Tools.AppInfo.Name + " loading...";
            this.Update();
        }

        /// <summary>
        /// Drops TopMost once the splash loses focus, so other windows can come in front of it.
        /// </summary>
        private void FormSplashscreen_LostFocus(object sender, System.EventArgs e)
        {
            this.TopMost = false;
        }

        #region Public interface
        public string loadingText
        {
            get { return label_loading_text.Text; }
            set 
            {
                label_loading_text.Text = value;
                label_loading_text.Invalidate();
            }
        }
        public int stepMax
        {
            get { return this.progressBar1.Maximum; }
            set { this.progressBar1.Maximum = value; }
        }
        public int stepMin
        {
            get { return this.progressBar1.Minimum; }
            set { this.progressBar1.Minimum = value; }
        }

        /// <summary>
        /// ProgressBar rejects a value outside stepMin..stepMax with ArgumentOutOfRangeException,
        /// so set the bounds before the steps.
        /// </summary>
        public int step
        {
            get { return progressBar1.Value; }
            set
            {
                progressBar1.Value = value;
                progressBar1.Update();
                this.Update();
            }
        }

        /// <summary>
        /// Shows the bar and repaints it at once, as HideProgress does for hiding.
        /// </summary>
        public void ShowProgress()
        {
            progressBar1.Visible = true;
            progressBar1.Update();
            this.Update();
        }

        public void HideProgress()
        {
            progressBar1.Visible = false;
            progressBar1.Update();
            this.Update();
        }
        #endregion

   }
}
