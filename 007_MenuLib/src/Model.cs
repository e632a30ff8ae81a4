/*
 * Loads menu descriptions from a directory into two dictionaries keyed by tag: one holds the menu
 * definitions and the other holds a per-menu MenuTag state object. XML files matching *MENU*.xml
 * are read first, and binary *MENU*.dsc files are read only when no XML file is found; binary
 * reading is limited to a listed set of types. The welcome tag then picks the root menu, which is
 * also the first current display. Invalidating a menu clears its fulfilled flag and data proxy,
 * then repeats this for every tag the menu lists. New menus are added to both dictionaries and
 * written out as .xml and .dsc through ModelTools.SerializeMenu.
 */
using FWDataModel;
using MenuLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Serialization;
using Tools;
using System.Runtime.Serialization.Formatters.Binary;

namespace MenuLib
{
    public class Model : IModel
    {
        #region members
        /// <summary>
        /// The menu currently shown; the constructor sets it to the root menu.
        /// </summary>
        public MenuTag CurrentDiplay;
        public MenuTag RootMenu;
        /// <summary>
        /// Backing flag for NeedToInvalidateDMC; InvalidateFullfilled sets it to true, and callers
        /// read or reset it through the property.
        /// </summary>
        private bool InvalidateDMC;
        #endregion

