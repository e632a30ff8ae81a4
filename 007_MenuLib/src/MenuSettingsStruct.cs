using System;
using System.Collections.Generic;

namespace MenuLib
{
    /// <summary>
    /// This class contains all structure utily to 
    /// BaseMenu and MenuWizard building
    /// </summary>
    public class MenuSettingsStruct
    {
        /// <summary>
        /// This structure helps to redefined some propeties contained in elements
        /// It should be used for one by one elements redefinition
        /// </summary>
        public class BaseElemRedefine
        {
            /// <summary>
            /// The lists are created up front so AddEnum and IsImagePath need no null checks.
            /// IMAGE_COMBO_BOX is the default image layout.
            /// </summary>
            public BaseElemRedefine()
            {
                EnumLabel = new List<String>();
                EnumValue = new List<long>();
                ImagePath = new List<String>();

                img_layout = MENU_LAYOUT.LAYOUT.IMAGE_COMBO_BOX;
            }

            /// <summary>
            /// Labels contained into the openned combobox
            /// </summary>
            public List<String> EnumLabel;
            /// <summary>
            /// Real value associated to EnumLabel value/key
            /// </summary>
            public List<long> EnumValue;
            /// <summary>
            /// ImagePath should be used to display the DIB images instead of combobox
            /// </summary>
            public List<String> ImagePath;
            /// <summary>
            /// Can be used to limits the displayed DIB
            /// The idea behind this function is to encode a long value on a pair of ints
            /// </summary>
            public Tuple<int, int> ImageLimit;
            /// <summary>
            /// In order to display the encoded DIB into image or combobox, this value can be used
            /// with following values : 
            /// MENU_LAYOUT.LAYOUT.IMAGE_COMBO_BOX
            /// MENU_LAYOUT.LAYOUT.IMAGE_RADIO_BOX 
            /// MENU_LAYOUT.LAYOUT.IMAGE_IN_LINE
            /// </summary>
            public MENU_LAYOUT.LAYOUT img_layout;

            /// <summary>
            /// This becomes true as soon as one path has been added through the three-argument
            /// AddEnum.
            /// </summary>
            public bool IsImagePath
            {
                get
                {
                    return (ImagePath.Count != 0);
                }
            }

            public enum FORMAT
            {
                DECIMAL,
                HEXA,
            }

            /// <summary>
            /// Min, Max, Value and DefaultValue are object, so the caller decides their runtime
            /// type.
            /// </summary>
            public bool Signed;
            public ushort Size;
            public object Min;
            public object Max;
            public FORMAT Format;
            public object Value;
            public object DefaultValue;

            /// <summary>
            /// Add new enum values and label associated
            /// </summary>
            /// <param name="val">value to add</param>
            /// <param name="sLabel">key to add</param>
            public void AddEnum(long val, string sLabel)
            {
                // Values and labels are appended together, so the same index pairs a value with
                // its label. Only the three-argument overload adds to ImagePath.
                EnumValue.Add(val);
                EnumLabel.Add(sLabel);
            }

            /// <summary>
            /// add new enum values, link with key, and image path associated
            /// </summary>
            /// <param name="val">value to add</param>
            /// <param name="sLabel">key to add</param>
            /// <param name="Path">path to append, UNIX absolute format</param>
            public void AddEnum(long val, String sLabel, String Path)
            {
                EnumValue.Add(val);
                EnumLabel.Add(sLabel);
                ImagePath.Add(Path);
            }
        }
    }
}
