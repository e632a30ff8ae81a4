/*
 * Shows the records of a device database as one read-only grid per message id in a tab control,
 * plus a Favorite tab, and lets the user pick favorite rows or cells, save and load favorite files
 * and export them. The database raises a new-sequence event whose handler stores the latest
 * sequence index and count under _LockObj. A 500 ms timer reads them back, fetches that sequence,
 * and either creates a tab and grid the first time a message id appears or rebinds the grid of the
 * selected tab. _DTabPage and _DDataGridView are keyed by the same message id that each tab keeps
 * in its Tag, which is how the favorite menus find a tab's grid. Closing by the user only hides
 * the form, while an application exit stops the timer and any running live recording.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Globalization;
using System.Data;
using log4net;
using AlraLio.Data;

namespace AlraLio
{
    public partial class FormDBViewer : Form
    {
        /// <summary>
        /// Chooses whether the grids follow the newest sequence or a sequence picked by the user.
        /// </summary>
        private enum DisplayMode
        {
            /// <summary>
            /// Grids follow the sequence most recently reported by the database event.
            /// </summary>
            LAST_ENTRY,
            /// <summary>
            /// Grids keep a chosen sequence; the timer then rebinds only in replay mode or while
            /// GetPauseResume reports true.
            /// </summary>
            SELECTED_ENTRY,
        }

        private static ILog log = LogManager.GetLogger("FormDBViewer");

        private Data.TDevice _ObjDevice;
        private TDataBaseBinary _DataBaseBinary;

        /// <summary>
        /// Starts as LAST_ENTRY, the enum's zero value, and gates both the timer's rebinding and
        /// FavoriteUpdate.
        /// </summary>
        DisplayMode _DisplayMode;
        /// <summary>
        /// Created in Load and docked into PANEL_TAB_DB, so anything touching tabs needs Load to
        /// have run first.
        /// </summary>
        private TabControl _TC; 
        /// <summary>
        /// Keyed by the compound message id, the same value stored in each tab's Tag.
        /// </summary>
        private Dictionary<ushort, TabPage> _DTabPage; // tabpages container
        /// <summary>
        /// Same keys as _DTabPage; the favorite menus look up the grid of the selected tab here
        /// through its Tag.
        /// </summary>
        private Dictionary<ushort, DataGridView> _DDataGridView;
        /// <summary>
        /// Outlives ClearDBViewer: the tab control is emptied and this page is added back, so it
        /// stays present after Load.
        /// </summary>
        TabPage _TBFavorite; // tabpage dedicated to favorite dgv
        /// <summary>
        /// Command tree in GB_BinaryTree; the timer bolds each message id once its tab exists, and
        /// a double click raises SelectNewTab.
        /// </summary>
        TFormFilterUtility.TreeViewBinaryFilter _SelectableBinaryCOmmand;

        /// <summary>
        /// Created on demand by FavoriteUpdate the first time the Favorite tab is selected, and
        /// null until then.
        /// </summary>
        DataGridView _DgvFavorite; // data grid view dedicated to favorite datatable

        /// <summary>
        /// Written by NewSequenceEvent and read by the timer tick, both while holding _LockObj.
        /// </summary>
        private ulong _LastSequenceIdx;
        /// <summary>
        /// Record count delivered with the same event; the tick copies it into NbRecords.
        /// </summary>
        private ulong _LastSequenceMax;
        /// <summary>
        /// Guards the index and count so the tick reads a pair that came from the same event.
        /// </summary>
        private object _LockObj;
        /// <summary>
        /// Opened per export in TSB_EXPORT_FAVORITE_CVS_Click and closed there after writing.
        /// </summary>
        private TextWriter _ExportFavoriteTextStream; // this file will recieve export favorite csv units
        
        /// <summary>
        /// Only stores the device and the database; event wiring and every dynamically built
        /// control wait for Load.
        /// </summary>
        public FormDBViewer( Data.TDevice ObjDevice ,TDataBaseBinary DataBaseBinary)
        {
            InitializeComponent();
            _ObjDevice = ObjDevice;
            _DataBaseBinary = DataBaseBinary;
            _LockObj = new object();
        }
        /// <summary>
        /// The database events are subscribed here rather than in the constructor. Since a user
        /// close only hides the form, Load runs once and each handler is attached once.
        /// </summary>
        private void FormDBViewer_Load(object sender, EventArgs e)
        {
            // Both handlers can be called off the UI thread and marshal their work with Invoke
            // before touching controls.
            _DataBaseBinary._NewSequenceEvent += new NewSequenceEvent(this.NewSequenceEvent);
            _DataBaseBinary._TDataBaseLowLayer._CounterEvent += _TDataBaseLowLayer__CounterEvent;

            _TC = new TabControl();
            _TC.Size = new Size(PANEL_TAB_DB.Width - 10, PANEL_TAB_DB.Height - 10);
            _TC.Location = new Point(0, 0);
            _TC.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            // Dock Fill takes over sizing once added, so the size and anchor set above only apply
            // until layout.
            _TC.Dock = DockStyle.Fill;

            _DTabPage = new Dictionary<ushort, TabPage>();
            _DDataGridView = new Dictionary<ushort, DataGridView>();
            
            PANEL_TAB_DB.Controls.Add(_TC);

            // Added first, so it is the first tab and the one selected when the form opens;
            // FavoriteUpdate recognises it by this text.
            _TBFavorite = new TabPage("Favorite"); // create tab page named Favorite
            _TC.Controls.Add(_TBFavorite);

            // Loads the default favorite list at start; the boolean result is not checked here,
            // unlike in TSB_RestoreDefault_Click.
            _DataBaseBinary.FavoriteLoadDefault();

            _SelectableBinaryCOmmand = new TFormFilterUtility.TreeViewBinaryFilter(_ObjDevice.DeviceName,false);
            _SelectableBinaryCOmmand.initializeTreeViewClassMsgId();
            _SelectableBinaryCOmmand.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _SelectableBinaryCOmmand.Size = new Size(GB_BinaryTree.Width - 2, GB_BinaryTree.Height - 2);
            GB_BinaryTree.Controls.Add(_SelectableBinaryCOmmand);

            // A double click only switches to an existing tab; a message id with no data received
            // yet has no tab.
            _SelectableBinaryCOmmand._NodeEventCompound += new NodeEventCompound(SelectNewTab); // if element is double clicked

            // Right-click on the tab control opens the remove-from-favorite menu, while each
            // message tab gets CM_FAVORITE_PAGE for adding.
            _TC.ContextMenuStrip = CM_FAVORITE;

            // A live device shows its name and port; a replay shows VIRTUAL and puts the replayed
            // name and SimDate into the title.
            if (!_DataBaseBinary.Simulator)
            {
                TSSL_Device_Name.Text = _ObjDevice.DeviceName;
                TSSL_Com.Text = _ObjDevice.portCtrl.StrNameCom;
            }
            else // simulator
            {
                TSSL_Com.Text = "VIRTUAL";
                TSSL_Device_Name.Text = _DataBaseBinary.SimDeviceName;
                this.Text = "DBViewer Replay : " + System.IO.Path.GetFileName(_DataBaseBinary.SimDeviceName) +" "+ _DataBaseBinary.SimDate;
            }
            NbRecords.Text = _DataBaseBinary.Count.ToString();

            // Started last, after every collection and control that the tick uses exists.
            TimerDGVUpdate.Start();
        }

        /// <summary>
        /// e.Compound is the message id key; ids that have no tab yet are ignored.
        /// </summary>
        private void SelectNewTab(object sender, NodeEventCompoundEventArgs e)
        {
            if(_DTabPage.ContainsKey(e.Compound))
            {
                _TC.SelectedTab = _DTabPage[e.Compound];
            }
        }
        private void onFormClosing(object sender, FormClosingEventArgs e)
        {
            switch (e.CloseReason)
            {
                case CloseReason.UserClosing:
                    {
                        // A deleted device does not close the form either; this branch only stops
                        // recording and the timer before hiding.
                        if (_ObjDevice.IsDeviceDeleted) // we click form x button but device has been deleted
                        {
                            // ToggleRecord is called only while running, so here it acts as a
                            // stop.
                            if (_DataBaseBinary.IsLiveRecording == TDataBaseBinary.LiveRecord.S_RUNNING)
                            {
                                _DataBaseBinary.ToggleRecord(); // stop record before exit
                            }

                            if (TimerDGVUpdate != null)
                            {
                                if (TimerDGVUpdate.Enabled == true)
                                {
                                    TimerDGVUpdate.Enabled = false;
                                }
                            }
                        }

                        // Cancelling keeps the form and its tabs alive, so showing it again
                        // restores the same view.
                        e.Cancel = true;
                        this.Visible = false;
                        break;
                    }
                    


                // The close goes through here, so the timer is disabled and a running recording
                // stopped before the form goes away.
                case CloseReason.ApplicationExitCall:
                    {
                        if (TimerDGVUpdate != null)
                        {
                            if (TimerDGVUpdate.Enabled == true)
                            {
                                TimerDGVUpdate.Enabled = false;
                            }
                        }

                        if (_DataBaseBinary.IsLiveRecording == TDataBaseBinary.LiveRecord.S_RUNNING)
                        _DataBaseBinary.ToggleRecord();

                        break;
                    }

                // Every other close reason is handled like a user close without the cleanup:
                // cancel and hide.
                default:
                    {
                        e.Cancel = true;
                        this.Visible = false;
                        break;

                    }

            }
         }
        private void FavoriteUpdateEvt()
        {
        }
        /// <summary>
        /// Rebinds the Favorite grid to a fresh favorite table, but only while the Favorite tab is
        /// selected and either the display follows the latest entry, a replay is running, or
        /// ForcedRefresh is true. The timer passes false; the remove menus pass true so a removal
        /// shows at once even in SELECTED_ENTRY mode.
        /// </summary>
        private void FavoriteUpdate(bool ForcedRefresh)
        {
            if ((_DisplayMode != DisplayMode.SELECTED_ENTRY)
                 ||
                 (_DataBaseBinary.Simulator == true)
                 ||
                 (ForcedRefresh == true)
                )
                {
                    // The Favorite tab is recognised by the text it was given in Load.
                    if (_TC.SelectedTab.Text == "Favorite")
                    {
                        // The first visit builds the grid inside the selected tab, which is
                        // _TBFavorite, and later calls reuse it.
                        if (_DgvFavorite == null)
                        {
                            _DgvFavorite = new DataGridView();

                            _DgvFavorite.ScrollBars = ScrollBars.Both;
                            _DgvFavorite.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;

                            _DgvFavorite.Size = new Size(_TC.SelectedTab.Width - 10, _TC.SelectedTab.Height - 10);
                            _DgvFavorite.Location = new Point(0, 0);
                            _DgvFavorite.Anchor = AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
                            _DgvFavorite.DataSource = _DataBaseBinary.TableofFavorite();
                            _DgvFavorite.Dock = DockStyle.Fill;
                            _DgvFavorite.AllowUserToAddRows = false;
                            _TC.SelectedTab.Controls.Add(_DgvFavorite);

                            // Each new DataSource yields freshly generated columns, so they are
                            // set read-only again after every binding.
                            foreach (DataGridViewColumn c in _DgvFavorite.Columns)
                            {
                                c.ReadOnly = true;
                            }
                        }
                        else
                        {
                            _DgvFavorite.DataSource = _DataBaseBinary.TableofFavorite();
                            foreach (DataGridViewColumn c in _DgvFavorite.Columns)
                            {
                                c.ReadOnly = true;
                            }
                        }
                    }
                }
        }

        /// <summary>
        /// Runs every 500 ms on the UI thread. It copies the latest index and count under the lock,
        /// shows the index when following live data, fetches that sequence, and for each message id
        /// in it either rebinds the grid of the visible tab or builds a new tab. A missing sequence
        /// returns early and skips the favorite refresh; any other exception is reported through
        /// AppSettings.News and the favorite refresh still runs.
        /// </summary>
        private void TimerDGVUpdate_Tick(object sender, EventArgs e)
        {
           try
           {
                ulong idx = 0;
                bool lockTaken = false;


                try
                {
                    // The lock is held only to copy the two fields; the slower table work below
                    // runs outside it.
                    System.Threading.Monitor.Enter(_LockObj, ref lockTaken); // safe section
                    
                    idx = _LastSequenceIdx;
                    NbRecords.Text = _LastSequenceMax.ToString();             
                }
                finally
                    {
                        if (lockTaken)
                        {
                            System.Threading.Monitor.Exit(_LockObj);
                        }
                    }

                    // In replay mode the index box is left to the user's selection.
                    if ((_DisplayMode == DisplayMode.LAST_ENTRY)&&(_DataBaseBinary.Simulator == false))
                    {
                        LB_INDEXRECORD.Text = idx.ToString();
                    }

                    // Before any event arrives idx is 0; a null result ends the tick here.
                    TDBbinSequenceRecord seqenceIndex = _DataBaseBinary.GetSequenceIndex(idx);

                    if (seqenceIndex == null)
                    {
                        return;
                    }

                // browse all ID elements
                foreach (ushort i in seqenceIndex.DRecords.Keys)
                {
                    // display

                    if (
                        ( _DisplayMode == DisplayMode.LAST_ENTRY ) 
                        || 
                        (_DataBaseBinary.Simulator == true)
                        ||
                        ((_DataBaseBinary.GetPauseResume() == true) && (_DisplayMode == DisplayMode.SELECTED_ENTRY))
                    )
                    {

                        if (_DTabPage.ContainsKey(i)) // already exists
                        {
                            // Only the selected tab is rebound; hidden tabs catch up on a later
                            // tick once they are selected.
                            if (_DTabPage[i] == _TC.SelectedTab) // this tab is selected 
                            {
                                try
                                {
                                    DataTable T;
                                    T =  _DataBaseBinary.TableofRecord(idx, i);
                                

                                // Rebinding happens only when TableofRecord returns a different
                                // table object, so the same table coming back leaves the grid's
                                // binding as it is.
                                if (T != null)
                                {
                                    // update content

                                   if(T != _DDataGridView[i].DataSource)
                                   {
                                        _DDataGridView[i].DataSource = T;
                                        foreach (DataGridViewColumn c in _DDataGridView[i].Columns)
                                        {
                                            c.ReadOnly = true;
                                        };
                                    
                                   }
                                }

                                }
                                catch(Exception exc)
                                {
                                     // A failure for one message id is reported and the loop goes
                                     // on with the next id.
                                     AppSettings.News(AppEnv.AppModule.DATA_BASE, " Cannot update DB Viewer table " + exc.ToString());
                                }
                            }
                        }
                        else // need to build a new one
                        {

                            // A tab is built only when the sequence has a table for this id; a
                            // null table leaves no tab, so a later tick tries again.
                            DataTable T = _DataBaseBinary.TableofRecord(idx, i);

                            if (T != null)
                            {

                                string strLabel;

                                // Binary devices label the tab with the class id and message id
                                // split out of the compound key, joined by "|"; other devices take
                                // the label from NMEAConfiguration.
                                if (_ObjDevice.DeviceMode == TDevice.EDeviceMode.E_DEVICE_MODE_BINARY)
                                {
                                    strLabel = TDataBase.UnCompoundClassId(i).ToString() + "|" + TDataBase.UnCompoundMsgId(i).ToString();
                                }else
                                {
                                    strLabel = _ObjDevice.NMEAConfiguration.GetCommandLabel( i );
                                }

                                TabPage objTabPage = new TabPage();

                                objTabPage.Text = strLabel; // display id in text
                                // The Tag carries the id that CM_ALL_FAV_Click and
                                // CM_SEL_FAV_Click cast back to ushort to find this grid.
                                objTabPage.Tag = i;
                                objTabPage.ContextMenuStrip = CM_FAVORITE_PAGE; // add a menu with favorite entry

                                Panel objTP = new Panel();
                                // The panel is sized from the tab and anchored to it, while the
                                // grid inside fills the panel by Dock.
                                objTP.Size = new Size(objTabPage.Width - 10, objTabPage.Height - 10);
                                objTP.Location = new Point(0, 0);
                                objTP.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;


                                DataGridView objDG = new DataGridView();
                                objDG.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;

                                objDG.ScrollBars = ScrollBars.Both;


                                objDG.Location = new Point(0, 0);
                                objDG.Anchor = AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;

                                objDG.DataSource = T;
                                objDG.Dock = DockStyle.Fill;
                                objDG.AllowUserToAddRows = false;


                                objTabPage.Controls.Add(objTP);
                                objTP.Controls.Add(objDG);


                                _TC.Controls.Add(objTabPage);

                                // An Add that throws, as on a duplicate key, is silently dropped
                                // here.
                                try
                                {
                                    _DDataGridView.Add(i, objDG);
                                }
                                catch
                                {
                                }

                                // In a new grid only the first column is set read-only, whereas
                                // the rebinding path marks every column.
                                if (objDG.Columns.Count > 0)
                                {
                                    objDG.Columns[0].ReadOnly = true;
                                }
                                _DTabPage.Add(i, objTabPage);

                                // Marks the id in the command tree as having data; ClearDBViewer
                                // unbolds them all.
                                List<ushort> boldIdList = new List<ushort>();
                                boldIdList.Add(i);
                                _SelectableBinaryCOmmand.BoldListId(boldIdList);
                            }



                        }
                    }
               }
           }
           catch (Exception exc)
          {
              AppSettings.News(AppEnv.AppModule.DATA_BASE,"TimerDGVUpdate_Tick: "+exc.ToString());
          }

           // Sits after the outer try, so it runs after a caught exception too, but not after the
           // early return on a missing sequence.
           FavoriteUpdate(false);
        }
        /// <summary>
        /// Handles the database's new-sequence event, which may arrive on another thread. Invoke
        /// runs the delegate on the UI thread and waits for it; the delegate stores index and count
        /// under _LockObj and, in LAST_ENTRY mode, writes the index box at once. Exceptions, such
        /// as Invoke on a form without a window handle, are logged at debug level and dropped.
        /// </summary>
        private void NewSequenceEvent(object sender, DBEventArgs e)
        {
            MethodInvoker methodInvoker = null;


            try
            {
                // A disposed form is skipped without invoking.
                if (this.IsDisposed == false)
                {
                    if (methodInvoker == null)
                    {
                        methodInvoker = new MethodInvoker(
                            delegate ()
                            {
                                bool lockTaken = false;

                                try
                                {
                                    System.Threading.Monitor.Enter(_LockObj, ref lockTaken); // safe section

                                    if (_DisplayMode == DisplayMode.LAST_ENTRY)
                                    {
                                        LB_INDEXRECORD.Text = e.SequenceIndex.ToString();
                                    }


                                    _LastSequenceIdx = e.SequenceIndex;
                                    _LastSequenceMax = e.SequenceMax;
                                }
                                finally
                                {
                                    if (lockTaken)
                                    {
                                        System.Threading.Monitor.Exit(_LockObj);
                                    }
                                }
                            });
                    }
                    this.Invoke(methodInvoker);
                }


            }
            catch (Exception ex) 
            {
                log.Debug (  "Exception in new sequence event handler.", ex);
            }
           
        }

        /// <summary>
        /// Refreshes NbRecords with the database Count, marshalling through Invoke when called off
        /// the UI thread; only the marshalled path catches and reports exceptions.
        /// </summary>
        void _TDataBaseLowLayer__CounterEvent(object sender, CounterEventArgs e)
        {
            MethodInvoker methodInvoker = null;
                        
                        if (InvokeRequired)
                        {
                            if (methodInvoker == null)
                            {
                                methodInvoker = new MethodInvoker(
                                   delegate()
                                   {
                                       try
                                       {
                                           RefreshNumberOfRecord(_DataBaseBinary.Count);
                                       }
                                       catch (Exception exc)
                                       {
                                            AppSettings.News(AppEnv.AppModule.DATA_BASE, "_TDataBaseLowLayer__CounterEvent "+exc.ToString());
                                       }
                                   }
                               );
                            }
                            this.Invoke(methodInvoker);
                        }
                        else
                        {
                            RefreshNumberOfRecord(_DataBaseBinary.Count); // directly update field value
                        }
        }

        /// <summary>
        /// Resets the view: both counters show 0, the tree is unbolded, every message tab is
        /// removed, the Favorite tab is put back and the default favorites are reloaded. The null
        /// checks let it run before Load has built these objects. The timer then rebuilds tabs from
        /// the next sequences.
        /// </summary>
        public void ClearDBViewer( )
        {
            RefreshNumberOfRecord(0);
            RefreshIndexRecord(0);

            if (_SelectableBinaryCOmmand != null)
                _SelectableBinaryCOmmand.UnBoldAll();

            if (_DTabPage != null)
                _DTabPage.Clear();
            if (_DDataGridView != null)
                _DDataGridView.Clear();

            if (_TC != null)
            {
                // Clearing drops the per-id tabs; _TBFavorite and its grid survive and are added
                // back.
                _TC.Controls.Clear();
                _TC.Controls.Add(_TBFavorite);
                _DataBaseBinary.FavoriteLoadDefault();
            }
        }

        /// <summary>
        /// Adds every row of the selected message tab to the favorites, one entry per row index,
        /// through FavoriteAddElements.
        /// </summary>
        private void CM_ALL_FAV_Click(object sender, EventArgs e)
        {
            // The Tag is the compound id stored when the timer built this tab.
            ushort ClassMsgId = (ushort)_TC.SelectedTab.Tag;
            int lineNumber;
            List<TDBFavorite.FavoriteEntry> FavoriteEntryList = new List<TDBFavorite.FavoriteEntry>();



            // AllowUserToAddRows is off, so RowCount counts data rows only, and rows 0 to
            // RowCount-1 are added. With 5 rows, rows 0 to 4 are added. With 0 rows the method
            // returns without adding anything.
            lineNumber = _DDataGridView[ClassMsgId].RowCount;

            if (lineNumber == 0)
            {
                return;
            }

            for (int cnt = 0; cnt < lineNumber; cnt++)
            {
                FavoriteEntryList.Add(new TDBFavorite.FavoriteEntry(ClassMsgId, cnt, _ObjDevice));
            }
            _DataBaseBinary.FavoriteAddElements(FavoriteEntryList);
        }

        /// <summary>
        /// Covers three cases. Selected cells without whole rows, on a multiplied id
        /// (IsMultiplicity above 0), give one entry per cell with its column name. Whole rows on an
        /// id whose IsMultiplicity is -1 give one entry per row. Whole rows on any other id give
        /// one entry per cell of each row, so two selected rows of a 5-column table give 10
        /// entries.
        /// </summary>
        private void CM_SEL_FAV_Click(object sender, EventArgs e)
        {
            ushort ClassMsgId = (ushort)_TC.SelectedTab.Tag;


            List<TDBFavorite.FavoriteEntry> FavoriteEntryList = new List<TDBFavorite.FavoriteEntry>();

            DataGridViewSelectedRowCollection selectedRows = _DDataGridView[ClassMsgId].SelectedRows;

            if (selectedRows.Count == 0) // no lines selected
            {
                if ((_DDataGridView[ClassMsgId].SelectedCells.Count > 0)&&(_DataBaseBinary.IsMultiplicity(ClassMsgId)>0)) // cells are selected
                {
                    foreach (DataGridViewCell c in _DDataGridView[ClassMsgId].SelectedCells)
                    {
                        // The column name comes from the bound DataTable at the cell's column
                        // index, as the grid columns are generated from that table.
                        FavoriteEntryList.Add(new TDBFavorite.FavoriteEntry(ClassMsgId, c.RowIndex,_ObjDevice,((DataTable)_DDataGridView[ClassMsgId].DataSource).Columns[c.ColumnIndex].ColumnName));
                    }
                }
                else // no cells selected, no sense to add the entire table into favorite
                {
                    return;
                }
            }
            else
            {
                // process selected rows (entirely or just a cell)
                foreach (DataGridViewRow r in selectedRows)
                {

                    if (_DataBaseBinary.IsMultiplicity(ClassMsgId)==-1) // id is not multipled, add row into favorite
                    {
                        FavoriteEntryList.Add(new TDBFavorite.FavoriteEntry(ClassMsgId, r.Index, _ObjDevice));

                    }
                    else // message is multipled, keep only selected cell for favorite list
                    { 
                        for (int cnt = 0; cnt < r.Cells.Count; cnt++)
                        {
                            FavoriteEntryList.Add(new TDBFavorite.FavoriteEntry(ClassMsgId, r.Index, _ObjDevice, ((DataTable)_DDataGridView[ClassMsgId].DataSource).Columns[r.Cells[cnt].ColumnIndex].ColumnName));
                        }
                    }

                }
            }
            _DataBaseBinary.FavoriteAddElements(FavoriteEntryList);
        }

        /// <summary>
        /// FavoriteSaveAsDefault writes the default favorite list; a false result shows an error
        /// naming FavoriteDefault.xml.
        /// </summary>
        private void TBS_SaveAsDefault_Click(object sender, EventArgs e)
        {
            if (_DataBaseBinary.FavoriteSaveAsDefault() == false)
            {
                MessageBox.Show("FavoriteDefault.xml is not accessible or corrupted, please check your file", "FAVORITE", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
        }

        /// <summary>
        /// Reloads the same default list that Load and ClearDBViewer use.
        /// </summary>
        private void TSB_RestoreDefault_Click(object sender, EventArgs e)
        {
            if (_DataBaseBinary.FavoriteLoadDefault() == false)
            {
                MessageBox.Show("FavoriteDefault.xml is not accessible or corrupted, please check your file", "FAVORITE", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

        }

        /// <summary>
        /// The user picks an XML target; cancelling does nothing, and a failed FavoriteSave shows
        /// an error naming the file.
        /// </summary>
        private void TSB_SaveFavorites_Click(object sender, EventArgs e)
        {
            // build a dialog
            SaveFileDialog SaveF = new SaveFileDialog();

            SaveF.InitialDirectory = @"c:\";
            SaveF.Filter = "xml files (*.xml)|*.xml|All files (*.*)|*.*";
            SaveF.FilterIndex = 1;
            SaveF.RestoreDirectory = true;
            if (SaveF.ShowDialog() == DialogResult.OK)
            {
                if (_DataBaseBinary.FavoriteSave(SaveF.FileName) == false)
                {
                    MessageBox.Show(SaveF.FileName + " is not accessible or corrupted, please check your file", "FAVORITE", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }

        }

        /// <summary>
        /// Loads favorites from the chosen file; cancelling does nothing, and a failed load shows
        /// an error naming the file.
        /// </summary>
        private void TSB_OpenFavoriteFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog1 = new OpenFileDialog();

            openFileDialog1.InitialDirectory = @"c:\";
            openFileDialog1.Filter = "xml files (*.xml)|*.xml|All files (*.*)|*.*";
            openFileDialog1.FilterIndex = 1;
            openFileDialog1.RestoreDirectory = true;

            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                if (_DataBaseBinary.FavoriteLoad(openFileDialog1.FileName) == false)
                {
                    MessageBox.Show(openFileDialog1.FileName + " is not accessible or corrupted, please check your file", "FAVORITE", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }

        }




        /// <summary>
        /// Saves the database buffer under a suggested name made of the device name without spaces,
        /// an underscore, and the current time in invariant "G" format with slashes, spaces and
        /// colons turned into underscores, plus ".db". A failed SaveBuffer shows an error and
        /// leaves the status label; success puts the file name in TSSL_News.
        /// </summary>
        private void TSB_START_RECORD_Click(object sender, EventArgs e)
        {
            SaveFileDialog SaveD = new SaveFileDialog();
            // Desciption du répertoire logging
            SaveD.InitialDirectory = Tools.AppSettings.Settings.User.LogPath;

            SaveD.Filter = "db files (*.db)|*.db|All files (*.*)|*.*";
            SaveD.FilterIndex = 1;
            SaveD.RestoreDirectory = true;

            SaveD.FileName = _ObjDevice.DeviceName.Replace(" ","")+"_"+ DateTime.Now.ToString("G", CultureInfo.InvariantCulture).Replace("/","_").Replace(" ","_").Replace(":","_") + ".db";
            // CheckFileExists off lets a new file name be chosen, while CheckPathExists still
            // requires an existing folder.
            SaveD.CheckFileExists = false;
            SaveD.CheckPathExists = true;
            if (SaveD.ShowDialog() == DialogResult.OK)
            {

                if(_DataBaseBinary.SaveBuffer(SaveD.FileName)==false)
                {
                    MessageBox.Show("Cannot access to " + SaveD.FileName, "DATA BASE", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                TSSL_News.Text = "Last Record: "+ Path.GetFileName(SaveD.FileName);

            }
        }

        /// <summary>
        /// Reads the sequence index text from column 7 of each selected favorite row, removes those
        /// indexes from the database and forces a favorite refresh. Only whole selected rows count;
        /// a cell selection alone does nothing.
        /// </summary>
        private void removeSelectedElementsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            List<ulong> SequenceIndexList = new List<ulong>();

            DataGridViewSelectedRowCollection selectedRows = _DgvFavorite.SelectedRows;

            if (selectedRows.Count == 0) // no lines selected
            {
                return;
            }

            // process selected rows (entirely or just a cell)
            foreach (DataGridViewRow r in selectedRows)
            {
                SequenceIndexList.Add(ulong.Parse((string)r.Cells[7].Value));
            }
            _DataBaseBinary.RemoveIndex(SequenceIndexList);
            FavoriteUpdate(true);
        }

        /// <summary>
        /// RemoveAll is followed by a forced refresh so the Favorite grid empties even in
        /// SELECTED_ENTRY mode.
        /// </summary>
        private void removeAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _DataBaseBinary.RemoveAll();
            FavoriteUpdate(true);
        }

        private void TSB_RECORD_IN_LIVE_Click(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// Writes UID into the index box on the UI thread, waiting for it through Invoke when
        /// needed; before the window handle exists it does nothing.
        /// </summary>
        private void RefreshIndexRecord(ulong UID)
        {
            MethodInvoker methodInvoker = null;
            if (IsHandleCreated)
            {
                if (InvokeRequired)
                {
                    if (methodInvoker == null)
                    {
                        methodInvoker = new MethodInvoker(
                            delegate ()
                            {
                                LB_INDEXRECORD.Text = UID.ToString();
                            });
                    }
                    Invoke(methodInvoker);
                }
                else
                {
                    LB_INDEXRECORD.Text = UID.ToString();
                }
            }
        }


        /// <summary>
        /// Same marshalling as the overload above, but shows the database's SelectSequenceIndex.
        /// </summary>
        private void RefreshIndexRecord()
        {
            MethodInvoker methodInvoker = null;
            if (IsHandleCreated)
            {
                if (InvokeRequired)
                {
                    if (methodInvoker == null)
                    {
                        methodInvoker = new MethodInvoker(
                            delegate ()
                            {
                                LB_INDEXRECORD.Text = _DataBaseBinary.SelectSequenceIndex.ToString();
                            });
                    }
                    Invoke(methodInvoker);
                }
                else
                {
                    LB_INDEXRECORD.Text = _DataBaseBinary.SelectSequenceIndex.ToString();
                }
            }
        }

        /// <summary>
        /// Parses the index box into SelectSequenceIndex and writes back the value the property
        /// returns, so the box shows what the database holds. Text that is not a valid ulong, such
        /// as empty, negative or above ulong.MaxValue, throws at Parse and leaves both the box and
        /// the selection unchanged.
        /// </summary>
        private void CatchIndexRecord()
        {
            try
            {
                ulong UID = ulong.Parse(LB_INDEXRECORD.Text);
                _DataBaseBinary.SelectSequenceIndex = UID;

                LB_INDEXRECORD.Text = _DataBaseBinary.SelectSequenceIndex.ToString();
            }
            catch (Exception)
            {
            };
        }

        /// <summary>
        /// Writes MAX into NbRecords on the UI thread; before the window handle exists it does
        /// nothing.
        /// </summary>
        private void RefreshNumberOfRecord(ulong MAX)
        {
            MethodInvoker methodInvoker = null;

            if (IsHandleCreated)
            {
                if (InvokeRequired)
                {
                    if (methodInvoker == null)
                    {
                        methodInvoker = new MethodInvoker(
                            delegate ()
                            {


                                NbRecords.Text = MAX.ToString();
                            });
                    }
                    Invoke(methodInvoker);
                }
                else
                {
                    NbRecords.Text = MAX.ToString();

                }
            }
        }
        /// <summary>
        /// Shows one less than Count, unlike the overload above, which shows the value it is given.
        /// </summary>
        private void RefreshNumberOfRecord()
        {
            MethodInvoker methodInvoker = null;
            if (IsHandleCreated)
            {
                if (InvokeRequired)
                {
                    if (methodInvoker == null)
                    {
                        methodInvoker = new MethodInvoker(
                            delegate ()
                            {


                                NbRecords.Text = (_DataBaseBinary.Count - 1).ToString();
                            });
                    }
                    Invoke(methodInvoker);
                }
                else
                {
                    NbRecords.Text = (_DataBaseBinary.Count - 1).ToString();

                }
            }
        }

        /// <summary>
        /// The stream group is disabled during the step. The first call shows the value returned by
        /// SelectNextSequence; the second overwrites it with SelectSequenceIndex, so the box ends
        /// with the database's current selection.
        /// </summary>
        private void TSB_NEXT_Click(object sender, EventArgs e)
        {
            GB_StreamControl.Enabled = false;
            RefreshIndexRecord(_DataBaseBinary.SelectNextSequence());
            RefreshIndexRecord( );
            GB_StreamControl.Enabled = true;

        }

        /// <summary>
        /// Same two-step display as TSB_NEXT_Click, moving back one sequence.
        /// </summary>
        private void TSB_PREVIOUS_Click(object sender, EventArgs e)
        {
            GB_StreamControl.Enabled = false;
            RefreshIndexRecord(_DataBaseBinary.SelectPreviousSequence());
            RefreshIndexRecord();
            GB_StreamControl.Enabled = true;
        }
       


        /// <summary>
        /// Rebinds the selected tab to the database's selected sequence: a message tab reloads its
        /// grid through TableofRecord and repaints, and the Favorite tab, once its grid exists,
        /// gets the favorite table for that sequence. A null table keeps the current binding;
        /// exceptions are reported through AppSettings.News.
        /// </summary>
        private void RefreshCurrentDB_()
        {
            TabPage CurTP = _TC.SelectedTab;
            if (CurTP != null)
            {
                if (String.Compare(CurTP.Text, "Favorite") != 0)
                {
                    // The Tag holds the compound id that keys both dictionaries.
                    ushort ClassID = (ushort)CurTP.Tag;

                    DataTable T;
                    try
                    {
                        if ((T = _DataBaseBinary.TableofRecord(ClassID, _DataBaseBinary.SelectSequenceIndex)) != null)
                        {

                            _DDataGridView[ClassID].DataSource = T;
                            foreach (DataGridViewColumn c in _DDataGridView[ClassID].Columns)
                            {
                                c.ReadOnly = true;
                            }
                            _DDataGridView[ClassID].Columns[0].ReadOnly = true;
                            _DDataGridView[ClassID].Refresh();
                            _DTabPage[ClassID].Refresh();

                        }
                    }
                    catch(Exception exc)
                    {
                        AppSettings.News(AppEnv.AppModule.DATA_BASE, " Cannot update DB Viewer table with index"+ exc.ToString());
                    }



                }
                else
                {
                    if (_DgvFavorite != null)
                    {
                        _DgvFavorite.DataSource = _DataBaseBinary.TableofFavorite(_DataBaseBinary.SelectSequenceIndex);

                        foreach (DataGridViewColumn c in _DgvFavorite.Columns)
                        {
                            c.ReadOnly = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Works only in replay mode: creates a text file in the best log path, has
        /// TableofFavoriteExport write the favorites into it, closes it and shows the path. If the
        /// file cannot be created the error is shown and nothing is exported; outside replay the
        /// button does nothing.
        /// </summary>
        private void TSB_EXPORT_FAVORITE_CVS_Click(object sender, EventArgs e)
        {
            if(_DataBaseBinary.Simulator == true)
            {
                string fullPath;

                // The name is day, month, hour on the 12-hour clock, minutes and seconds, followed
                // by "_favorite.txt".
                fullPath = Path.Combine(Tools.AppSettings.GiveBestLogPath(), DateTime.Now.ToString("dd_MM_hh_mm_ss") + "_favorite.txt"); // folder name

                try
                {
                    _ExportFavoriteTextStream = File.CreateText(fullPath);
                }
                catch (Exception exc)
                {
                    System.Windows.Forms.MessageBox.Show("Cannot create Favorite export into \n"+ fullPath+ "\n"+ exc.ToString());
                    return;
                }

                _DataBaseBinary.TableofFavoriteExport(0,0,_ExportFavoriteTextStream);

                _ExportFavoriteTextStream.Close();

                System.Windows.Forms.MessageBox.Show("Favorites values has been exported into file \n " + fullPath);


            }
        }
    }
}
