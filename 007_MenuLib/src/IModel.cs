using System.Collections.Generic;
using FWDataModel;

namespace MenuLib
{/// <summary>
    /// This is the interface to the external world i.e the caller of this project
    /// </summary>
    public interface IModel
    {
        /// <summary>
        /// Return the list of all menus managed by the environment
        /// </summary>
        /// <returns>The dictionnary of ALL menus declared</returns>
        Dictionary<string, MenuWizard> GetMenus();
        /// <summary>
        /// Return the list of all tags managed by the environment
        /// </summary>
        /// <returns>The list of all tags</returns>
        Dictionary<string, MenuTag> GetTags();
        /// <summary>
        /// Return the name of the Menu where the Wizard should start. This avoid
        /// fuzzy code in the calling project and increase robness and code centralisation.
        /// </summary>
        /// <returns>The entry point Menu</returns>
        string GetEntryMenuName();
        /// <summary>
        /// Add menus to the list of managed ones.
        /// </summary>
        /// <param name="mw">The menu to add to the list of all Menu</param>
        /// <returns>True if successfully added, else false</returns>
        bool AddMenus(MenuWizard mw);
        /// <summary>
        /// Return the menu to which is attached the Exit button
        /// </summary>
        /// <returns></returns>
        MenuWizard GetMenuExit();
        /// <summary>
        /// Method use to check that all element used in all the project's menus
        /// are existant.
        /// 
        /// The method scan all element inside the menus and check them to be existant from the FWDataModel point of view.
        /// If FWDataModel don't "know" this element then abort.
        /// </summary>
        /// <param name="ida">The data access interface to FWDataModel</param>
        /// <returns>The list of missing element.</returns>
        List<string> SanityCheck(IDataAccess ida);
        /// <summary>
        /// Invalidate Fullfilled thanks to removed all already fullfillled menu
        /// </summary>
        void InvalidateFullfilled(string MenuName);
    }
}
