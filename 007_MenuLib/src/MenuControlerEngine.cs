/*
 * Drives a configuration wizard built from menu description files. It prepares the common and
 * wizard folder trees, loads element descriptions and picture sets into a shared data model, and
 * then walks the user through menu pages. The normal call order is CreateWizardMenus or
 * LoadWizard, then Start, then GetRootMenu, and afterwards Process for each page together with the
 * button that was pressed. Process copies the on-screen values into elements, runs handlers and
 * actions, and picks the next page by following required tags down to child menus and MotherTag
 * links back up. Each page works through the DMC proxy, which is rebuilt on every page load and
 * saved per menu tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataHandler;
using FWDataModel;
using System.Drawing;
using ImageLib;

namespace MenuLib
{
    /// <summary>
    /// Holds the state of one wizard run: the parsed model, the handler runner, the current page
    /// proxy and the flag that decides a group reset when the wizard ends.
    /// </summary>
    public class MenuControlerEngine
    {
        /// <summary>
        /// Menu model built by Start from the wizard Menu folder. It is null until Start succeeds,
        /// and Process, GetRootMenu and the tag helpers all dereference it.
        /// </summary>
        private Model _model;
        
        /// <summary>
        /// Exposes the model as IModel. Every MenuTableLayoutBuilder made in this class receives
        /// it, so pages see the same DicoMenuTag state that Process updates.
        /// </summary>
        public IModel GetMenuModel
        {
            get { return _model; }
        }

        /// <summary>
        /// Runs handler IDs. It is created in Start, and while it is null HandlerProcess skips
        /// every handler and reports success.
        /// </summary>
        private Handler _handler;

        /// <summary>
        /// Folder paths fixed in the constructor. RootPath is only checked for existence by
        /// CreateWizardMenus, while the six subfolder paths are created on demand.
        /// </summary>
        private string RootPath, Wizard, CommonPicture, CommonUUID, CommonMenu, WizardPicture, WizardUUID, WizardMenu;
        /// <summary>
        /// Proxy for the page currently shown. LoadUuidInMenu replaces it with a new DataProxy on
        /// every page load, Process stores it per menu tag, and the final step of the wizard calls
        /// Flush on it.
        /// </summary>
        private DataProxy DMC;
        /// <summary>
        /// Shared data model that receives the deserialized UUID descriptions and picture elements,
        /// and backs the proxy built in LoadUuidInMenu(MenuWizard).
        /// </summary>
        private FWDataModel.DataModelInterfaceImpl DataModelCtrl;
        /// <summary>
        /// Raised with a status and a text; every call in this class passes null as Data. The
        /// constructor installs an empty handler, so raising it needs no subscriber.
        /// </summary>
        public event Status _Status;
        /// <summary>
        /// Tells the form which button set to enable. Unlike _Status it gets no default handler
        /// here, so a subscriber must be attached before Start, GetRootMenu, Process or a
        /// LoadWizard failure raises it.
        /// </summary>
        public event ModifyControl _ActionAllowed;
      
        /// <summary>
        /// Kinds of status sent through _Status. Process uses TERMINATED on success, ABORTED for a
        /// cancel at the entry page, and the notification values for handler and conversion
        /// problems.
        /// </summary>
        public enum MenuStatus
        {
            WELCOME_PAGE,
            HANDLER_NOTIFICATION,
            MENU_NOTIFICATION_WARNING,
            MENU_NOTIFICATION_ERROR,
            TERMINATED,
            ABORTED,
            INFO,
            WARNING,
            // Names the wizard form (010 FormCfgWizard) uses for the same statuses.
            NONE,
            /// <summary>
            /// The aliases share the values of the members they name, so FINAL equals TERMINATED,
            /// ABORT equals ABORTED and ERROR equals MENU_NOTIFICATION_ERROR in any comparison. A
            /// switch cannot list both names of one value.
            /// </summary>
            FINAL = TERMINATED,
            ABORT = ABORTED,
            ERROR = MENU_NOTIFICATION_ERROR
        }

        /// <summary>
        /// Button the user pressed, passed to Process. Because PREVIOUS equals CANCEL, the Previous
        /// button takes the CANCEL branch that goes back to the mother menu.
        /// </summary>
        public enum NEXT_ACTION
        {
            NEXT_MENU,
            CANCEL,
            ABORT,
            // Names of the wizard form's Next and Previous buttons.
            NEXT = NEXT_MENU,
            PREVIOUS = CANCEL
        }

        /// <summary>
        /// Button sets sent through _ActionAllowed. Process chooses ABORT_NEXT on the entry page,
        /// ABORT_PREVIOUS_NEXT on child pages, and ABORT alone once the wizard has ended or failed.
        /// </summary>
        public enum ACTION_SET
        {
            NEXT,
            PREVIOUS,
            ABORT,
            ABORT_NEXT,
            ABORT_PREVIOUS_NEXT
        }

        /// <summary>
        /// Signature for status listeners; Comment carries texts such as exception dumps or joined
        /// sanity-check errors.
        /// </summary>
        public delegate void Status(MenuStatus MS, string Comment, object Data);
        /// <summary>
        /// Signature for listeners that enable the navigation buttons.
        /// </summary>
        public delegate void ModifyControl(ACTION_SET action);
        /// <summary>
        /// When false, the end of the wizard skips the group reset even if m_DR_reset_flag was set.
        /// The constructor overwrites this default with its ResetArea argument.
        /// </summary>
        private bool m_ResetFlagEnable = true ;

        /// <summary>
        /// Only stores paths and the data model; no folder is touched until CreateWizardMenus or
        /// LoadWizard runs. Common folders sit under rootpath\common, and wizard folders sit
        /// directly under wizardDir.
        /// </summary>
        public MenuControlerEngine(string rootpath, string wizardDir,
            FWDataModel.DataModelInterfaceImpl dmc,bool ResetArea = true)
        {
            this.RootPath = rootpath;
            // Empty handler so that every _Status call works even before the form subscribes.
            this._Status = delegate(MenuStatus MS, string Comment, object Data) { };
            this.DataModelCtrl = dmc;
            // Example: a rootpath R gives R\common\Pictures, and a wizardDir W gives W\Pictures
            // below.
            this.CommonPicture = System.IO.Path.Combine(this.RootPath, "common\\Pictures");
            this.CommonUUID = System.IO.Path.Combine(this.RootPath, "common\\UUID");
            this.CommonMenu = System.IO.Path.Combine(this.RootPath, "common\\Menu");
            this.WizardPicture = System.IO.Path.Combine(wizardDir, "Pictures");
            this.WizardUUID = System.IO.Path.Combine(wizardDir, "UUID");
            this.WizardMenu = System.IO.Path.Combine(wizardDir, "Menu");
            m_ResetFlagEnable = ResetArea ;
        }

       
        #region "Configure"
        /// <summary>
        /// Returns true when the folder exists afterwards; Directory.CreateDirectory also creates
        /// any missing parent folders. Errors are raised as MENU_NOTIFICATION_ERROR and turned into
        /// a false result instead of being thrown.
        /// </summary>
        public bool CreateNestedDirectory(string Path)
        {
            try
            {
                if (System.IO.Directory.Exists(Path)) return true;
                
                System.IO.Directory.CreateDirectory(Path);
				
                // The result comes from a fresh existence check after the create call, not from
                // the call itself.
                return System.IO.Directory.Exists(Path);
            }
            catch (Exception e)
            {
                _Status(MenuStatus.MENU_NOTIFICATION_ERROR, e.ToString(), null);
                return false;
            }
        }

        /// <summary>
        /// Prepares the folder tree and regenerates the text menus. It stops at the first folder
        /// that cannot be made and names that folder in Error; on success Error is set to empty. An
        /// exception returns false without touching Error, so the caller's previous value remains.
        /// </summary>
        public bool CreateWizardMenus(ref string Error)
        {
            try
            {
                // The root itself is never created; everything else hangs under it or under the
                // wizard folder.
                if (!System.IO.Directory.Exists(RootPath))
                {
                    Error = "Root path does not exist : " + RootPath;
                    return false;
                }

                if (!(CreateNestedDirectory(CommonUUID)))
                {
                    Error = "Common UUID does not exist : " + CommonUUID;
                    return false;
                }
                if (!CreateNestedDirectory(CommonPicture))
                {
                    Error = "Common Picture does not exist : " + CommonPicture;
                    return false;
                }

                if (!CreateNestedDirectory(CommonMenu))
                {
                    Error = "Common Menu does not exist : " + CommonMenu;
                    return false;
                }

                if (!CreateNestedDirectory(WizardUUID))
                {
                    Error = "Wizard UUID does not exist : " + WizardUUID;
                    return false;
                }

                if (!CreateNestedDirectory(WizardPicture))
                {
                    Error = "Wizard Picture does not exist : " + WizardPicture;
                    return false;
                }
                if (!CreateNestedDirectory(WizardMenu))
                {
                    Error = "Wizard Menu does not exist : " + WizardMenu;
                    return false;
                }
                // Each call parses the menu sources in a Menu folder, writes the generated menus
                // back into that same folder, and saves the virtual elements in that side's UUID
                // folder. The common side runs before the wizard side.
                BuildTextMenu(CommonMenu, CommonMenu, CommonUUID);
                BuildTextMenu(WizardMenu, WizardMenu, WizardUUID);
                Error = "";
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Fills the shared data model before Start: the optional menu text is written first, then
        /// the element descriptions, then the picture elements. It returns false when writing the
        /// text fails or when something outside the two loaders throws; problems inside the loaders
        /// only become warnings.
        /// </summary>
        public bool LoadWizard(ref string Error, System.Text.StringBuilder SB = null)
        {
            try
            {
                // When SB is given, its text replaces tmp_menu.txt in the wizard Menu folder,
                // because StreamWriter overwrites by default. A write error returns false with the
                // exception text in Error.
                if (SB != null)
                {
                    try
                    {
                        System.IO.StreamWriter sw = new System.IO.StreamWriter(System.IO.Path.Combine(WizardMenu, "tmp_menu.txt"));
                        sw.Write(SB.ToString());
                        sw.Close();
                    }
                    catch (Exception e)
                    {
                        Error = e.ToString();
                        return false;
                    }
                }
                // Common descriptions load before the wizard ones, so the wizard folder's files
                // are deserialized into the model second.
                LoadDataModel(this.CommonUUID);
                LoadDataModel(this.WizardUUID);
                // LoadDataModelImage adds its elements to the data model, where every page finds
                // them.
                LoadDataModelImage(this.CommonPicture);
                LoadDataModelImage(this.WizardPicture);
                Error = "";
                return true;
            }
            catch (Exception e)
            {
                // The failure path raises a detailed warning, limits the buttons to Abort, and
                // then raises a user-facing error, in that order.
                this._Status(MenuStatus.WARNING, "MCE LoadWizard " + e.ToString(), null);
                this._ActionAllowed(ACTION_SET.ABORT);
                this._Status(MenuStatus.MENU_NOTIFICATION_ERROR, "Cannot load wizard !", null);
                return false;
            }
        }

        /// <summary>
        /// Parses the wizard menus starting at EntryMenuTag and checks them against DataModelCtrl,
        /// which LoadWizard fills. Only a check with no errors shows the welcome page and enables
        /// Abort and Next.
        /// </summary>
        public bool Start(string EntryMenuTag = "MENU_WIZARD_ENTRY_TAG")
        {
            try
            {
                _model = new Model(WizardMenu, EntryMenuTag);
                // Any entry in the list aborts the start, with the errors joined by commas; for
                // example, errors A and B give "MCE Start : A,B".
                List<string> ErrorsList = _model.SanityCheck(this.DataModelCtrl);
                if (ErrorsList.Count() > 0)
                {
                    this._Status(MenuStatus.ABORTED, "MCE Start : " + string.Join(",", ErrorsList), null);
                    return false;
                }

                this._Status(MenuStatus.WELCOME_PAGE, "", null);
                // The handler exists only from this point on, so HandlerProcess skips any handler
                // met before a successful Start.
                this._handler = new Handler();
                this._ActionAllowed(ACTION_SET.ABORT_NEXT);
                return true;
            }
            catch (Exception)
            {
                // Any exception, for instance while building the Model from the Menu folder, is
                // reported as a missing wizard folder and leaves only Abort enabled.
                this._Status(MenuStatus.WARNING, "MCE Start : Can't find " + WizardMenu, null);
                this._Status(MenuStatus.MENU_NOTIFICATION_ERROR, "Cannot load first page of wizard !", null);
                this._ActionAllowed(ACTION_SET.ABORT);
                return false;
            }
        }

        /// <summary>
        /// Set by Load when any loaded element belongs to FWGroup "6". Nothing in this class clears
        /// it, so one such page is enough to request the reset when the wizard finishes.
        /// </summary>
        private bool m_DR_reset_flag ;
        #endregion

        #region "Navigation"
        /// <summary>
        /// Returns true as soon as one listed tag's menu is not Fullfilled; an empty list gives
        /// false. Every tag must be a key of DicoMenuTag, or the dictionary indexer throws
        /// KeyNotFoundException.
        /// </summary>
        public bool IsTagRequiredNotFullfilled(List<string> Tags)
        {
            foreach (string tag in Tags)
            {
                if (!_model.DicoMenuTag[tag].Fullfilled)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same scan as IsTagRequiredNotFullfilled, but it returns the first unfulfilled tag, or
        /// null when all are fulfilled or the list is empty.
        /// </summary>
        public string NextTagRequired(List<string> Tags)
        {
            foreach (string tag in Tags)
            {
                if (!_model.DicoMenuTag[tag].Fullfilled)
                {
                    return tag;
                }
            }
            return null;
        }

        /// <summary>
        /// Joins source and text with a colon and raises the result as WARNING. For example,
        /// ("MCE", " HANDLER has reported an error") becomes "MCE: HANDLER has reported an error".
        /// </summary>
        public void ForwardStatusWarning(string From, string Comment)
        {
            this._Status((MenuStatus.WARNING), From + ":" + Comment, null);
        }

        /// <summary>
        /// Handles one button press on the page held by menu. It returns the builder for the next
        /// page, the same menu when the user must stay, or null when the wizard has ended, has been
        /// cancelled at the entry page, or received an unknown action.
        /// </summary>
        public MenuTableLayoutBuilder Process(MenuTableLayoutBuilder menu, NEXT_ACTION next_action)
        {
            MenuWizard MW;
            switch (next_action)
            {
                // Next: save the page into the elements and run handlers and actions. Then descend
                // into the first unfulfilled required menu or, when none remains, mark this page
                // done and climb to its mother.
                case NEXT_ACTION.NEXT_MENU:
                    #region
                    // A conversion failure is reported and leaves only Abort enabled, but the
                    // method still goes on to the handlers below.
                    if (!ConvertGraph2Element(menu))
                    {
                        _Status(MenuStatus.MENU_NOTIFICATION_ERROR, "Translation of your setup has crashed", null);
                        _ActionAllowed(ACTION_SET.ABORT);
                        ForwardStatusWarning("MCE", " ConvertGraph2Element has crashed");
                    }

                    // A handler warning or error keeps the user on the same page; HandlerProcess
                    // has already raised its own status.
                    if (!CallHandler(menu))
                    {
                        ForwardStatusWarning("MCE", " HANDLER has reported an error");
                        return menu;
                    }
                    Tools.TSConsole.WriteLine(string.Format("On next: save DMC of menu {0} ", menu.GetMenu.TAG));
                    // The proxy is stored before the actions run, and DMC is not reassigned in
                    // between. Values written by ExecuteActions therefore land in the stored proxy
                    // that CANCEL later reloads for this menu.
                    _model.DicoMenuTag[menu.GetMenu.TAG].TagDataProxy = DMC;

                    // ExecuteActions fails only on an action with an odd number of parts, and then
                    // the user stays on this page.
                    if (!ExecuteActions(menu))
                    {
                        ForwardStatusWarning("MCE", " An error occured while performing actions");
                        return menu;
                    }


                    // Required tags name child menus that must be completed before this page
                    // counts as fulfilled.
                    if (menu.GetMenu.GetTagRequired().Count() > 0)
                    {
                        if (IsTagRequiredNotFullfilled(menu.GetMenu.GetTagRequired()))
                        {
                            // The first pass flags every known required menu and warns about tags
                            // missing from DicoMenuTag.
                            foreach (string tag in menu.GetMenu.GetTagRequired())
                            {
                                if (_model.DicoMenuTag.ContainsKey(tag))
                                {
                                    ForwardStatusWarning("MCE", "TAG required -> " + tag);
                                    _model.DicoMenuTag[tag].required = true;
                                }
                                else
                                {
                                    ForwardStatusWarning("MCE", tag + " unknow");
                                }
                            }
                            // The second pass opens the first child that is still unfulfilled and
                            // records this page as its MotherTag, so finishing or cancelling the
                            // child returns here.
                            foreach (string tag in menu.GetMenu.GetTagRequired())
                            {
                                if (!_model.DicoMenuTag[tag].Fullfilled)
                                {
                                    _ActionAllowed(ACTION_SET.ABORT_PREVIOUS_NEXT);
                                    _model.DicoMenuTag[tag].MotherTag = menu.GetMenu.TAG;
                                    MW = _model.DicoMenu[tag];
                                    // When the model asks for invalidation, the child is loaded
                                    // from this menu's saved proxy instead of the live DMC. The
                                    // request is then cleared, so it affects only this one
                                    // descent.
                                    if (_model.NeedToInvalidateDMC)
                                    {
                                        Tools.TSConsole.WriteLine(string.Format("On next: menu invalidated, use DMC of menu {0} ", menu.GetMenu.TAG));
                                        _model.NeedToInvalidateDMC = false;
                                        LoadUuidInMenu(MW, _model.DicoMenuTag[menu.GetMenu.TAG].TagDataProxy);
                                    }
                                    else
                                    {
                                        Tools.TSConsole.WriteLine(string.Format("On next: go to menu {0} ", tag));
                                        LoadUuidInMenu(MW, DMC);
                                    }

                                    // The builder gets DMC as just set by LoadUuidInMenu, so the
                                    // child page works on its own new proxy.
                                    return new MenuTableLayoutBuilder(_model.DicoMenu[tag], DMC, GetMenuModel);
                                }
                            }

                            return null;
                        }
                    }

                    // check if default value of DR to be applied
                    _model.DicoMenuTag[menu.GetMenu.TAG].Fullfilled = true;
                    // A menu without a MotherTag is the entry page, so finishing it finishes the
                    // wizard.
                    if (_model.DicoMenuTag[menu.GetMenu.TAG].MotherTag == null)
                    {
                        // The reset runs only when a loaded page touched FWGroup "6" and the
                        // constructor allowed resets. It passes group 6 and the fixed UUID list to
                        // DataModelCtrl.ResetGroup before the flush.
                        if (m_DR_reset_flag && m_ResetFlagEnable)
                        {
                            List<UInt16> LUUid = new List<ushort>() { 666, 676, 677, 678, 679 };
                            DataModelCtrl.ResetGroup(6 , LUUid); 
                        }
                        // Flush runs on the current page's proxy; after it, TERMINATED is raised
                        // and only Abort stays enabled.
                        DMC.Flush();
                        _Status(MenuStatus.TERMINATED, "The wizard has been successfully completed !", null);
                        _ActionAllowed(ACTION_SET.ABORT);
                        return null;
                    }
                    else
                    {
                        // Otherwise the mother page is shown again, reloaded through a new proxy
                        // built from the current DMC rather than from the mother's saved proxy.
                        // The buttons depend on whether the mother is itself the entry page.
                        MenuWizard MW2Return = _model.DicoMenu[_model.DicoMenuTag[menu.GetMenu.TAG].MotherTag];
                        if (_model.DicoMenuTag[MW2Return.TAG].MotherTag == null)
                        {
                            _ActionAllowed(ACTION_SET.ABORT_NEXT);
                        }
                        else
                        {
                            _ActionAllowed(ACTION_SET.ABORT_PREVIOUS_NEXT);
                        }

                        LoadUuidInMenu(MW2Return, DMC);
                        return new MenuTableLayoutBuilder(MW2Return, DMC, GetMenuModel);
                    }
                #endregion
                // Abort from a child shows the mother page with the current DMC, without reloading
                // its elements or changing any Fullfilled flag.
                case NEXT_ACTION.ABORT:
                    #region
                    _ActionAllowed(ACTION_SET.ABORT_PREVIOUS_NEXT);
                    return new MenuTableLayoutBuilder(_model.DicoMenu[_model.DicoMenuTag[menu.GetMenu.TAG].MotherTag], DMC, GetMenuModel);
                #endregion
                // Cancel, also reached by PREVIOUS. At the entry page it only asks to cancel the
                // wizard; on a child page it clears the child's fulfilled state and reloads the
                // mother.
                case NEXT_ACTION.CANCEL:
                    #region

                    if (_model.DicoMenuTag[menu.GetMenu.TAG].MotherTag == null)
                    {
                        _Status(MenuStatus.ABORTED, "Cancel this wizard ?", null);
                        _ActionAllowed(ACTION_SET.ABORT);
                        return null;
                    }

                    _model.UncheckedFullfilled(menu.GetMenu.TAG);
                    string mother_tag = _model.DicoMenuTag[menu.GetMenu.TAG].MotherTag;
                    // The mother page is rebuilt from the proxy stored under its own tag when Next
                    // last ran on it, not from the child's DMC.
                    LoadUuidInMenu(_model.DicoMenu[mother_tag], _model.DicoMenuTag[mother_tag].TagDataProxy);
                    if (_model.DicoMenuTag[mother_tag].MotherTag == null)
                    {
                        _ActionAllowed(ACTION_SET.ABORT_NEXT);
                    }
                    else
                    {
                        _ActionAllowed(ACTION_SET.ABORT_PREVIOUS_NEXT);
                    }
                    // This is the same menu as mother_tag, and the builder receives the DMC just
                    // rebuilt by LoadUuidInMenu.
                    return new MenuTableLayoutBuilder(_model.DicoMenu[_model.DicoMenuTag[menu.GetMenu.TAG].MotherTag], DMC, GetMenuModel);
                    #endregion
                // Any other action value ends with only Abort enabled and no page.
                default:
                    _ActionAllowed(ACTION_SET.ABORT);
                    return null;
            }
        }

        /// <summary>
        /// Copies each control's value into its element's Properties, choosing the getter by
        /// element type: bitmaps take the signed value, integers the unsigned one, literals the
        /// string and floats the float. An unknown type or an exception stops the loop with false,
        /// and elements already converted stay updated.
        /// </summary>
        public bool ConvertGraph2Element(MenuTableLayoutBuilder menu)
        {
            try
            {

                // DGraph2Atomic pairs each model atomic with the on-screen element that edits it.
                foreach (KeyValuePair<Atomic, MenuElementInterface> kvp in menu.DGraph2Atomic)
                {
                    switch (kvp.Key.DME.Properties.Type)
                    {
                        case USettingsStruct.TYPE.TYPE_BITMAP:
                            kvp.Key.DME.Properties.Value = kvp.Value.GetSignedValue();
                            // A display format of 0 selects HEXA, and any other value selects
                            // STANDARD; the same rule applies to integers below.
                            if (kvp.Value.GetDisplayFormat() == 0)
                                kvp.Key.DME.Properties.Format = ElemProperties.FORMAT.HEXA;
                            else
                                kvp.Key.DME.Properties.Format = ElemProperties.FORMAT.STANDARD;
                            break;
                        case USettingsStruct.TYPE.TYPE_INTEGER:
                            kvp.Key.DME.Properties.Value = kvp.Value.GetUnsignedValue();
                            if (kvp.Value.GetDisplayFormat() == 0)
                                kvp.Key.DME.Properties.Format = ElemProperties.FORMAT.HEXA;
                            else
                                kvp.Key.DME.Properties.Format = ElemProperties.FORMAT.STANDARD;
                            break;
                        case USettingsStruct.TYPE.TYPE_LITTERAL:
                            // Literal and float elements keep their Format unchanged.
                            kvp.Key.DME.Properties.Value = kvp.Value.GetStringValue();
                            break;
                        case USettingsStruct.TYPE.TYPE_FLOAT:
                            kvp.Key.DME.Properties.Value = kvp.Value.GetFloatValue();
                            break;
                        default:
                            ForwardStatusWarning("ConvertGraph2Element", " Type unknown");
                            return false;
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                ForwardStatusWarning("ConvertGraph2Element", e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Runs the page's handlers in order: for each group, the group handler first, then for
        /// each atomic its constraint handlers and its own handler. The first handler that fails
        /// ends the walk with false, so later handlers on the page do not run.
        /// </summary>
        public bool CallHandler(MenuTableLayoutBuilder menu)
        {
            foreach (Group group in menu.GetMenu.LGroup)
            {
                // Each call gets a new DataProxy built from the page's DMC.
                if (!HandlerProcess(group.Uuid_handler, new DataProxy(DMC))) 
                {
                    return false;
                }
                // only to be able to anounce onglet created using attribut origin
                foreach (Atomic atomic in group.LAtomic)
                {
                    // Each constraint string is run as a handler ID of its own.
                    if ((atomic.DME.LConstraints != null) && (atomic.DME.LConstraints.Count() > 0))
                    {
                        foreach (string constraint in atomic.DME.LConstraints)
                        {
                            UUID_HANDLER uuid = new UUID_HANDLER();
                            uuid.ID = constraint;
                            if (!HandlerProcess(uuid, new DataProxy(DMC))) 
                            {
                                return false;
                            }
                        }
                    }

                    // The ID is trimmed and upper-cased, so "excluded " or "Uuid_No_Handler" also
                    // match.
                    switch (atomic.Uuid_handler.ID.Trim().ToUpper())
                    {
                        case "EXCLUDED":
                            break;
                        case "UUID_NO_HANDLER":
                            // With no handler of its own, the atomic falls back to the element's
                            // HandlerId, unless that is null, empty or "REPLICATED".
                            if ((atomic.DME.HandlerId != null) && (atomic.DME.HandlerId != "") && (atomic.DME.HandlerId != "REPLICATED"))
                            {
                                UUID_HANDLER uuid = new UUID_HANDLER();
                                uuid.ID = atomic.DME.HandlerId;
                                
                                // This fallback runs on a proxy built from the page's
                                // CatchElementGroup and the shared data model rather than from
                                // DMC.
                                if (!HandlerProcess(uuid, new DataProxy(menu.GetMenu.CatchElementGroup(), DataModelCtrl)))
                                {
                                    return false;
                                }
                            }
                            break;
                        default:
                            if (!HandlerProcess(atomic.Uuid_handler, new DataProxy(DMC)))
                            {
                                return false;
                            }
                            break;
                    }

                }
            }
            return true;
        }
        /// <summary>
        /// Runs one handler and maps its report to a result: OK and Action succeed, Warning and
        /// Error raise a status and fail, and any other level fails with a generic error. A null
        /// handler, an empty ID or a missing runner counts as success without running anything.
        /// </summary>
        private bool HandlerProcess(UUID_HANDLER handler, IDataAccess MMBI)
        {
            if ((handler != null) && (handler.ID != "") && (_handler != null))
            {
                DataHandler.Handler.HandlerReport hr = _handler.ExecuteHandler(handler, MMBI);

                switch (hr.ReportLevel)
                {
                    case DataHandler.Handler.HandlerReport.HandlerReportLevel.OK:
                        break;
                    case DataHandler.Handler.HandlerReport.HandlerReportLevel.Warning:
                        _Status(MenuStatus.HANDLER_NOTIFICATION, hr.Comment, null);
                        return false;
                    case DataHandler.Handler.HandlerReport.HandlerReportLevel.Error:
                        _Status(MenuStatus.MENU_NOTIFICATION_ERROR, hr.Comment, null);
                        return false;
                    // An Action report carries an assignment list in Comment, which ExecuteAction
                    // applies before processing carries on.
                    case DataHandler.Handler.HandlerReport.HandlerReportLevel.Action:
                        ExecuteAction(hr.Comment);
                        break;
                    default:
                        _Status(MenuStatus.MENU_NOTIFICATION_ERROR, "Handler has encountered an error ", null);
                        return false;
                }
            }
            return true;
        }
              
        /// <summary>
        /// Applies an assignment list such as "[UUID_A=5,UUID_B=UUID_C*2]". The first '[' and the
        /// first ']' are cut out, and the rest is split on '=' and ',' into
        /// ["UUID_A","5","UUID_B","UUID_C*2"]. These parts go as pairs to
        /// SetValueToDestinationElement. An odd number of parts does nothing, and every exception
        /// is swallowed.
        /// </summary>
        public void ExecuteAction(string action)
        {
            try
            {
                // Text without both brackets is ignored.
                if ((action.Trim().Contains('[')) && (action.Trim().Contains(']')))
                {
                    string tmp = action.Remove(action.IndexOf('['), 1);
                    tmp = tmp.Remove(tmp.IndexOf(']'), 1);

                    string[] actions = tmp.Split(new char[] { '=', ',' }, StringSplitOptions.RemoveEmptyEntries);
                    if (actions.Length % 2 != 0)
                    {
                        return;
                    }
                    SetValueToDestinationElement(ref actions);
                }
            }
            catch { }

        }
        /// <summary>
        /// Runs the actions attached to each atomic of the page. Each action has the form
        /// selector[assignments]: a selector of "#" always fires, and a number fires only when the
        /// element has a SetOfValues and its current value equals that number. Returns false as
        /// soon as a fired action has an odd number of parts, and actions already applied stay
        /// applied.
        /// </summary>
        public bool ExecuteActions(MenuTableLayoutBuilder menu)
        {
            foreach (Group grp in menu.GetMenu.LGroup)
            {
                foreach (Atomic atomic in grp.LAtomic)
                {
                    if ((atomic.LActions != null) && (atomic.LActions.Count > 0))
                    {
                        foreach (string action in atomic.LActions)
                        {
                            bool m_action_required_executed = false;
                            if ((action.Trim().Contains('[')) && (action.Trim().Contains(']')))
                            {
                                // Example: "3[UUID_X=this]" splits into "3" and "UUID_X=this".
                                // Anything that does not split into exactly two parts, such as
                                // "[UUID_X=1]", is skipped.
                                string[] LtmpLvl1 = action.Split(new char[] { '[', ']' }, StringSplitOptions.RemoveEmptyEntries);
                                if (LtmpLvl1.Count() == 2)
                                {
                                    if (LtmpLvl1[0].Trim().Equals("#"))
                                    {
                                        m_action_required_executed = true;
                                    }
                                    else
                                    {
                                        ulong itmp = 0;
                                        // The selector is parsed as ulong and compared with the
                                        // element value converted to decimal, so a selector of 3
                                        // matches a stored 3 of any numeric type. A negative or
                                        // non-numeric selector never matches.
                                        if ((atomic.DME.Properties.SetOfValues != null) && (atomic.DME.Properties.SetOfValues.Count > 0) &&
                                            (ulong.TryParse(LtmpLvl1[0].Trim(), out itmp)) && (itmp == Convert.ToDecimal(atomic.DME.Properties.Value)))
                                        {
                                            m_action_required_executed = true;
                                        }
                                    }
                                    if (m_action_required_executed)
                                    {
                                        // Example: "UUID_X=this,UUID_Y=7" gives four parts,
                                        // applied as two pairs with this atomic as the source for
                                        // "this".
                                        string[] actions = LtmpLvl1[1].Split(new char[] { ',', '=' }, StringSplitOptions.RemoveEmptyEntries);
                                        if (actions.Length % 2 != 0)
                                        {
                                            return false;
                                        }
                                        SetValueToDestinationElement(atomic, ref actions);
                                    }

                                }

                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Walks the parts as destination/value pairs, with the loop index moving two places per
        /// pair. A value starting with "UUID_" copies another element's value, or with '*' a
        /// product; any other value is written as text. A missing source or multiplier element
        /// stops the whole walk, so later pairs are skipped.
        /// </summary>
        private void SetValueToDestinationElement(ref string[] actions)
        {
            for (int i = 0; i < actions.Length; i++)
            {
                UUID uuid = UUID.FactoryUUID(actions[i]);
                string value = actions[++i];
                if (value.StartsWith("UUID_"))   // problem as soon as a value starts with the keyword UUID_
                {
                    if (!value.Contains('*'))
                    {
                        // actions[i] is the value at this point, because i has already moved to
                        // it. A null source value leaves the destination unchanged.
                        UUID srcuuid = UUID.FactoryUUID(actions[i]);
                        object srcvalue = DMC.GetElementValue(srcuuid);
                        if (srcvalue != null)
                        {
                            DMC.UpdateElementValue(uuid, srcvalue);
                        }
                    }
                    else
                    {
                         // Example: "UUID_C*2" gives factor ["UUID_C","2"]. The multiplier is
                         // another element when its text starts with "UUID_", and a literal
                         // otherwise.
                         string[] factor = value.Split(new char[] { '*' }, StringSplitOptions.RemoveEmptyEntries);
                        UUID uuid_src = UUID.FactoryUUID(factor[0]);
                        FWDataModel.Element ele_src = DMC.GetElementObj(uuid_src);
                        if (ele_src == null)
                        {
                            return;
                        }
                        if (factor[1].StartsWith("UUID_"))
                        {
                            UUID uuid_multiplier = UUID.FactoryUUID(factor[1]);
                            FWDataModel.Element ele_multiplier = DMC.GetElementObj(uuid_multiplier);
                            if (ele_multiplier == null)
                            {
                                return;
                            }

                            // With an element multiplier, the unboxing casts need Value boxed as
                            // exactly Int64 for bitmaps, UInt64 for integers and double for
                            // floats. Type pairs not listed, such as bitmap times integer, write
                            // nothing.
                            if (ele_src.Properties.Type == USettingsStruct.TYPE.TYPE_BITMAP)
                            {
                                switch (ele_multiplier.Properties.Type)
                                {
                                    case USettingsStruct.TYPE.TYPE_FLOAT:
                                        double result = (Int64)ele_src.Properties.Value * (double)ele_multiplier.Properties.Value;
                                        DMC.UpdateElementValue(uuid, result);
                                        break;
                                    case USettingsStruct.TYPE.TYPE_BITMAP:
                                        Int64 resultat = (Int64)ele_src.Properties.Value * (Int64)ele_multiplier.Properties.Value;
                                        DMC.UpdateElementValue(uuid, resultat);
                                        break;
                                }
                            }
                            if (ele_src.Properties.Type == USettingsStruct.TYPE.TYPE_INTEGER)
                            {
                                switch (ele_multiplier.Properties.Type)
                                {
                                    case USettingsStruct.TYPE.TYPE_FLOAT:
                                        double result = (UInt64)ele_src.Properties.Value * (double)ele_multiplier.Properties.Value;
                                        DMC.UpdateElementValue(uuid, result);
                                        break;
                                    case USettingsStruct.TYPE.TYPE_INTEGER:
                                        UInt64 resultat = (UInt64)ele_src.Properties.Value * (UInt64)ele_multiplier.Properties.Value;
                                        DMC.UpdateElementValue(uuid, resultat);
                                        break;
                                }
                            }
                            if (ele_src.Properties.Type == USettingsStruct.TYPE.TYPE_FLOAT)
                            {
                                switch (ele_multiplier.Properties.Type)
                                {
                                    case USettingsStruct.TYPE.TYPE_INTEGER:
                                        double result = (double)ele_src.Properties.Value * (UInt64)ele_multiplier.Properties.Value;
                                        DMC.UpdateElementValue(uuid, result);
                                        break;
                                    case USettingsStruct.TYPE.TYPE_FLOAT:
                                        double resultat = (double)ele_src.Properties.Value * (double)ele_multiplier.Properties.Value;
                                        DMC.UpdateElementValue(uuid, resultat);
                                        break;
                                    case USettingsStruct.TYPE.TYPE_BITMAP:
                                        double res = (double)ele_src.Properties.Value * (Int64)ele_multiplier.Properties.Value;
                                        DMC.UpdateElementValue(uuid, res);
                                        break;
                                }
                            }

                        }
                        else // case where the multiplier is a value, could be enhanced to recognize other datatype than UInt64 for the multiplier value
                        {
                            // A literal multiplier is parsed with the source's own type. For
                            // example, an integer source holding 10 with "2" writes 20 as UInt64,
                            // while text that does not parse writes nothing.
                            if (ele_src.Properties.Type == USettingsStruct.TYPE.TYPE_BITMAP)
                            {
                                Int64 multiplier = 0;
                                if (Int64.TryParse(factor[1], out multiplier))
                                {
                                    Int64 result = (Int64)ele_src.Properties.Value * multiplier;
                                    DMC.UpdateElementValue(uuid, result);
                                }
                            }
                            if (ele_src.Properties.Type == USettingsStruct.TYPE.TYPE_INTEGER)
                            {
                                UInt64 multiplier = 0;
                                if (UInt64.TryParse(factor[1], out multiplier))
                                {
                                    UInt64 result = (UInt64)ele_src.Properties.Value * multiplier;
                                    DMC.UpdateElementValue(uuid, result);
                                }
                            }
                            if (ele_src.Properties.Type == USettingsStruct.TYPE.TYPE_FLOAT)
                            {
                                double multiplier = 0;
                                if (double.TryParse(factor[1], out multiplier))
                                {
                                    double result = (double)ele_src.Properties.Value * multiplier;
                                    DMC.UpdateElementValue(uuid, result);
                                }
                            }
                        }
                    }

                }
                else
                {
                    // Plain text goes to UpdateElementValue as a string, for example "5" for
                    // UUID_A.
                    DMC.UpdateElementValue(uuid, value);
                }
            }
        }
        /// <summary>
        /// Same pair walk for page actions, with two differences: the value "this" copies the
        /// firing atomic's current value, and missing elements or rejected writes are logged to the
        /// console.
        /// </summary>
        private void SetValueToDestinationElement(Atomic atomic, ref string[] actions)
        {
            for (int i = 0; i < actions.Length; i++)
            {
                UUID uuid = UUID.FactoryUUID(actions[i]);
                string value = actions[++i];
                if (value == "this")
                {
                    DMC.UpdateElementValue(uuid, atomic.DME.Properties.Value);
                }
                else if (value.StartsWith("UUID_"))   // problem as soon as a value starts with the keyword UUID_
                {
                    {
                        if (!value.Contains('*'))
                        {
                            UUID srcuuid = UUID.FactoryUUID(actions[i]);
                            object srcvalue = DMC.GetElementValue(srcuuid);
                            if (srcvalue != null)
                            {
                                DMC.UpdateElementValue(uuid, srcvalue);
                            }
                        }
                        else
                        {
                            string[] factor = value.Split(new char[] { '*' }, StringSplitOptions.RemoveEmptyEntries);
                            UUID uuid_src = UUID.FactoryUUID(factor[0]);
                            FWDataModel.Element ele_src = DMC.GetElementObj(uuid_src);
                            if (ele_src == null)
                            {
                                Tools.TSConsole.WriteLine("Error {0} not found", uuid_src.ID);
                                return;
                            }
                            if (factor[1].StartsWith("UUID_"))
                            {
                                UUID uuid_multiplier = UUID.FactoryUUID(factor[1]);
                                FWDataModel.Element ele_multiplier = DMC.GetElementObj(uuid_multiplier);
                                if (ele_multiplier == null)
                                {
                                    Tools.TSConsole.WriteLine("Error {0} not found", uuid_multiplier.ID);
                                    return;
                                }

                                if (ele_src.Properties.Type == USettingsStruct.TYPE.TYPE_BITMAP)
                                {
                                    switch (ele_multiplier.Properties.Type)
                                    {
                                        case USettingsStruct.TYPE.TYPE_FLOAT:
                                            double result = (Int64)ele_src.Properties.Value * (double)ele_multiplier.Properties.Value;
                                            DMC.UpdateElementValue(uuid, result);
                                            break;
                                        case USettingsStruct.TYPE.TYPE_BITMAP:
                                            Int64 resultat = (Int64)ele_src.Properties.Value * (Int64)ele_multiplier.Properties.Value;
                                            DMC.UpdateElementValue(uuid, resultat);
                                            break;
                                    }
                                }
                                if (ele_src.Properties.Type == USettingsStruct.TYPE.TYPE_INTEGER)
                                {
                                    switch (ele_multiplier.Properties.Type)
                                    {
                                        case USettingsStruct.TYPE.TYPE_FLOAT:
                                            double result = (UInt64)ele_src.Properties.Value * (double)ele_multiplier.Properties.Value;
                                            DMC.UpdateElementValue(uuid, result);
                                            break;
                                        case USettingsStruct.TYPE.TYPE_INTEGER:
                                            UInt64 resultat = (UInt64)ele_src.Properties.Value * (UInt64)ele_multiplier.Properties.Value;
                                            DMC.UpdateElementValue(uuid, resultat);
                                            break;
                                    }
                                }
                                if (ele_src.Properties.Type == USettingsStruct.TYPE.TYPE_FLOAT)
                                {
                                    switch (ele_multiplier.Properties.Type)
                                    {
                                        case USettingsStruct.TYPE.TYPE_INTEGER:
                                            double result = (double)ele_src.Properties.Value * (UInt64)ele_multiplier.Properties.Value;
                                            DMC.UpdateElementValue(uuid, result);
                                            break;
                                        case USettingsStruct.TYPE.TYPE_FLOAT:
                                            double resultat = (double)ele_src.Properties.Value * (double)ele_multiplier.Properties.Value;
                                            DMC.UpdateElementValue(uuid, resultat);
                                            break;
                                        case USettingsStruct.TYPE.TYPE_BITMAP:
                                            double res = (double)ele_src.Properties.Value * (Int64)ele_multiplier.Properties.Value;
                                            DMC.UpdateElementValue(uuid, res);
                                            break;
                                    }
                                }

                            }
                            else // case where the multiplier is a value, could be enhanced to recognize other datatype than UInt64 for the multiplier value
                            {
                                if (ele_src.Properties.Type == USettingsStruct.TYPE.TYPE_BITMAP)
                                {
                                    Int64 multiplier = 0;
                                    if (Int64.TryParse(factor[1], out multiplier))
                                    {
                                        Int64 result = (Int64)ele_src.Properties.Value * multiplier;
                                        DMC.UpdateElementValue(uuid, result);
                                    }
                                }
                                if (ele_src.Properties.Type == USettingsStruct.TYPE.TYPE_INTEGER)
                                {
                                    UInt64 multiplier = 0;
                                    if (UInt64.TryParse(factor[1], out multiplier))
                                    {
                                        UInt64 result = (UInt64)ele_src.Properties.Value * multiplier;
                                        DMC.UpdateElementValue(uuid, result);
                                    }
                                }
                                if (ele_src.Properties.Type == USettingsStruct.TYPE.TYPE_FLOAT)
                                {
                                    double multiplier = 0;
                                    if (double.TryParse(factor[1], out multiplier))
                                    {
                                        double result = (double)ele_src.Properties.Value * multiplier;
                                        DMC.UpdateElementValue(uuid, result);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // A false result from UpdateElementValue is only logged, and the walk goes on
                    // with the next pair.
                    if (!DMC.UpdateElementValue(uuid, value))
                        Tools.TSConsole.WriteLine("Error when setting value {0} -> {1}", value, uuid.ID);
                }
            }
        }
        /// <summary>
        /// Loads a page on a new DataProxy built directly from the shared data model; GetRootMenu
        /// uses this for the entry page.
        /// </summary>
        private void LoadUuidInMenu(MenuWizard menuwizard)
        {
            try
            {
                this.DMC = new FWDataModel.DataProxy(DataModelCtrl);
                Load(menuwizard);
            }
            catch (Exception e)
            {
                ForwardStatusWarning("MCE LoadUuidInMenu", e.ToString());
            }
        }

        /// <summary>
        /// Loads a page on a new DataProxy built from an existing proxy, as Process does for child
        /// and mother pages. Exceptions become warnings, and DMC may already have been replaced
        /// when one occurs.
        /// </summary>
        private void LoadUuidInMenu(MenuWizard menuwizard, DataProxy proxy)
        {
            try
            {
                this.DMC = new FWDataModel.DataProxy(proxy);
                Load(menuwizard);
            }
            catch (Exception e)
            {
                ForwardStatusWarning("MCE LoadUuidInMenu", e.ToString());
            }
        }

        /// <summary>
        /// Binds each atomic to its element through DMC, notes any FWGroup "6" element, fills tags
        /// and runs display conditions. Each atomic has its own try, so a failure only skips that
        /// atomic.
        /// </summary>
        private void Load(MenuWizard menuwizard)
        {
            foreach (Group group in menuwizard.LGroup)
            {
                foreach (Atomic atomic in group.LAtomic)
                {
                    try
                    {
                        atomic.DME = this.DMC.GetElementObj(atomic.Uuid);
                        // An atomic whose element is not found keeps a null DME and skips both
                        // tags and conditions.
                        if (atomic.DME == null)
                        {
                            ForwardStatusWarning("MCE LoadUuidInMenu", "Can't find " + atomic.Uuid.ID);
                            continue;
                        }
                        else
                        {
                            if ((atomic.DME.FWGroup == "6") && (!m_DR_reset_flag))
                                m_DR_reset_flag = true;
                        }

                        // Invalid tags are reported both as a warning and as a user-facing error,
                        // and the conditions are then not run.
                        if (!atomic.FillTag())
                        {
                            ForwardStatusWarning("MCE LoadUuidInMenu", "Tags are not relevant for " + atomic.Uuid.ID);

                            this._Status(MenuStatus.MENU_NOTIFICATION_ERROR, "Link with other menu are not relevant for " + atomic.Uuid.ID, null);
                        }
                        else if (atomic.LConditions != null && atomic.LConditions.Count() > 0)
                        {
                            foreach (string condition in atomic.LConditions)
                            {
                                // Example: "[UUID_A=1]" splits into "UUID_A" and "1", and only
                                // tokens starting with "UUID_" are fetched.
                                string[] condition_elements = condition.Split(new string[] { ",", "[", "]", "=", " " }, StringSplitOptions.RemoveEmptyEntries);
                                foreach (string id in condition_elements)
                                {
                                    if (id.StartsWith("UUID_"))
                                    {
                                        UUID uuid = UUID.FactoryUUID(id);
                                        DMC.GetElementObj(uuid);          // to ensure that element will be fetched from localized MMBI or from globalized MMBI
                                    }
                                }
                                // The full condition string is then run as a handler ID on DMC; a
                                // failing condition only raises a warning.
                                UUID_HANDLER uuid_handler = new UUID_HANDLER();
                                uuid_handler.ID = condition;
                                if (!HandlerProcess(uuid_handler, DMC))
                                {
                                    ForwardStatusWarning("MCE LoadUuidInMenu", "Error executing conditions for " + atomic.Uuid.ID);
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        ForwardStatusWarning("MCE LoadUuidInMenu", e.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Shows the entry page: enables Abort and Next, reloads the current display's menu on a
        /// new proxy and wraps it in a builder. Start must have built _model first; any failure
        /// leaves only Abort enabled and returns null.
        /// </summary>
        public MenuTableLayoutBuilder GetRootMenu()
        {
            try
            {
                this._ActionAllowed(ACTION_SET.ABORT_NEXT);
                MenuWizard tmp = _model.DicoMenu[_model.CurrentDiplay.Tag];
                LoadUuidInMenu(tmp);
                return new MenuTableLayoutBuilder(tmp, DMC, GetMenuModel);
            }
            catch (Exception e)
            {
                this._ActionAllowed(ACTION_SET.ABORT);
                ForwardStatusWarning("MCE", "GetRootMenu " + e.ToString());
                return null;
            }

        }

        /// <summary>
        /// Deserializes every file matching *UUID*.dsc in the folder's top level into the shared
        /// data model. Each file has its own try, so one bad file raises a warning and the rest
        /// still load; an unreadable folder raises a single warning.
        /// </summary>
        public void LoadDataModel(string PathUUID)
        {
            try
            {
                foreach (string uuidfile in System.IO.Directory.GetFiles(PathUUID, "*UUID*.dsc"))
                {
                    try
                    {
                        if (!DataModelCtrl.DeserializeUUIDs(uuidfile))
                        {
                            this.ForwardStatusWarning("MCE LoadDataModel error", uuidfile);
                        }
                    }
                    catch (Exception e)
                    {
                        ForwardStatusWarning("MCE LoadDataModel", e.ToString());
                    }
                }
            }
            catch (Exception e)
            {
                ForwardStatusWarning("MCE LoadDataModel", e.ToString());

            }
        }

        /// <summary>
        /// Turns each top-level subfolder that holds .jpg or .png files into one virtual enumerated
        /// element. Example: a folder "logo" with a.jpg and b.png gives UUID_LOGO with entries 0
        /// "a" and 1 "b", a range of 0 to 1 and a value of 0. Folders without such images add
        /// nothing.
        /// </summary>
        public void LoadDataModelImage(string PathPictures)
        {
            try
            {
                foreach (string folder in System.IO.Directory.GetDirectories(PathPictures, "*", System.IO.SearchOption.TopDirectoryOnly))
                {
                    // jpg files are listed before png files, so they take the lower enum indexes.
                    string[] jpgfiles = System.IO.Directory.GetFiles(folder, "*.jpg", System.IO.SearchOption.TopDirectoryOnly);
                    string[] pngfiles = System.IO.Directory.GetFiles(folder, "*.png", System.IO.SearchOption.TopDirectoryOnly);
                    List<string> images = new List<string>();

                    foreach (string img in jpgfiles)
                    {
                        images.Add(img);
                    }
                    foreach (string img in pngfiles)
                    {
                        images.Add(img);
                    }
                    if (images.Count() > 0)
                    {
                        string elementname = new System.IO.DirectoryInfo(folder).Name;
                        FWDataModel.Element ele = new FWDataModel.Element("UUID_" + elementname.ToUpper(), "IMAGE", null, null);
                        ulong index = 0;
                        foreach (string image in images)
                        {
                            // Each entry keeps the file name without its extension as its label,
                            // with the full path stored alongside.
                            ele.Properties.AddEnum(index, System.IO.Path.GetFileNameWithoutExtension(image), image);
                            index++;
                        }
                        ele.Properties.Min = (UInt64)0;
                        ele.Properties.Max = (UInt64)(images.Count() - 1);
                        ele.Properties.Value = (UInt64)0;
                        ele.Properties.DefaultValue = (UInt64)0;
                        ele.Properties.Type = USettingsStruct.TYPE.TYPE_INTEGER;
                        ele.Properties.Size = 2;
                        // Width and Height come from the first listed image only.
                        ele.Properties.Width = new ImageLib.ImageTool(images.ToList<string>()[0]).GetSize().Width;
                        ele.Properties.Height = new ImageLib.ImageTool(images.ToList<string>()[0]).GetSize().Height;
                        ele.Visible = true;
                        DataModelCtrl.AddVirtualElem(ele);

                    }
                }
            }

            catch (Exception e)
            {
                ForwardStatusWarning("MCE LoadDataModelImage", e.ToString());
            }
        }

        /// <summary>
        /// Parses the menu sources at location into menus and virtual elements. It writes each menu
        /// to OutputMenu under its tag name and the virtual elements to UUID_VIRTUAL.dsc in
        /// OutputUUID. Nothing is written when MenuFeeding reports that the source does not exist.
        /// </summary>
        public void BuildTextMenu(string location, string OutputMenu, string OutputUUID)
        {
            List<FWDataModel.Element> vuuids = new List<FWDataModel.Element>();
            List<MenuWizard> result = new List<MenuWizard>();
            MenuFeeding mf = new MenuFeeding(location, false, ref vuuids, ref result, this.DataModelCtrl);
          

            if (mf.Exist())
            {
                // The virtual element file is written only when at least one virtual element was
                // found.
                if (vuuids.Count() > 0)
                {
                    DataModelCtrl.SerializeUUIDs(System.IO.Path.Combine(OutputUUID, "UUID_VIRTUAL.dsc"), vuuids);
                }
                foreach (MenuWizard menuwizard in result)
                {
                    // The file name drops every "!" and "_TAG", so "!MENU_WIZARD_ENTRY_TAG" gives
                    // "MENU_WIZARD_ENTRY". A menu without a TAG is skipped with a console message.
                    if (menuwizard.TAG != null)
                        ModelTools.SerializeMenu(System.IO.Path.Combine(OutputMenu, menuwizard.TAG.Replace("!", "").Replace("_TAG", "")), menuwizard);
                    else
                        Tools.TSConsole.WriteLine("Error in BuildTextMenu");
                }
            }
        }

        /// <summary>
        /// Standalone variant for a folder with UUID and Menu subfolders, run against its own new
        /// data model rather than the instance's.
        /// </summary>
        public static void BuildTextMenu(string RootLocation)
        {
            List<FWDataModel.Element> vuuids = new List<FWDataModel.Element>();
            List<MenuWizard> result = new List<MenuWizard>();
            string UUIDPath = System.IO.Path.Combine(RootLocation, "UUID");
            string MenuPath = System.IO.Path.Combine(RootLocation, "Menu");
            FWDataModel.DataModelInterfaceImpl dmc = new FWDataModel.DataModelInterfaceImpl();
            MenuFeeding mf = new MenuFeeding(MenuPath, false, ref vuuids, ref result, dmc);
            if (mf.Exist())
            {

                // Unlike the instance method, this writes UUID_VIRTUAL.dsc even when no virtual
                // element was found.
                dmc.SerializeUUIDs(System.IO.Path.Combine(UUIDPath, "UUID_VIRTUAL.dsc"), vuuids);
                foreach (MenuWizard menuwizard in result)
                {
                    // Only "_TAG" is removed from file names here, so a "!" in a tag stays in the
                    // name.
                    ModelTools.SerializeMenu(System.IO.Path.Combine(MenuPath, menuwizard.TAG.Replace("_TAG", "")), menuwizard);
                }
            }


        }

        #endregion
    }
}
