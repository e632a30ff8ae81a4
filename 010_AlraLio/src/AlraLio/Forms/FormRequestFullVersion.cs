using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.XPath;
using Tools;
using Tools.MessageBoxes;

namespace AlraLio.Forms
{
    public class FormRequestFullVersion : Form
    {
        private System.ComponentModel.IContainer components = null;
        private TableLayoutPanel TLP_MAIN;
        private TableLayoutPanel tableLayoutPanel5;
        private TableLayoutPanel tableLayoutPanel4;
        private TableLayoutPanel tableLayoutPanel6;
        private TableLayoutPanel tableLayoutPanel3;
        private Button button1;
        private Label lbl2;
        private Label label3;
        private Label label4;
        private Label label5;
        private TextBox TB_COUNTRY;
        private TextBox TB_COMPANY;
        private TextBox TB_EMAIL;
        private TextBox TB_NAME;
        private TableLayoutPanel tableLayoutPanel7;
        private Button BT_COPY_TEXT;
        private Button BT_SEND_MAIL;
        private Label label1;
        private Label label2;

        public FormRequestFullVersion()
        { 
            InitializeComponent();
        }

        private void FormRequestFullVersion_Load(object sender, EventArgs e)
        {
            // Replaces the designer colors (LightSteelBlue for the form, White for TLP_MAIN) so
            // that both share one shade at load time.
            this.BackColor = Color.FromArgb(185, 196, 202);

            this.TLP_MAIN.BackColor = Color.FromArgb(185, 196, 202);
        }

        private void BT_COPY_TEXT_Click(object sender, EventArgs e)
        {
            // Validation runs before anything is built, so an invalid field stops the click with
            // an information box and no key is generated.
            if (CheckFields())
            {
                StringBuilder _content = BuildClipboard();

                
                // A null result means the builder has already shown its own error, and this branch
                // then adds the generic one. Text shorter than 24 characters, counted by LINQ over
                // the string, is also treated as a failure.
                if (_content != null && _content.ToString() != null&& _content.ToString().Count() >= 24)
                {
                    try
                    {
                        Clipboard.SetText(_content.ToString());
                            
                    }
                    catch (Exception)
                    {
                        ToolMessageBoxes.Error("Generation has failed ! Please contact support.");
                    }
                }
                else
                {
                    ToolMessageBoxes.Error("Generation has failed ! Please contact support.");
                }
            }
        }

        private void BT_SEND_MAIL_Click(object sender, EventArgs e)
        {
           

            if (CheckFields())
            {
                StringBuilder _content = BuildMail();
              
                if (_content != null && _content.ToString() != null && _content.ToString().Count() >= 24)
                {
                    try
                    {
         
                        // The subject's spaces become %20 here, and the literal %20 before it
                        // makes the subject start with an encoded space. The body arrives already
                        // encoded from BuildMail. Opening the URI relies on the system's
                        // registered mailto handler.
                        Process.Start("mailto:"+AppInfo.SupportEmail+ "?body="+_content.ToString()+"&subject=%20"+ "DalbeRio Activation Code Request and LIMITED LICENSE AGREEMENT Acceptance".Replace(" ", "%20"));

                    }
                    catch (Exception ex)
                    {
                        ToolMessageBoxes.Error("Generation of mail has failed ! Please contact support.");
                    }

                }
                else
                {
                    ToolMessageBoxes.Error("Generation has failed ! Please contact support.");
                }


            }

        }



