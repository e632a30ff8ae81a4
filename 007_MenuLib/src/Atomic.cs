using System;
using System.Collections.Generic;
using System.Linq;
using FWDataModel;
using MenuLib;

namespace MenuLib
{
    /// <summary>
    /// This class define an Atomic element of the Wizard menu.
    /// </summary>
    [Serializable()]
    public class Atomic
    {
        public MENU_LAYOUT Layout;

        public string DynamicLabel;

        public DataHandler.UUID_HANDLER Uuid_handler { get; set; }

        public UUID Uuid;

        public Element DME;

        public LabelSource labelsource { get; set; }
       
        public List<string> MenuTag;

        //list of actions that can be associated to an element
        public List<string> LActions;

        //list of conditions that can be added in this foolder
        public List<string> LConditions;

        /// <summary>
        /// This enum defines the label extration fucntion
        /// </summary>
        public enum LabelSource
        {
            ELEMENT_DESCRIPTION = 0,

            MENU = 1,

            UUID_ID = 2,

            NAME = 3,

        }

        /// <summary>
        /// This function extracts from string which is value of the label widget, 
        /// its type into LabelSource enum.
        /// </summary>
        /// <param name="LabelOption"></param>
        /// <returns></returns>
        public LabelSource GetLabelSource(string LabelOption)
        {
            // Matching ignores surrounding spaces and letter case, so " name " and "Name" both
            // give NAME. Any other non-empty text is taken as a literal caption and kept in
            // DynamicLabel. A null option throws here before any field is set.
            switch (LabelOption.Trim().ToUpper())
            {
                case "NAME":
                    labelsource = LabelSource.NAME;
                    return LabelSource.NAME;

                case "UUID":
                    labelsource = LabelSource.UUID_ID;
                    return LabelSource.UUID_ID;

                case "DESCRIPTION":
                    labelsource = LabelSource.ELEMENT_DESCRIPTION;
                    return LabelSource.ELEMENT_DESCRIPTION;

                //default is name of the element
                case "":
                    // An empty option falls back to the element name, the same as "NAME".
                    labelsource = LabelSource.NAME;
                    return LabelSource.NAME;

                //default
                default:
                    labelsource = LabelSource.MENU;
                    // Only this branch writes DynamicLabel; the other branches leave any earlier
                    // caption in place.
                    DynamicLabel = LabelOption;
                    return LabelSource.MENU;

            } // switch
        } // func

        /// <summary>
        /// The function get Label depending from Atomic elemetn label source.
        /// </summary>
        /// <returns></returns>
        public string GetLabelElement()
        {
            // This reads the labelsource field as it was last set by GetLabelSource. It needs DME
            // to be assigned for every source except MENU.
            switch (labelsource)
            {
                case LabelSource.ELEMENT_DESCRIPTION:
                    
                    //if description exist take this else return uuid
                    if (DME.Description != null && DME.Description.Count() > 0)
                    {
                        return DME.Description;
                    }
                    else
                    {
                        return DME.ElemID.ID;
                    }


                case LabelSource.MENU:
                    return DynamicLabel;

                case LabelSource.UUID_ID:
                    return DME.ElemID.ID;

                case LabelSource.NAME:

                    return DME.Name;

                default:
                    return DME.ElemID.ID;

            } // switch
        } // func

 
        /// <summary>
        /// This funcion constructs Atomic element into Wizard Menus
        /// </summary>
        /// <param name="layout"></param>
        /// <param name="_uuid"></param>
        /// <param name="lblSource"></param>
        /// <param name="label"></param>
        public void Load(string layout, string UiidLabel, string lblSource, List<string> menutag, List<string> action = null, List<string> conditions = null)
        {
            //layout
            Layout = new MENU_LAYOUT();

            // Lookup is exact and case-sensitive against DLAYOUT, so "checkbox" or " CHECKBOX"
            // gets NATIVE.
            if(MENU_LAYOUT.DLAYOUT.ContainsKey(layout))
            {
                Layout.Layout = MENU_LAYOUT.DLAYOUT[layout];
            }

            else //no found keep native layout
            {
                Layout.Layout = MENU_LAYOUT.LAYOUT.NATIVE;
            }



            //uuid
            Uuid = new UUID();
            Uuid.ID = UiidLabel;

            //label
            LabelSource lblsrce = GetLabelSource(lblSource);

            //tag
            if (menutag.FindAll(RemoveEmptyString).Count() == menutag.Count())
            {
                this.MenuTag = null;
            }
            else
            {
                this.MenuTag = menutag;
            }

            //actions
            if (action != null)
            {
                this.LActions = action;
            }

            //ConditionS
            if (conditions != null)
            {
                this.LConditions = conditions;
            }
        } // func

