/*
 * Shows a list of NMEA elements in a grid that fills a user control. The constructor runs the
 * designer setup first. It then builds a DataGridView sized from the control and binds it to a
 * three-column table with one row per element. The table is kept in a field, so a later null or
 * empty list can clear it instead of rebuilding it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Tools.GNSS
{
    public class NMEAWidget : UserControl
    {
        /// <summary>
        /// The table last built by CreateTableofDecoding; each call replaces it.
        /// </summary>
        DataTable _Table;
        DataGridView _DgvEditor;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        public NMEAWidget(List<NMEA.Element> Parameters)
        {
            // Must run first: the grid size is computed from Width and Height, which this sets to
            // 402 by 369, so the grid starts at 397 by 364.
            InitializeComponent();
            initializeNMEAParameterEditor(Parameters);
        }

        private void initializeNMEAParameterEditor(List<NMEA.Element> Parameters)
        {
            _DgvEditor = new DataGridView();

            _DgvEditor.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            _DgvEditor.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.DisplayedHeaders;
            _DgvEditor.Size = new System.Drawing.Size(Width - 5, Height - 5);
            _DgvEditor.Location = new Point(0, 0);
            // Anchoring to all four sides keeps the 5-pixel right and bottom margins as the
            // control resizes.
            _DgvEditor.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _DgvEditor.ScrollBars = ScrollBars.Both;
            _DgvEditor.AllowUserToAddRows = false;
            _DgvEditor.AllowUserToDeleteRows = false;
            _DgvEditor.AllowUserToResizeRows = true;
            _DgvEditor.Enabled = true;

            UpdateCommandEditor(Parameters);
            Controls.Add(_DgvEditor);
        }

        private void UpdateCommandEditor(List<NMEA.Element> Parameters)
        {
            try
            {
                // A null or empty list hides the grid rather than showing an empty table; any
                // exception here is swallowed silently.
                if (Parameters == null || Parameters.Count == 0)
                {
                    _DgvEditor.Visible = false;
                    if (_Table != null)
                    {
                        _Table.Clear();
                    }
                }
                else
                {
                    _DgvEditor.Visible = true;
                    _DgvEditor.Show();
                    // Binding a fresh table makes the grid generate Label, Value and Description
                    // columns.
                    _DgvEditor.DataSource = CreateTableofDecoding(Parameters);
                }

            }
            catch (Exception)
            {
            }
        }

        public DataTable CreateTableofDecoding(List<NMEA.Element> Parameters)
        {
            _Table = new DataTable();
            _Table.Columns.Add("Label", typeof(string));
            _Table.Columns.Add("Value", typeof(string));
            _Table.Columns.Add("Description", typeof(string));
            foreach (NMEA.Element e in Parameters)
            {
                try
                {
                    // Value always starts as an empty string; a row that throws is skipped while
                    // the remaining elements still load.
                    _Table.Rows.Add(e.Label, "", e.Comment);
                }
                catch (Exception)
                {
                }
            }
            return _Table;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // NMEAWidget
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "NMEAWidget";
            this.Size = new System.Drawing.Size(402, 369);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