        /// <summary>
        /// Each line starts with %0A so that the mail client shows a line break. User text goes
        /// through Uri.EscapeDataString so that characters such as &amp; or ? cannot break the URI.
        /// On any exception an error is shown and null is returned.
        /// </summary>
        private StringBuilder BuildMail()
        {
            StringBuilder _content = new StringBuilder();
            string _localKey = "";
            try
            {
                // GenerateLocalKey fills _localKey through the ref argument. That value is passed
                // to Encrypt with the CUST2SUPPORT entry, and the result becomes the Locking Code
                // line.
                LicenseFeatures.GenerateLocalKey(ref _localKey);

                string _encryptKey = CryptorEngine.Encrypt(_localKey, false, CryptorEngine.SECRET_KEY_COLLECTION.CUST2SUPPORT);

                _content.AppendLine("%0A");
                _content.AppendLine("%0A   ====================");
                _content.AppendLine("%0AThis is a request to use Teseo Suite.");
                _content.AppendLine("%0A");
                _content.AppendLine("%0AProduct: Teseo Suite");
                _content.AppendLine("%0A");
                _content.AppendLine("%0ASetup obtained from : www.vendor.example");
                _content.AppendLine("%0ALicense Mode : Node locked");
                _content.AppendLine(string.Format("%0AOS : {0}", Environment.OSVersion));
                _content.AppendLine("%0A");
                _content.AppendLine("%0AI HAVE READ AND AGREE TO ABIDE BY THE TERMS OF THE ENCLOSED DALBERIO LIMITED LICENSE AGREEMENT.");
                _content.AppendLine("%0A");
                _content.AppendLine("%0AUser Information");
                // Example: "A&B Ltd" is escaped to A%26B%20Ltd, so the & is not read as the start
                // of another URI parameter.
                _content.AppendLine(string.Format("%0AName: {0}", Uri.EscapeDataString(this.TB_NAME.Text)));
                _content.AppendLine(string.Format("%0ACompany E-Mail: {0} ", Uri.EscapeDataString(this.TB_EMAIL.Text)));
                _content.AppendLine(string.Format("%0ACompany: {0} ", Uri.EscapeDataString(this.TB_COMPANY.Text)));
                _content.AppendLine(string.Format("%0ACountry: {0} ", Uri.EscapeDataString(this.TB_COUNTRY.Text)));

                _content.AppendLine(string.Format("%0ALocking Code: {0}", _encryptKey));
                _content.AppendLine("%0A   ========================%0A");
            }
            catch (Exception e)
            {
                ToolMessageBoxes.Error("Your computer does not provide enough information to generate a key !\n Please contact suppport.");
                return null;
            }
            // Runs after escaping, so it only changes spaces left in the fixed text, the OS
            // string, the locking code and the trailing spaces after each field.
            return _content.Replace(" ", "%20");
        }

        /// <summary>
        /// Builds the same request as unescaped plain text for manual pasting, with the recipient
        /// and subject as leading lines. Like BuildMail, it returns null after showing an error.
        /// </summary>
        private StringBuilder BuildClipboard()
        {
            StringBuilder _content = new StringBuilder();
            string _localKey = "";
            try
            {
                LicenseFeatures.GenerateLocalKey(ref _localKey);
                string _encryptKey = CryptorEngine.Encrypt(_localKey, false, CryptorEngine.SECRET_KEY_COLLECTION.CUST2SUPPORT);

                _content.AppendLine("Mail to : " + AppInfo.SupportEmail);
                _content.AppendLine("");
                _content.AppendLine("Subject : DalbeRio Activation Code Request and LIMITED LICENSE AGREEMENT Acceptance");
                _content.AppendLine("");
                _content.AppendLine("   ====================");
                _content.AppendLine("This is a request to use Teseo Suite.");
                _content.AppendLine("");
                _content.AppendLine("Product: Teseo Suite");
                _content.AppendLine("");
                _content.AppendLine("Setup obtained from : www.vendor.example");
                _content.AppendLine("License Mode : Node locked");
                _content.AppendLine(string.Format("OS : {0}", Environment.OSVersion));
                _content.AppendLine("");
                _content.AppendLine("I HAVE READ AND AGREE TO ABIDE BY THE TERMS OF THE ENCLOSED DALBERIO LIMITED LICENSE AGREEMENT.");
                _content.AppendLine("");
                _content.AppendLine("User Information");
                _content.AppendLine(string.Format("Name: {0}", this.TB_NAME.Text));
                _content.AppendLine(string.Format("Company E-Mail: {0} ", this.TB_EMAIL.Text));
                _content.AppendLine(string.Format("Company: {0} ", this.TB_COMPANY.Text)   );
                _content.AppendLine(string.Format("Country: {0} ", this.TB_COUNTRY.Text));

                _content.AppendLine(string.Format("Locking Code: {0}", _encryptKey));
                _content.AppendLine("   ========================");
            }
            catch (Exception e)
            {
                ToolMessageBoxes.Error("Your computer does not provide enough information to generate a key !\n Please contact suppport.");
                return null;
            }
            return _content;
        }

