/*
 * Builds wizard menus and data-model elements by scanning the text files in one folder whose names
 * match *MENU*.txt. Each line is a colon-separated record whose first field is a keyword such as
 * +MENU, +GROUP, +UUID, +COND or +GRAPH, optionally followed by a bracketed attribute.
 * MenuFeedingTXT first collects condition definitions from the MENU_WIZARD_ENTRY file, then reads
 * every matching file line by line, appending MenuWizard objects to the caller's menu list and
 * Element objects to the caller's element list. The parser keeps the current menu and group as
 * running state, so +GROUP must follow a +MENU and +GRAPH must follow a +GROUP. ExtractAttribute
 * splits the bracketed text off a field, which then becomes a handler ID, an element name or a
 * label source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FWDataModel;
using Tools;
using System.IO;
using System.ComponentModel;

namespace MenuLib
{
   /// <summary>
    /// This class feeds the data model according to the menu model.
    /// To create the model of the menu, the application takes MENU.txt and MENU_WIZARD_ENTRY.txt files.
    /// This two files are scanned and menu model is created.
    /// One menu is a Menu class with several group, each group contains several element that are described in element scructure.
    /// </summary>
    public class MenuFeeding
    {

        /// <summary>
        /// Menu is inspecting.
        /// </summary>
        private bool Somethingtodo; 

        /// <summary>
        /// This function returns tru if a menu exist in the model.
        /// </summary>
        /// <returns></returns>
        public bool Exist()
        {
            // True once the folder scan has found at least one matching file, whether or not the
            // parsing that follows succeeds.
            return this.Somethingtodo;
        }

        /// <summary>
        /// Constructor that load data model and menu model from TXT files.
        /// </summary>
        /// <param name="Path"></param>
        /// <param name="XML"></param>
        /// <param name="ldme"></param>
        /// <param name="lmz"></param>
        /// <param name="DMC"></param>
        public MenuFeeding(string Path, bool XML, ref List<Element> ldme, ref List<MenuWizard> lmz, DataModelInterfaceImpl DMC)
        {
            // The boolean result of the load is not kept; a caller can only check Exist, which
            // reports whether any files were found.
            this.MenuFeedingTXT(Path, ref ldme, ref lmz, DMC);
        }

        /// <summary>
        /// Leaves Somethingtodo false until MenuFeedingTXT is called.
        /// </summary>
        public MenuFeeding()
        {
        }

        /// <summary>
        /// MENU.txt describes structure of the menu while DATA.txt describes properties of the data model element.
        /// </summary>
        /// <param name="location"></param>
        /// <param name="LDME"></param>
        /// <param name="LMWIZ"></param>
        /// <param name="DMC"></param>
        /// <returns></returns>
        public bool MenuFeedingTXT(string location, ref List<Element> LDME, ref List<MenuWizard> LMWIZ, DataModelInterfaceImpl DMC)
        {
            try
            {
                // The pattern also matches MENU_WIZARD_ENTRY.txt, so that file is read both in the
                // condition pre-pass and again in the main loop below.
                string[] files = Directory.GetFiles(location, "*MENU*.txt");
                // mz and GRP hold the most recent +MENU and +GROUP so that later lines attach to
                // them; because they are declared outside the file loop, they carry over from one
                // file to the next.
                MenuWizard mz = null;
                Group GRP = null;

                //conditions repertory
                Dictionary<string, string> DCond = new Dictionary<string, string>();

                if(files.Count() > 0)
                {
                    this.Somethingtodo = true;
                }

                //menu wizard entry file extraction
                //needs a first process to fill condition
                string filename = files.FirstOrDefault(item => item.Contains("MENU_WIZARD_ENTRY"));
                // The pre-pass loads every condition before any +GRAPH line is parsed, because
                // Directory.GetFiles gives no ordering guarantee and a +GRAPH line in an earlier
                // file may name a condition defined in the entry file.
                if (filename != null)
                {
                    TextReader tr = IOService.OpenReadOnlyText(filename, false);
                    string line = tr.ReadLine();

                    while (line != null)
                    {
                        // Any line containing "+COND:" counts; for example, "+COND:C1:text" stores
                        // key "C1" with value "text", and any text after a further colon is
                        // dropped because only bits[2] is kept.
                        if (line.Contains("+COND:"))
                        {
                            line = line.Trim();
                            string[] bits = line.Split(':');

                            //if the condition does not exist add into dicoonary
                            if (!DCond.ContainsKey(bits[1]))
                            {
                                // The first definition of a key wins; a repeated key is ignored
                                // rather than throwing.
                                DCond.Add(bits[1], bits[2]);
                            }
                        }

                        line = tr.ReadLine();
                    }

                    tr.Close();
                }

                foreach (var file in files)
                {
                    TextReader tr = IOService.OpenReadOnlyText(file, false);

                    string line;
                    // Reads until ReadLine returns null at the end of the file.
                    do
                    {
                        line = tr.ReadLine();

                        if (line != null)
                        {

                            line = line.Trim();
                            // For example, "+GRAPH:CHECKBOX:U1[NAME]:a,b" gives four fields: the
                            // keyword, the layout, the uuid with its label attribute, and the
                            // tags.
                            string[] items = line.Split(':');
                            
                            //remove empty line?
                            if (items[0].Count() >= 5)
                            {
                                //uuid
                                DataHandler.UUID_HANDLER uuid_handler = new DataHandler.UUID_HANDLER();
                                // This default handler ID is kept when the keyword carries no
                                // bracketed attribute; lines whose first field is shorter than
                                // five characters, such as empty lines, never reach this point.
                                uuid_handler.ID = "UUID_NO_HANDLER";

                                //extract uuid label if it exist
                                string s_uuid = "";
                                // For "+MENU[H1]" this sets s_uuid to "H1" and leaves "+MENU" in
                                // items[0] for the switch below.
                                items[0] = this.ExtractAttribute(items[0], ref s_uuid);

                                if (s_uuid.Count() > 0)
                                {
                                    uuid_handler.ID = s_uuid;
                                }

                                switch (items[0])
                                {
                                    case "+MENU":

                                        //new menu structure;
                                        mz = new MenuWizard();
                                        LMWIZ.Add(mz);
                                        // FillMenu receives fields 1 and 2, and field 2 is also
                                        // stored as the general comment; a +MENU line with fewer
                                        // than three fields throws, and the whole load then
                                        // returns false.
                                        mz.FillMenu(items[1], items[2]);
                                        mz.General_Comment = items[2];

                                        mz.Uuid_handler = uuid_handler;

                                        //wall paper
                                        if (items.Count() > 3)
                                        {
                                            // An optional fourth field names the UUID of a
                                            // wallpaper element.
                                            mz.Uuid_WallPaper = new UUID();
                                            mz.Uuid_WallPaper.ID = items[3].Trim();
                                        }

                                        mz.TAG = items[1];

                                        // Each menu gets a fresh group list; following +GROUP
                                        // lines append to the last menu created.
                                        mz.LGroup = new List<Group>();
                                        break;

                                    case "+GROUP":
                                        //new group
                                        GRP = new Group();
                                        // Requires an earlier +MENU; while mz is still null this
                                        // throws, and the catch below returns false.
                                        mz.LGroup.Add(GRP);

                                        GRP.Title = items[1];
                                        GRP.LAtomic = new List<Atomic>();

                                        GRP.Uuid_handler = uuid_handler;
                                        break;

                                    case "+UUID":
                                        //element needed to define a new element or modif?
                                        Element del = null;
                                        var lDel = new List<Element>();
                                        s_uuid = "";
                                        // The bracket attribute of the uuid field, as in
                                        // "U1[Gold]", is passed as the two extra constructor
                                        // arguments of a new element, while "U1" stays as the ID.
                                        items[1] = this.ExtractAttribute(items[1], ref s_uuid);
                                        var uuid = new UUID();
                                        uuid.ID = items[1];

                                        // An existing element is reused only when the data model
                                        // returns it with a non-zero CBDID; otherwise a new
                                        // element is created from this file.
                                        var tempDel = DMC.GetElementObj(uuid);
                                        if (tempDel != null && tempDel.CBDID != 0)
                                        {
                                            del = tempDel;
                                        }

                                        //add element for data model
                                        if (del == null)
                                        {
                                            //add name from attribute
                                            if (s_uuid.Count() > 0)
                                            {
                                                // The description records the source file name, for
                                                // example "CREATED BY MENU_A.txt".
                                                del = new Element(items[1], "CREATED BY " + Path.GetFileName(file), s_uuid, s_uuid);
                                            }
                                            else
                                            {
                                                del = new Element(items[1], "CREATED BY " + Path.GetFileName(file));
                                            }
                                            //new data element must be visible to create window
                                            del.Visible = true;
                                        }

                                        // A fourth field sets the values: for STRING its text
                                        // becomes both value and default; otherwise items[3] is
                                        // read as a comma-separated list of enumeration entries.
                                        if (items.Count() > 3)
                                        {

                                            //it is a string whith filled empty "" 
                                            if (items[2] == "STRING")
                                            {
                                                del.Properties.Value = items[3];
                                                del.Properties.DefaultValue = items[3];
                                                del.Properties.Min = (UInt64)0;
                                                // Max is the string length, so "abc" gives 3.
                                                del.Properties.Max = (UInt64)items[3].Count();
                                                del.Properties.Type = USettingsStruct.TYPE.STRING;
                                            }
                                            //internally this is acheck box or radio and or image or raw bytes
                                            else
                                            {
                                                // Clearing first makes the new list replace any
                                                // values that a reused element already had.
                                                del.Properties.SetOfValues.Clear();
                                                del.Properties.AddEnum(items[3].Split(',').ToList(), items[2]);
                                            }
                                            
                                        }

                                        //multi element creation for one uuid
                                        lDel.Add(del);

                                        //add elements to the element pool
                                        foreach (var item in lDel)
                                        {
                                            // The element is appended to LDME whether it was
                                            // created here or reused from the data model.
                                            LDME.Add(item);
                                        }
                                       
                                        break;

                                    // Definitions already collected by the pre-pass win; only new
                                    // keys are added here, and they become available to +GRAPH
                                    // lines that come after them.
                                    case "+COND":
                                        //record all conditions for entries
                                        if (DCond.ContainsKey(items[1]))
                                        {
                                            break;
                                        }

                                        DCond.Add(items[1], items[2]);

                                        break;

                                    case "+GRAPH":
                                        //check is uuid or filter
                                        string s_label_graph = "";
                                        // The bracket on the uuid field selects the label source
                                        // through Atomic.GetLabelSource: "[NAME]", "[UUID]" and
                                        // "[DESCRIPTION]" map directly, any other text becomes a
                                        // fixed label, and no bracket gives an empty string, which
                                        // means NAME.
                                        items[2] = this.ExtractAttribute(items[2], ref s_label_graph);

                                        // A uuid field such as "*A+B" is a filter: the "*" is
                                        // dropped, ["A","B"] is passed to GetUUIDFilter, and one
                                        // Atomic is built for each returned UUID.
                                        if (items.Count() > 2 && items[2].StartsWith("*"))
                                        {
                                            //remove *
                                            items[2] = items[2].Substring(1);

                                            //call filter
                                            var lUuid = DMC.GetUUIDFilter(items[2].Split('+').ToList());
                                            foreach (var uuid1 in lUuid)
                                            {
                                                //add UUID to the group
                                                Atomic filterelement = new Atomic();

                                                // With only three fields the tag list is empty;
                                                // otherwise field 3 is split on commas, and later
                                                // fields are not read for filter entries.
                                                if (items.Count() == 3)
                                                {
                                                    filterelement.Load(items[1], uuid1.ID, s_label_graph, new List<string>(), null, null);
                                                }
                                                else
                                                {
                                                    filterelement.Load(items[1], uuid1.ID, s_label_graph, items[3].Split(',').ToList(), null, null);
                                                }

                                                // Requires an earlier +GROUP in this file or a
                                                // previous one.
                                                GRP.LAtomic.Add(filterelement);

                                                //record element uuid handler
                                                filterelement.Uuid_handler = uuid_handler;
                                            }

                                        }
                                        else
                                        {
                                            //Atomic
                                            //atomic
                                            Atomic Atomelement = new Atomic();

                                            //layout UUID Label [Tag] [Action] [Conditions]
                                            if (items.Count() == 3)
                                            {
                                                // The field count picks the Load arguments: three
                                                // fields give no tags, and four give the comma-split
                                                // tags of field 3.
                                                Atomelement.Load(items[1], items[2], s_label_graph, new List<string>(), null, null);
                                            }
                                            else if (items.Count() == 4)
                                            {
                                                Atomelement.Load(items[1], items[2], s_label_graph, items[3].Split(',').ToList(), null, null);
                                            }
                                            else if(items.Count() == 5)
                                            {
                                                //action First tag second
                                                List<string> ltagsecond;

                                                List<string> ltag = items[4].Split(',').ToList();

                                                // An empty field 3 yields an empty list; Load then
                                                // sets MenuTag to null, as it does for any list
                                                // whose entries are all empty.
                                                if(items[3] == "")
                                                {
                                                    ltagsecond = new List<string>();
                                                }
                                                else
                                                {
                                                    ltagsecond = items[3].Split(',').ToList();
                                                }

                                                // Load receives field 3 as its tag list and field 4
                                                // as its action list.
                                                Atomelement.Load(items[1], items[2], s_label_graph, ltagsecond, ltag, null);

                                            }
                                            else if (items.Count() == 6)
                                            {
                                                //action First tag second condition
                                                List<string> laction;

                                                // With six fields, Load receives field 3 as its tag
                                                // list, field 4 as its action list, and the resolved
                                                // conditions.
                                                if (items[3] == "")
                                                {
                                                    laction = new List<string>();
                                                }
                                                else
                                                {
                                                    laction = items[3].Split(',').ToList();
                                                }

                                                List<string> ltagsecond;

                                                if (items[4] == "")
                                                {
                                                    ltagsecond = new List<string>();
                                                }
                                                else
                                                {
                                                    ltagsecond = items[4].Split(',').ToList();
                                                }

                                                List<string> lcond = new List<string>();
                                                // Condition names are looked up in DCond and
                                                // replaced by their stored text, and unknown names
                                                // are dropped silently; "C1,C9" with only C1 defined
                                                // yields one entry.
                                                foreach (var item in items[5].Split(','))
                                                {
                                                    if (DCond.ContainsKey(item))
                                                    {
                                                        lcond.Add(DCond[item]);
                                                    }
                                                }

                                                Atomelement.Load(items[1], items[2], s_label_graph, laction, ltagsecond, lcond);
                                            }

                                            // With seven or more fields no branch runs, so the
                                            // Atomic is added without Load having set its layout,
                                            // UUID or label source.
                                            GRP.LAtomic.Add(Atomelement);

                                            //record element uuid handler
                                            Atomelement.Uuid_handler = uuid_handler;
                                        }

                                        break;

                                    //nothing to do
                                    default:
                                        // Unknown keywords are skipped.
                                        break;
                                } // switch
                            } //if

                         } //line != null

                    } while (line != null);

                    tr.Close();
                }
            }
            catch(Exception e)
            {
                // Any exception, such as a missing field or a missing folder, ends the whole load
                // with false; menus and elements already appended stay in the caller's lists.
                return false;
            }

            return true;
        }

        /// <summary>
        /// This fucntion extract into source attributes between [...]  and put them into 'Attribute'.
        /// </summary>
        /// <param name="Source"></param>
        /// <param name="Attribute"></param>
        /// <returns></returns>
        private string ExtractAttribute(string Source, ref string Attribute)
        {
            // Cleared first so that the caller never sees an attribute left over from a previous
            // call.
            Attribute = "";
            try
            {
                if (Source.Trim().Contains('[') && Source.Trim().Contains(']'))
                {
                    // "+UUID[Gold]" splits into "+UUID", "Gold" and "", so bits[1] is the text
                    // between the first pair of brackets.
                    string[] bits = Source.Split('[', ']');

                    if (bits.Count() >= 2)
                    {
                        Attribute = bits[1].Trim();
                    }

                    //is not an empty attribute
                    if(Source.IndexOf('[') >= 4)
                    {
                        //remove attribute from source
                        Source = Source.Substring(0, Source.IndexOf('['));

                        // The bracket part is cut off only when '[' sits at index 4 or later:
                        // "+UUID[Gold]" returns "+UUID", while "U1[x]" is returned unchanged even
                        // though Attribute is still set to "x".
                        return Source;
                    }
                }

                return Source;

            }
            catch(Exception e)
            {
                // On any exception the source comes back unchanged and no attribute is set.
                Attribute = "";
                return Source;
            }
        } // func

        /// <summary>
        /// This fucntion is used for graph extraction
        /// </summary>
        private enum GRAPH_IDX
        {
            /// <summary>
            /// Names the field positions of a +GRAPH line, from the keyword at 0 through layout,
            /// uuid, tag and action to condition at 5; the parser itself uses literal indices.
            /// </summary>
            HEADER = 0,
            LAYOUT,
            UUID,
            TAG,
            ACTION,
            CONDITION
        }
    } // class
} // namespace
