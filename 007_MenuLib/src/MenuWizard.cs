/*
 * Serializable model of one wizard menu: groups of Atomic elements plus a title, a tag, a general
 * comment and UUID data. Each query walks every group and every atomic in order. CatchElementGroup
 * gathers their data elements, GetTagRequired picks the next-menu tags that the current values
 * select, and GetTagListed gathers all reachable tags. UUIDSanityCheck checks each UUID against an
 * IDataAccess, and GetUUIDDependencies collects the UUIDs the menu relies on. FillMenu sets the
 * tag and title after the parameterless constructor has run.
 */
using System.Collections.Generic;
using DataHandler;
using FWDataModel;
using Tools;
using System.Linq;

namespace MenuLib
{
    [System.Serializable]
    public class MenuWizard
    {
        /// <summary>
        /// Null until FillMenu is called.
        /// </summary>
        public string TAG = null;
        public string Title { get; set; }

        // To address FWDataModel much more I have to interact with a map
        public List<Group> LGroup { get; set; }

        public string General_Comment { get; set; }


        public UUID_HANDLER Uuid_handler { get; set; }
        public UUID Uuid_WallPaper { get; set; }

        /// <summary>
        /// Not created by the constructor; stays null unless assigned.
        /// </summary>
        public List<UUID_BUILDER> LUuidBuilder;

        #region Constructors
        public MenuWizard()
        {
            LGroup = new List<Group>();
        }

        public void FillMenu(string tag, string title)
        {
            Title = title;
            TAG = tag;
        }
        #endregion

        #region Access Facade
        /// <summary>
        /// Returns data elements in group-then-atomic order. If the walk throws, for example on a
        /// group whose LAtomic is null, the method returns null rather than a partial list.
        /// </summary>
        public List<FWDataModel.Element> CatchElementGroup()
        {
            List<FWDataModel.Element> Lml = new List<FWDataModel.Element>();
            try
            {
                foreach (Group g in LGroup)
                {
                    foreach (Atomic ml in g.LAtomic)
                    {
                        Lml.Add(ml.DME);
                    }
                }
                return Lml;
            }
            catch (System.Exception)
            {
                return null;
            }
        }
        #endregion

        #region Utily
        /// <summary>
        /// Gives at most one next-menu tag per atomic. A first tag starting with "*" wins, with the
        /// star removed; a single tag is taken as is; with several tags, the current value picks
        /// one by its index in the value set. Exceptions stop the scan silently and return the tags
        /// found so far.
        /// </summary>
        public List<string> GetTagRequired()
        {

            List<string> LNextMenu = new List<string>();
            try
            {

                foreach (Group g in LGroup)
                {
                    foreach (Atomic ml in g.LAtomic)
                    {
                        if (ml.MenuTag != null && ml.MenuTag.Count() != 0)
                        {
                            if (ml.MenuTag.ElementAt(0).StartsWith("*"))
                            {
                                LNextMenu.Add(ml.MenuTag.ElementAt(0).Substring(1));
                            }
                            else if (ml.MenuTag.Count() == 1)
                            {
                                // EType might be interported of force to single one HERE
                                LNextMenu.Add(ml.MenuTag.ElementAt(0));
                            }
                            else
                            {

                                // An ENUM with no value set and limits 0..1 is treated as a bool
                                // and matched against a built list of the values 0 and 1. Min, Max
                                // and Value are unboxed as ulong, so any other stored type throws
                                // and ends the scan.
                                ulong dummyindex;

                                // To solve bool versus enum mess
                                 if (
                                    ml.DME.Properties.SetOfValues.Count() == 0 &&
                                    ml.DME.Properties.Type == FWDataModel.USettingsStruct.TYPE.ENUM &&
                                    (ulong)ml.DME.Properties.Min == 0 &&
                                    (ulong)ml.DME.Properties.Max == 1)
                                {
                                    // Value 1 in the built list 0,1 gives index 1 and so picks
                                    // MenuTag[1]; a value matching neither entry is logged and
                                    // adds nothing.
                                    if (FWDataModel.ElemProperties.Enumeration.GetIndexOfValue(out dummyindex, (ulong)ml.DME.Properties.Value,
                                        new List<FWDataModel.ElemProperties.Enumeration>() {FWDataModel.ElemProperties.Enumeration.FactoryEnumeration(string.Empty, (ulong)0), FWDataModel.ElemProperties.Enumeration.FactoryEnumeration(string.Empty, (ulong)1) }) == true)
                                    {
                                        LNextMenu.Add(ml.MenuTag[(int)dummyindex]);
                                    }
                                    else
                                    {                                        
                                        TSConsole.WriteLine("IsFullFilled KO");
                                    }
                                }
                                else if (FWDataModel.ElemProperties.Enumeration.GetIndexOfValue(out dummyindex, System.Convert.ToUInt64(ml.DME.Properties.Value), ml.DME.Properties.SetOfValues) == true)
                                {
                                    LNextMenu.Add(ml.MenuTag[(int)dummyindex]);
                                }
                                else
                                {
                                    TSConsole.WriteLine("GetTagRequired KO");
                                }


                            }
                        }
                        // Remove annoying double '#'
                        LNextMenu.Remove("#");
                        // Together with the removal above, this runs after every atomic, and each
                        // atomic adds at most one tag. Removing the first match is therefore
                        // enough to keep every "#" and empty tag out of the result.
                        LNextMenu.Remove("");
                    }
                }
            }
            catch (System.Exception)
            {

            }
            return LNextMenu;
        }

