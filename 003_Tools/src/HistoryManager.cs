using System;
using System.Collections.Generic;
using System.Linq;

namespace Tools
{
    /// <summary>
    /// Most-recent-first list of distinct entries for pick lists, with an optional clear command
    /// kept as the last entry.
    /// </summary>
    public class HistoryManager
    {
        List<string> LContents;

        public string EraseCommandLabel => "---- Clear history ----";
        public void Clear()
        {
            LContents.Clear();
        }
        public List<string> GetHistory
        {
            get
            {
                // A copy without the clear command, so callers can change it freely.
                List<string> res = ToolList.Clone(LContents);
                res.Remove(EraseCommandLabel);
                return res;
            }
        }
        public List <string> GetHistoryDisplay
        {
            get
            {
                // The live list including the clear command. Changes made through it alter the
                // history.
                return LContents;
            }
        }

        /// <summary>
        /// Create a new history manager
        /// </summary>
        /// <param name="eraselabel">Add a command label for erasing history</param>
        /// <param name="initialcontent">List of string used as initial content</param>
        public HistoryManager (bool eraselabel = false, List<string> initialcontent = null, int maxitems = 20)
        {
            LContents = new List<string>();

            // Blank entries are dropped. Duplicates and MaxItems are not applied to the initial
            // content.
            if (initialcontent != null)
                foreach (string item in initialcontent)
                    if (item.Trim().Count() !=0)
                        LContents.Add(item);
            EraseLabelOption = eraselabel;
            MaxItems = maxitems;
            InsertDeleteCommand();
        }

        /// <summary>
        /// Add history Item at the beginning of the history
        /// </summary>
        /// <returns>Number of items</returns>
        public int AddItem (string Item)
        {
            if (Item.Trim().Count() == 0)
                return LContents.Count();
            // Choosing the clear command empties the list, the command included.
            if (Item.Trim() == EraseCommandLabel)
            {
                LContents.Clear();
                return LContents.Count(); 
            }

            // An exact, case-sensitive match is moved to the front instead of being added twice.
            int ind = LContents.IndexOf(Item);
            if (ind >= 0)
                LContents.RemoveAt(ind);

            LContents.Insert(0, Item);
            // The clear command counts toward MaxItems. With MaxItems 20 and 21 entries, the oldest
            // entry is removed, leaving 20.
            if (LContents.Count > MaxItems)
                LContents.RemoveAt(LContents[LContents.Count - 1] == EraseCommandLabel ? LContents.Count - 2 : LContents.Count - 1);
            InsertDeleteCommand();
            return LContents.Count();
        }

        bool EraseLabelOption;
        int MaxItems = 20;

        // Insert the delete command at the end of the history
        private void InsertDeleteCommand ()
        {
            // Added only to a non-empty list and only once, so the list never holds just the
            // command.
            if (EraseLabelOption && LContents.Count() > 0 && !LContents.Contains(EraseCommandLabel))
                LContents.Insert(LContents.Count(), EraseCommandLabel);

        }
    }
}