        /// <summary>
        /// This funcion is invoked on the value of the anther element if the element is empty ("").
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private static bool RemoveEmptyString(string str)
        {
            // str.Count() iterates characters, so this treats null and "" as empty but not
            // whitespace such as " ".
            if (str == null || str.Count() == 0)
            {
                return true;
            }
            return false;
        } // fucn

        /// <summary>
        /// This function construct label with the UUID if it is required.
        /// </summary>
        /// <param name="_uuid"></param>
        /// <param name="label"></param>
        public void BuildLabel(string UiidLabel, LabelSource lblSource, string label = "")
        {
            // Only MENU has a lasting effect. The UUID_ID branch assigns to the local parameter,
            // which the caller never sees.
            switch (lblSource)
            {
                default:
                    return;

                case LabelSource.MENU:
                    this.DynamicLabel = label;
                    return;

                case LabelSource.UUID_ID:
                    label = UiidLabel;
                    return;

                case LabelSource.ELEMENT_DESCRIPTION:
                    return;
            } // switch
        } // func

        /// <summary>
        /// This fucntion fills the tag element in menu container. Tags represent checkbox or radiobox values.
        /// </summary>
        /// <returns></returns>
        public bool FillTag()
        {
            //number and bucket
            if (this.MenuTag == null)
            {
                // A null MenuTag, as set by Load for all-empty tags, is turned into an empty list
                // so the padding below can grow it.
                this.MenuTag = new List<string>();
            }

            //logic functions are not checked by this factory
            if (this.MenuTag.Count() == 1 && this.MenuTag.ElementAt(0).StartsWith("*"))
            {
                return true;
            }

            // When the element has an enumeration, the tag count must end up equal to the number
            // of values. Short lists are padded with "", and longer lists are rejected.
            if (DME.Properties.SetOfValues != null && DME.Properties.SetOfValues.Count() > 0)
            {
                int _tag = this.MenuTag.Count();
                int _inventory = DME.Properties.SetOfValues.Count();

                //if list of enumeration exceed the list of menu tag add empty tags
                if (DME.Properties.SetOfValues.Count() > MenuTag.Count())
                {
                    //completes
                    for (int i = MenuTag.Count(); i < DME.Properties.SetOfValues.Count(); i++)
                    {
                        MenuTag.Add("");
                    }
                }

                //if tag content exceeds inventory problem
                if (DME.Properties.SetOfValues.Count() < MenuTag.Count())
                {
                    return false;
                }
            }
            else if (DME.Properties.Type == USettingsStruct.TYPE.UINT32 || DME.Properties.Type == USettingsStruct.TYPE.UINT64)
            {
                int number = 0;
                if (DME.Properties.Type == USettingsStruct.TYPE.UINT32)
                {
                    number = 0;
                    // The value range includes both ends, so the count is Max - Min + 1, added
                    // below. For example, Min 0 and Max 3 give 4 tags. A large span can overflow
                    // the int cast.
                    number = (int)((Int64)DME.Properties.Max - (Int64)DME.Properties.Min);
                }
                else
                {
                    number = 0;
                    try
                    {
                        // An unsigned subtraction that throws, such as Max below Min in a checked
                        // context, falls back to signed arithmetic.
                        number = (int)((UInt64)DME.Properties.Max - (UInt64)DME.Properties.Min);
                    }
                    catch (Exception e)
                    {
                        //values stored as signed integers
                        number = (int)((Int64)DME.Properties.Max - (Int64)DME.Properties.Min);
                    }
                }
                number++;

                int _inventory = number;
                int _tag = this.MenuTag.Count();

                //if list of enumeration exceed the list of menu tag add empty tags
                if (number > MenuTag.Count())
                {
                    //completes
                    for (int i = MenuTag.Count(); i < number; i++)
                    {
                        MenuTag.Add("");
                    }
                }

                //if tag content exceeds inventory problem
                if (number < MenuTag.Count())
                {
                    return false;
                }
            }
            else if (this.MenuTag.Count() > 1)
            {
                return false;
            }

            return true;

        } // func
    } // class
} // namespace
