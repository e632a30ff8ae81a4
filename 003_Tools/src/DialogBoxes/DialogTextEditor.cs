/*
 * Shows a modal prompt with a text box and optional OK and Cancel buttons, and reports which one
 * closed it through DialogTextEditorShow.
 */
using System;
using System.Windows.Forms;

namespace Tools.DialogBoxes
{
    public partial class DialogTextEditor : Form
    {
        DialogResult DR;
        public string EditorText = "";

        public DialogTextEditor(string Title, string Prompt, string Ok, string Cancel)
        {
            InitializeComponent();
            // DR stays No unless a button sets it, so closing the form any other way returns No.
            DR = DialogResult.No;
            this.LBL_PROMPT.Text = Prompt;
            // An empty label leaves that button out; Cancel sits in the left column and OK in the
            // right.
            if (Cancel != "")
            {
                Button b = new Button();
                b.Text = Cancel;
                b.Click += BTCANCEL_Click;
                this.TLP_BUTTON.Controls.Add(b, 0, 0);
            }
            if (Ok != "")
            {
                Button b = new Button();
                b.Text = Ok;
                b.Click += BTOK_Click;
                this.TLP_BUTTON.Controls.Add(b, 1, 0);
            }
        }

        private void BTOK_Click(object sender, EventArgs e)
        {
            EditorText=this.TB_EDITOR.Text;
            DR = DialogResult.OK;
            this.Close();
        }

        private void BTCANCEL_Click(object sender, EventArgs e)
        {
            DR= DialogResult.Cancel;
            this.Close();
        }
        public static DialogResult DialogTextEditorShow(string Title,string Prompt,string Ok,string Cancel,ref string Text)
        {
            DialogTextEditor DTE=new DialogTextEditor(Title,Prompt,Ok,Cancel);
            DTE.TB_EDITOR.Text=Text;
            DTE.EditorText=Text;
            // ShowDialog blocks until a button handler calls Close, so DR and EditorText are final
            // when it returns.
            DTE.ShowDialog();
            // EditorText is replaced only on OK, so after Cancel the caller's Text stays as it was.
            Text=DTE.EditorText;
            return DTE.DR;
        }
    }
}
