/*
 * Empty 400 by 300 form titled Debug, with only the standard designer setup and the disposal of
 * its components container.
 */
#region Using directives

using System;
using System.Windows.Forms;

#endregion
namespace AlraLio
{
	/// <summary>
	/// Debug window, opened at start when the GNSS debug panel setting is on.
	/// </summary>
    public class FormDebug : System.Windows.Forms.Form
    {
        #region Fields
        System.ComponentModel.IContainer components = null;
        #endregion Fields

        #region Constructors
        public FormDebug()
        {
            InitializeComponent();
        }
        #endregion Constructors

        #region Methods
        /// <summary>
        /// InitializeComponent never creates the container, so components stays null and only the
        /// base disposal runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion Methods

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // FormDebug
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(400, 300);
            this.Name = "FormDebug";
            this.Text = "Debug";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
