using System;
using System.Collections.Generic;
using System.Linq;
using FWDataModel;
using System.IO;

namespace MenuLib
{
    /// <summary>
    /// This class is a tool for uuid structure construction (Model on Data).
    /// One particular contruction is an parametre that is nor -1 or is a combo box with several elements.
    /// Element is edited like this: lable eg: GOLD , Coultent is like this: LIN:MIN:MAX:0x00
    /// </summary>
    [Serializable()]
    public class UUID_BUILDER
    {

        public UUID Uuid { get; set; }
        public GROUP Group { get; set; }

        public enum UUID_TYPE
        {
            UINT64 = 0,
            BIT,
            IMAGE_LIST
        }

        public UUID_TYPE UuidType { get; set; }
        public List<string> LLabel { get; set; }
        public List<UInt64> LValue { get; set; }

        public UInt64 Min { get; set; }
        public UInt64 Max { get; set; }
        public UInt64 Value { get; set; }
        public string PathImage { get; set; }

        /// <summary>
        /// This function builds the model with the builder and
        /// return the element structure.
        /// </summary>
        /// <returns></returns>
        public Element Build_UINT64()
        {
            try
            {
                Element element = new Element(Uuid, this.Group);
                element.Properties.Type = USettingsStruct.TYPE.UINT64;
                element.Properties.Min = Min;
                element.Properties.Max = Max;
                element.Properties.SetOfValues = ElemProperties.Enumeration.FactoryEnumeration(LLabel, LValue);
                element.Properties.DefaultValue = Value;
                element.Properties.Value = Value;
                // Size stays at 4 even though the type is UINT64.
                element.Properties.Size = 4;
                return element;
            }
            catch (Exception e)
            {
                return null;
            }
        } // func

        /// <summary>
        /// This function creates bit element.
        /// </summary>
        /// <returns></returns>
        public Element Build_BIT()
        {
            try
            {
                Element element = new Element(Uuid, this.Group);
                element.Properties.Type = USettingsStruct.TYPE.UINT64;
                element.Properties.Min = 0;
                // A bit element always has the range 0..1 and size 1, whatever Min and Max are set
                // to on the builder.
                element.Properties.Max = 1;
                element.Properties.SetOfValues = ElemProperties.Enumeration.FactoryEnumeration(LLabel, LValue);

                element.Properties.DefaultValue = Value;
                element.Properties.Value = Value;
                element.Properties.Size = 1;
                return element;
            }
            catch (Exception e)
            {
                return null;
            }
        } // func

        /// <summary>
        /// This function creates element for list of images.
        /// </summary>
        /// <param name="RootPath"></param>
        /// <returns></returns>
        public Element Build_ImageList(string RootPath)
        {
            try
            {
                Element element = new Element(Uuid, this.Group);
                element.Properties.Type = USettingsStruct.TYPE.UINT64;

                //all files exist in path
                string location = Path.Combine(RootPath, PathImage);

                string[] files;
                // Each file in the folder becomes one enum entry, numbered in the order GetFiles
                // returns, with its name without extension as the label. Max is set to the file
                // count, so with 3 files Max is 3 while the indexes run 0..2.
                files = Directory.GetFiles(location);

                List<string> LComboCopy = new List<string>();

                int idx = 0;
                foreach (var file in files.ToList())
                {
                   element.Properties.AddEnum(idx, Path.GetFileNameWithoutExtension(file), file);
                   idx++;
                }

                element.Properties.Min = (UInt64)0;
                element.Properties.Max = (UInt64)files.Count();
                element.Properties.Value = Value;
                element.Properties.Size = 4;

                return element;
            }
            catch (Exception e)
            {
                // Any failure, such as a missing folder, returns null rather than throwing.
                return null;
            }
        }  // func
    } // class
} // namespace
