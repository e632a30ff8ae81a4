namespace Tools.DialogBoxes
{
    partial class DialogTextEditor
    {
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.TLP_BUTTON = new System.Windows.Forms.TableLayoutPanel();
            this.LBL_PROMPT = new System.Windows.Forms.Label();
            this.TB_EDITOR = new System.Windows.Forms.TextBox();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.TLP_BUTTON, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.LBL_PROMPT, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.TB_EDITOR, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 34F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(477, 100);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // TLP_BUTTON
            // 
            this.TLP_BUTTON.ColumnCount = 2;
            this.TLP_BUTTON.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.TLP_BUTTON.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.TLP_BUTTON.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TLP_BUTTON.Location = new System.Drawing.Point(3, 69);
            this.TLP_BUTTON.Name = "TLP_BUTTON";
            this.TLP_BUTTON.RowCount = 1;
            this.TLP_BUTTON.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.TLP_BUTTON.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.TLP_BUTTON.Size = new System.Drawing.Size(471, 28);
            this.TLP_BUTTON.TabIndex = 0;
            // 
            // LBL_PROMPT
            // 
            this.LBL_PROMPT.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.LBL_PROMPT.AutoSize = true;
            this.LBL_PROMPT.Location = new System.Drawing.Point(3, 0);
            this.LBL_PROMPT.Name = "LBL_PROMPT";
            this.LBL_PROMPT.Size = new System.Drawing.Size(471, 33);
            this.LBL_PROMPT.TabIndex = 1;
            // 
            // TB_EDITOR
            // 
            this.TB_EDITOR.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TB_EDITOR.Location = new System.Drawing.Point(3, 36);
            this.TB_EDITOR.Name = "TB_EDITOR";
            this.TB_EDITOR.Size = new System.Drawing.Size(471, 20);
            this.TB_EDITOR.TabIndex = 2;
            // 
            // DialogTextEditor
            // 
            this.CausesValidation = false;
            this.ClientSize = new System.Drawing.Size(477, 100);
            this.ControlBox = false;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "DialogTextEditor";
            this.ShowIcon = false;
            this.TopMost = true;
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel TLP_BUTTON;
        private System.Windows.Forms.Label LBL_PROMPT;
        private System.Windows.Forms.TextBox TB_EDITOR;
    }
}
