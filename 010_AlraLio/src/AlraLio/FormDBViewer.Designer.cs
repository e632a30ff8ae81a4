namespace AlraLio
{
    partial class FormDBViewer
    {
        private System.ComponentModel.IContainer components = null;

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
            this.components = new System.ComponentModel.Container();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.TSSL_Com = new System.Windows.Forms.ToolStripStatusLabel();
            this.TSSL_Device_Name = new System.Windows.Forms.ToolStripStatusLabel();
            this.TSSL_News = new System.Windows.Forms.ToolStripStatusLabel();
            this.PANEL_TAB_DB = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.GB_BinaryTree = new System.Windows.Forms.GroupBox();
            this.GB_Control = new System.Windows.Forms.GroupBox();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.TSB_SaveFavorites = new System.Windows.Forms.ToolStripButton();
            this.TSB_OpenFavoriteFile = new System.Windows.Forms.ToolStripButton();
            this.TBS_SaveAsDefault = new System.Windows.Forms.ToolStripButton();
            this.TSB_RestoreDefault = new System.Windows.Forms.ToolStripButton();
            this.TSB_EXPORT_FAVORITE_CVS = new System.Windows.Forms.ToolStripButton();
            this.GB_StreamControl = new System.Windows.Forms.GroupBox();
            this.LB_INDEXRECORD = new System.Windows.Forms.TextBox();
            this.LABEL_INDEX = new System.Windows.Forms.Label();
            this.NbRecords = new System.Windows.Forms.Label();
            this.CM_FAVORITE_PAGE = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.CM_ALL_FAV = new System.Windows.Forms.ToolStripMenuItem();
            this.CM_SEL_FAV = new System.Windows.Forms.ToolStripMenuItem();
            this.CM_FAVORITE = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.removeSelectedElementsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.TimerDGVUpdate = new System.Windows.Forms.Timer(this.components);
            this.statusStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.GB_Control.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.GB_StreamControl.SuspendLayout();
            this.CM_FAVORITE_PAGE.SuspendLayout();
            this.CM_FAVORITE.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.TSSL_Com,
            this.TSSL_Device_Name,
            this.TSSL_News});
            this.statusStrip1.Location = new System.Drawing.Point(0, 550);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.statusStrip1.Size = new System.Drawing.Size(1055, 24);
            this.statusStrip1.TabIndex = 0;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // TSSL_Com
            // 
            this.TSSL_Com.BackColor = System.Drawing.Color.Transparent;
            this.TSSL_Com.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.TSSL_Com.BorderStyle = System.Windows.Forms.Border3DStyle.Etched;
            this.TSSL_Com.Name = "TSSL_Com";
            this.TSSL_Com.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.TSSL_Com.RightToLeftAutoMirrorImage = true;
            this.TSSL_Com.Size = new System.Drawing.Size(35, 19);
            this.TSSL_Com.Text = "com";
            // 
            // TSSL_Device_Name
            // 
            this.TSSL_Device_Name.BackColor = System.Drawing.SystemColors.Info;
            this.TSSL_Device_Name.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.TSSL_Device_Name.Name = "TSSL_Device_Name";
            this.TSSL_Device_Name.Size = new System.Drawing.Size(30, 19);
            this.TSSL_Device_Name.Text = "abc";
            this.TSSL_Device_Name.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // TSSL_News
            // 
            this.TSSL_News.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.TSSL_News.Name = "TSSL_News";
            this.TSSL_News.Size = new System.Drawing.Size(4, 19);
            // 
            // PANEL_TAB_DB
            // 
            this.PANEL_TAB_DB.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.PANEL_TAB_DB.Location = new System.Drawing.Point(12, 12);
            this.PANEL_TAB_DB.MinimumSize = new System.Drawing.Size(400, 400);
            this.PANEL_TAB_DB.Name = "PANEL_TAB_DB";
            this.PANEL_TAB_DB.Size = new System.Drawing.Size(748, 523);
            this.PANEL_TAB_DB.TabIndex = 4;
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.GB_BinaryTree);
            this.panel1.Controls.Add(this.GB_Control);
            this.panel1.Controls.Add(this.GB_StreamControl);
            this.panel1.Location = new System.Drawing.Point(766, 12);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(277, 523);
            this.panel1.TabIndex = 6;
            // 
            // GB_BinaryTree
            // 
            this.GB_BinaryTree.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.GB_BinaryTree.Location = new System.Drawing.Point(6, 120);
            this.GB_BinaryTree.Name = "GB_BinaryTree";
            this.GB_BinaryTree.Size = new System.Drawing.Size(268, 390);
            this.GB_BinaryTree.TabIndex = 8;
            this.GB_BinaryTree.TabStop = false;
            this.GB_BinaryTree.Text = "  Binary Command  ";
            // 
            // GB_Control
            // 
            this.GB_Control.Controls.Add(this.toolStrip1);
            this.GB_Control.Location = new System.Drawing.Point(3, 3);
            this.GB_Control.Name = "GB_Control";
            this.GB_Control.Size = new System.Drawing.Size(268, 50);
            this.GB_Control.TabIndex = 6;
            this.GB_Control.TabStop = false;
            this.GB_Control.Text = "  Favorite Control  ";
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.TSB_SaveFavorites,
            this.TSB_OpenFavoriteFile,
            this.TBS_SaveAsDefault,
            this.TSB_RestoreDefault,
            this.TSB_EXPORT_FAVORITE_CVS});
            this.toolStrip1.Location = new System.Drawing.Point(3, 16);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(262, 25);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // TSB_SaveFavorites
            // 
            this.TSB_SaveFavorites.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.TSB_SaveFavorites.Image = global::AlraLio.Properties.Resources.SaveLayout;
            this.TSB_SaveFavorites.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.TSB_SaveFavorites.Name = "TSB_SaveFavorites";
            this.TSB_SaveFavorites.Size = new System.Drawing.Size(23, 22);
            this.TSB_SaveFavorites.Text = "Save Favorite";
            this.TSB_SaveFavorites.Click += new System.EventHandler(this.TSB_SaveFavorites_Click);
            // 
            // TSB_OpenFavoriteFile
            // 
            this.TSB_OpenFavoriteFile.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.TSB_OpenFavoriteFile.Image = global::AlraLio.Properties.Resources.LoadLayout;
            this.TSB_OpenFavoriteFile.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.TSB_OpenFavoriteFile.Name = "TSB_OpenFavoriteFile";
            this.TSB_OpenFavoriteFile.Size = new System.Drawing.Size(23, 22);
            this.TSB_OpenFavoriteFile.Text = "Open Favorite file";
            this.TSB_OpenFavoriteFile.Click += new System.EventHandler(this.TSB_OpenFavoriteFile_Click);
            // 
            // TBS_SaveAsDefault
            // 
            this.TBS_SaveAsDefault.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.TBS_SaveAsDefault.Image = global::AlraLio.Properties.Resources.SaveCheckedTest;
            this.TBS_SaveAsDefault.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.TBS_SaveAsDefault.Name = "TBS_SaveAsDefault";
            this.TBS_SaveAsDefault.Size = new System.Drawing.Size(23, 22);
            this.TBS_SaveAsDefault.Text = "Save as default";
            this.TBS_SaveAsDefault.Click += new System.EventHandler(this.TBS_SaveAsDefault_Click);
            // 
            // TSB_RestoreDefault
            // 
            this.TSB_RestoreDefault.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.TSB_RestoreDefault.Image = global::AlraLio.Properties.Resources.SendCom20;
            this.TSB_RestoreDefault.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.TSB_RestoreDefault.Name = "TSB_RestoreDefault";
            this.TSB_RestoreDefault.Size = new System.Drawing.Size(23, 22);
            this.TSB_RestoreDefault.Text = "Restore default favorite";
            this.TSB_RestoreDefault.Click += new System.EventHandler(this.TSB_RestoreDefault_Click);
            // 
            // TSB_EXPORT_FAVORITE_CVS
            // 
            this.TSB_EXPORT_FAVORITE_CVS.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.TSB_EXPORT_FAVORITE_CVS.Image = global::AlraLio.Properties.Resources.export;
            this.TSB_EXPORT_FAVORITE_CVS.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.TSB_EXPORT_FAVORITE_CVS.Name = "TSB_EXPORT_FAVORITE_CVS";
            this.TSB_EXPORT_FAVORITE_CVS.Size = new System.Drawing.Size(23, 22);
            this.TSB_EXPORT_FAVORITE_CVS.Text = "Export Favorite Value into CSV file";
            this.TSB_EXPORT_FAVORITE_CVS.Click += new System.EventHandler(this.TSB_EXPORT_FAVORITE_CVS_Click);
            // 
            // GB_StreamControl
            // 
            this.GB_StreamControl.Controls.Add(this.LB_INDEXRECORD);
            this.GB_StreamControl.Controls.Add(this.LABEL_INDEX);
            this.GB_StreamControl.Controls.Add(this.NbRecords);
            this.GB_StreamControl.Location = new System.Drawing.Point(5, 53);
            this.GB_StreamControl.Name = "GB_StreamControl";
            this.GB_StreamControl.Size = new System.Drawing.Size(268, 58);
            this.GB_StreamControl.TabIndex = 7;
            this.GB_StreamControl.TabStop = false;
            // 
            // LB_INDEXRECORD
            // 
            this.LB_INDEXRECORD.Location = new System.Drawing.Point(28, 22);
            this.LB_INDEXRECORD.Name = "LB_INDEXRECORD";
            this.LB_INDEXRECORD.Size = new System.Drawing.Size(100, 20);
            this.LB_INDEXRECORD.TabIndex = 6;
            // 
            // LABEL_INDEX
            // 
            this.LABEL_INDEX.AutoSize = true;
            this.LABEL_INDEX.Location = new System.Drawing.Point(135, 28);
            this.LABEL_INDEX.Name = "LABEL_INDEX";
            this.LABEL_INDEX.Size = new System.Drawing.Size(12, 13);
            this.LABEL_INDEX.TabIndex = 5;
            this.LABEL_INDEX.Text = "/";
            // 
            // NbRecords
            // 
            this.NbRecords.BackColor = System.Drawing.Color.White;
            this.NbRecords.Cursor = System.Windows.Forms.Cursors.No;
            this.NbRecords.Location = new System.Drawing.Point(152, 20);
            this.NbRecords.Name = "NbRecords";
            this.NbRecords.Size = new System.Drawing.Size(84, 23);
            this.NbRecords.TabIndex = 3;
            this.NbRecords.Text = "0";
            this.NbRecords.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // CM_FAVORITE_PAGE
            // 
            this.CM_FAVORITE_PAGE.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.CM_ALL_FAV,
            this.CM_SEL_FAV});
            this.CM_FAVORITE_PAGE.Name = "CM_FAVORITE";
            this.CM_FAVORITE_PAGE.Size = new System.Drawing.Size(251, 48);
            // 
            // CM_ALL_FAV
            // 
            this.CM_ALL_FAV.AutoSize = false;
            this.CM_ALL_FAV.Name = "CM_ALL_FAV";
            this.CM_ALL_FAV.Size = new System.Drawing.Size(250, 22);
            this.CM_ALL_FAV.Text = "Add all elements to favorite";
            this.CM_ALL_FAV.Click += new System.EventHandler(this.CM_ALL_FAV_Click);
            // 
            // CM_SEL_FAV
            // 
            this.CM_SEL_FAV.Name = "CM_SEL_FAV";
            this.CM_SEL_FAV.Size = new System.Drawing.Size(250, 22);
            this.CM_SEL_FAV.Text = "Add selected elements to favorite";
            this.CM_SEL_FAV.Click += new System.EventHandler(this.CM_SEL_FAV_Click);
            // 
            // CM_FAVORITE
            // 
            this.CM_FAVORITE.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.removeSelectedElementsToolStripMenuItem,
            this.removeAllToolStripMenuItem});
            this.CM_FAVORITE.Name = "CM_FAVORITE";
            this.CM_FAVORITE.Size = new System.Drawing.Size(215, 48);
            // 
            // removeSelectedElementsToolStripMenuItem
            // 
            this.removeSelectedElementsToolStripMenuItem.Name = "removeSelectedElementsToolStripMenuItem";
            this.removeSelectedElementsToolStripMenuItem.Size = new System.Drawing.Size(214, 22);
            this.removeSelectedElementsToolStripMenuItem.Text = "Remove selected elements";
            this.removeSelectedElementsToolStripMenuItem.Click += new System.EventHandler(this.removeSelectedElementsToolStripMenuItem_Click);
            // 
            // removeAllToolStripMenuItem
            // 
            this.removeAllToolStripMenuItem.Name = "removeAllToolStripMenuItem";
            this.removeAllToolStripMenuItem.Size = new System.Drawing.Size(214, 22);
            this.removeAllToolStripMenuItem.Text = "Remove All";
            this.removeAllToolStripMenuItem.Click += new System.EventHandler(this.removeAllToolStripMenuItem_Click);
            // 
            // TimerDGVUpdate
            // 
            this.TimerDGVUpdate.Interval = 500;
            this.TimerDGVUpdate.Tick += new System.EventHandler(this.TimerDGVUpdate_Tick);
            // 
            // FormDBViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1055, 574);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.PANEL_TAB_DB);
            this.Controls.Add(this.statusStrip1);
            this.Name = "FormDBViewer";
            this.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.ShowIcon = false;
            this.Text = "Database Monitor";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.onFormClosing);
            this.Load += new System.EventHandler(this.FormDBViewer_Load);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.GB_Control.ResumeLayout(false);
            this.GB_Control.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.GB_StreamControl.ResumeLayout(false);
            this.GB_StreamControl.PerformLayout();
            this.CM_FAVORITE_PAGE.ResumeLayout(false);
            this.CM_FAVORITE.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.Panel PANEL_TAB_DB;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.GroupBox GB_BinaryTree;
        private System.Windows.Forms.GroupBox GB_Control;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton TSB_SaveFavorites;
        private System.Windows.Forms.ToolStripButton TSB_OpenFavoriteFile;
        private System.Windows.Forms.ToolStripButton TBS_SaveAsDefault;
        private System.Windows.Forms.ToolStripButton TSB_RestoreDefault;
        private System.Windows.Forms.GroupBox GB_StreamControl;
        private System.Windows.Forms.ContextMenuStrip CM_FAVORITE_PAGE;
        private System.Windows.Forms.ToolStripMenuItem CM_ALL_FAV;
        private System.Windows.Forms.ToolStripMenuItem CM_SEL_FAV;
        private System.Windows.Forms.ToolStripStatusLabel TSSL_Device_Name;
        private System.Windows.Forms.ToolStripStatusLabel TSSL_Com;
        private System.Windows.Forms.ToolStripStatusLabel TSSL_News;
        private System.Windows.Forms.Label NbRecords;
        private System.Windows.Forms.ContextMenuStrip CM_FAVORITE;
        private System.Windows.Forms.ToolStripMenuItem removeSelectedElementsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem removeAllToolStripMenuItem;
        private System.Windows.Forms.Label LABEL_INDEX;
        private System.Windows.Forms.TextBox LB_INDEXRECORD;
        private System.Windows.Forms.Timer TimerDGVUpdate;
        private System.Windows.Forms.ToolStripButton TSB_EXPORT_FAVORITE_CVS;
    }
}
