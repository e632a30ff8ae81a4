using System.Windows.Forms;

namespace MenuLib
{
    /// <summary>
    /// Table layout of the wizard pages, built column by column and row by row.
    /// </summary>
    public class MenuTableLayout : TableLayoutPanel
    {
        #region Constructor
        public MenuTableLayout()
        {
            this.ColumnCount = 0;
            this.RowCount = 0;
            this.AutoSize = true;
            this.Dock = DockStyle.Fill;
        }
        #endregion

        #region Columns
        /// <summary>
        /// Adds a column sized to its content, or, with fill, one that takes the room left.
        /// </summary>
        public void AddColumnAuto(bool fill = false)
        {
            if (fill)
            {
                this.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            }
            else
            {
                this.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            }
            this.ColumnCount = this.ColumnStyles.Count;
        }

        /// <summary>
        /// Adds a column of a fixed width in pixels.
        /// </summary>
        public void AddColumn(float width)
        {
            this.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, width));
            this.ColumnCount = this.ColumnStyles.Count;
        }

        public void AddColumnPercent(float percent)
        {
            this.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, percent));
            this.ColumnCount = this.ColumnStyles.Count;
        }
        #endregion

        #region Rows
        public void AddRowAuto()
        {
            this.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.RowCount = this.RowStyles.Count;
        }

        /// <summary>
        /// Adds a row of a fixed height in pixels.
        /// </summary>
        public void AddRow(float height)
        {
            this.RowStyles.Add(new RowStyle(SizeType.Absolute, height));
            this.RowCount = this.RowStyles.Count;
        }

        public void AddRowPercent(float percent)
        {
            this.RowStyles.Add(new RowStyle(SizeType.Percent, percent));
            this.RowCount = this.RowStyles.Count;
        }
        #endregion
    } // class
} // namespace
