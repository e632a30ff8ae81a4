/*
 * Defines the settings the list control reads when it is built, and a plain holder class that
 * implements them. The control's constructor queries these getters. The dashboard model count
 * decides whether a button row exists. Read-only hides the text box and skips the double-click
 * copy. A non-null list interface supplies the title instead of GetTitle. Auto-completion wires a
 * completion window fed by the source list.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Tools.ButtonDashboard;
using Tools.DataBaseList;
using static Tools.ButtonDashboard.ButtonDashboardPanel;
using static Tools.FormEditor.DBListControl;

namespace Tools.FormEditor
{
    public interface IDBListControl
    {
        IDbList GetListInterface();

        List<MODEL> GetDashBoardModel();

        DBListControl.MODE_SELECTION GetSelectionRules();

        bool IsReadOnly();

        string GetTitle();

        bool IsAutoCompletion();
        List<string> GetAutoCompletion();




    }

    /// <summary>
    /// Returns values fixed at construction; the private setters keep callers from changing them
    /// afterwards.
    /// </summary>
    public class DBListControlInterfaceFactory : IDBListControl
    {
        public IDbList IList { get; private set; }
        public List<MODEL> LDB { get; private set; }
        public MODE_SELECTION ModeSelection { get; private set; }

        public bool ReadOnly { get; private set; }

        public string Title { get; private set; }

        public bool AutoCompletion { get; private set; }
        public List<string> AutoCompletionSource { get; private set; }

        /// <summary>
        /// Builds settings for a control that holds a local list under the given title. IList stays
        /// null, so ADD and REMOVE edit the list box directly instead of raising events.
        /// </summary>
        public DBListControlInterfaceFactory(List<MODEL> models,
                                             string title,
                                             MODE_SELECTION SelectionMode,
                                             bool read_only = false,
                                             List<string> CompletionSource = null)
        {
            this.LDB = models;
            this.Title = title;
            this.ModeSelection = SelectionMode;
            this.ReadOnly = read_only;

            // Auto-completion is enabled only when a source is given; otherwise
            // AutoCompletionSource stays null.
            this.AutoCompletion = CompletionSource != null;
            if (this.AutoCompletion)
            {
                this.AutoCompletionSource = CompletionSource;
            }
        }

        /// <summary>
        /// Builds settings backed by a data list. Title is left empty because the control takes its
        /// title from idblist.Title() whenever this interface is non-null.
        /// </summary>
        public DBListControlInterfaceFactory(IDbList idblist,
                                             List<MODEL> models,
                                             MODE_SELECTION SelectionMode,
                                             bool read_only = false,
                                             List<string> CompletionSource = null)
        {

            this.IList = idblist;
            this.LDB = models;
            this.Title = "";
            this.ModeSelection = SelectionMode;
            this.ReadOnly = read_only;

            this.AutoCompletion = CompletionSource != null;
            if (this.AutoCompletion)
            {
                this.AutoCompletionSource = CompletionSource;
            }
        }
        public IDbList GetListInterface()
        {
            return IList;
        }

        public List<MODEL> GetDashBoardModel()
        {
            return LDB;
        }

        public MODE_SELECTION GetSelectionRules()
        {
            return ModeSelection;
        }

        public bool IsReadOnly()
        {
            return ReadOnly;
        }

        public string GetTitle()
        {
            return Title;
        }


        public bool IsAutoCompletion()
        {
            return AutoCompletion;
        }

        public List<string> GetAutoCompletion()
        {
            return AutoCompletionSource;
        }

    }
}
