using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace AlraLio.Forms
{
    /// <summary>
    /// Lists the configuration wizards found and hands the one chosen to the session.
    /// </summary>
    public class FormWizardChoice : Form, IWizardSelectSubjet
    {
        private System.ComponentModel.IContainer components = null;

        private TSession _Session;
        private ListBox lbWizards;
        private Button btOK;
        private List<WizardInfoEventArgs> _Wizards;

        public event delWizardInfoObserver _WizInfoInfoEvt;

        public FormWizardChoice(TSession Session, List<WizardInfoEventArgs> Wizards)
        {
            InitializeComponent();
            _Session = Session;
            _Wizards = Wizards;

            lbWizards = new ListBox();
            lbWizards.Dock = DockStyle.Fill;
            foreach (WizardInfoEventArgs wizard in Wizards)
                lbWizards.Items.Add(wizard.WizardName);
            btOK = new Button();
            btOK.Text = "OK";
            btOK.Dock = DockStyle.Bottom;
            btOK.Click += btOK_Click;
            this.Controls.Add(lbWizards);
            this.Controls.Add(btOK);
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            if (lbWizards.SelectedIndex >= 0)
                Notify(_Wizards[lbWizards.SelectedIndex]);
        }

        public void RegisterObserver(delWizardInfoObserver obs)
        {
            _WizInfoInfoEvt += obs;
        }

        public void UnregisterObserver(delWizardInfoObserver obs)
        {
            _WizInfoInfoEvt -= obs;
        }

        public void Notify(WizardInfoEventArgs args)
        {
            if (_WizInfoInfoEvt != null)
                _WizInfoInfoEvt(this, new List<WizardInfoEventArgs>() { args });
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // FormWizardChoice
            // 
            this.ClientSize = new System.Drawing.Size(360, 300);
            this.Name = "FormWizardChoice";
            this.Text = "Configuration wizards";
            this.ResumeLayout(false);
        }
    }
}