        /// <summary>
        /// Lists every tag of each atomic, or only the first tag with its star removed when that
        /// tag starts with "*"; unlike GetTagRequired, the current value plays no part. Removing
        /// "#" and "" right after each add keeps them out of the result. Exceptions end the scan
        /// and return the partial list.
        /// </summary>
        public List<string> GetTagListed()
        {

            List<string> LNextMenu = new List<string>();
            try
            {

                foreach (Group g in LGroup)
                {
                    foreach (Atomic ml in g.LAtomic)
                    {
                        if (ml.MenuTag != null && ml.MenuTag.Count() != 0)
                        {
                            if (ml.MenuTag.ElementAt(0).StartsWith("*"))
                            {
                                LNextMenu.Add(ml.MenuTag.ElementAt(0).Substring(1));
                            }
                            else {
                                foreach (string s in ml.MenuTag)
                                {
                                    LNextMenu.Add(s);
                                    // Remove annoying double '#'
                                    LNextMenu.Remove("#");
                                    LNextMenu.Remove("");
                                }
                            }
                        }
                        // Remove annoying double '#'
                        LNextMenu.Remove("#");
                        LNextMenu.Remove("");
                    }
                }
            }
            catch (System.Exception)
            {

            }
            return LNextMenu;
        }
        #endregion
        #region Advanced Access
        /// <summary>
        /// Check if each uuid used as dependancy is available through an instance of IDataAccess
        /// </summary>
        /// <param name="ida">instance of IDataAccess to test</param>
        /// <returns>list string,  containing each detail error</returns>
        public List<string> UUIDSanityCheck(IDataAccess ida)
        {
            // Adds one message per atomic whose UUID is null or whose ID the data access cannot
            // resolve; an empty list means every atomic resolved. Exceptions are not caught here.
            var error_list = new List<string>();

            foreach (Group pair in LGroup)
            {
                foreach (Atomic m in pair.LAtomic)
                {
                    if (m.Uuid != null)
                    {
                        if(ida.GetElementObj(m.Uuid.ID)==null)
                        {
                            error_list.Add(string.Format("Element {0} is not accessible in Data Base", m.Uuid.ID));
                        }
                    }
                    else
                    {
                        error_list.Add("Undefined UUID into menu");
                    }
                }
            }
            return error_list;
        }

        /// <summary>
        /// Collects IDs in first-seen order without duplicates: each atomic's own UUID ID, then any
        /// word starting with "UUID_" in its action and condition strings.
        /// </summary>
        public List<string> GetUUIDDependencies()
        {
            var dependant = new List<string>();
            foreach (Group pair in LGroup)
            {
                foreach (Atomic m in pair.LAtomic)
                {
                    if (m.Uuid != null && !dependant.Contains(m.Uuid.ID)) { dependant.Add(m.Uuid.ID); }

                    if (m.LActions!=null && m.LActions.Count()>0)
                    {
                        // For example, the action "UUID_A=[UUID_B, 3]" splits into UUID_A, UUID_B
                        // and 3, and only the first two are added.
                        string[] dims = new string[] { ",", "[", "]", "=", " " };
                        foreach (string s in m.LActions)
                        {
                            var splits = s.Split(dims, System.StringSplitOptions.RemoveEmptyEntries);
                            foreach (string word in splits)
                            {
                                if(word.StartsWith("UUID_") && !dependant.Contains(word))
                                {
                                    dependant.Add(word);
                                    TSConsole.Write("Added {0} as dependency\n", word);
                                }
                            }
                        }
                    }

                    if (m.LConditions != null && m.LConditions.Count() > 0)
                    {
                        // Comparison operators are separators too, so "UUID_X>=5" yields UUID_X
                        // and 5. Even when ">" matches before ">=", the leftover "=" is also a
                        // separator and the resulting empty piece is dropped.
                        string[] dims = new string[] { ",", "[", "]", "!=", "==", " ", "<", ">", "<=", ">=", "=" };
                        foreach (string s in m.LConditions)
                        {
                            var splits = s.Split(dims, System.StringSplitOptions.RemoveEmptyEntries);
                            foreach (string word in splits)
                            {
                                if (word.StartsWith("UUID_") && !dependant.Contains(word))
                                {
                                    dependant.Add(word);
                                    TSConsole.Write("Added {0} as dependency\n", word);
                                }
                            }
                        }
                    }
                }
            }
            return dependant;
        }


        #endregion
    }
}