        /// <summary>
        /// The blank check runs first, so an empty e-mail reports the mandatory-fields message
        /// rather than the format one. Trim makes a field that holds only spaces count as blank.
        /// </summary>
        private bool CheckFields()
        {
            
            if (this.TB_COMPANY.Text.Trim().Count() == 0 ||
                this.TB_COUNTRY.Text.Trim().Count()==0 ||
                this.TB_EMAIL.Text.Trim().Count() == 0||
                this.TB_NAME.Text.Trim().Count() == 0)
            {
                ToolMessageBoxes.Information("Please, all fields are mandartory");
                return false;

            }

            if (!CheckMail())
            {
                ToolMessageBoxes.Information("Please, enter a correct mail format");
                return false;
            }

            return true;

        }

        private bool CheckMail()
        {
            string emailAddress = this.TB_EMAIL.Text;
            Regex emailRegex = new Regex("(\\w+)@(\\w+)\\.(\\w+)", RegexOptions.IgnoreCase);
            Match emailMatch = emailRegex.Match(emailAddress);
            if (emailMatch.Success)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Only recolors the box as the user types and never blocks submission. The text turns
        /// black once it contains a match and red otherwise. This pattern allows - in the domain
        /// part, so a@my-site.com turns black.
        /// </summary>
        private void TB_EMAIL_TextChanged(object sender, EventArgs e)
        {
            string emailAddress = ((TextBox)sender).Text;
            
            Regex emailRegex = new Regex("(\\w+)@([\\w-]+)\\.(\\w+)", RegexOptions.IgnoreCase);
            Match emailMatch = emailRegex.Match(emailAddress);
            if (emailMatch.Success)
            {
                ((TextBox)sender).ForeColor = Color.Black;
            }
            else
            {
                ((TextBox)sender).ForeColor = Color.Red;
            }
            
        }

        /// <summary>
        /// components is only non-null when the designer has added container components.
        /// base.Dispose still releases the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// TLP_MAIN stacks four rows: the header (image button and prompt), the input grid, an
        /// empty 36-pixel row, and a 32-pixel row holding the instructions and both buttons. The
        /// input grid alternates 10% label rows with 15% text-box rows, which adds up to 100% over
        /// eight rows. The Suspend and Resume calls around the setup let the layout run once at the
        /// end.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormRequestFullVersion));
            this.TLP_MAIN = new TableLayoutPanel();
            this.tableLayoutPanel5 = new TableLayoutPanel();
            this.BT_COPY_TEXT = new Button();
            this.BT_SEND_MAIL = new Button();
            this.label1 = new Label();
            this.tableLayoutPanel4 = new TableLayoutPanel();
            this.tableLayoutPanel6 = new TableLayoutPanel();
            this.TB_COUNTRY = new TextBox();
            this.TB_COMPANY = new TextBox();
            this.TB_EMAIL = new TextBox();
            this.lbl2 = new Label();
            this.label3 = new Label();
            this.label4 = new Label();
            this.label5 = new Label();
            this.TB_NAME = new TextBox();
            this.tableLayoutPanel3 = new TableLayoutPanel();
            this.button1 = new Button();
            this.tableLayoutPanel7 = new TableLayoutPanel();
            this.label2 = new Label();
            this.TLP_MAIN.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.tableLayoutPanel6.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.tableLayoutPanel7.SuspendLayout();
            this.SuspendLayout();
            // 
            // TLP_MAIN
            // 
            this.TLP_MAIN.BackColor = Color.White;
            this.TLP_MAIN.ColumnCount = 1;
            this.TLP_MAIN.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.TLP_MAIN.Controls.Add(this.tableLayoutPanel5, 0, 3);
            this.TLP_MAIN.Controls.Add(this.tableLayoutPanel4, 0, 1);
            this.TLP_MAIN.Controls.Add(this.tableLayoutPanel3, 0, 0);
            this.TLP_MAIN.Dock = DockStyle.Fill;
            this.TLP_MAIN.Location = new Point(0, 0);
            this.TLP_MAIN.Name = "TLP_MAIN";
            this.TLP_MAIN.Padding = new Padding(10);
            this.TLP_MAIN.RowCount = 4;
            this.TLP_MAIN.RowStyles.Add(new RowStyle(SizeType.Percent, 20.51836F));
            this.TLP_MAIN.RowStyles.Add(new RowStyle(SizeType.Percent, 79.48164F));
            this.TLP_MAIN.RowStyles.Add(new RowStyle(SizeType.Absolute, 36F));
            this.TLP_MAIN.RowStyles.Add(new RowStyle(SizeType.Absolute, 32F));
            this.TLP_MAIN.Size = new Size(667, 489);
            this.TLP_MAIN.TabIndex = 0;
            // 
            // tableLayoutPanel5
            // 
            this.tableLayoutPanel5.ColumnCount = 3;
            this.tableLayoutPanel5.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 87.7429F));
            this.tableLayoutPanel5.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 12.2571F));
            this.tableLayoutPanel5.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 83F));
            this.tableLayoutPanel5.Controls.Add(this.BT_COPY_TEXT, 1, 0);
            this.tableLayoutPanel5.Controls.Add(this.BT_SEND_MAIL, 2, 0);
            this.tableLayoutPanel5.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel5.Dock = DockStyle.Fill;
            this.tableLayoutPanel5.Location = new Point(13, 454);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            this.tableLayoutPanel5.RowCount = 1;
            this.tableLayoutPanel5.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel5.Size = new Size(641, 27);
            this.tableLayoutPanel5.TabIndex = 3;
            // 
            // BT_COPY_TEXT
            // 
            this.BT_COPY_TEXT.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.BT_COPY_TEXT.Font = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.BT_COPY_TEXT.Location = new Point(492, 3);
            this.BT_COPY_TEXT.Name = "BT_COPY_TEXT";
            this.BT_COPY_TEXT.Size = new Size(62, 21);
            this.BT_COPY_TEXT.TabIndex = 0;
            this.BT_COPY_TEXT.Text = "Copy Text";
            this.BT_COPY_TEXT.UseVisualStyleBackColor = true;
            this.BT_COPY_TEXT.Click += new EventHandler(this.BT_COPY_TEXT_Click);
            // 
            // BT_SEND_MAIL
            // 
            this.BT_SEND_MAIL.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.BT_SEND_MAIL.Font = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.BT_SEND_MAIL.Location = new Point(560, 3);
            this.BT_SEND_MAIL.Name = "BT_SEND_MAIL";
            this.BT_SEND_MAIL.Size = new Size(74, 21);
            this.BT_SEND_MAIL.TabIndex = 1;
            this.BT_SEND_MAIL.Text = "Send Mail";
            this.BT_SEND_MAIL.UseVisualStyleBackColor = true;
            this.BT_SEND_MAIL.Click += new EventHandler(this.BT_SEND_MAIL_Click);
            // 
            // label1
            // 
            this.label1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.label1.AutoSize = true;
            this.label1.Font = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new Point(3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new Size(483, 27);
            this.label1.TabIndex = 2;
            this.label1.Text = "Please submit this request to support@teseo-tool.example with subject : \r\nDalbeRio Activation Code Request and LIMITED LICENSE AGREEMENT Acceptance";
            // 
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.ColumnCount = 1;
            this.tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 32.28347F));
            this.tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 67.71654F));
            this.tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 216F));
            this.tableLayoutPanel4.Controls.Add(this.tableLayoutPanel6, 0, 0);
            this.tableLayoutPanel4.Dock = DockStyle.Fill;
            this.tableLayoutPanel4.Location = new Point(13, 96);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.RowCount = 1;
            this.tableLayoutPanel4.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel4.Size = new Size(641, 316);
            this.tableLayoutPanel4.TabIndex = 2;
            // 
            // tableLayoutPanel6
            // 
            this.tableLayoutPanel6.ColumnCount = 1;
            this.tableLayoutPanel6.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel6.Controls.Add(this.TB_COUNTRY, 0, 7);
            this.tableLayoutPanel6.Controls.Add(this.TB_COMPANY, 0, 5);
            this.tableLayoutPanel6.Controls.Add(this.TB_EMAIL, 0, 3);
            this.tableLayoutPanel6.Controls.Add(this.lbl2, 0, 0);
            this.tableLayoutPanel6.Controls.Add(this.label3, 0, 2);
            this.tableLayoutPanel6.Controls.Add(this.label4, 0, 4);
            this.tableLayoutPanel6.Controls.Add(this.label5, 0, 6);
            this.tableLayoutPanel6.Controls.Add(this.TB_NAME, 0, 1);
            this.tableLayoutPanel6.Dock = DockStyle.Fill;
            this.tableLayoutPanel6.Location = new Point(3, 3);
            this.tableLayoutPanel6.Name = "tableLayoutPanel6";
            this.tableLayoutPanel6.RowCount = 8;
            this.tableLayoutPanel6.RowStyles.Add(new RowStyle(SizeType.Percent, 10F));
            this.tableLayoutPanel6.RowStyles.Add(new RowStyle(SizeType.Percent, 15F));
            this.tableLayoutPanel6.RowStyles.Add(new RowStyle(SizeType.Percent, 10F));
            this.tableLayoutPanel6.RowStyles.Add(new RowStyle(SizeType.Percent, 15F));
            this.tableLayoutPanel6.RowStyles.Add(new RowStyle(SizeType.Percent, 10F));
            this.tableLayoutPanel6.RowStyles.Add(new RowStyle(SizeType.Percent, 15F));
            this.tableLayoutPanel6.RowStyles.Add(new RowStyle(SizeType.Percent, 10F));
            this.tableLayoutPanel6.RowStyles.Add(new RowStyle(SizeType.Percent, 15F));
            this.tableLayoutPanel6.Size = new Size(635, 310);
            this.tableLayoutPanel6.TabIndex = 0;
            // 
            // TB_COUNTRY
            // 
            this.TB_COUNTRY.Dock = DockStyle.Top;
            this.TB_COUNTRY.Location = new Point(3, 265);
            this.TB_COUNTRY.Name = "TB_COUNTRY";
            this.TB_COUNTRY.Size = new Size(629, 20);
            this.TB_COUNTRY.TabIndex = 7;
            // 
            // TB_COMPANY
            // 
            this.TB_COMPANY.Dock = DockStyle.Top;
            this.TB_COMPANY.Location = new Point(3, 188);
            this.TB_COMPANY.Name = "TB_COMPANY";
            this.TB_COMPANY.Size = new Size(629, 20);
            this.TB_COMPANY.TabIndex = 6;
            // 
            // TB_EMAIL
            // 
            this.TB_EMAIL.Dock = DockStyle.Top;
            this.TB_EMAIL.Location = new Point(3, 111);
            this.TB_EMAIL.Name = "TB_EMAIL";
            this.TB_EMAIL.Size = new Size(629, 20);
            this.TB_EMAIL.TabIndex = 5;
            this.TB_EMAIL.TextChanged += new EventHandler(this.TB_EMAIL_TextChanged);
            // 
            // lbl2
            // 
            this.lbl2.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.lbl2.AutoSize = true;
            this.lbl2.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lbl2.Location = new Point(3, 15);
            this.lbl2.Name = "lbl2";
            this.lbl2.Size = new Size(42, 16);
            this.lbl2.TabIndex = 0;
            this.lbl2.Text = "Name";
            // 
            // label3
            // 
            this.label3.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.label3.AutoSize = true;
            this.label3.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new Point(3, 92);
            this.label3.Name = "label3";
            this.label3.Size = new Size(104, 16);
            this.label3.TabIndex = 1;
            this.label3.Text = "Company E-Mail";
            // 
            // label4
            // 
            this.label4.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.label4.AutoSize = true;
            this.label4.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new Point(3, 169);
            this.label4.Name = "label4";
            this.label4.Size = new Size(63, 16);
            this.label4.TabIndex = 2;
            this.label4.Text = "Company";
            // 
            // label5
            // 
            this.label5.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.label5.AutoSize = true;
            this.label5.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label5.Location = new Point(3, 246);
            this.label5.Name = "label5";
            this.label5.Size = new Size(53, 16);
            this.label5.TabIndex = 3;
            this.label5.Text = "Country";
            // 
            // TB_NAME
            // 
            this.TB_NAME.Dock = DockStyle.Top;
            this.TB_NAME.Location = new Point(3, 34);
            this.TB_NAME.Name = "TB_NAME";
            this.TB_NAME.Size = new Size(629, 20);
            this.TB_NAME.TabIndex = 4;
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 2;
            this.tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 27.6131F));
            this.tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 72.38689F));
            this.tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 216F));
            this.tableLayoutPanel3.Controls.Add(this.button1, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.tableLayoutPanel7, 1, 0);
            this.tableLayoutPanel3.Dock = DockStyle.Fill;
            this.tableLayoutPanel3.Location = new Point(13, 13);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 1;
            this.tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel3.Size = new Size(641, 77);
            this.tableLayoutPanel3.TabIndex = 1;
            // 
            // button1
            // 
            this.button1.Image = ((Image)(resources.GetObject("button1.Image")));
            this.button1.Location = new Point(3, 3);
            this.button1.Name = "button1";
            this.button1.Size = new Size(101, 71);
            this.button1.TabIndex = 0;
            this.button1.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel7
            // 
            this.tableLayoutPanel7.ColumnCount = 1;
            this.tableLayoutPanel7.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel7.Controls.Add(this.label2, 0, 1);
            this.tableLayoutPanel7.Dock = DockStyle.Fill;
            this.tableLayoutPanel7.Font = new Font("Arial Narrow", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.tableLayoutPanel7.Location = new Point(179, 3);
            this.tableLayoutPanel7.Name = "tableLayoutPanel7";
            this.tableLayoutPanel7.RowCount = 2;
            this.tableLayoutPanel7.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel7.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel7.Size = new Size(459, 71);
            this.tableLayoutPanel7.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.label2.AutoSize = true;
            this.label2.Font = new Font("Arial", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new Point(3, 35);
            this.label2.Name = "label2";
            this.label2.Size = new Size(410, 36);
            this.label2.TabIndex = 0;
            this.label2.Text = "Please enter your informations, all informations are mandatory";
            // 
            // FormRequestFullVersion
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.LightSteelBlue;
            this.ClientSize = new Size(667, 489);
            this.Controls.Add(this.TLP_MAIN);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormRequestFullVersion";
            this.Text = "Request Full Version";
            this.Load += new EventHandler(this.FormRequestFullVersion_Load);
            this.TLP_MAIN.ResumeLayout(false);
            this.tableLayoutPanel5.ResumeLayout(false);
            this.tableLayoutPanel5.PerformLayout();
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel6.ResumeLayout(false);
            this.tableLayoutPanel6.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel7.ResumeLayout(false);
            this.tableLayoutPanel7.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
