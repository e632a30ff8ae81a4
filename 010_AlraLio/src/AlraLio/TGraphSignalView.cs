/*
 * Shows a live table of GNSS satellites: one column per satellite, with a signal-strength bar on
 * top and PRN, band, azimuth and elevation boxes below, plus a label column on the left. The
 * constructor loads the bar images and builds an initial grid. After that,
 * InvokeaddPointSignalChart takes a satellite snapshot at most about once per second and writes
 * each satellite into the next column in ascending key order. It stores each satellite's PRN in
 * the bar panel's Tag, and SB_Paint later reads that Tag to look the satellite up in the same
 * snapshot. HistorySat lets unchanged columns skip the text-box rewrite, and Redraw clears it
 * whenever the panel scrolls, moves or changes focus.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Tools;
using Tools.GNSS;
using GNSSStationCore;
using AlraLio.Utils;
using Tools.DictionnaryUtils;
using System.Linq;

namespace AlraLio
{

    public class TGraphSignalView : FormExtendedComposition
    {
        /// <summary>
        /// Shared logger used by the outer class and by the static drawing helpers in SignalBar to
        /// report failures without throwing.
        /// </summary>
        private static Tools.ErrorIO log = new ErrorIO((int)Tools.ApplicationSystem.GroupID.GRAPHICS, (int)Tools.ApplicationSystem.ID.SIGNAL_VIEW, (Tools.ApplicationSystem.Information info) => Tools.Vortex.Collect(info));

        private string _Device;
        /// <summary>
        /// Grid where row 0 holds the bar panels and rows 1 to 4 hold the text boxes; column 0
        /// holds the row labels and each later column holds one satellite.
        /// </summary>
        public TableLayoutPanel _TLPSignal;
        /// <summary>
        /// Rebuilt from scratch by DrawColumn, and index k matches grid column k + 1.
        /// </summary>
        List<TColumn> CollectionColumns;
        private enum COLUMN_ID
        {
            CID_LABEL = 0, //Left
            CID_FIRST_BAR = 1,
            /// <summary>
            /// Starting column count; the constructor passes WidthMax, which also equals 24, to
            /// CreateLayoutAndDecor.
            /// </summary>
            CID_MINIMUM_NUMBER_BAR = 24
        }
        private enum LINE_ID
        {
            LID_GRAPH_LEVEL = 0,
            LID_FIRST_VALUE = 1
        }
        /// <summary>
        /// Image sets chosen by SB_Paint: the first for satellites that pass every usage check, the
        /// second for all others. SignalBarLevel indexes both by BandID.
        /// </summary>
        private Image[] ColImageFlag;
        private Image[] ColImageFlagNotTracked;
        /// <summary>
        /// Sorted snapshot of the latest update, kept so paint events can look up a satellite by
        /// the PRN stored in a panel Tag.
        /// </summary>
        SortedDictionary<int, GNSSStationCore.SatInfo> LocalDSatInfo;
        /// <summary>
        /// Guards the snapshot and column updates inside InvokeaddPointSignalChart.
        /// </summary>
        Object LockImage;
        int BarGraphAutomaticHeight = 0;
        ToolTip ToolTip1;
        Color _DefaultBackColor = SystemColors.Window;
        /// <summary>
        /// Maps a column index to the satellite last written into that column, so unchanged data
        /// can skip the text-box rewrite.
        /// </summary>
        Dictionary<int, SatInfo> HistorySat = new Dictionary<int, SatInfo>();
        /// <summary>
        /// Number of satellite columns now built; it only grows.
        /// </summary>
        int DynamicMaxColumns = 0;
        private const int FONT_SIZE = 7;
        /// <summary>
        /// Bar height cap in pixels; it is reached at a C/N0 of 60, because the level is C/N0 times
        /// 2.
        /// </summary>
        private const int LevelMaxPrintable = 120;
        private const int HeightMax = 142;
        private const int TextHeightMax = 22;
        private const int WidthMax = 24;
        private const int FONT_OFFSET = 20;
        private const int NO_SAT = 0;
        /// <summary>
        /// Declared alongside NO_SAT; no code shown here reads it.
        /// </summary>
        private const int NO_UPDATE = -1;
        /// <summary>
        /// Time of the last accepted update, used for the one-second throttle.
        /// </summary>
        DateTime DTRefresh = DateTime.Now;
        /*========================================================================*/
        /* Constructor                                                            */
        /*========================================================================*/
        public TGraphSignalView(string Device)
        {
            _Device = Device;
            LockImage = new Object();

            ToolTip1 = new ToolTip();
            // Builds the grid with 24 satellite columns before any data arrives.
            CreateLayoutAndDecor(WidthMax);
            try
            {
                // Both arrays are indexed by the constellation value cast to int, plus several
                // literal slots that reuse the same flag files. Any slot left unassigned stays
                // null.
                ColImageFlag = new Image[16];
                ColImageFlag[(int)GNSS.Constellation.GPS] = Image.FromFile(AppSettings.GetRessourcesFolder("UsaFlagLong.png"));
                ColImageFlag[9] = Image.FromFile(AppSettings.GetRessourcesFolder("UsaFlagLong.png"));
                ColImageFlag[10] = Image.FromFile(AppSettings.GetRessourcesFolder("UsaFlagLong.png"));
                ColImageFlag[(int)GNSS.Constellation.GLONASS] = Image.FromFile(AppSettings.GetRessourcesFolder("RussiaFlagLong.png"));
                ColImageFlag[13] = Image.FromFile(AppSettings.GetRessourcesFolder("RussiaFlagLong.png"));
                ColImageFlag[(int)GNSS.Constellation.QZSS] = Image.FromFile(AppSettings.GetRessourcesFolder("QzssFlagLong.png"));
                ColImageFlag[6] = Image.FromFile(AppSettings.GetRessourcesFolder("QzssFlagLong.png"));
                ColImageFlag[7] = Image.FromFile(AppSettings.GetRessourcesFolder("QzssFlagLong.png"));
                ColImageFlag[8] = Image.FromFile(AppSettings.GetRessourcesFolder("QzssFlagLong.png"));
                ColImageFlag[(int)GNSS.Constellation.SBAS] = Image.FromFile(AppSettings.GetRessourcesFolder("SBASFlagLong.png"));
                ColImageFlag[(int)GNSS.Constellation.BEIDOU] = Image.FromFile(AppSettings.GetRessourcesFolder("CompassFlagLong.png"));
                ColImageFlag[14] = Image.FromFile(AppSettings.GetRessourcesFolder("CompassFlagLong.png"));
                ColImageFlag[(int)GNSS.Constellation.GALILEO] = Image.FromFile(AppSettings.GetRessourcesFolder("GalileoFlagLong.png"));
                ColImageFlag[11] = Image.FromFile(AppSettings.GetRessourcesFolder("GalileoFlagLong.png"));
                ColImageFlag[12] = Image.FromFile(AppSettings.GetRessourcesFolder("GalileoFlagLong.png"));
                // The IRNSS slot in the used-for-fix array loads a file whose name differs in
                // pattern from the other entries in this array.
                ColImageFlag[(int)GNSS.Constellation.IRNSS] = Image.FromFile(AppSettings.GetRessourcesFolder("IndiaFlagLongTracked.png"));

                ColImageFlagNotTracked = new Image[16];
                ColImageFlagNotTracked[(int)GNSS.Constellation.GPS] = Image.FromFile(AppSettings.GetRessourcesFolder("UsaFlagLongNotTracked.png"));
                ColImageFlagNotTracked[9] = Image.FromFile(AppSettings.GetRessourcesFolder("UsaFlagLongNotTracked.png"));
                ColImageFlagNotTracked[10] = Image.FromFile(AppSettings.GetRessourcesFolder("UsaFlagLongNotTracked.png"));
                ColImageFlagNotTracked[(int)GNSS.Constellation.GLONASS] = Image.FromFile(AppSettings.GetRessourcesFolder("RussiaFlagLongNotTracked.png"));
                ColImageFlagNotTracked[13] = Image.FromFile(AppSettings.GetRessourcesFolder("RussiaFlagLongNotTracked.png"));
                ColImageFlagNotTracked[(int)GNSS.Constellation.QZSS] = Image.FromFile(AppSettings.GetRessourcesFolder("QzssFlagLongNotTracked.png"));
                ColImageFlagNotTracked[6] = Image.FromFile(AppSettings.GetRessourcesFolder("QzssFlagLongNotTracked.png"));
                ColImageFlagNotTracked[7] = Image.FromFile(AppSettings.GetRessourcesFolder("QzssFlagLongNotTracked.png"));
                ColImageFlagNotTracked[8] = Image.FromFile(AppSettings.GetRessourcesFolder("QzssFlagLongNotTracked.png"));
                ColImageFlagNotTracked[(int)GNSS.Constellation.SBAS] = Image.FromFile(AppSettings.GetRessourcesFolder("SBASFlagLongNotTracked.png"));
                ColImageFlagNotTracked[(int)GNSS.Constellation.BEIDOU] = Image.FromFile(AppSettings.GetRessourcesFolder("CompassFlagLongNotTracked.png"));
                ColImageFlagNotTracked[14] = Image.FromFile(AppSettings.GetRessourcesFolder("CompassFlagLongNotTracked.png"));
                ColImageFlagNotTracked[(int)GNSS.Constellation.GALILEO] = Image.FromFile(AppSettings.GetRessourcesFolder("GalileoFlagLongNotTracked.png"));
                ColImageFlagNotTracked[11] = Image.FromFile(AppSettings.GetRessourcesFolder("GalileoFlagLongNotTracked.png"));
                ColImageFlagNotTracked[12] = Image.FromFile(AppSettings.GetRessourcesFolder("GalileoFlagLongNotTracked.png"));
                ColImageFlagNotTracked[(int)GNSS.Constellation.IRNSS] = Image.FromFile(AppSettings.GetRessourcesFolder("IndiaFlagLongNotTracked.png"));

                // When a band list is defined, both arrays are replaced by new arrays sized to the
                // band count and indexed by BandID. This discards the constellation-based images
                // above. A BandID at or above the count throws, and the exception is logged below.
                if ((Tools.GNSS.GNSS.LBands != null) && (Tools.GNSS.GNSS.LBands.Count > 0))
                {
                    ColImageFlag = new Image[Tools.GNSS.GNSS.LBands.Count];
                    ColImageFlagNotTracked = new Image[Tools.GNSS.GNSS.LBands.Count];

                    foreach (var item in Tools.GNSS.GNSS.LBands)
                    {
                        ColImageFlag[item.BandID] = Image.FromFile(AppSettings.GetRessourcesFolder(item.ImageSignalBarUsedForFix));
                        // The second array is filled from the band's ImageSignalBarTracked entry.
                        ColImageFlagNotTracked[item.BandID] = Image.FromFile(AppSettings.GetRessourcesFolder(item.ImageSignalBarTracked));
                    }
                }
            }
            catch (Exception ex)
            {
                log.SetError("Picture not available " + ex.ToString());
            }
        }
        /*========================================================================*/
        public class TTextBox : TextBox
        {
            private const int Police = 8;
            #region Properties
            public string text
            {
                get
                {
                    return this.Text;
                }
                // Plain style for placeholder or numeric values: regular 8-point font,
                // right-aligned, and disabled so the user cannot edit it.
                set
                {
                    this.Font = new Font(this.Font.FontFamily, Police, FontStyle.Regular);
                    this.Text = value;
                    TextAlign = HorizontalAlignment.Right;
                    this.Enabled = false;
                }
            }
            public string Normaltext
            {
                get
                {
                    return this.Text;
                }
                // Bold style used for short band labels; the box is enabled but read-only.
                set
                {
                    this.Enabled = true;
                    this.Font = new Font(this.Font.FontFamily, Police, FontStyle.Bold);
                    this.Text = value;
                    TextAlign = HorizontalAlignment.Right;
                    this.ReadOnly = true;
                }
            }
            public string Smalltext
            {
                get
                {
                    return this.Text;
                }
                // Same as Normaltext but one point smaller, used for band labels longer than 2
                // characters.
                set
                {
                    this.Enabled = true;
                    this.Font = new Font(this.Font.FontFamily, Police - 1, FontStyle.Bold);
                    this.Text = value;
                    TextAlign = HorizontalAlignment.Right;
                    this.ReadOnly = true;
                }
            }
            #endregion
        }
        /*========================================================================*/
        public class TColumn : IDisposable
        {

            /// <summary>
            /// Row captions, in the same order as EIndexTBBinary, so label row r lines up with text
            /// box r.
            /// </summary>
            public static string[] LabelBinary = new string[] { "PRN", "BAND", "AZI", "ELE" };
            public enum EIndexTBBinary { E_INDEX_PRN = 0, E_INDEX_FREQ, E_INDEX_AZIM, E_INDEX_ELEV, E_INDEX_LAST };


            public List<TTextBox> lstEditBox;
            public SignalBar SB;

            public TColumn()
            {
                SB = new TGraphSignalView.SignalBar();
                // Tag 0 equals NO_SAT, so a paint before the first update draws an empty bar and
                // never touches LocalDSatInfo, which is still null then.
                SB.Panelbar.Tag = 0;
                lstEditBox = new List<TTextBox>();
            }

            /// <summary>
            /// Disposes only the signal bar; the text boxes are not disposed here.
            /// </summary>
            protected virtual void Dispose(bool disposing)
            {
                if (disposing)
                {
                    if (SB != null)
                    {
                        SB.Dispose();
                        SB = null;
                    }
                }
            }
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }
        /*========================================================================*/
        public class SignalBar : FormExtendedComposition
        {
            public Panel Panelbar;

            public SignalBar()
            {
                Panelbar = new Panel();
                // Fixed 24 by 142 pixel panel, matching the drawing coordinates used by the static
                // helpers.
                Panelbar.Size = new Size(WidthMax, HeightMax);
                Panelbar.AutoSize = false;
                Panelbar.AutoSizeMode = AutoSizeMode.GrowOnly;
                Panelbar.Show();
            }
            /*========================================================================*/
            public static void SignalBarLevel(GNSSStationCore.SatInfo SatInfo, Image[] ColImage, Graphics Graph)
            {
                // A negative constellation marks a satellite type that cannot be drawn, so nothing
                // is drawn for it.
                if (SatInfo.Sattype.Constellation < 0) return;
                int Level = SatInfo.Cno * 2;
                if (Level > LevelMaxPrintable)
                {
                    Level = LevelMaxPrintable;
                }
                try
                {
                    // The source rectangle takes the top-left 23 by (Level - 1) pixels of the
                    // image and places them 5 pixels from the left edge.
                    Graph.DrawImage(ColImage[SatInfo.Sattype.BandID], 5, HeightMax - 1 - Level, new Rectangle(0, 0, WidthMax - 1, Level - 1), GraphicsUnit.Pixel);
                    SolidBrush b = new SolidBrush(Color.Black);
                    Graph.DrawString(SatInfo.Cno.ToString(), new Font(FontFamily.GenericSansSerif, FONT_SIZE), b, (float)5.0, (float)(HeightMax - Level - FONT_OFFSET - 1));
                    b.Dispose();
                }
                catch (Exception ex)
                {
                    TGraphSignalView.log.SetError("Cannot draw flags :" + ex.ToString());
                }

            }
            /*========================================================================*/
            public static void SignalBarNotUsed(Graphics Graph, Color color)
            {
                try
                {
                    Pen penc = new Pen(color);
                    Graph.DrawRectangle(penc, 0, 0, WidthMax - 1, HeightMax - 1);
                    penc.Dispose();
                }
                catch (Exception ex)
                {
                    TGraphSignalView.log.SetError("Cannot draw not used flags :" + ex.ToString());
                }
            }

        }
        /// <summary>
        /// Creates the grid on the first call and grows it when more columns are needed. A larger
        /// width rebuilds every column through DrawColumn, and a smaller or equal width changes
        /// nothing. Example: a snapshot of 30 satellites against 24 columns gives ColumnCount 31
        /// and 30 new satellite columns.
        /// </summary>
        void CreateLayoutAndDecor(int ColumnWidth)
        {
            if (_TLPSignal == null)
            {
                _TLPSignal = new TableLayoutPanel();

                // Every layout change that can expose or shift the bars leads to a Redraw.
                _TLPSignal.Scroll += _TLPSignal_Scroll;
                _TLPSignal.Move += _TLPSignal_Move;
                _TLPSignal.GotFocus += _TLPSignal_GotFocus;
                _TLPSignal.LostFocus += _TLPSignal_LostFocus;
                _TLPSignal.MouseWheel += _TLPSignal_MouseWheel;

                _TLPSignal.AutoScroll = true;
                _TLPSignal.Dock = DockStyle.Fill;

                // One row for the bars plus one row for each caption in LabelBinary, 5 in total.
                _TLPSignal.RowCount = (int)TColumn.LabelBinary.Count() + 1;
            }
            if (ColumnWidth > DynamicMaxColumns)
            {
                // The extra column holds the row labels.
                _TLPSignal.ColumnCount = ColumnWidth + 1;
                DynamicMaxColumns = ColumnWidth;
                log.SetInfo("Increase signal bar width to {0}", DynamicMaxColumns.ToString());
                DrawColumn();
            }

        }

        private void _TLPSignal_MouseWheel(object sender, MouseEventArgs e)
        {
            Redraw();
        }

        private void _TLPSignal_LostFocus(object sender, EventArgs e)
        {
            Redraw();
        }

        private void _TLPSignal_GotFocus(object sender, EventArgs e)
        {
            Redraw();
        }

        private void _TLPSignal_Move(object sender, EventArgs e)
        {
            Redraw();
        }

        private void _TLPSignal_Scroll(object sender, ScrollEventArgs e)
        {
            Redraw();
        }
        /// <summary>
        /// Works only after an update has completed, and resets the flag so that repeated scroll or
        /// move events trigger one repaint per update. Clearing HistorySat makes the next update
        /// rewrite every text box.
        /// </summary>
        public void Redraw()
        {
            //Redraw if possible
            if (PaintedDone)
            {
                HistorySat.Clear();
                foreach (var col in CollectionColumns)
                {
                    col.SB.Panelbar.Invalidate();
                }
                PaintedDone = false;
            }
        }
        /*========================================================================*/
        public void BuildGraph()
        {
            _TLPSignal.Show(); //Promote to front only for refresh data
            _TLPSignal.CellBorderStyle = TableLayoutPanelCellBorderStyle.None;
            _TLPSignal.Dock = DockStyle.Fill;
            _TLPSignal.Margin = new Padding(0);
            _TLPSignal.Refresh();
        }

        /*========================================================================*/
        void DrawColumn()
        {
            CollectionColumns = new List<TColumn>();
            _TLPSignal.Controls.Clear();

            //df1. label
            TColumn CurrentColumn;
            {
                int row = 0;
                foreach (var item in TColumn.LabelBinary)
                {
                    Label LabelLoop = new Label();
                    LabelLoop.Text = item;
                    LabelLoop.TextAlign = ContentAlignment.TopRight;

                    LabelLoop.Font = new Font(LabelLoop.Font.FontFamily, 7);

                    LabelLoop.Width = 40;
                    _TLPSignal.Controls.Add(LabelLoop, (int)(COLUMN_ID.CID_LABEL), (int)((LINE_ID.LID_FIRST_VALUE) + row));
                    row++;
                }
            }
            try
            {
                //df2. signal bar
                for (int nColumnLoop = 0; nColumnLoop < DynamicMaxColumns; nColumnLoop++)
                {
                    CurrentColumn = new TColumn();
                    // Every bar shares SB_Paint, which tells the bars apart by the sender's Tag.
                    CurrentColumn.SB.Panelbar.Paint += new PaintEventHandler(SB_Paint);
                    _TLPSignal.Controls.Add(CurrentColumn.SB.Panelbar, nColumnLoop + 1, (int)LINE_ID.LID_GRAPH_LEVEL);
                    // E_INDEX_LAST is 4, so the box order PRN, band, azimuth, elevation follows
                    // the caption order.
                    int NbTextBox = (int)TColumn.EIndexTBBinary.E_INDEX_LAST;

                    for (int nTextBox = 0; nTextBox < NbTextBox; nTextBox++)
                    {
                        TTextBox tb = new TTextBox();
                        tb.Width = WidthMax;
                        tb.Height = 10;
                        tb.Font = new Font(tb.Font.FontFamily, 8);
                        // The hover tooltip shows the box text.
                        tb.MouseHover += onMouseHoverTB;
                        tb.Enabled = false;
                        CurrentColumn.lstEditBox.Add(tb);
                        _TLPSignal.Controls.Add(tb, (int)(nColumnLoop + 1), nTextBox + 1);
                    }
                    CollectionColumns.Add(CurrentColumn);

                }
            }
            catch (Exception ex)
            {
                log.SetError("initColumn : " + ex.ToString());
            }
        }

        /// <summary>
        /// Writes one satellite into column nIndexRectIn and returns the value stored as the
        /// panel's Tag: the satellite's PRN, or NO_SAT when the column is empty or the write fails.
        /// </summary>
        private int UpdateTableData(int nIndexRectIn, SatInfo DSatInfo)
        {
            TColumn CurrentStruct = CollectionColumns[nIndexRectIn];
            // A null satellite blanks the column: each box shows "-" in the disabled plain style
            // with the default colour. The history entry is dropped so that a later satellite in
            // this column is written in full.
            if (DSatInfo == null)
            {
                for (int i = 0; i < CurrentStruct.lstEditBox.Count(); i++)
                {
                    CurrentStruct.lstEditBox[i].text = "-";
                    CurrentStruct.lstEditBox[i].BackColor = _DefaultBackColor;
                    CurrentStruct.SB.Panelbar.Invalidate();
                }
                HistorySat.Remove(nIndexRectIn);
                return NO_SAT;
            }
            try
            {
                // When AsIs reports that the stored satellite matches the new one, the history
                // takes the new object (which SB_Paint reads through LocalDSatInfo) and the boxes
                // are left as they are. Otherwise the boxes are rewritten below.
                if (HistorySat.ContainsKey(nIndexRectIn))
                {
                    if (HistorySat[nIndexRectIn].AsIs(DSatInfo))
                    {
                        HistorySat[nIndexRectIn] = DSatInfo;
                        return DSatInfo.PRN;
                    }
                    else
                    {
                        HistorySat[nIndexRectIn] = DSatInfo;
                    }
                }
                else
                {
                    HistorySat.Add(nIndexRectIn, DSatInfo);
                }
                // visu of the signal bar should start always at the same index
                CurrentStruct.lstEditBox[(int)(TColumn.EIndexTBBinary.E_INDEX_PRN)].text = DSatInfo.PRN.ToString();
                if (DSatInfo.Iselevation)
                {
                    CurrentStruct.lstEditBox[(int)(TColumn.EIndexTBBinary.E_INDEX_ELEV)].text = DSatInfo.elevation.ToString();
                }
                else
                {
                    CurrentStruct.lstEditBox[(int)(TColumn.EIndexTBBinary.E_INDEX_ELEV)].text = "-";
                }

                if (DSatInfo.Isazimuth)
                {
                    CurrentStruct.lstEditBox[(int)(TColumn.EIndexTBBinary.E_INDEX_AZIM)].text = DSatInfo.azimuth.ToString();
                }
                else
                {
                    CurrentStruct.lstEditBox[(int)(TColumn.EIndexTBBinary.E_INDEX_AZIM)].text = "-";
                }
                // A non-empty band label colours the band box with the ARGB values from the
                // satellite type. Labels longer than 2 characters use the smaller font.
                if (DSatInfo.Sattype.BandLabel.Count() > 0)
                {
                    CurrentStruct.lstEditBox[(int)(TColumn.EIndexTBBinary.E_INDEX_FREQ)].BackColor = Color.FromArgb(DSatInfo.Sattype.BandColor);
                    CurrentStruct.lstEditBox[(int)(TColumn.EIndexTBBinary.E_INDEX_FREQ)].ForeColor = Color.FromArgb(DSatInfo.Sattype.BandTextColor);
                    if (DSatInfo.Sattype.BandLabel.Count() > 2)
                    {
                        CurrentStruct.lstEditBox[(int)(TColumn.EIndexTBBinary.E_INDEX_FREQ)].Smalltext = DSatInfo.Sattype.BandLabel;
                    }
                    else
                    {
                        CurrentStruct.lstEditBox[(int)(TColumn.EIndexTBBinary.E_INDEX_FREQ)].Normaltext = DSatInfo.Sattype.BandLabel;
                    }
                }
                else
                {
                    CurrentStruct.lstEditBox[(int)(TColumn.EIndexTBBinary.E_INDEX_FREQ)].BackColor = _DefaultBackColor;
                    CurrentStruct.lstEditBox[(int)(TColumn.EIndexTBBinary.E_INDEX_FREQ)].text = "-";
                }
            }
            catch (Exception ex)
            {
                log.SetError("UpdateTableData :" + ex.ToString());
                return NO_SAT;
            }
            // Repaints the bar only after a full rewrite; the skip path above does not invalidate.
            CurrentStruct.SB.Panelbar.Invalidate();

            return DSatInfo.PRN;
        }

        /*========================================================================*/
        public void InvokeaddPointSignalChart(int NbSats, CloneableDictionary<int, SatInfo> SatInfCopy)
        {
            if ((DateTime.Now - DTRefresh).TotalMilliseconds < 999.0) return;

            DTRefresh = DateTime.Now;
            lock (LockImage)
            {
                int k = 0;
                try
                {
                    if ((NbSats > 0) && (SatInfCopy.Count == 0))
                        return;
                    // The paint handler reads this copy, so later changes to the caller's
                    // dictionary do not affect what is drawn.
                    LocalDSatInfo = new SortedDictionary<int, GNSSStationCore.SatInfo>(SatInfCopy);

                    // When AppSettings.MotherFrameIntersection returns true, the history is
                    // cleared so that every column is rewritten.
                    if (AppSettings.MotherFrameIntersection())
                        HistorySat.Clear();

                    // More satellites than columns grows the grid. The rebuild creates new empty
                    // text boxes, so the history is cleared to force a full write.
                    if (LocalDSatInfo.Count() > DynamicMaxColumns)
                    {
                        HistorySat.Clear();
                        CreateLayoutAndDecor(LocalDSatInfo.Count());
                    }

                    foreach (var item in LocalDSatInfo.Keys)
                    {
                        // Guard for a snapshot larger than the built columns; the extra satellites
                        // are logged and left out.
                        if (k == CollectionColumns.Count())
                        {
                            log.SetError("Request exceeds the panel limit {0} satellites", LocalDSatInfo.Count().ToString());
                            break;
                        }
                        {
                            // SB_Paint later uses the stored PRN as a key into LocalDSatInfo. The
                            // bar is drawn only if the snapshot key equals the PRN; otherwise the
                            // empty outline is drawn.
                            CollectionColumns[k].SB.Panelbar.Tag = UpdateTableData(k, LocalDSatInfo[item]);
                        }
                        k++;
                    }
                    // Columns past the last satellite are blanked, and their Tag becomes NO_SAT.
                    while (k < CollectionColumns.Count()) //Remove unplotted column
                    {

                        try
                        {
                            CollectionColumns[k].SB.Panelbar.Tag = UpdateTableData(k, null);
                        }
                        catch (Exception ex)
                        {
                            log.SetError("redraw failure : " + ex.ToString());
                        }
                        k++;
                    }
                }
                catch (Exception ex1)
                {
                    log.SetError("redraw failure : " + ex1.ToString());
                }
            }
            // Reached only after the lock block ends without an early return, and it allows the
            // next Redraw to run.
            PaintedDone = true;
        }

        /*========================================================================*/
        void UpdateGraphLevel(int CN0)
        {
            try
            {
                if (CN0 * 2 + 40 > BarGraphAutomaticHeight)
                {
                    BarGraphAutomaticHeight = HeightMax;

                    if (_TLPSignal.RowStyles.Count == 0)
                    {
                        _TLPSignal.RowStyles.Add(new RowStyle(SizeType.Absolute, (float)BarGraphAutomaticHeight)); // row of signal level
                    }
                    else
                    {
                        _TLPSignal.RowStyles[(int)(LINE_ID.LID_GRAPH_LEVEL)].Height = (float)BarGraphAutomaticHeight;
                    }
                }
            }
            catch (Exception ex)
            {
                log.SetError(ex.ToString());
            }

        }


        /*========================================================================*/
        private void onMouseHoverTB(object sender, EventArgs e)
        {
            // Shows the hovered box's full text as a tooltip.
            ToolTip1.SetToolTip((Control)sender, ((Control)sender).Text);
        }

        /*========================================================================*/
        private void SB_Paint(object sender, PaintEventArgs e)
        {
            int PRN = 0;
            try
            {
                PRN = (int)((Panel)sender).Tag;
                if ((PRN == NO_SAT) || (!LocalDSatInfo.ContainsKey(PRN)))
                {
                    SignalBar.SignalBarNotUsed(e.Graphics, ((Panel)sender).BackColor);
                }
                else
                {
                    if ((LocalDSatInfo[PRN].IsCNO) && (LocalDSatInfo[PRN].Iselevation) && (LocalDSatInfo[PRN].Isazimuth) && (LocalDSatInfo[PRN].IsUse4Fix) && (LocalDSatInfo[PRN].Used4Fix))
                    {
                        SignalBar.SignalBarLevel(LocalDSatInfo[PRN], ColImageFlag, e.Graphics);
                    }
                    else
                    {
                        SignalBar.SignalBarLevel(LocalDSatInfo[PRN], ColImageFlagNotTracked, e.Graphics);
                    }
                }
            }
            catch (System.Exception)
            {
                log.SetError(string.Format("Key {0} does not exist any more", PRN));
            }
        }

        /*========================================================================*/
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // TGraphSignalView
            // 
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.DoubleBuffered = true;
            this.Name = "TGraphSignalView";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Set after each completed update and cleared by Redraw, so layout events repaint at most
        /// once per update.
        /// </summary>
        bool PaintedDone;
    }
}
