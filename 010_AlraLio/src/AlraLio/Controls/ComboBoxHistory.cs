using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Resources;

using Tools.ButtonDashboard;
using Tools;

using MenuLib;
using AlraLio;
using AlraLio.Serialization;
using drarovel;
using System.Linq;
using System.IO.Compression;


namespace AlraLio.Controls
{
    /// <summary>
    /// Combo box whose list is a saved command history; picking the erase entry clears it. Load
    /// must be called before use, since HM is null until then.
    /// </summary>
    public class ComboBoxHistory : ComboBox
    {
        private List<string> dummy;
        private HistoryManager HM;
        private string HistoryLocationStorage;

        #region CONSTRUCTOR
        public ComboBoxHistory() : base()
        {
        }
        #endregion

        /// <summary> Load the history from the file saved </summary>
        /// <param name="maxitems">set the max number history items saved</param>
        public void Load(string historyLocationStorage, int maxitems)
        {
            HistoryLocationStorage = historyLocationStorage;

            List<string> stringlist1 = null;

            // The second restored list is kept only to be written back unchanged on save.
            THistoryContents.Restore(HistoryLocationStorage, out stringlist1, out dummy);

            // Initialize a custom History class
            HM = new HistoryManager(true, stringlist1, maxitems);

            DataSource = HM.GetHistoryDisplay;

            // Handlers are added on every call, so calling Load twice makes each event run twice.
            Validated +=new EventHandler(ComboBoxHistory_Validated);
            SelectedIndexChanged += new EventHandler(ComboBoxHistory_SelectedIndexChanged);
        }

        void ComboBoxHistory_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Selecting the erase label wipes the history before the current text is re-added and
            // saved.
            if (Text == HM.EraseCommandLabel)
                HM.Clear();

            ForceValidated();
        }

        /// <summary> Action after validate a string </summary>
        void ComboBoxHistory_Validated(object sender, EventArgs e)
        {
            // Text is trimmed so entries differing only by surrounding spaces are stored alike.
            HM.AddItem(Text.Trim());      // save new item in History
            DataSource = HM.GetHistoryDisplay;      // fill Combobox
        }
        
        /// <summary> Force set correctly the history strings and filling the ComboBox correctly.</summary>
        /// <param name="txt">Optional text to put in the history. Otherwise, it will be the Text object </param>
        public void ForceValidated(string txt = null)
        {
            // Mono raises SelectedIndexChanged on the refresh below even when the selection stays,
            // which calls back here: without this the calls never end (stack overflow).
            if (Validating)
                return;
            Validating = true;
            HM.AddItem(txt == null ? Text.Trim() : txt.Trim()); 
            DataSource = HM.GetHistoryDisplay;
            // The binding manager is refreshed so the list reflects the rebuilt data source at
            // once.
            DataManager.Refresh();
            Refresh();
            THistoryContents.Save(HistoryLocationStorage, HM.GetHistoryDisplay, dummy);
            Validating = false;
        }
        private bool Validating;
    }   // ComboBoxHistory

}