        #region Access facade for modes
        /// <summary>
        /// The directory given to the constructor; AddMenus writes the files of new menus here.
        /// </summary>
        private string PathMenu { get; set; }
        public bool NeedToInvalidateDMC
        {
            get { return InvalidateDMC; }
            set
            {
                if (InvalidateDMC != value)
                {
                    InvalidateDMC = value;
                }
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Load every menu description found in the given directory
        /// </summary>
        /// <param name="PathXML">Path of the directoy containing MENU_*.*xml desciption</param>
        /// <param name="WelcomeTag">tag of the menu to display first</param>
        public Model(string PathXML, string WelcomeTag)
        {
            #region Win Xml Serialization 
            // Both dictionaries are filled together with the same keys, so a tag found in DicoMenu
            // can also index DicoMenuTag.
            DicoMenu = new Dictionary<string, MenuWizard>();
            DicoMenuTag = new Dictionary<string, MenuTag>();
            PathMenu = PathXML;

            // If even one XML file exists, .dsc files are ignored, even when some of the XML files
            // fail to load.
            string[] files = Directory.GetFiles(PathXML, "*MENU*.xml");
            // Deserialize all MENUs
            if (files.Count() > 0)
            {
                // Deserialize XML
                foreach (string s in files)
                {
                    // A file that fails to open or deserialize is logged and skipped, so the
                    // remaining files are still loaded.
                    try
                    {
                        XmlSerializer deserializer = new XmlSerializer(typeof(MenuWizard));
                        using (StreamReader sr = new StreamReader(s))
                        {
                            MenuWizard rMWiz = (MenuWizard)deserializer.Deserialize(sr);
                            // On a duplicate tag the first file read is kept and later ones are
                            // dropped without a message; the order is the one Directory.GetFiles
                            // returns.
                            if (DicoMenu.ContainsKey(rMWiz.TAG) == false)
                            {
                                DicoMenu.Add(rMWiz.TAG, rMWiz);
                                DicoMenuTag.Add(rMWiz.TAG, new MenuTag(rMWiz.TAG));
                            }
                            sr.Close();
                        }
                    }
                    catch (Exception Exc)
                    {
                        TSConsole.WriteLine("ModelMenu :" + Exc.ToString());
                        continue;
                    }
                }
            }
            else // Deserialize binary .dsc
            {
                files = Directory.GetFiles(PathXML, "*MENU*.dsc");
                // Deserialize all Menu
                foreach (string s in files)
                {
                    try
                    {

                        FileStream fs = IOService.OpenReadOnly(s, false);
                        BinaryFormatter deserializer = new BinaryFormatter();
                        // A menu file holds a MenuWizard, written by SerializeMenu: no other type is read
                        deserializer.Binder = new KnownTypesBinder(typeof(MenuWizard), typeof(List<Group>), typeof(Group),
                            typeof(List<Atomic>), typeof(Atomic), typeof(Atomic.LabelSource), typeof(MENU_LAYOUT), typeof(MENU_LAYOUT.LAYOUT),
                            typeof(DataHandler.UUID_HANDLER), typeof(UUID), typeof(Element), typeof(ElemProperties), typeof(ElemProperties.FORMAT),
                            typeof(List<ElemProperties.Enumeration>), typeof(ElemProperties.Enumeration), typeof(USettingsStruct.TYPE),
                            typeof(List<UUID_BUILDER>), typeof(UUID_BUILDER), typeof(UUID_BUILDER.UUID_TYPE), typeof(GROUP),
                            typeof(List<string>), typeof(List<UInt64>));
                        // If the stored root object is not a MenuWizard, the cast throws and the
                        // catch below logs it and skips the file.
                        MenuWizard rMWiz = (MenuWizard)deserializer.Deserialize(fs);
                     
                        if (DicoMenu.ContainsKey(rMWiz.TAG) == false)
                        {
                            DicoMenu.Add(rMWiz.TAG, rMWiz);
                            DicoMenuTag.Add(rMWiz.TAG, new MenuTag(rMWiz.TAG));
                        }
                        fs.Close();
                    }
                    catch (Exception Exc)
                    {
                        TSConsole.WriteLine("ModelMenu :" + Exc.ToString());
                        continue;
                    }

                }
            }

            // Throws KeyNotFoundException when no loaded menu has WelcomeTag, for example when
            // every file failed, so the model is not created.
            RootMenu = DicoMenuTag[WelcomeTag];
            RootMenu.Root = true;
            CurrentDiplay = RootMenu;
            #endregion
        }
        #endregion

        #region BuildModel From XML
        public Dictionary<string, MenuWizard> DicoMenu;
        public Dictionary<string, MenuTag> DicoMenuTag;

        public Dictionary<string, MenuWizard> GetMenus()
        {
            return DicoMenu;
        }

        public Dictionary<string, MenuTag> GetTags()
        {
            return DicoMenuTag;
        }
        #endregion

        #region IModel
        /// <summary>
        /// Return the name of the entry menu
        /// </summary>
        /// <returns>the name of the entry menu for DataAccess</returns>
        public string GetEntryMenuName()
        {
            return RootMenu.Tag;
        }

        /// <summary>
        /// Returns the first menu whose MenuTag has Exit set, in dictionary enumeration order, or
        /// null when none does.
        /// </summary>
        public MenuWizard GetMenuExit()
        {
            foreach (MenuTag MTag in DicoMenuTag.Values)
            {
                if (MTag.Exit == true)
                    return DicoMenu[MTag.Tag];
            }
            return null;
        }

        /// <summary>
        /// Names with no loaded menu are ignored; this check also ends the recursion on listed tags
        /// that are not defined.
        /// </summary>
        public void UncheckedFullfilled(string MenuName)
        {
            if (DicoMenu.ContainsKey(MenuName) == false)
                return;
            UncheckFullfilledField(MenuName);
        }

        /// <summary>
        /// Does the same as UncheckedFullfilled and also raises NeedToInvalidateDMC; child menus
        /// are cleared through UncheckedFullfilled, so only this call sets the flag.
        /// </summary>
        public void InvalidateFullfilled(string MenuName)
        {
            if (DicoMenu.ContainsKey(MenuName) == false)
                return;
            UncheckFullfilledField(MenuName);
            // It is a meta data to select the system parameter 
            // In charge for the upper environement that one will 
            // step into
            NeedToInvalidateDMC = true;
        }

        private void UncheckFullfilledField(string MenuName)
        {
            DicoMenuTag[MenuName].Fullfilled = false;
            // Force a free to the data proxy to empty its context
            DicoMenuTag[MenuName].ResetDateProxy();
            TSConsole.WriteLine("Invalidate menu " + MenuName);

            // Example: invalidating A, which lists B and C, clears A, then B and all of B's
            // children, then C.
            List<string> LTag = DicoMenu[MenuName].GetTagListed();

            foreach (string tag in LTag)
            {
                UncheckedFullfilled(tag);
            }
        }

        /// <summary>
        /// Returns false for a tag that is already present, without changing anything. If writing
        /// the files fails, the menu still stays in both dictionaries.
        /// </summary>
        public bool AddMenus(MenuWizard mw)
        {
            try
            {
                if (DicoMenu.ContainsKey(mw.TAG) == true)
                {
                    return false;
                }
                DicoMenu.Add(mw.TAG, mw);
                DicoMenuTag.Add(mw.TAG, new MenuTag(mw.TAG));
                // The file base name is the tag without "_TAG" and "!", so "MAIN_TAG" becomes
                // "MAIN"; SerializeMenu then appends .xml and .dsc. The constructor only loads
                // file names that contain MENU.
                return ModelTools.SerializeMenu(System.IO.Path.Combine(PathMenu, mw.TAG.Replace("_TAG", "").Replace("!", "")), mw);
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// Builds readable messages: UUID problems reported by each menu, prefixed with the menu
        /// key, and listed tags that have no MenuTag. An empty list means nothing was found.
        /// </summary>
        public List<string> SanityCheck(IDataAccess ida)
        {
            var Lconf = new List<string>();
            // Check if Element are accessible
            foreach (KeyValuePair<string, MenuWizard> pair in DicoMenu)
            {
                var ed_list = pair.Value.UUIDSanityCheck(ida);
                foreach (string s in ed_list)
                {
                    Lconf.Add(string.Format("Menu {0} : {1}", pair.Key, s));
                }
                // Check if tags are defined
                foreach (string tag in pair.Value.GetTagListed())
                {
                    // Checks the tag list from the dictionary keys; each tag a menu lists must
                    // name a loaded menu.
                    if (DicoMenuTag.Keys.ToList().Contains(tag) == false)
                    {
                        Lconf.Add(string.Format("Menu tag {0} into {1} not found", tag, pair.Key));
                    }
                }
            }


            return Lconf;
        }

        /// <summary>
        /// Merges the UUID dependencies of every menu without duplicates, keeping first-seen order;
        /// List.Contains makes each check linear.
        /// </summary>
        public List<string> ListUUIDsDependencies()
        {
            var ed_list = new List<string>();
            foreach (KeyValuePair<string, MenuWizard> pair in DicoMenu)
            {
                foreach (string uuid in pair.Value.GetUUIDDependencies())
                {
                    if (!ed_list.Contains(uuid))
                    {
                        ed_list.Add(uuid);
                    }
                }
            }
            return ed_list;
        }

        #endregion
    }

    public static class ModelTools
    {
        #region Serialize Objects
        /// <summary>
        /// Writes Location + ".xml" first and, only if that succeeds, Location + ".dsc" with
        /// BinaryFormatter. Returns true only when both writes succeed; if the binary write fails,
        /// the XML file is left in place.
        /// </summary>
        public static bool SerializeMenu(string Location, MenuWizard MWiz)
        {
            bool Status = false;
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(MenuWizard));
                // Open a file and serializer the pgm to that file
                using (StreamWriter sw = new StreamWriter(Location + ".xml"))
                {
                    serializer.Serialize(sw, MWiz);
                    Status = true;
                    sw.Close();
                }
            }
            catch (Exception Exc)
            {
                TSConsole.WriteLine("ModelMenu.SerializeMenu :" + Exc.ToString());
                Status = false;
            }

            // The binary copy is skipped after an XML failure, so no .dsc file is created that has
            // no matching XML file.
            if (Status == true)
            {
                // Serialize a binary file
                BinaryFormatter deserializer = new BinaryFormatter();
                try
                {
                    FileStream fs = IOService.OpenCreateOnly(Location + ".dsc", false, false, false);
                    deserializer.Serialize(fs, MWiz);
                    fs.Close();
                }
                catch (Exception Exc)
                {
                    TSConsole.WriteLine("ModelMenu.SerializeMenu :" + Exc.ToString());
                    Status = false;
                }
            }
            return Status;


        }
        #endregion
    }
}
