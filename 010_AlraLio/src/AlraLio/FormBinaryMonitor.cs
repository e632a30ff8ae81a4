/*
 * Shows one device's binary serial protocol in a monitor window: the device's filter calls
 * writeMessage with index ranges, and writeMessage moves the work onto the UI thread and adds one
 * row per buffered message to the list box. A row can be decoded by double-clicking it, or live
 * while "follow last frame" is on and its key matches the decoding combo; the list view layout
 * comes from the device's XML output payload description. The command tab gathers one value per
 * field, has the device encode them, and frames the bytes with sync, ids, length and a two-byte
 * checksum before writing them to the serial port. Two filter trees, one per tab, pass
 * class/message id keys to the device filter. The constructor calls its initialisers in an order
 * that later steps depend on. Closing the window is cancelled and, unless the MDI parent is
 * closing, becomes HidePanel.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.Remoting;
using System.IO;

namespace AlraLio
{
    /// <summary>
    /// Implements Binary Monitor form.
    /// </summary>
    public partial class FormBinaryMonitor : Form
    {
        #region Public constants
        /// <summary>
        /// Max size table of message serial port received
        /// </summary>
        private const int nMaxLenghtTBSerialMes = 100000;
        
        /// <summary>
        /// Size of elements removed from serial message
        /// </summary>
        private const int nNumCharRemove = 10000;
        
        /// <summary>
        /// Width of columns: "Label", "Value" in ListViewFIeldPayload
        /// </summary>
        private const int WIDTH_COLUMN_LISTVIEW_FIELD_PAYLOAD = 80;

        /// <summary>
        /// Position of Sync1 in the structure of command of Ste.
        /// </summary>
        private const int STRUCT_COM_POS_SYNC_1 = 0;

        /// <summary>
        /// Position of Sync2 in the structure of command of Ste.
        /// </summary>
        private const int STRUCT_COM_POS_SYNC_2 = 1;
        
        /// <summary>
        /// Position of Class Id in the structure of command of Ste.
        /// </summary>
        private const int STRUCT_COM_POS_CLASS_ID = 2;

        /// <summary>
        /// Position of Msg Id in the structure of command of Ste.
        /// </summary>
        private const int STRUCT_COM_POS_MSG_ID = 3;
        
        /// <summary>
        /// Position of length (1) in the structure of command of Ste.
        /// </summary>
        private const int STRUCT_COM_POS_LENGTH_1 = 4;
        
        /// <summary>
        /// Position of Length(2) in the structure of command of Ste.
        /// </summary>
        private const int STRUCT_COM_POS_LENGTH_2 = 5;
        
        /// <summary>
        /// Position of the init of payload in the structure of command of Ste.
        /// </summary>
        private const int STRUCT_COM_POS_INIT_PAYLOAD = 6;

        /// <summary>
        /// Hexadecimal format identifier
        /// </summary>
        public const string HEXA_FORMAT = "[HEX]";

        #endregion

        #region Private variables
        /// <summary>
        /// Logger bound in the constructor to the device's log view form; the command building and
        /// sending path writes its warnings and errors here, while the other paths report through
        /// AppSettings.News.
        /// </summary>
        private AlraLio.Data.TLogView objLogView;
        
        /// <summary>
        /// The Device that is binded to this form.
        /// </summary>
        private AlraLio.Data.TDevice objDevice;

        /// <summary>
        /// List of payload in xml file (structured to work)
        /// </summary>
        private List<DecodePayloadBinary.TPayloadXmlStruct> lstPayloadStruct;

        /// <summary>
        /// map between the index of combobox and the Bin messages KEY
        /// </summary>
        private Dictionary<int, UInt16> CbIndBinMsgKeyDictionary;

        /// <summary>
        /// Dictionary to decode the Bin message in message view
        /// </summary>
        private Dictionary<UInt16,String> BinMsgDictionary;

        /// <summary>
        /// String of input message, used to decode payload in the right way
        /// </summary>
        private string strcbClassMsgIdNameCommand;

        /// <summary>
        /// Text of the entry selected in cbClassMsgIdSend, in the "class - msg - name" form;
        /// btnSendBinaryCom_Click splits it again to get the hex ids, so a send goes ahead only
        /// when it splits into exactly three parts.
        /// </summary>
        private string strcbClassMsgId;

        
        /// <summary>
        /// Bool variable to manage the refresh form bin payload decoded for the last frame received:
        /// 'true' means follow the last frame received on port serial
        /// 'false' means user choose some frame in list view
        /// </summary>
        private bool RefreshBinDecodingOnLastFrame;


        /// <summary>
        /// Correspond to the Key of comobobox selected
        /// </summary>
        private UInt16 SelectedCbMsgKey;

        /// <summary>
        /// Tree view for Binary Dynamic filter messages 
        /// </summary>
        private TFormFilterUtility.TreeViewBinaryFilter trBinDynFilterTree;

        /// <summary>
        /// Tree view for Binary Dynamic filter messages view
        /// </summary>
        private TFormFilterUtility.TreeViewBinaryFilter trBinMsgViewFilterTree;

        // event
        public delegate void DelHideFormEventHandler();
        /// <summary>
        /// Raised only by HidePanel and invoked there without a null check, so it relies on the
        /// handler the constructor attaches.
        /// </summary>
        private event DelHideFormEventHandler _eventHideForm;

        /// <summary>
        /// Counts the E_EVT_OVERFLOW_REDRAW_BIN_MONITOR events handled by writeMessage.
        /// </summary>
        private int nbCountOflw;

        /// <summary>
        /// Number of oldest rows removed from the list box after each overflow redraw; copied once
        /// from the device filter in the constructor, and a value of zero skips the trim.
        /// </summary>
        private int nbItemToDelete;

        /// <summary>
        /// Backing value of DynFilterStatus; initializeTreeViewClassMsgId sets it to true, and no
        /// other code in this form assigns it.
        /// </summary>
        private bool IsDynFilterEmpty;
        #endregion

        #region  Public variables and event

        /// <summary>
        /// Status of BinDynFilter: (true, mean it is empty)
        /// </summary>
        public bool DynFilterStatus 
        {
            get { return IsDynFilterEmpty; }
        }

        #endregion

        /// <summary>
        /// Maps each filter tab page to the tree placed on it, so the shared filter toolbar acts on
        /// whichever tab is selected; initializeTreeViewClassMsgId adds one entry per tab.
        /// </summary>
        private Dictionary<TabPage, TFormFilterUtility.TreeViewBinaryFilter> TabDictionary = new Dictionary<TabPage, TFormFilterUtility.TreeViewBinaryFilter>();

        /// <summary>
        /// Back color for fields whose label contains HEXA_FORMAT, used for command grid rows and
        /// for the cells of the decoding list view.
        /// </summary>
        private Color HEXA_LINE_BACK_COLOR = Color.LightGreen;

        #region Private functions
        /// <summary>
        /// Initilaize the form
        /// </summary>
        public FormBinaryMonitor(AlraLio.Data.TDevice objDeviceIn)
        {
            // Must come first: every later step reads or fills designer controls.
            InitializeComponent();

            objDevice = objDeviceIn;
            // Assigns an empty handler to the device's EventDelBinMsgError; the status bar error
            // count is wired separately in FormBinaryMonitor_Load.
            objDevice.EventDelBinMsgError = delegate(int nbMsgError)
            {
                // Do nothing here
            };

            // Puts a TInitCmd control, built from the device name, into the panel placed next to
            // the view controls.
            this.panelCtrls.Controls.Add(new TInitCmd(this.objDevice.DeviceName));

            // Logger
            objLogView = new AlraLio.Data.TLogView();
            // Points the local logger at the log view form the device uses, so this window's log
            // lines appear in the device's log.
            objLogView.setFormLogView(objDevice.ObjLogView.ObjFormLogView);

            // Initialize the TreeView for the DynamicFilter
            trBinDynFilterTree = new TFormFilterUtility.TreeViewBinaryFilter(objDevice.DeviceName, true);
            // initializeTreeViewClassMsgId also creates lstPayloadStruct, which
            // InitializeBinMessagesDictionary fills by ref further down, so the tree setup must
            // stay ahead of that call.
            initializeTreeViewClassMsgId(trBinDynFilterTree, tabBinDynFilter);
            

            // Initialize the TreeView for the MessageViewFilter
            trBinMsgViewFilterTree = new TFormFilterUtility.TreeViewBinaryFilter(objDevice.DeviceName, true);
            // Second tree, registered under the message view tab; btBinUpdateDynFilter_Click
            // chooses which tree to apply from the selected tab.
            initializeTreeViewClassMsgId(trBinMsgViewFilterTree, tabMsgViewFilter);
            

            //Initially None of the nodes are selected
            InitializeDynBinaryFilter();
            
            //Initially None of the nodes are selected
            InitializeBinMsgViewFilter();
            
            // To initialize Dictionary (ClassId, MsgId, NameCommmand)
            InitializeBinMessagesDictionary();

            // To initialize Combobox to decode Bin messages
            initializeCbDecodingClassMsgId();

            // To Enable refresh of Binary decoding on last fram received
            RefreshBinDecodingOnLastFrame = true;
            // Setting Checked fires cbFollowLastFrame_CheckedChanged, which writes the same value
            // to RefreshBinDecodingOnLastFrame, so the field and the box agree.
            cbFollowLastFrame.Checked = true;

            // To initialize Combobox to send Bin commands
            initializecbSendClassMsgId();

            // Buttons begin in the running state: Start and Play off, Stop and Pause on, Save off
            // until Stop; tsBt_Start_Click restores this same pattern.
            tsBt_Play.Enabled = false;
            tsBt_Pause.Enabled = true;
            tsBt_Start.Enabled = false;
            tsBt_Stop.Enabled = true;
            tsBt_SaveBinLog.Enabled = false;

            // Copied as a plain int, so writeMessage uses this value for the life of the form.
            nbItemToDelete = objDevice.objDynBinFilter.GetNbMsgDelete;

            // Makes the raise of _eventHideForm in HidePanel hide this window.
            _eventHideForm += new DelHideFormEventHandler(FormBinaryMonitor__eventHideForm);
        }

        /// <summary>
        /// Hides rather than closes, so the controls and list contents remain for the next
        /// ShowPanel.
        /// </summary>
        void FormBinaryMonitor__eventHideForm()
        {
            this.Visible = false;
        }

        /// <summary>
        /// Every close request is cancelled, so a user close never disposes the form.
        /// </summary>
        private void onFormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = true;

            // When the MDI parent is closing, HidePanel is not called, so the filter stays running
            // and this form stays subscribed.
            if (e.CloseReason != CloseReason.MdiFormClosing)
            {
                // Detaches from the filter, stops it and hides the window.
                this.HidePanel();
            }
        }

        /// <summary>
        /// Calls when this form is load
        /// </summary>
        private void FormBinaryMonitor_Load(object sender, EventArgs e)
        {
            tsDeviceName.Text = objDevice.DeviceName;
            
            // When the device has no port controller, the designer's default text "COM" stays in
            // the status bar.
            if (this.objDevice.portCtrl != null)
            {
                this.tsSerialPortNumber.Text = this.objDevice.portCtrl.StrNameCom;
            }

            // Initialize invoke function
            objDevice.eventDelBinMsgError += new AlraLio.Data.TDevice.DelBinMsgError(BinErrorMessage);

            // Starts the filter on first load and attaches BinErrorMessage; ShowPanel calls Run
            // again each time the panel is shown.
            objDevice.objDynBinFilter.Run();
        }
        #endregion
        #region Public functions
        /// <summary>
        /// Show Panel as non-modal
        /// </summary>
        public void ShowPanel()
        {
            // Each call adds one subscription of the device's form's writeMessage, so calls should
            // be balanced by HidePanel, which removes one; otherwise writeMessage runs once for
            // each extra subscription.
            Filter pFilter = objDevice.objDynBinFilter;
            pFilter.EventRefreshFormBinMonitor += new DelRefreshFormBinMonitorEventHandler(objDevice.formBinaryMonitor.writeMessage);

            // Restarts the filter that HidePanel stopped, then shows the window.
            objDevice.objDynBinFilter.Run();

            this.Visible = true;
        }

        /// <summary>
        /// Hide Panel
        /// </summary>
        public void HidePanel()
        {
            // A new delegate built from the same target and method removes the earlier
            // subscription, because delegate equality compares target and method.
            Filter pFilter =objDevice.objDynBinFilter;
            pFilter.EventRefreshFormBinMonitor -= new DelRefreshFormBinMonitorEventHandler(objDevice.formBinaryMonitor.writeMessage);

            // With the handler removed and the filter stopped, the window is then hidden through
            // _eventHideForm.
            objDevice.objDynBinFilter.Stop();

            _eventHideForm();
        } 

        /// <summary>
        /// Called by the filter to refresh the binary messages view
        /// </summary>
        public void writeMessage(Filter.EnumEvent evt_filter, int num1, int num2, int timerid)
        {
            // The filter may call this from another thread, so the work is queued with BeginInvoke
            // onto the UI thread and the caller does not wait; num1 and num2 are the range bounds
            // passed to GetBinaryMessagesInRange. An ObjectDisposedException from a disposed form
            // is swallowed and that callback is dropped.
            try
            {
                this.BeginInvoke(new MethodInvoker(delegate()
                {
                    // A fresh list for each event; GetBinaryMessagesInRange fills it by ref.
                    List<TBinaryMessage> lstMessages = new List<TBinaryMessage>();

                    switch (evt_filter)
                    {
                        // Plain refresh: add the range and allow live decoding of the selected
                        // message type.
                        case Filter.EnumEvent.E_EVT_REFRESH_BIN_MONITOR:
                            objDevice.objDynBinFilter.GetBinaryMessagesInRange(num1, num2, ref lstMessages);
                            AppendMessages(lstMessages, true);
                            break;

                        case Filter.EnumEvent.E_EVT_OVERFLOW_REDRAW_BIN_MONITOR:
                            // Overflow redraw: add the range, log its bounds, then trim
                            // nbItemToDelete oldest rows. For example, 12 rows plus 3 new messages
                            // with nbItemToDelete 10 leaves 5 rows.
                            nbCountOflw++;
                            objDevice.objDynBinFilter.GetBinaryMessagesInRange(num1, num2, ref lstMessages);
                            AppSettings.News(AppEnv.AppModule.MONITOR, "Bin mon. Evt ovflw; start = " + num1.ToString() + " stop = " + num2.ToString());
                            AppendMessages(lstMessages, true);
                            if (nbItemToDelete != 0)
                            {
                                RemoveItemsInListBox(nbItemToDelete);
                            }
                            break;

                        // Filtered redraw adds the rows with RefreshBinDecode false, so the
                        // decoding panel is not touched.
                        case Filter.EnumEvent.E_EVT_REFRESH_FILTERED_BIN_MONITOR:
                            objDevice.objDynBinFilter.GetBinaryMessagesInRange(num1, num2, ref lstMessages);
                            AppendMessages(lstMessages, false);
                            break;

                        default:
                            break;
                    }
                }));
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// Shows the number of binary messages in error
        /// </summary>
        public void BinErrorMessage(int NbErr)
        {
            // Invoke, unlike the BeginInvoke in writeMessage, blocks the calling thread until the
            // UI thread has set the warning icon and the count text.
            this.Invoke(new MethodInvoker(delegate()
            {
                tsMsgErrorStatus.Image = AlraLio.Properties.Resources.warning1;
                tsMsgErrorStatus.Text = string.Format("Msg Errors: {0}", NbErr);
            }));
        }
        #endregion

        #region Binary messages view
        /// <summary>
        /// Appends the messages to the binary messages view
        /// </summary>
        private void AppendMessages(List<TBinaryMessage> AppendList, bool RefreshBinDecode)
        {
            string strLine;
            string strError;

            // BeginUpdate/EndUpdate wrap the whole batch so the list box repaints once rather than
            // once per row.
            lbBinMessageView.BeginUpdate();

            foreach (TBinaryMessage objMsg in AppendList)
            {
                // Reset for every message, so a message whose key is missing from BinMsgDictionary
                // still adds a row that is empty or just " > NACK".
                strLine = "";
                try
                {
                    // Each row reads "HH:mm:ss.fff     [0xC 0xM]     Name".
                    // lbBinMessageView_DoubleClik expects the row to end with the name written so.
                    strLine = string.Format("{0}     [0x{1} 0x{2}]     {3}", objMsg.MessageTime.ToString("HH:mm:ss.fff"), objMsg.ClassId, objMsg.MessageId, BinMsgDictionary[objMsg.Key]);
                }
                catch (KeyNotFoundException)
                {
                    // Logs the missing key; the row is still added below, keeping one row per
                    // message.
                    strError = string.Format(vecMessages[(int)EnumMessage.E_ERR_KEY_NOT_FOUND_EXCEPTION], objMsg.Key);
                    AppSettings.News(AppEnv.AppModule.MONITOR, strError);
                }

                // This suffix has to match the one lbBinMessageView_DoubleClik rebuilds for its
                // EndsWith check.
                if (objMsg.AckNack == TBinaryMessage.EAckNack.E_NACK)
                {
                    strLine += " > NACK";
                }

                lbBinMessageView.Items.Add(strLine);
                // Keeps the newest row scrolled into view and selected after each add.
                lbBinMessageView.TopIndex = lbBinMessageView.Items.Count - 1;
                lbBinMessageView.SelectedIndex = lbBinMessageView.Items.Count - 1;

                // Live decoding needs all three: the caller allows it, following is on, and the
                // message key equals SelectedCbMsgKey. For example, with key K selected in
                // cbClassMsgId, only messages with key K redraw the decoding panel.
                if (RefreshBinDecode && RefreshBinDecodingOnLastFrame && SelectedCbMsgKey == objMsg.Key)
                {
                    RedrawBinDecodingForm(objMsg);
                }
            }

            lbBinMessageView.EndUpdate();
        }

        /// <summary>
        /// Removes the first items of the binary messages view
        /// </summary>
        private void RemoveItemsInListBox(int NbItemsToDelete)
        {
            // Removes up to NbItemsToDelete rows from the top, and the Count test in the loop
            // stops it early; for example, 5 rows with 10 to delete leaves an empty list.
            lbBinMessageView.BeginUpdate();

            if (lbBinMessageView.Items.Count != 0)
            {
                for (int i = 0; i < NbItemsToDelete && lbBinMessageView.Items.Count > 0; i++)
                {
                    lbBinMessageView.Items.RemoveAt(0);
                }
            }

            lbBinMessageView.EndUpdate();
        }

        /// <summary>
        /// Decodes the message selected in the binary messages view
        /// </summary>
        private void lbBinMessageView_DoubleClik(object sender, EventArgs e)
        {
            int nIndex = 0;
            TBinaryMessage objMsg;
            string[] vecFields;
            char[] vecSeparators = new char[] { ' ' };

            // Double-clicking turns following off, so live messages no longer overwrite the chosen
            // decoding; the box is unchecked to match.
            RefreshBinDecodingOnLastFrame = false;
            cbFollowLastFrame.Checked = false;

            // The row position is used as an index into the filter's message buffer, so the decode
            // depends on rows and buffer entries being in the same order.
            nIndex = lbBinMessageView.SelectedIndex;
            // A well-formed row splits into at least time, "[0xC", "0xM]" and the first word of
            // the name; fewer than 4 tokens, or no selection, ends the handler.
            vecFields = lbBinMessageView.Text.Split(vecSeparators, StringSplitOptions.RemoveEmptyEntries);

            if (nIndex < 0 || vecFields.Length < 4)
            {
                return;
            }

            // Fetches the buffered message at the row's index; the name check below catches the
            // case where the row and the buffer entry differ.
            objMsg = objDevice.objDynBinFilter.GetBinaryMessage(nIndex);

            // A row whose name differs from the buffered message's name is logged and not decoded.
            // The row must end as AppendMessages wrote it: the name, which may hold spaces, after
            // five spaces, then " > NACK" for a NACK.
            if (!lbBinMessageView.Text.EndsWith("     " + BinMsgDictionary[objMsg.Key] + (objMsg.AckNack == TBinaryMessage.EAckNack.E_NACK ? " > NACK" : "")))
            {
                // vecFields[3] is only the first word of the row's name; it is logged next to the
                // buffered message's ids and name.
                AppSettings.News(AppEnv.AppModule.MONITOR, string.Format("Decode > line = {0} Text = {1} msg: {2} {3} {4}", nIndex.ToString(), vecFields[3], objMsg.ClassId, objMsg.MessageId, BinMsgDictionary[objMsg.Key]));
                return;
            }

            try
            {
                // Selects the decoding combo entry by rebuilding its exact text, which raises
                // onSelIndexChangedcbClassMsgId so the list view is rebuilt before
                // RedrawBinDecodingForm fills it. IndexOf gives -1 when no entry matches, and -1
                // clears the selection rather than throwing.
                cbClassMsgId.SelectedIndex = cbClassMsgId.Items.IndexOf(string.Format(vecMessages[(int)EnumMessage.E_CLASS_MSG_ID_NAMECOMMAND], objMsg.ClassId, objMsg.MessageId, BinMsgDictionary[objMsg.Key]));
            }
            catch
            {
                // Reached only through an exception, which ends the decode.
                string strError = string.Format(vecMessages[(int)EnumMessage.E_ERR_SELECT_INDEX_IN_CB_LIST], "Index not found in combo box");
                AppSettings.News(AppEnv.AppModule.MONITOR, strError);
                return;
            }

            // Fills the list view first, then shows the raw bytes only when the message holds
            // them.
            RedrawBinDecodingForm(objMsg);

            if (objMsg.GetBinaryData != null)
            {
                ShowBinaryData(objMsg);
            }
        }

        /// <summary>
        /// Shows the raw frame of the message
        /// </summary>
        private void ShowBinaryData(TBinaryMessage objMsgIn)
        {
            // Renders the frame as ">> " followed by two-digit uppercase hex bytes, each with a
            // trailing space; for example, bytes 0xAA and 0x0F give ">> AA 0F ".
            byte[] vecData = objMsgIn.GetBinaryData;

            // Cleared and recolored on each call so no earlier frame stays on screen.
            rtbFrameReceived.Clear();
            rtbFrameReceived.ForeColor = Color.Blue;
            rtbFrameReceived.BackColor = Color.White;
            rtbFrameReceived.Text = ">> ";

            for (int i = 0; i < vecData.Length; i++)
            {
                rtbFrameReceived.Text += vecData[i].ToString("X2") + " ";
            }
        }

        /// <summary>
        /// Redraws the binary decoding of the message
        /// </summary>
        private void RedrawBinDecodingForm(TBinaryMessage MessageIn)
        {
            // Looks up the output payload layout by the message's class and message ids; when none
            // is found, the failure is logged and nothing is drawn.
            DecodePayloadBinary.TPayloadXmlStruct objPayloadStruct = objDevice.ObjDecodePayloadBin.getPayloadXmlStructOutput(MessageIn.ClassId, MessageIn.MessageId);

            if (objPayloadStruct != null)
            {
                // The values and the ack state come from the message; the layout only decides
                // where they are placed.
                setFormBinDecoding(objPayloadStruct, MessageIn.DecodedPayload, MessageIn.AckNack);
                return;
            }

            string strError = string.Format(vecMessages[(int)EnumMessage.E_ERR_UNABLE_RETRIEVE_PAYLOAD_STRUCT_XML], MessageIn.ClassId, MessageIn.MessageId, MessageIn.CommandName);
            AppSettings.News(AppEnv.AppModule.MONITOR, strError);
        }

        /// <summary>
        /// Context menu Clear on the frame box; it only empties the display.
        /// </summary>
        private void tsMI_CLEAR_Click(object sender, EventArgs e)
        {
            rtbFrameReceived.Clear();
        }

        private void tsBt_Play_Click(object sender, EventArgs e)
        {
            // After a filter overflow, the view is emptied before resuming so the resumed rows
            // start on an empty list.
            if (objDevice.objDynBinFilter.IsOverflowHappened)
            {
                lbBinMessageView.Items.Clear();
            }

            objDevice.objDynBinFilter.Resume();

            tsBt_Play.Enabled = false;
            tsBt_Pause.Enabled = true;
        }

        /// <summary>
        /// Suspends the filter; afterwards only Play is offered.
        /// </summary>
        private void tsBt_Pause_Click(object sender, EventArgs e)
        {
            objDevice.objDynBinFilter.Suspend();

            tsBt_Play.Enabled = true;
            tsBt_Pause.Enabled = false;
        }

        private void tsBt_Start_Click(object sender, EventArgs e)
        {
            // Start empties both the view and the filter buffer before Run, so both begin empty
            // when the filter runs again.
            lbBinMessageView.Items.Clear();
            objDevice.objDynBinFilter.ClearMsgBuffer();
            objDevice.objDynBinFilter.Run();

            tsBt_Play.Enabled = false;
            tsBt_Pause.Enabled = true;
            tsBt_Start.Enabled = false;
            tsBt_Stop.Enabled = true;
            tsBt_SaveBinLog.Enabled = false;
        }

        private void tsBt_Stop_Click(object sender, EventArgs e)
        {
            // Stop leaves only Start and Save enabled; BinUpdateMsgViewFilter tests
            // tsBt_Stop.Enabled, so the view filter can be applied only in this state.
            objDevice.objDynBinFilter.Stop();

            tsBt_Start.Enabled = true;
            tsBt_Stop.Enabled = false;
            tsBt_Play.Enabled = false;
            tsBt_Pause.Enabled = false;
            tsBt_SaveBinLog.Enabled = true;
        }

        private void tsBt_ClearView_Click(object sender, EventArgs e)
        {
            // Both clears happen while holding the filter's lock object, so the filter cannot add
            // a message between them while it takes the same lock.
            lock (objDevice.objDynBinFilter.GetFilterLock)
            {
                lbBinMessageView.Items.Clear();
                objDevice.objDynBinFilter.ClearMsgBuffer();
            }
        }

        /// <summary>
        /// Saves the binary messages view in a text file
        /// </summary>
        private void tsBt_SaveBinLog_Click(object sender, EventArgs e)
        {
            // Writes each row's text on its own line, overwriting any existing file since append
            // is false.
            SaveFileDialog dlgSave = new SaveFileDialog();
            dlgSave.Filter = "Text (*.txt)|*.txt";

            if (dlgSave.ShowDialog() == DialogResult.OK)
            {
                using (StreamWriter writer = new StreamWriter(dlgSave.FileName, false))
                {
                    foreach (object item in lbBinMessageView.Items)
                    {
                        writer.WriteLine(item.ToString());
                    }
                }
            }
        }
        #endregion

        #region Binary commands
        /// <summary>
        /// Initialize Combobox to send Bin commands
        /// </summary>
        public void initializecbSendClassMsgId()
        {
            List<DecodePayloadBinary.TPayloadXmlStruct> lstPayloadInput = new List<DecodePayloadBinary.TPayloadXmlStruct>();
            string strError;

            try
            {
                // Cleared first so that calling this again does not duplicate entries.
                cbClassMsgIdSend.Items.Clear();
                objDevice.ObjDecodePayloadBin.getLstPayloadStructInXmlInput(ref lstPayloadInput);

                foreach (DecodePayloadBinary.TPayloadXmlStruct objPayload in lstPayloadInput)
                {
                    // Entries use the "{0} - {1} - {2}" form from vecMessagesSend, with the class
                    // id, message id and name exactly as the input payload list holds them.
                    cbClassMsgIdSend.Items.Add(string.Format(vecMessagesSend[(int)EnumMessageSend.E_CLASS_MSG_ID_NAMECOMMAND], objPayload.ClassId, objPayload.MsgId, objPayload.NameCommand));
                }

                if (cbClassMsgIdSend.Items.Count != 0)
                {
                    // Selecting index 0 raises onSelIndexChangedcbClassMsgIdSendCmd, which fills
                    // the command grid for that entry.
                    cbClassMsgIdSend.SelectedIndex = 0;
                    strcbClassMsgId = cbClassMsgIdSend.Text;
                }
                else
                {
                    // With no entries the text is empty, and its split gives one field, so a send
                    // attempt is logged instead of sent.
                    strcbClassMsgId = "";
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged, and the combo keeps the entries added before it.
                strError = string.Format(vecMessagesSend[(int)EnumMessageSend.E_ERR_INITIALIZE_CB_CLASS_MSG_ID], ex.Message);
                AppSettings.News(AppEnv.AppModule.MONITOR, strError);
            }
        }

        /// <summary>
        /// Fills the command grid with the fields of the selected command
        /// </summary>
        private void onSelIndexChangedcbClassMsgIdSendCmd(object sender, EventArgs e)
        {
            string[] vecFields;
            DecodePayloadBinary.TPayloadXmlStruct objPayloadStruct = null;

            try
            {
                // Keeps the new text for btnSendBinaryCom_Click, then rebuilds the grid from
                // nothing.
                strcbClassMsgId = ((ComboBox)sender).Text;
                dgViewCommand.Rows.Clear();

                // Split on '-' and trimmed: "01 - 02 - NAME" gives "01", "02" and "NAME"; a name
                // that contains '-' gives more than three fields and is logged instead.
                vecFields = strcbClassMsgId.Split(new char[] { '-' }, StringSplitOptions.None);
                for (int i = 0; i < vecFields.Length; i++)
                {
                    vecFields[i] = vecFields[i].Trim();
                }

                if (vecFields.Length == 3)
                {
                    // Looks up the input layout using the class and message id strings.
                    objPayloadStruct = objDevice.ObjDecodePayloadBin.getPayloadXmlStructInput(vecFields[0], vecFields[1]);

                    if (objPayloadStruct != null)
                    {
                        for (int i = 0; i < objPayloadStruct.LstLabelField.Count; i++)
                        {
                            // One row per field label with an empty value; this row order is the
                            // order in which values are collected on send.
                            dgViewCommand.Rows.Add(objPayloadStruct.LstLabelField[i], "");

                            // Rows whose label contains "[HEX]" get the highlight color.
                            if (objPayloadStruct.LstLabelField[i].Contains(HEXA_FORMAT))
                            {
                                dgViewCommand.Rows[dgViewCommand.Rows.Count - 1].DefaultCellStyle.BackColor = HEXA_LINE_BACK_COLOR;
                            }
                        }
                    }
                    else
                    {
                        string strError = string.Format(vecMessagesSend[(int)EnumMessageSend.E_ERR_UNABLE_RETRIEVE_PAYLOAD_INPUT_STRUCT_XML], vecFields[0], vecFields[1]);
                        AppSettings.News(AppEnv.AppModule.MONITOR, strError);
                    }
                }
                else
                {
                    string strError = string.Format(vecMessagesSend[(int)EnumMessageSend.E_ERR_UNABLE_DECODE_CLASS_MSG_NAMECOMMAND], strcbClassMsgId);
                    AppSettings.News(AppEnv.AppModule.MONITOR, strError);
                }
            }
            catch (Exception ex)
            {
                string strError = string.Format(vecMessagesSend[(int)EnumMessageSend.E_ERR_SEL_INDEX_CHANGED_CB_CLASSMSGID], ex.Message);
                AppSettings.News(AppEnv.AppModule.MONITOR, strError);
            }
        }

        /// <summary>
        /// Encodes and sends the binary command
        /// </summary>
        private void btnSendBinaryCom_Click(object sender, EventArgs e)
        {
            bool bAllValuesSet = true;
            string strError;
            List<string> lstValues = new List<string>();
            string[] vecFields;
            byte[] vecPayloadEncoded;
            byte[] vecCommandToSend = null;
            string strCommand = "";

            tbCommandSent.Text = "";

            try
            {
                // Reads the Value column from top to bottom and stops at the first cell whose
                // Value is null; in that case nothing is sent and a warning is logged.
                for (int i = 0; i < dgViewCommand.Rows.Count && bAllValuesSet; i++)
                {
                    if (dgViewCommand.Rows[i].Cells[1].Value != null)
                    {
                        lstValues.Add(dgViewCommand.Rows[i].Cells[1].Value.ToString());
                    }
                    else
                    {
                        bAllValuesSet = false;
                    }
                }

                if (bAllValuesSet)
                {
                    // Same split as the combo handler; a text that does not give three parts is
                    // logged and not sent.
                    vecFields = strcbClassMsgId.Split(new char[] { '-' }, StringSplitOptions.None);
                    for (int i = 0; i < vecFields.Length; i++)
                    {
                        vecFields[i] = vecFields[i].Trim();
                    }

                    if (vecFields.Length == 3)
                    {
                        // Both steps must return true: the device encodes the strings into payload
                        // bytes, then the frame is built around them; if either fails, nothing is
                        // shown or written.
                        if (objDevice.ObjDecodePayloadBin.encodePayload(vecFields[0], vecFields[1], lstValues, out vecPayloadEncoded) &&
                            buildCommandBinaryToSend(vecFields[0], vecFields[1], vecPayloadEncoded, out vecCommandToSend))
                        {
                            // Shows the exact bytes as spaced uppercase hex; for example "AA AA 01
                            // 02 00 E0 37 38" for class 01, message 02 and an empty payload.
                            foreach (byte b in vecCommandToSend)
                            {
                                strCommand = strCommand + b.ToString("X2") + " ";
                            }
                            strCommand = strCommand.TrimEnd(' ');
                            tbCommandSent.Text = strCommand;

                            try
                            {
                                // The write comes after the display, so a failed write still
                                // leaves the bytes in tbCommandSent; the error is logged with the
                                // device name.
                                objDevice.SerialPortNmea.Write(vecCommandToSend, 0, vecCommandToSend.Length);
                            }
                            catch (Exception ex)
                            {
                                strError = string.Format(vecMessagesSend[(int)EnumMessageSend.E_ERR_UNABLE_SEND_COMMAND_ON_DEVICE], objDevice.DeviceName, ex.Message);
                                AppSettings.News(AppEnv.AppModule.MONITOR, strError);
                            }
                        }
                    }
                    else
                    {
                        strError = string.Format(vecMessagesSend[(int)EnumMessageSend.E_ERR_UNABLE_DECODE_CLASS_MSG_NAMECOMMAND], strcbClassMsgId);
                        AppSettings.News(AppEnv.AppModule.MONITOR, strError);
                    }
                }
                else
                {
                    // Missing values produce a warning in the log view, not in AppSettings.News.
                    objLogView.logMessage(vecMessagesSend[(int)EnumMessageSend.E_WARNING_SET_ALL_VALUES_COMMAND], FormLogView.ELogLevel.WARNING);
                }
            }
            catch (Exception ex)
            {
                strError = string.Format(vecMessagesSend[(int)EnumMessageSend.E_ERR_SEND_BINARY_COM], ex.Message);
                AppSettings.News(AppEnv.AppModule.MONITOR, strError);
            }
        }

        /// <summary>
        /// Builds the binary command: sync, class id, msg id, length, payload and checksum
        /// </summary>
        public bool buildCommandBinaryToSend(string strClassId, string strMsgId, byte[] vecPayloadEncoded, out byte[] vecCommandToSend)
        {
            // Frame layout: AA AA, class id, message id, two length bytes, payload, two checksum
            // bytes, so the total is 8 plus the payload length.
            UInt16 nLength = (UInt16)vecPayloadEncoded.Length;
            string strError;
            byte[] vecChecksum = null;
            byte[] vecHeaderPayload;
            bool bResult = false;

            vecCommandToSend = null;

            try
            {
                // Both branches build the same header; the zero-length branch just has no payload
                // bytes between header and checksum.
                if (nLength > 0)
                {
                    // For example, a 300-byte payload gives 6 + 300 + 2 = 308 bytes.
                    vecCommandToSend = new byte[STRUCT_COM_POS_INIT_PAYLOAD + nLength + 2];
                    vecCommandToSend[STRUCT_COM_POS_SYNC_1] = 0xAA;
                    vecCommandToSend[STRUCT_COM_POS_SYNC_2] = 0xAA;
                    // Ids are parsed as hex strings, so "1A" becomes 0x1A; a string that is not
                    // hex or does not fit a byte throws, and the catch below returns false.
                    vecCommandToSend[STRUCT_COM_POS_CLASS_ID] = Convert.ToByte(strClassId, 16);
                    vecCommandToSend[STRUCT_COM_POS_MSG_ID] = Convert.ToByte(strMsgId, 16);
                    // The low 8 bits of the length go first, then bits 8 and 9 in the low bits of
                    // the next byte. For example, 300 = 0x12C gives 0x2C, then 0x01.
                    vecCommandToSend[STRUCT_COM_POS_LENGTH_1] = Convert.ToByte((UInt16)(nLength & 0xFF));
                    vecCommandToSend[STRUCT_COM_POS_LENGTH_2] = Convert.ToByte((UInt16)((nLength & 0x300) >> 8));
                    // 0xE0 is set on top of those two bits, so 300 ends as 0xE1; bits above bit 9
                    // of the length are not carried.
                    vecCommandToSend[STRUCT_COM_POS_LENGTH_2] |= 0xE0;

                    for (int i = 0; i < vecPayloadEncoded.Length; i++)
                    {
                        vecCommandToSend[i + STRUCT_COM_POS_INIT_PAYLOAD] = vecPayloadEncoded[i];
                    }

                    // Checksum input is every byte before the checksum, the two sync bytes
                    // included.
                    vecHeaderPayload = new byte[STRUCT_COM_POS_INIT_PAYLOAD + vecPayloadEncoded.Length];
                    Array.Copy(vecCommandToSend, vecHeaderPayload, vecHeaderPayload.Length);

                    if (calculateChecksumCommand(vecHeaderPayload, out vecChecksum))
                    {
                        // The checksum fills the last two bytes.
                        vecChecksum.CopyTo(vecCommandToSend, STRUCT_COM_POS_INIT_PAYLOAD + vecPayloadEncoded.Length);
                        bResult = true;
                    }
                }
                else
                {
                    // Empty payload: an 8-byte frame.
                    vecCommandToSend = new byte[STRUCT_COM_POS_INIT_PAYLOAD + 2];
                    vecCommandToSend[STRUCT_COM_POS_SYNC_1] = 0xAA;
                    vecCommandToSend[STRUCT_COM_POS_SYNC_2] = 0xAA;
                    vecCommandToSend[STRUCT_COM_POS_CLASS_ID] = Convert.ToByte(strClassId, 16);
                    vecCommandToSend[STRUCT_COM_POS_MSG_ID] = Convert.ToByte(strMsgId, 16);
                    vecCommandToSend[STRUCT_COM_POS_LENGTH_1] = Convert.ToByte((UInt16)(nLength & 0xFF));
                    // With nLength 0 the masked value is 0, so this byte is just 0xE0.
                    vecCommandToSend[STRUCT_COM_POS_LENGTH_2] = Convert.ToByte((UInt16)(nLength & 0x300));
                    vecCommandToSend[STRUCT_COM_POS_LENGTH_2] |= 0xE0;

                    // vecPayloadEncoded.Length is 0 here, so the checksum covers the 6 header
                    // bytes and lands at positions 6 and 7.
                    vecHeaderPayload = new byte[STRUCT_COM_POS_INIT_PAYLOAD + vecPayloadEncoded.Length];
                    Array.Copy(vecCommandToSend, vecHeaderPayload, vecHeaderPayload.Length);

                    if (calculateChecksumCommand(vecHeaderPayload, out vecChecksum))
                    {
                        vecChecksum.CopyTo(vecCommandToSend, STRUCT_COM_POS_INIT_PAYLOAD + vecPayloadEncoded.Length);
                        bResult = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // On an exception vecCommandToSend may already be allocated, but the method
                // returns false and the error goes to the log view.
                strError = string.Format(vecMessagesSend[(int)EnumMessageSend.E_ERR_BUILD_COMMAND_TO_SEND], ex.Message);
                objLogView.logMessage(strError, FormLogView.ELogLevel.ERROR);
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Calculates the two bytes checksum of the command
        /// </summary>
        private bool calculateChecksumCommand(byte[] vecToCalculateChecksum, out byte[] vecChecksum)
        {
            bool bResult;
            string strError;

            // Fletcher-style 8-bit sums: the first byte adds each input byte, the second adds each
            // running value of the first, and both wrap modulo 256 in an unchecked context.
            vecChecksum = new byte[2];
            bResult = true;

            try
            {
                // For AA AA 01 02 00 E0 the first byte runs AA, 54, 55, 57, 57, 37 and the second
                // AA, FE, 53, AA, 01, 38, giving 37 38.
                for (int i = 0; i < vecToCalculateChecksum.Length; i++)
                {
                    vecChecksum[0] += vecToCalculateChecksum[i];
                    vecChecksum[1] += vecChecksum[0];
                }
            }
            catch (Exception ex)
            {
                strError = string.Format(vecMessagesSend[(int)EnumMessageSend.E_ERR_CALC_CHECKSUM_COMMAND], ex.Message);
                objLogView.logMessage(strError, FormLogView.ELogLevel.ERROR);
                bResult = false;
            }

            return bResult;
        }
        #endregion

        #region Binary decoding
        /// <summary>
        /// Initialize Combobox to decode Bin messages
        /// </summary>
        private void initializeCbDecodingClassMsgId()
        {
            List<DecodePayloadBinary.TPayloadXmlStruct> lstPayloadOutput = new List<DecodePayloadBinary.TPayloadXmlStruct>();
            // Recreated on each call; combo index k maps to the key built from entry k's hex ids.
            CbIndBinMsgKeyDictionary = new Dictionary<int, UInt16>();
            string strError;

            try
            {
                // Fills the decoding combo from the output payload list, keeping the list's order.
                objDevice.ObjDecodePayloadBin.getLstPayloadStructInXmlOutput(ref lstPayloadOutput);

                foreach (DecodePayloadBinary.TPayloadXmlStruct objPayload in lstPayloadOutput)
                {
                    cbClassMsgId.Items.Add(string.Format(vecMessages[(int)EnumMessage.E_CLASS_MSG_ID_NAMECOMMAND], objPayload.ClassId, objPayload.MsgId, objPayload.NameCommand));
                    // Items.Count - 1 right after Add is the index of the item just added. Ids are
                    // parsed as hex, so "1A" and "05" give 26 and 5, then passed to
                    // BinMessageKey.BuildKey, the same key form held by BinMsgDictionary and
                    // compared in AppendMessages.
                    CbIndBinMsgKeyDictionary.Add(cbClassMsgId.Items.Count - 1,
                        BinMessageKey.BuildKey(UInt16.Parse(objPayload.ClassId, System.Globalization.NumberStyles.HexNumber),
                                               UInt16.Parse(objPayload.MsgId, System.Globalization.NumberStyles.HexNumber)));
                }

                if (cbClassMsgId.Items.Count != 0)
                {
                    // Selecting index 0 raises onSelIndexChangedcbClassMsgId, which builds the
                    // list view columns and reads the key map, already complete at this point.
                    cbClassMsgId.SelectedIndex = 0;
                    strcbClassMsgIdNameCommand = cbClassMsgId.Text;
                    SelectedCbMsgKey = CbIndBinMsgKeyDictionary[cbClassMsgId.SelectedIndex];
                }
            }
            catch (Exception ex)
            {
                // A non-hex id stops the filling at that entry and is logged.
                strError = string.Format(vecMessages[(int)EnumMessage.E_ERR_INITIALIZE_CB_CLASS_MSG_ID], ex.Message);
                AppSettings.News(AppEnv.AppModule.MONITOR, strError);
            }
        }

        /// <summary>
        /// Shows the decoded payload and the ack/nack status
        /// </summary>
        private void setFormBinDecoding(DecodePayloadBinary.TPayloadXmlStruct objPayloadStruct, List<string> lstValuePayloadDecoded, TBinaryMessage.EAckNack eAckNackIn)
        {
            ListViewItem item;
            int nIndexColumn = 0;
            string strError;

            try
            {
                // LED shows green for ACK, red for NACK and gray for anything else.
                switch (eAckNackIn)
                {
                    case TBinaryMessage.EAckNack.E_ACK:
                        pbAckNack.Image = AlraLio.Properties.Resources.LedGreen;
                        break;
                    case TBinaryMessage.EAckNack.E_NACK:
                        pbAckNack.Image = AlraLio.Properties.Resources.LedRed;
                        break;
                    default:
                        pbAckNack.Image = AlraLio.Properties.Resources.LedGray;
                        break;
                }

                // With values present and multiplicity 1, each value goes into column 1 of the row
                // with the same index.
                if (lstValuePayloadDecoded.Count != 0)
                {
                    if (objPayloadStruct.Multiplicity == 1)
                    {
                        for (int i = 0; i < lstValuePayloadDecoded.Count; i++)
                        {
                            // Values beyond the existing rows add new rows named "Label{n}", with
                            // n counted from 1; for example, a fifth value with four labelled rows
                            // adds "Label5".
                            if (i < listViewFieldPayload.Items.Count)
                            {
                                listViewFieldPayload.Items[i].SubItems[1].Text = lstValuePayloadDecoded[i];
                            }
                            else
                            {
                                item = new ListViewItem();
                                item.Text = string.Format(vecMessages[(int)EnumMessage.E_LABEL], i + 1);
                                item.SubItems.Add(lstValuePayloadDecoded[i]);
                                listViewFieldPayload.Items.Add(item);
                            }
                        }
                    }
                    else if (objPayloadStruct.Multiplicity > 1 && objPayloadStruct.IndexFieldMultiplicity <= lstValuePayloadDecoded.Count)
                    {
                        nIndexColumn = Convert.ToInt32(lstValuePayloadDecoded[objPayloadStruct.IndexFieldMultiplicity]);

                        // Columns are Label plus one per multiplicity, so index i goes to column i
                        // + 1 and must be at most multiplicity - 1. For example, multiplicity 3
                        // gives 4 columns: index 2 fills Value3, and index 3 is logged.
                        if (nIndexColumn + 1 <= listViewFieldPayload.Columns.Count - 1)
                        {
                            for (int i = 0; i < lstValuePayloadDecoded.Count; i++)
                            {
                                if (i < listViewFieldPayload.Items.Count)
                                {
                                    listViewFieldPayload.Items[i].SubItems[nIndexColumn + 1].Text = lstValuePayloadDecoded[i];
                                }
                                else
                                {
                                    item = new ListViewItem();
                                    item.Text = string.Format(vecMessages[(int)EnumMessage.E_LABEL], i + 1);
                                    // A new row gets one empty cell for each of the multiplicity
                                    // Value columns before the chosen one is set.
                                    for (int j = 0; j < objPayloadStruct.Multiplicity; j++)
                                    {
                                        item.SubItems.Add("");
                                    }
                                    item.SubItems[nIndexColumn + 1].Text = lstValuePayloadDecoded[i];
                                    listViewFieldPayload.Items.Add(item);
                                }
                            }
                        }
                        else
                        {
                            strError = string.Format(vecMessages[(int)EnumMessage.E_ERR_UNABLE_UPDATE_COLUMN], objPayloadStruct.ClassId, objPayloadStruct.MsgId, nIndexColumn + 1, objPayloadStruct.Multiplicity);
                            AppSettings.News(AppEnv.AppModule.MONITOR, strError);
                        }
                    }
                }
                else if (objPayloadStruct.Multiplicity == 1)
                {
                    // No values with multiplicity 1 blanks the Value column; with a larger
                    // multiplicity the earlier columns are left as they are.
                    for (int i = 0; i < listViewFieldPayload.Items.Count; i++)
                    {
                        listViewFieldPayload.Items[i].SubItems[1].Text = "";
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions, such as a non-numeric index field in Convert.ToInt32, are logged and
                // leave the view partly updated.
                strError = string.Format(vecMessages[(int)EnumMessage.E_ERR_SET_FORM_BIN_DECODING], ex.Message);
                AppSettings.News(AppEnv.AppModule.MONITOR, strError);
            }
        }

        /// <summary>
        /// Builds the decoding list view for the selected message
        /// </summary>
        private void onSelIndexChangedcbClassMsgId(object sender, EventArgs e)
        {
            ListViewItem item;
            string[] vecFields;
            string strColumnName;
            DecodePayloadBinary.TPayloadXmlStruct objPayloadStruct = null;

            // Saved before the try, so it holds the new text even when building the view fails.
            strcbClassMsgIdNameCommand = ((ComboBox)sender).Text;

            try
            {
                // Resets the LED and removes every item and column, the designer's two included,
                // before rebuilding for the new selection.
                pbAckNack.Image = AlraLio.Properties.Resources.LedGray;
                listViewFieldPayload.Items.Clear();
                listViewFieldPayload.Columns.Clear();

                // Updating the key here is what makes AppendMessages live-decode messages of the
                // newly selected type.
                SelectedCbMsgKey = CbIndBinMsgKeyDictionary[cbClassMsgId.SelectedIndex];

                // Same three-part '-' split as the send combo; any other count is logged.
                vecFields = strcbClassMsgIdNameCommand.Split(new char[] { '-' }, StringSplitOptions.None);
                for (int i = 0; i < vecFields.Length; i++)
                {
                    vecFields[i] = vecFields[i].Trim();
                }

                if (vecFields.Length == 3)
                {
                    // Looks up the output layout that the decoding will follow.
                    objPayloadStruct = objDevice.ObjDecodePayloadBin.getPayloadXmlStructOutput(vecFields[0], vecFields[1]);

                    if (objPayloadStruct != null)
                    {
                        // Column 0 holds the labels and columns 1 to multiplicity are named
                        // "Value1" up to "ValueN", all at the fixed width; for example,
                        // multiplicity 2 gives Label, Value1, Value2.
                        listViewFieldPayload.Columns.Add(new ColumnHeader());
                        listViewFieldPayload.Columns[0].Width = WIDTH_COLUMN_LISTVIEW_FIELD_PAYLOAD;
                        listViewFieldPayload.Columns[0].Text = vecMessages[(int)EnumMessage.E_NAME_COLUMN_LABEL];

                        for (int i = 0; i < objPayloadStruct.Multiplicity; i++)
                        {
                            listViewFieldPayload.Columns.Add(new ColumnHeader());
                            listViewFieldPayload.Columns[i + 1].Width = WIDTH_COLUMN_LISTVIEW_FIELD_PAYLOAD;
                            strColumnName = string.Format(vecMessages[(int)EnumMessage.E_NAME_COLUMN_VALUE], i + 1);
                            listViewFieldPayload.Columns[i + 1].Text = strColumnName;
                        }

                        // One row per label, each filled with multiplicity empty cells so
                        // setFormBinDecoding can write any column by index.
                        for (int i = 0; i < objPayloadStruct.LstLabelField.Count; i++)
                        {
                            item = new ListViewItem();
                            item.Text = objPayloadStruct.LstLabelField[i];

                            if (item.Text.Contains(HEXA_FORMAT))
                            {
                                // UseItemStyleForSubItems must be false for the per-cell back
                                // colors to show; each cell is colored as it is added.
                                item.UseItemStyleForSubItems = false;
                                item.SubItems[0].BackColor = HEXA_LINE_BACK_COLOR;
                                for (int j = 0; j < objPayloadStruct.Multiplicity; j++)
                                {
                                    item.SubItems.Add("");
                                    item.SubItems[j + 1].BackColor = HEXA_LINE_BACK_COLOR;
                                }
                            }
                            else
                            {
                                for (int j = 0; j < objPayloadStruct.Multiplicity; j++)
                                {
                                    item.SubItems.Add("");
                                }
                            }

                            listViewFieldPayload.Items.Add(item);
                        }
                    }
                    else
                    {
                        string strError = string.Format(vecMessages[(int)EnumMessage.E_ERR_UNABLE_RETRIEVE_PAYLOAD_STRUCT_XML], vecFields[0], vecFields[1], vecFields[2]);
                        AppSettings.News(AppEnv.AppModule.MONITOR, strError);
                    }
                }
                else
                {
                    string strError = string.Format(vecMessages[(int)EnumMessage.E_ERR_UNABLE_DECODE_CLASS_MSG_ID_NAMECOMMAND], strcbClassMsgIdNameCommand);
                    AppSettings.News(AppEnv.AppModule.MONITOR, strError);
                }
            }
            catch (Exception ex)
            {
                string strError = string.Format(vecMessages[(int)EnumMessage.E_ERR_SEL_INDEX_CHANGED_CB_CLASSMSGID], ex.Message);
                AppSettings.News(AppEnv.AppModule.MONITOR, strError);
            }
        }

        private void cbFollowLastFrame_CheckedChanged(object sender, EventArgs e)
        {
            // Keeps the follow flag equal to the box; the constructor and the double-click handler
            // also set it.
            RefreshBinDecodingOnLastFrame = cbFollowLastFrame.Checked;
        }

        /// <summary>
        /// Initialize Dictionary (ClassId, MsgId, NameCommmand)
        /// </summary>
        private void InitializeBinMessagesDictionary()
        {
            UInt16 nClassId;
            UInt16 nMsgId;
            string strError;

            // Rebuilt on each call; maps the BinMessageKey.BuildKey key to the command name shown
            // at the end of each list box row.
            BinMsgDictionary = new Dictionary<UInt16, String>();

            try
            {
                // Fills lstPayloadStruct by ref; that list was created by
                // initializeTreeViewClassMsgId, which the constructor runs earlier.
                objDevice.ObjDecodePayloadBin.getLstPayloadStructInXmlOutput(ref lstPayloadStruct);

                foreach (DecodePayloadBinary.TPayloadXmlStruct objPayload in lstPayloadStruct)
                {
                    nClassId = UInt16.Parse(objPayload.ClassId, System.Globalization.NumberStyles.HexNumber);
                    nMsgId = UInt16.Parse(objPayload.MsgId, System.Globalization.NumberStyles.HexNumber);
                    // Dictionary.Add throws on a duplicate key, so a repeated class/message pair
                    // ends the loop there and the remaining entries are not added.
                    BinMsgDictionary.Add(BinMessageKey.BuildKey(nClassId, nMsgId), objPayload.NameCommand);
                }
            }
            catch (Exception ex)
            {
                strError = string.Format(vecMessages[(int)EnumMessage.E_ERR_INITILIALIZE_BIN_Dictionary], ex.Message);
                AppSettings.News(AppEnv.AppModule.MONITOR, strError);
            }
        }
        #endregion

        #region Filters
        /// <summary>
        /// Adds the filter tree to the tab page
        /// </summary>
        private void initializeTreeViewClassMsgId(TFormFilterUtility.TreeViewBinaryFilter tree, TabPage tab_page)
        {
            try
            {
                // Each call resets IsDynFilterEmpty and replaces lstPayloadStruct with a new empty
                // list.
                IsDynFilterEmpty = true;
                lstPayloadStruct = new List<DecodePayloadBinary.TPayloadXmlStruct>();

                // Builds the tree's nodes, then registers it; a tab page can be registered only
                // once, since Dictionary.Add throws on a repeat.
                tree.initializeTreeViewClassMsgId();
                TabDictionary.Add(tab_page, tree);
                tab_page.Controls.Add(tree);

                // Anchored on all sides and sized 2 pixels smaller than the page, so it resizes
                // with the page.
                tree.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                tree.Size = new Size(tab_page.Width - 2, tab_page.Height - 2);
            }
            catch (Exception ex)
            {
                string strError = string.Format(vecMessages[(int)EnumMessage.E_ERR_INITIALIZE_TREE_CLASS_MSG_ID], ex.Message);
                AppSettings.News(AppEnv.AppModule.MONITOR, strError);
            }
        }

        /// <summary>
        /// This and the next three toolbar handlers act on the tree of the selected filter tab,
        /// found through TabDictionary.
        /// </summary>
        private void btClearBinDynFilter_Click(object sender, EventArgs e)
        {
            TabDictionary[tabBinFilter.SelectedTab].ClearFilter();
        }

        private void btCheckAllBinDynFilter_Click_1(object sender, EventArgs e)
        {
            TabDictionary[tabBinFilter.SelectedTab].CheckAllFilter();
        }

        private void btExpandAllBinDynFilter_Click(object sender, EventArgs e)
        {
            TabDictionary[tabBinFilter.SelectedTab].ExpandAll();
        }

        private void btCollapseAllBinDynFilter_Click(object sender, EventArgs e)
        {
            TabDictionary[tabBinFilter.SelectedTab].CollapseAll();
        }

        private void btBinUpdateDynFilter_Click(object sender, EventArgs e)
        {
            // On the input tab the device's Bin filter is updated at once; the view tab goes
            // through the stopped-monitor check in BinUpdateMsgViewFilter.
            if (tabBinFilter.SelectedTab == tabBinDynFilter)
            {
                BinUpdateDynFilter();
                return;
            }

            BinUpdateMsgViewFilter(false);
        }

        /// <summary>
        /// Updates the input messages filter with the checked nodes
        /// </summary>
        private void BinUpdateDynFilter()
        {
            // Filled by the tree with each class id and the message ids checked under it.
            Dictionary<UInt16, List<UInt16>> dicChecked = new Dictionary<UInt16, List<UInt16>>();

            // CreateBinFilter runs before the tree is read; when GetChecked returns 0,
            // RemoveBinFilter is called and nothing is added.
            objDevice.objDynBinFilter.CreateBinFilter();

            if (trBinDynFilterTree.GetChecked(ref dicChecked) == 0)
            {
                objDevice.objDynBinFilter.RemoveBinFilter();
                return;
            }

            foreach (KeyValuePair<UInt16, List<UInt16>> pair in dicChecked)
            {
                // Each class's ids are added under the filter lock; message ids are narrowed to
                // byte, so only their low 8 bits reach BuildKey, and 0x0105 becomes 0x05.
                lock (objDevice.objDynBinFilter.GetFilterLock)
                {
                    if (pair.Value.Count > 0)
                    {
                        foreach (UInt16 nMsgId in pair.Value)
                        {
                            objDevice.objDynBinFilter.AddElemToBinFilter(BinMessageKey.BuildKey(pair.Key, (byte)nMsgId));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates the message view filter with the checked nodes
        /// </summary>
        private void BinUpdateMsgViewFilter(bool init)
        {
            List<UInt16> lstKeys;
            Dictionary<UInt16, List<UInt16>> dicChecked;

            // Runs only while stopped (Stop disabled) or with init true from the constructor;
            // otherwise a message box asks the user to stop first.
            if (!tsBt_Stop.Enabled || init)
            {
                lstKeys = new List<UInt16>();
                dicChecked = new Dictionary<UInt16, List<UInt16>>();

                // The view is emptied before the new filter is applied, and no rows are added back
                // here.
                lbBinMessageView.Items.Clear();

                // With nothing checked, the view filter is cleared.
                if (trBinMsgViewFilterTree.GetChecked(ref dicChecked) == 0)
                {
                    objDevice.objDynBinFilter.ClearMsgViewFilter();
                    return;
                }

                foreach (KeyValuePair<UInt16, List<UInt16>> pair in dicChecked)
                {
                    lock (objDevice.objDynBinFilter.GetFilterLock)
                    {
                        if (pair.Value.Count > 0)
                        {
                            foreach (UInt16 nMsgId in pair.Value)
                            {
                                // Keys are built the same way as in BinUpdateDynFilter, message
                                // ids narrowed to byte.
                                lstKeys.Add(BinMessageKey.BuildKey(pair.Key, (byte)nMsgId));
                            }
                        }
                    }
                }

                // The collected keys go to the filter in one call.
                objDevice.objDynBinFilter.UpdateMsgViewFilter(lstKeys);
                return;
            }

            MessageBox.Show("You must stop view monitor to enable filtering", "View Filter", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        private void InitializeDynBinaryFilter()
        {
            // Applies the input tree's state once during construction, after both trees exist.
            BinUpdateDynFilter();
        }

        private void InitializeBinMsgViewFilter()
        {
            // Passes init true so the stopped-monitor check is skipped, since Stop is still
            // enabled by the designer at this point.
            BinUpdateMsgViewFilter(true);
        }
        #endregion

        #region Utilities
        static AlraLio.Data.TDevice.DelBinMsgError ee;

        /// <summary>
        /// Texts indexed by (int)EnumMessage, so they must stay in the enum's order. The "{0} - {1}
        /// - {2}" entry builds the decoding combo items, and the '-' split and the IndexOf lookup
        /// in the double-click handler depend on it.
        /// </summary>
        private static string[] vecMessages = new string[]
        {
            "FormBinaryMonitoring: Exception in initializeCbDecodingClassMsgId function:{0}",		                                // E_ERR_INITIALIZE_CB_CLASS_MSG_ID
            "FormBinaryMonitoring: Exception in lbBinMessageView_DoubleClik function:{0}",	                                        // E_ERR_GET_MSG_FROM_LIST
            "FormBinaryMonitoring: Exception in lbBinMessageView_DoubleClik function:{0}",		                                    // E_ERR_SELECT_INDEX_IN_CB_LIST
            "FormBinaryMonitoring: Exception in onSelIndexChangedcbClassMsgId function:{0}",		                                // E_ERR_SEL_INDEX_CHANGED_CB_CLASSMSGID
            "FormBinaryMonitoring: Exception in setFormBinDecoding function:{0}",			                                        // E_ERR_SET_FORM_BIN_DECODING
            "FormBinaryMonitoring: Exception in initializeTreeViewClassMsgId function:{0}",		                                    // E_ERR_INITIALIZE_TREE_CLASS_MSG_ID
            "FormBinaryMonitoring: Exception in initializeTreeViewClassMsgId function. The  value '{0}' is not in a recognizable format.",  // E_ERR_FORMAT_EXCEPTION
            "FormBinaryMonitoring: Exception in InitializeBinMessagesDictionary function:{0}",                                             // E_ERR_INITILIALIZE_BIN_Dictionary
            "FormBinaryMonitoring: Exception in writeMessage function: key {0} is not found",                                       // E_ERR_KEY_NOT_FOUND_EXCEPTION
            "FormBinaryMonitoring: Unable to retrieve the structure of the xml payload with ClassId [{0}], MsgId [{1}, NameCommand [{2}]]", //E_ERR_UNABLE_RETRIEVE_PAYLOAD_STRUCT_XML
            "FormBinaryMonitoring: Unable to decode the ClassId, MsgId, Name Command: [{0}]",		                                    // E_ERR_UNABLE_DECODE_CLASS_MSG_ID_NAMECOMMAND
            "FormBinaryMonitoring: (ClassId:[{0}], MsgId[{1}]): Unable to update \"Value\" column with index [{2}]; Multiplicity = [{3}]", // E_ERR_UNABLE_UPDATE_COLUMN
            "{0} - {1} - {2}",                              // E_CLASS_MSG_ID_NAMECOMMAND
            "Class Id 0x{0}",                               // E_NODE_TEXT_LABEL
            "[0x{0}]: {1}",                                 // E_CHILD_NODE_TEXT_LABEL
            "Binary Decoding - {0}",                        // E_TITLE_FORM
            "Label{0}",				                        // E_LABEL
            "Label",                                        // E_NAME_COLUMN_LABEL
            "Value{0}",                                     // E_NAME_COLUMN_VALUE
        };

        /// <summary>
        /// Texts indexed by (int)EnumMessageSend, kept in that enum's order; its "{0} - {1} - {2}"
        /// entry must match the split in the send path.
        /// </summary>
        private static string[] vecMessagesSend = new string[]
        {
            "FormBinaryMonitoring: Exception in initializecbSendClassMsgId function:{0}",                                           // E_ERR_INITIALIZE_CB_CLASS_MSG_ID
            "{0} - {1} - {2}",                                                                                                      // E_CLASS_MSG_ID_NAMECOMMAND
            "FormBinaryMonitoring: Unable to retrieve the structure of the xml payload with ClassId [{0}], MsgId [{1}, NameCommand [{2}]]", // E_ERR_UNABLE_RETRIEVE_PAYLOAD_INPUT_STRUCT_XML
            "FormBinaryMonitoring: Unable to decode the ClassId, MsgId, Name Command: [{0}]",                                       // E_ERR_UNABLE_DECODE_CLASS_MSG_NAMECOMMAND
            "FormBinaryMonitoring: Exception in onSelIndexChangedcbClassMsgIdSendCmd function:{0}",                                 // E_ERR_SEL_INDEX_CHANGED_CB_CLASSMSGID
            "FormBinaryMonitoring: Exception in btnSendBinaryCom_Click function:{0}",                                               // E_ERR_SEND_BINARY_COM
            "FormBinaryMonitoring: Exception in buildCommandToSend function:{0}",                                                   // E_ERR_BUILD_COMMAND_TO_SEND
            "FormBinaryMonitoring: Exception in calculateChecksumCommand function:{0}",                                             // E_ERR_CALC_CHECKSUM_COMMAND
            "FormBinaryMonitoring: Unable to send command on device [{0}]: [{1}]",                                                  // E_ERR_UNABLE_SEND_COMMAND_ON_DEVICE
            "FormBinaryMonitoring: Set all values of command",                                                                      // E_WARNING_SET_ALL_VALUES_COMMAND
        };


        /// <summary>
        /// Each member's position is the index of its text in vecMessages; a new member needs a
        /// string added at the same position.
        /// </summary>
        private enum EnumMessage
        {
	        E_ERR_INITIALIZE_CB_CLASS_MSG_ID,		            // Exception during initializeCbDecodingClassMsgId function
	        E_ERR_GET_MSG_FROM_LIST,	                        // Exception during lbBinMessageView_DoubleClik function as result of process of message from the selected message in listbox
	        E_ERR_SELECT_INDEX_IN_CB_LIST,		                // Exception during lbBinMessageView_DoubleClik function as result of select index in combobox class message id list
	        E_ERR_SEL_INDEX_CHANGED_CB_CLASSMSGID,		        // Exception during onSelIndexChangedcbClassMsgId function
	        E_ERR_SET_FORM_BIN_DECODING,			            // Exception during setFormBinDecoding function
	        E_ERR_INITIALIZE_TREE_CLASS_MSG_ID,		            // Exception during initializeTreeViewClassMsgId function
	        E_ERR_FORMAT_EXCEPTION,                             // Exception during initializeTreeViewClassMsgId function: value not in a recognizable format
            E_ERR_INITILIALIZE_BIN_Dictionary,                  // Exception during InitializeBinMessagesDictionary function
            E_ERR_KEY_NOT_FOUND_EXCEPTION,                      // Exceptin during writeMessage function because key not found
            E_ERR_UNABLE_RETRIEVE_PAYLOAD_STRUCT_XML,           // Unable to retrieve the structure of the xml payload
	        E_ERR_UNABLE_DECODE_CLASS_MSG_ID_NAMECOMMAND,       // Unable to decode the message selected
            E_ERR_UNABLE_UPDATE_COLUMN,                         // Unable to update column "Value"
	        E_CLASS_MSG_ID_NAMECOMMAND,		                    // Class Id - Msg Id - Name Command of message for ComboBox
	        E_NODE_TEXT_LABEL,			                        // Label of message for TreeView (for filter)
	        E_CHILD_NODE_TEXT_LABEL,		                    // Label of childs of message for TreeView (for filter)
	        E_TITLE_FORM,				                        // Title of the form
	        E_LABEL,				                            // Label for building the string of label for the form      
	        E_NAME_COLUMN_LABEL,		                        // Name of column "Label" of listview_FieldPayload
	        E_NAME_COLUMN_VALUE,		                        // Name of column "Value" of listview_FieldPayload
        }

        /// <summary>
        /// Each member's position is the index of its text in vecMessagesSend, which must grow in
        /// step.
        /// </summary>
        private enum EnumMessageSend
        {
            E_ERR_INITIALIZE_CB_CLASS_MSG_ID,                   // Exception during initializecbSendClassMsgId function
            E_CLASS_MSG_ID_NAMECOMMAND,                         // Class Id - Msg Id - Name Command of command for ComboBox
            E_ERR_UNABLE_RETRIEVE_PAYLOAD_INPUT_STRUCT_XML,     // Unable to retrieve the structure of the xml input payload
            E_ERR_UNABLE_DECODE_CLASS_MSG_NAMECOMMAND,          // Unable to decode the command selected
            E_ERR_SEL_INDEX_CHANGED_CB_CLASSMSGID,              // Exception during onSelIndexChangedcbClassMsgIdSendCmd function
            E_ERR_SEND_BINARY_COM,                              // Exception during btnSendBinaryCom_Click function
            E_ERR_BUILD_COMMAND_TO_SEND,                        // Exception during buildCommandBinaryToSend function
            E_ERR_CALC_CHECKSUM_COMMAND,                        // Exception during calculateChecksumCommand function
            E_ERR_UNABLE_SEND_COMMAND_ON_DEVICE,                // Unable to write the command on the device
            E_WARNING_SET_ALL_VALUES_COMMAND,                   // Not all values of the command are set
        }

        #endregion

        /// <summary>
        /// Creates every control, sets layout and images, and wires the handlers used above: list
        /// box double-click, both combos, the follow box, toolbar buttons, Send, FormClosing and
        /// Load. Layout is suspended until all are set. colLabelField and colValueField take
        /// WIDTH_COLUMN_LISTVIEW_FIELD_PAYLOAD, and onSelIndexChangedcbClassMsgId later replaces
        /// both columns.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.gbBinMesageView = new System.Windows.Forms.GroupBox();
            this.lbBinMessageView = new System.Windows.Forms.ListBox();
            this.gnAck = new System.Windows.Forms.GroupBox();
            this.cbClassMsgId = new System.Windows.Forms.ComboBox();
            this.lbMscClassId = new System.Windows.Forms.Label();
            this.listViewFieldPayload = new System.Windows.Forms.ListView();
            this.colLabelField = new System.Windows.Forms.ColumnHeader();
            this.colValueField = new System.Windows.Forms.ColumnHeader();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.tsSerialPortNumber = new System.Windows.Forms.ToolStripStatusLabel();
            this.tsDeviceName = new System.Windows.Forms.ToolStripStatusLabel();
            this.tsMsgErrorStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.tabBinFilter = new System.Windows.Forms.TabControl();
            this.tabBinDynFilter = new System.Windows.Forms.TabPage();
            this.tabMsgViewFilter = new System.Windows.Forms.TabPage();
            this.gbBinDecodeSend = new System.Windows.Forms.GroupBox();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.cbFollowLastFrame = new System.Windows.Forms.CheckBox();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.tbCommandSent = new System.Windows.Forms.TextBox();
            this.cbClassMsgIdSend = new System.Windows.Forms.ComboBox();
            this.dgViewCommand = new System.Windows.Forms.DataGridView();
            this.clLabel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.labelClassMsgId = new System.Windows.Forms.Label();
            this.tsViewCtrl = new System.Windows.Forms.ToolStrip();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.gbFrameReceived = new System.Windows.Forms.GroupBox();
            this.rtbFrameReceived = new System.Windows.Forms.RichTextBox();
            this.cmsBinFrameReceived = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsMI_Clear = new System.Windows.Forms.ToolStripMenuItem();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.toolStrip2 = new System.Windows.Forms.ToolStrip();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.tsBt_Play = new System.Windows.Forms.ToolStripButton();
            this.tsBt_Pause = new System.Windows.Forms.ToolStripButton();
            this.tsBt_Start = new System.Windows.Forms.ToolStripButton();
            this.tsBt_Stop = new System.Windows.Forms.ToolStripButton();
            this.tsBt_ClearView = new System.Windows.Forms.ToolStripButton();
            this.tsBt_SaveBinLog = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton2 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton3 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton4 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton5 = new System.Windows.Forms.ToolStripButton();
            this.pbAckNack = new System.Windows.Forms.PictureBox();
            this.btnSendBinaryCom = new System.Windows.Forms.Button();
            this.panelCtrls = new System.Windows.Forms.Panel();
            this.gbBinMesageView.SuspendLayout();
            this.gnAck.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.tabBinFilter.SuspendLayout();
            this.gbBinDecodeSend.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgViewCommand)).BeginInit();
            this.tsViewCtrl.SuspendLayout();
            this.gbFrameReceived.SuspendLayout();
            this.cmsBinFrameReceived.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.toolStrip2.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbAckNack)).BeginInit();
            this.SuspendLayout();
            // 
            // gbBinMesageView
            // 
            this.gbBinMesageView.Controls.Add(this.lbBinMessageView);
            this.gbBinMesageView.Location = new System.Drawing.Point(298, 0);
            this.gbBinMesageView.Name = "gbBinMesageView";
            this.gbBinMesageView.Size = new System.Drawing.Size(471, 530);
            this.gbBinMesageView.TabIndex = 0;
            this.gbBinMesageView.TabStop = false;
            this.gbBinMesageView.Text = "Binary Messages view";
            // 
            // lbBinMessageView
            // 
            this.lbBinMessageView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbBinMessageView.FormattingEnabled = true;
            this.lbBinMessageView.Location = new System.Drawing.Point(3, 16);
            this.lbBinMessageView.Name = "lbBinMessageView";
            this.lbBinMessageView.Size = new System.Drawing.Size(465, 511);
            this.lbBinMessageView.TabIndex = 0;
            this.lbBinMessageView.DoubleClick += new System.EventHandler(this.lbBinMessageView_DoubleClik);
            // 
            // gnAck
            // 
            this.gnAck.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.gnAck.Controls.Add(this.pbAckNack);
            this.gnAck.Location = new System.Drawing.Point(203, 7);
            this.gnAck.Name = "gnAck";
            this.gnAck.Size = new System.Drawing.Size(77, 56);
            this.gnAck.TabIndex = 7;
            this.gnAck.TabStop = false;
            this.gnAck.Text = "Ack/Nack";
            // 
            // cbClassMsgId
            // 
            this.cbClassMsgId.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbClassMsgId.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbClassMsgId.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cbClassMsgId.FormattingEnabled = true;
            this.cbClassMsgId.Location = new System.Drawing.Point(6, 76);
            this.cbClassMsgId.Name = "cbClassMsgId";
            this.cbClassMsgId.Size = new System.Drawing.Size(191, 21);
            this.cbClassMsgId.TabIndex = 5;
            this.cbClassMsgId.SelectedIndexChanged += new System.EventHandler(this.onSelIndexChangedcbClassMsgId);
            // 
            // lbMscClassId
            // 
            this.lbMscClassId.AutoSize = true;
            this.lbMscClassId.Location = new System.Drawing.Point(17, 56);
            this.lbMscClassId.Name = "lbMscClassId";
            this.lbMscClassId.Size = new System.Drawing.Size(172, 13);
            this.lbMscClassId.TabIndex = 6;
            this.lbMscClassId.Text = "Class Id - Msg Id - Name Command";
            // 
            // listViewFieldPayload
            // 
            this.listViewFieldPayload.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewFieldPayload.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colLabelField,
            this.colValueField});
            this.listViewFieldPayload.FullRowSelect = true;
            this.listViewFieldPayload.GridLines = true;
            this.listViewFieldPayload.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewFieldPayload.HideSelection = false;
            this.listViewFieldPayload.Location = new System.Drawing.Point(6, 107);
            this.listViewFieldPayload.MultiSelect = false;
            this.listViewFieldPayload.Name = "listViewFieldPayload";
            this.listViewFieldPayload.Size = new System.Drawing.Size(277, 419);
            this.listViewFieldPayload.TabIndex = 2;
            this.listViewFieldPayload.UseCompatibleStateImageBehavior = false;
            this.listViewFieldPayload.View = System.Windows.Forms.View.Details;
            // 
            // colLabelField
            // 
            this.colLabelField.Text = "Label";
            this.colLabelField.Width = AlraLio.FormBinaryMonitor.WIDTH_COLUMN_LISTVIEW_FIELD_PAYLOAD;
            // 
            // colValueField
            // 
            this.colValueField.Text = "Value";
            this.colValueField.Width = AlraLio.FormBinaryMonitor.WIDTH_COLUMN_LISTVIEW_FIELD_PAYLOAD;
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsSerialPortNumber,
            this.tsDeviceName,
            this.tsMsgErrorStatus});
            this.statusStrip1.Location = new System.Drawing.Point(0, 626);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.statusStrip1.Size = new System.Drawing.Size(1089, 22);
            this.statusStrip1.TabIndex = 2;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // tsSerialPortNumber
            // 
            this.tsSerialPortNumber.BackColor = System.Drawing.Color.Lime;
            this.tsSerialPortNumber.Font = new System.Drawing.Font("Arial Rounded MT Bold", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tsSerialPortNumber.ForeColor = System.Drawing.Color.Indigo;
            this.tsSerialPortNumber.Name = "tsSerialPortNumber";
            this.tsSerialPortNumber.Size = new System.Drawing.Size(36, 17);
            this.tsSerialPortNumber.Text = "COM";
            // 
            // tsDeviceName
            // 
            this.tsDeviceName.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
            this.tsDeviceName.Font = new System.Drawing.Font("Arial Rounded MT Bold", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tsDeviceName.ForeColor = System.Drawing.Color.Blue;
            this.tsDeviceName.Name = "tsDeviceName";
            this.tsDeviceName.Size = new System.Drawing.Size(82, 17);
            this.tsDeviceName.Text = "Device name";
            // 
            // tsMsgErrorStatus
            // 
            this.tsMsgErrorStatus.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.tsMsgErrorStatus.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tsMsgErrorStatus.ForeColor = System.Drawing.Color.Red;
            this.tsMsgErrorStatus.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.tsMsgErrorStatus.Name = "tsMsgErrorStatus";
            this.tsMsgErrorStatus.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.tsMsgErrorStatus.Size = new System.Drawing.Size(0, 17);
            this.tsMsgErrorStatus.ToolTipText = "Open log view";
            // 
            // tabBinFilter
            // 
            this.tabBinFilter.Controls.Add(this.tabBinDynFilter);
            this.tabBinFilter.Controls.Add(this.tabMsgViewFilter);
            this.tabBinFilter.Location = new System.Drawing.Point(13, 5);
            this.tabBinFilter.Name = "tabBinFilter";
            this.tabBinFilter.SelectedIndex = 0;
            this.tabBinFilter.Size = new System.Drawing.Size(279, 525);
            this.tabBinFilter.TabIndex = 3;
            // 
            // tabBinDynFilter
            // 
            this.tabBinDynFilter.Location = new System.Drawing.Point(4, 22);
            this.tabBinDynFilter.Name = "tabBinDynFilter";
            this.tabBinDynFilter.Padding = new System.Windows.Forms.Padding(3);
            this.tabBinDynFilter.Size = new System.Drawing.Size(271, 499);
            this.tabBinDynFilter.TabIndex = 0;
            this.tabBinDynFilter.Text = "Input Msg filter";
            this.tabBinDynFilter.UseVisualStyleBackColor = true;
            // 
            // tabMsgViewFilter
            // 
            this.tabMsgViewFilter.AutoScroll = true;
            this.tabMsgViewFilter.Location = new System.Drawing.Point(4, 22);
            this.tabMsgViewFilter.Name = "tabMsgViewFilter";
            this.tabMsgViewFilter.Padding = new System.Windows.Forms.Padding(3);
            this.tabMsgViewFilter.Size = new System.Drawing.Size(271, 499);
            this.tabMsgViewFilter.TabIndex = 1;
            this.tabMsgViewFilter.Text = "Msg View filter";
            this.tabMsgViewFilter.UseVisualStyleBackColor = true;
            // 
            // gbBinDecodeSend
            // 
            this.gbBinDecodeSend.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbBinDecodeSend.Controls.Add(this.tabControl1);
            this.gbBinDecodeSend.Location = new System.Drawing.Point(775, 0);
            this.gbBinDecodeSend.Name = "gbBinDecodeSend";
            this.gbBinDecodeSend.Size = new System.Drawing.Size(305, 579);
            this.gbBinDecodeSend.TabIndex = 4;
            this.gbBinDecodeSend.TabStop = false;
            this.gbBinDecodeSend.Text = "Binary decode / send";
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Location = new System.Drawing.Point(6, 16);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(297, 557);
            this.tabControl1.TabIndex = 0;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.cbFollowLastFrame);
            this.tabPage1.Controls.Add(this.gnAck);
            this.tabPage1.Controls.Add(this.listViewFieldPayload);
            this.tabPage1.Controls.Add(this.lbMscClassId);
            this.tabPage1.Controls.Add(this.cbClassMsgId);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(289, 531);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Binary decoding";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // cbFollowLastFrame
            // 
            this.cbFollowLastFrame.AutoSize = true;
            this.cbFollowLastFrame.Location = new System.Drawing.Point(20, 23);
            this.cbFollowLastFrame.Name = "cbFollowLastFrame";
            this.cbFollowLastFrame.Size = new System.Drawing.Size(148, 17);
            this.cbFollowLastFrame.TabIndex = 8;
            this.cbFollowLastFrame.Text = "Follow last frame received";
            this.cbFollowLastFrame.UseVisualStyleBackColor = true;
            this.cbFollowLastFrame.CheckedChanged += new System.EventHandler(this.cbFollowLastFrame_CheckedChanged);
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.tbCommandSent);
            this.tabPage3.Controls.Add(this.cbClassMsgIdSend);
            this.tabPage3.Controls.Add(this.dgViewCommand);
            this.tabPage3.Controls.Add(this.labelClassMsgId);
            this.tabPage3.Controls.Add(this.btnSendBinaryCom);
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage3.Size = new System.Drawing.Size(289, 531);
            this.tabPage3.TabIndex = 1;
            this.tabPage3.Text = "Binary commands";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // tbCommandSent
            // 
            this.tbCommandSent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbCommandSent.BackColor = System.Drawing.SystemColors.Window;
            this.tbCommandSent.Location = new System.Drawing.Point(6, 424);
            this.tbCommandSent.Name = "tbCommandSent";
            this.tbCommandSent.ReadOnly = true;
            this.tbCommandSent.Size = new System.Drawing.Size(281, 20);
            this.tbCommandSent.TabIndex = 6;
            // 
            // cbClassMsgIdSend
            // 
            this.cbClassMsgIdSend.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbClassMsgIdSend.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbClassMsgIdSend.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cbClassMsgIdSend.FormattingEnabled = true;
            this.cbClassMsgIdSend.Location = new System.Drawing.Point(6, 23);
            this.cbClassMsgIdSend.Name = "cbClassMsgIdSend";
            this.cbClassMsgIdSend.Size = new System.Drawing.Size(281, 21);
            this.cbClassMsgIdSend.TabIndex = 2;
            this.cbClassMsgIdSend.SelectedIndexChanged += new System.EventHandler(this.onSelIndexChangedcbClassMsgIdSendCmd);
            // 
            // dgViewCommand
            // 
            this.dgViewCommand.AllowUserToAddRows = false;
            this.dgViewCommand.AllowUserToDeleteRows = false;
            this.dgViewCommand.AllowUserToResizeRows = false;
            this.dgViewCommand.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgViewCommand.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgViewCommand.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgViewCommand.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgViewCommand.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.clLabel,
            this.clValue});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgViewCommand.DefaultCellStyle = dataGridViewCellStyle2;
            this.dgViewCommand.GridColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.dgViewCommand.Location = new System.Drawing.Point(6, 52);
            this.dgViewCommand.Name = "dgViewCommand";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgViewCommand.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dgViewCommand.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgViewCommand.Size = new System.Drawing.Size(281, 366);
            this.dgViewCommand.TabIndex = 4;
            // 
            // clLabel
            // 
            this.clLabel.HeaderText = "Label";
            this.clLabel.MinimumWidth = 30;
            this.clLabel.Name = "clLabel";
            this.clLabel.ReadOnly = true;
            this.clLabel.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // clValue
            // 
            this.clValue.HeaderText = "Value";
            this.clValue.MinimumWidth = 30;
            this.clValue.Name = "clValue";
            this.clValue.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.clValue.Width = 137;
            // 
            // labelClassMsgId
            // 
            this.labelClassMsgId.AutoSize = true;
            this.labelClassMsgId.Location = new System.Drawing.Point(6, 7);
            this.labelClassMsgId.Name = "labelClassMsgId";
            this.labelClassMsgId.Size = new System.Drawing.Size(172, 13);
            this.labelClassMsgId.TabIndex = 3;
            this.labelClassMsgId.Text = "Class Id - Msg Id - Name Command";
            // 
            // tsViewCtrl
            // 
            this.tsViewCtrl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tsViewCtrl.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsViewCtrl.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparator4,
            this.tsBt_Play,
            this.tsBt_Pause,
            this.toolStripSeparator1,
            this.tsBt_Start,
            this.tsBt_Stop,
            this.toolStripSeparator8,
            this.tsBt_ClearView,
            this.toolStripSeparator2,
            this.tsBt_SaveBinLog,
            this.toolStripSeparator9});
            this.tsViewCtrl.Location = new System.Drawing.Point(3, 16);
            this.tsViewCtrl.Name = "tsViewCtrl";
            this.tsViewCtrl.Size = new System.Drawing.Size(172, 27);
            this.tsViewCtrl.TabIndex = 0;
            this.tsViewCtrl.Text = "toolStrip1";
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 27);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 27);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(6, 27);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 27);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            this.toolStripSeparator9.Size = new System.Drawing.Size(6, 27);
            // 
            // gbFrameReceived
            // 
            this.gbFrameReceived.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbFrameReceived.Controls.Add(this.rtbFrameReceived);
            this.gbFrameReceived.Location = new System.Drawing.Point(12, 580);
            this.gbFrameReceived.Name = "gbFrameReceived";
            this.gbFrameReceived.Size = new System.Drawing.Size(1068, 43);
            this.gbFrameReceived.TabIndex = 11;
            this.gbFrameReceived.TabStop = false;
            this.gbFrameReceived.Text = "Frame Received";
            // 
            // rtbFrameReceived
            // 
            this.rtbFrameReceived.ContextMenuStrip = this.cmsBinFrameReceived;
            this.rtbFrameReceived.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rtbFrameReceived.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rtbFrameReceived.Location = new System.Drawing.Point(3, 16);
            this.rtbFrameReceived.Name = "rtbFrameReceived";
            this.rtbFrameReceived.ReadOnly = true;
            this.rtbFrameReceived.Size = new System.Drawing.Size(1062, 24);
            this.rtbFrameReceived.TabIndex = 0;
            this.rtbFrameReceived.Text = "";
            // 
            // cmsBinFrameReceived
            // 
            this.cmsBinFrameReceived.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsMI_Clear});
            this.cmsBinFrameReceived.Name = "cmsBinFrameReceived";
            this.cmsBinFrameReceived.Size = new System.Drawing.Size(102, 26);
            // 
            // tsMI_Clear
            // 
            this.tsMI_Clear.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsMI_Clear.Name = "tsMI_Clear";
            this.tsMI_Clear.Size = new System.Drawing.Size(101, 22);
            this.tsMI_Clear.Text = "Clear";
            this.tsMI_Clear.Click += new System.EventHandler(this.tsMI_CLEAR_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.toolStrip2);
            this.groupBox1.Location = new System.Drawing.Point(12, 532);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(280, 46);
            this.groupBox1.TabIndex = 12;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Filter controls";
            // 
            // toolStrip2
            // 
            this.toolStrip2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStrip2.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparator6,
            this.toolStripButton1,
            this.toolStripButton2,
            this.toolStripSeparator3,
            this.toolStripButton3,
            this.toolStripButton4,
            this.toolStripSeparator5,
            this.toolStripButton5,
            this.toolStripSeparator7});
            this.toolStrip2.Location = new System.Drawing.Point(3, 16);
            this.toolStrip2.Name = "toolStrip2";
            this.toolStrip2.Size = new System.Drawing.Size(274, 27);
            this.toolStrip2.TabIndex = 13;
            this.toolStrip2.Text = "toolStrip2";
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(6, 27);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 27);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 27);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(6, 27);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.tsViewCtrl);
            this.groupBox2.Location = new System.Drawing.Point(298, 532);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(178, 46);
            this.groupBox2.TabIndex = 13;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "View controls";
            // 
            // tsBt_Play
            // 
            this.tsBt_Play.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsBt_Play.Image = global::AlraLio.Properties.Resources.Play;
            this.tsBt_Play.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsBt_Play.Name = "tsBt_Play";
            this.tsBt_Play.Size = new System.Drawing.Size(23, 24);
            this.tsBt_Play.Text = "Resume";
            this.tsBt_Play.Click += new System.EventHandler(this.tsBt_Play_Click);
            // 
            // tsBt_Pause
            // 
            this.tsBt_Pause.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsBt_Pause.Image = global::AlraLio.Properties.Resources.Pause;
            this.tsBt_Pause.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsBt_Pause.Name = "tsBt_Pause";
            this.tsBt_Pause.Size = new System.Drawing.Size(23, 24);
            this.tsBt_Pause.Text = "Pause";
            this.tsBt_Pause.Click += new System.EventHandler(this.tsBt_Pause_Click);
            // 
            // tsBt_Start
            // 
            this.tsBt_Start.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsBt_Start.Image = global::AlraLio.Properties.Resources.ST_Play;
            this.tsBt_Start.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsBt_Start.Name = "tsBt_Start";
            this.tsBt_Start.Size = new System.Drawing.Size(23, 24);
            this.tsBt_Start.Text = "Start";
            this.tsBt_Start.Click += new System.EventHandler(this.tsBt_Start_Click);
            // 
            // tsBt_Stop
            // 
            this.tsBt_Stop.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsBt_Stop.Image = global::AlraLio.Properties.Resources.Stop;
            this.tsBt_Stop.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsBt_Stop.Name = "tsBt_Stop";
            this.tsBt_Stop.Size = new System.Drawing.Size(23, 24);
            this.tsBt_Stop.Text = "Stop";
            this.tsBt_Stop.Click += new System.EventHandler(this.tsBt_Stop_Click);
            // 
            // tsBt_ClearView
            // 
            this.tsBt_ClearView.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsBt_ClearView.Image = global::AlraLio.Properties.Resources.draw_eraser_2;
            this.tsBt_ClearView.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsBt_ClearView.Name = "tsBt_ClearView";
            this.tsBt_ClearView.Size = new System.Drawing.Size(23, 24);
            this.tsBt_ClearView.Text = "Clear view";
            this.tsBt_ClearView.Click += new System.EventHandler(this.tsBt_ClearView_Click);
            // 
            // tsBt_SaveBinLog
            // 
            this.tsBt_SaveBinLog.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsBt_SaveBinLog.Image = global::AlraLio.Properties.Resources.SaveLayout;
            this.tsBt_SaveBinLog.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsBt_SaveBinLog.Name = "tsBt_SaveBinLog";
            this.tsBt_SaveBinLog.Size = new System.Drawing.Size(23, 24);
            this.tsBt_SaveBinLog.Text = "Save";
            this.tsBt_SaveBinLog.Click += new System.EventHandler(this.tsBt_SaveBinLog_Click);
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton1.Image = global::AlraLio.Properties.Resources.expand_all;
            this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Size = new System.Drawing.Size(23, 24);
            this.toolStripButton1.ToolTipText = "Expand All";
            this.toolStripButton1.Click += new System.EventHandler(this.btExpandAllBinDynFilter_Click);
            // 
            // toolStripButton2
            // 
            this.toolStripButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton2.Image = global::AlraLio.Properties.Resources.collapse_all;
            this.toolStripButton2.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton2.Name = "toolStripButton2";
            this.toolStripButton2.Size = new System.Drawing.Size(23, 24);
            this.toolStripButton2.ToolTipText = "Collapse All";
            this.toolStripButton2.Click += new System.EventHandler(this.btCollapseAllBinDynFilter_Click);
            // 
            // toolStripButton3
            // 
            this.toolStripButton3.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton3.Image = global::AlraLio.Properties.Resources.select_all;
            this.toolStripButton3.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton3.Name = "toolStripButton3";
            this.toolStripButton3.Size = new System.Drawing.Size(23, 24);
            this.toolStripButton3.ToolTipText = "Select All";
            this.toolStripButton3.Click += new System.EventHandler(this.btCheckAllBinDynFilter_Click_1);
            // 
            // toolStripButton4
            // 
            this.toolStripButton4.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton4.Image = global::AlraLio.Properties.Resources.Unselect_all;
            this.toolStripButton4.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton4.Name = "toolStripButton4";
            this.toolStripButton4.Size = new System.Drawing.Size(23, 24);
            this.toolStripButton4.ToolTipText = "Unselect All";
            this.toolStripButton4.Click += new System.EventHandler(this.btClearBinDynFilter_Click);
            // 
            // toolStripButton5
            // 
            this.toolStripButton5.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton5.Image = global::AlraLio.Properties.Resources.Refresh;
            this.toolStripButton5.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton5.Name = "toolStripButton5";
            this.toolStripButton5.Size = new System.Drawing.Size(23, 24);
            this.toolStripButton5.ToolTipText = "Apply filter";
            this.toolStripButton5.Click += new System.EventHandler(this.btBinUpdateDynFilter_Click);
            // 
            // pbAckNack
            // 
            this.pbAckNack.Image = global::AlraLio.Properties.Resources.LedGray;
            this.pbAckNack.Location = new System.Drawing.Point(31, 16);
            this.pbAckNack.Name = "pbAckNack";
            this.pbAckNack.Size = new System.Drawing.Size(29, 29);
            this.pbAckNack.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pbAckNack.TabIndex = 3;
            this.pbAckNack.TabStop = false;
            // 
            // btnSendBinaryCom
            // 
            this.btnSendBinaryCom.Image = global::AlraLio.Properties.Resources.SendCom20;
            this.btnSendBinaryCom.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSendBinaryCom.Location = new System.Drawing.Point(220, 451);
            this.btnSendBinaryCom.Name = "btnSendBinaryCom";
            this.btnSendBinaryCom.Size = new System.Drawing.Size(67, 22);
            this.btnSendBinaryCom.TabIndex = 5;
            this.btnSendBinaryCom.Text = "Send";
            this.btnSendBinaryCom.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnSendBinaryCom.UseCompatibleTextRendering = true;
            this.btnSendBinaryCom.UseVisualStyleBackColor = true;
            this.btnSendBinaryCom.Click += new System.EventHandler(this.btnSendBinaryCom_Click);
            // 
            // panelCtrls
            // 
            this.panelCtrls.Location = new System.Drawing.Point(482, 539);
            this.panelCtrls.Name = "panelCtrls";
            this.panelCtrls.Size = new System.Drawing.Size(108, 39);
            this.panelCtrls.TabIndex = 14;
            // 
            // FormBinaryMonitor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(1089, 648);
            this.Controls.Add(this.panelCtrls);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.gbBinDecodeSend);
            this.Controls.Add(this.gbFrameReceived);
            this.Controls.Add(this.tabBinFilter);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.gbBinMesageView);
            this.Name = "FormBinaryMonitor";
            this.Text = "BinaryMonitor";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.onFormClosing);
            this.Load += new System.EventHandler(this.FormBinaryMonitor_Load);
            this.gbBinMesageView.ResumeLayout(false);
            this.gnAck.ResumeLayout(false);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.tabBinFilter.ResumeLayout(false);
            this.gbBinDecodeSend.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabPage3.ResumeLayout(false);
            this.tabPage3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgViewCommand)).EndInit();
            this.tsViewCtrl.ResumeLayout(false);
            this.tsViewCtrl.PerformLayout();
            this.gbFrameReceived.ResumeLayout(false);
            this.cmsBinFrameReceived.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.toolStrip2.ResumeLayout(false);
            this.toolStrip2.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbAckNack)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
