/*
 * Builds a single-row panel of fixed height that holds the given controls side by side, one
 * auto-sized column each, and fills its parent.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Tools.TableLayout
{
    public class ToolLineTableLayout : TableLayoutPanel
    {
        public ToolLineTableLayout(int Height, List<Control> Lcontrols, TableLayoutPanelCellBorderStyle Borderstyle = TableLayoutPanelCellBorderStyle.Inset)
        {
            SuspendLayout();

            RowCount = 1;
            RowStyles.Add(new RowStyle(SizeType.Absolute, Height));

            CellBorderStyle = Borderstyle;

            ColumnCount = Lcontrols.Count();

            int grosindex = 0;

            foreach (Control ctrlin in Lcontrols)
            {
                ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
                // grosindex gives each control the next column, left to right in list order;
                // SuspendLayout keeps the panel from laying itself out after every add.
                Controls.Add(ctrlin, grosindex++, 0);
            }

            this.Location = new System.Drawing.Point(0, 0);
            this.Dock = DockStyle.Fill;
            this.Update();

            ResumeLayout();
        }
    }
}
