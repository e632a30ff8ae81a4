/*
 * Loads a factory settings description from XML into a SettingsStruct, exposes its elements by
 * 16-bit ID for reading and editing, and converts between those elements and one string of hex
 * digits in which each element has its own character offset. DecodeFwConfigBlock spreads such a
 * block over the elements through UpdateElementValue, and GetWholeDataBlock rebuilds a block from
 * _ListOfElements in load order; both reverse the byte order of four- and eight-byte values.
 * GetGraphicalElem selects one element and builds its edit panel, and the read and update methods
 * then use _SelectedElem as a shortcut and redraw _SelectedGFE after changing it. IDs reported by
 * the selected element's ElemValueChanged event are kept in _LModifiedElems and shown in bold in
 * the tree view, and UpdateElementValue removes an ID again once it accepts a value for it. A
 * separate path parses a semicolon-separated CSV description on a BackgroundWorker and saves the
 * result as XML through a save dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using Tools;

namespace FactorySettingsLibrary
{
    /// <summary>
    /// Each instance holds one loaded settings set; only the constructors call LoadXML, and no
    /// public method loads another set.
    /// </summary>
    public class FWConfigUtilities
    {
        /// <summary>
        /// Tree view model built over _FactorySet by the constructors; it stays null when no
        /// settings were loaded, so the sort, bold and unbold methods need a successful load first.
        /// </summary>
        TreeViewUtils.TreeViewElements _TreeViewParams;
        /// <summary>
        /// Filled by LoadXML; every element lookup walks its LSettings groups and then each group's
        /// LElement list.
        /// </summary>
        private SettingsStruct _FactorySet;
        /// <summary>
        /// IDs reported by the selected element's change event that UpdateElementValue has not yet
        /// accepted a value for; created only when loading succeeded.
        /// </summary>
        List<UInt16> _LModifiedElems;
      
        /// <summary>
        /// IDs of all loaded elements, in group order and then element order, refilled on each
        /// load; GetWholeDataBlock writes the block in this order.
        /// </summary>
        List<UInt16> _ListOfElements;
        /// <summary>
        /// Element whose panel GetGraphicalElem last built, or null before that or after a request
        /// for an unknown ID; checked before the linear search in GetElement.
        /// </summary>
        SettingsStruct.Element _SelectedElem;
        /// <summary>
        /// Panel for the selected element; GetGraphicalElem replaces it only when it finds a
        /// visible element, and the update methods redraw it after changing that element.
        /// </summary>
        GraphFactoryElement _SelectedGFE;
        /// <summary>
        /// Format handed to each new panel and pushed to the current panel by ElemDisplayFormat;
        /// both constructors start it as HEXA.
        /// </summary>
        SettingsStruct.BaseElem.FORMAT _DisplayFormat;
       
        /// <summary>
        /// Exact number of fields an ELEM line must split into on ';'; BuildElement reads fields 1
        /// to 16, so a ';' inside the description changes the count and the line is rejected.
        /// </summary>
        private const Int32 NB_ELEM_SUB_STRINGS = 17;

	    /// <summary>
	    /// Text searched for anywhere in a block passed to DecodeFwConfigBlock; when found,
	    /// IsDRFWConfig is switched on, so IDs from START_DR_CONFIG_ID upward are also written out.
	    /// </summary>
	    private const String SW_CONFIG_PRIVATE_MAGIC_NUMBER = "abefcdab";
        // Field used to identify the FW and Driver configuration id
        private const UInt32 START_DR_CONFIG_ID = 600;
        /// <summary>
        /// Worker for the CSV parse; BuildConfigXML creates a new one on each call.
        /// </summary>
        BackgroundWorker _CSVBckgworker = null;
        /// <summary>
        /// Target of the CSV parse; the worker fills it and the completion handler serializes it.
        /// </summary>
        SettingsStruct _CSVConfig;
        /// <summary>
        /// Progress window shown while the CSV is parsed and closed by the completion handler.
        /// </summary>
        Parsing_progress FormPrgBar;
       

        /// <summary>
        /// FW/DR config constructor
        /// </summary>
        public FWConfigUtilities()
        {
            // IsDRFWConfig starts false, so the data block, the write list and the text export
            // leave out the higher ID range until a block with the marker is decoded or the
            // property is set.
            IsDRFWConfig = false;
            _DisplayFormat = SettingsStruct.BaseElem.FORMAT.HEXA;
            
            // The file name is relative, so it is looked up in the process's current working
            // directory.
            if (File.Exists("ConfigFWFactorySettings.xml"))
            {
                LoadXML("ConfigFWFactorySettings.xml");

                // LoadXML leaves _FactorySet null when deserialization fails, and then the tree
                // model and the modified list stay null as well.
                if (_FactorySet != null)
                {
                    _TreeViewParams = new TreeViewUtils.TreeViewElements(_FactorySet, false);
                    _TreeViewParams.InitTreeView(TreeViewUtils.TreeViewElements.SORT_MODE.T_GROUP, true);
                    _LModifiedElems = new List<UInt16>();
                }
            }
            else
            {
                MessageBox.Show("The file ConfigFWFactorySettings.xml doesn't exist.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Overload constructor
        /// </summary>
        /// <param name="sFilePathXML">xml file *.xml</param>
        public FWConfigUtilities(String sFilePathXML)
        {
            IsDRFWConfig = false;
            _DisplayFormat = SettingsStruct.BaseElem.FORMAT.HEXA;
            
            // LoadXML reports a missing or unreadable file in a message box itself; the
            // constructor then goes on with _FactorySet still null.
            LoadXML(sFilePathXML);
            
            if (_FactorySet != null)
            {
               
                _TreeViewParams = new TreeViewUtils.TreeViewElements(_FactorySet,false);
                _TreeViewParams.InitTreeView(TreeViewUtils.TreeViewElements.SORT_MODE.T_GROUP, true);
                _LModifiedElems = new List<UInt16>();
            }
        }


        #region PUBLIC MEMBERS
        /// <summary>
        /// return a list of modified elements
        /// </summary>
        public  List<UInt16> LModifiedElems
        {
            // Null when loading failed.
            get{ return _LModifiedElems; }
        }
       
        /// <summary>
        /// return the list of element ids
        /// </summary>
        public List<UInt16> LElements
        {
            // Refilled on each load; null if no load got as far as a successful deserialization.
            get{ return _ListOfElements; }
        }

        /// <summary>
        /// property to update/get the display format
        /// </summary>
        public SettingsStruct.BaseElem.FORMAT ElemDisplayFormat
        {
            set
            {
                // Setting the format it already has does nothing, so the panel is not redrawn.
                if(_DisplayFormat != value )
                {
                    _DisplayFormat = value;             
                    // GetGraphicalElem creates _SelectedGFE from _SelectedElem, so the bitfield
                    // check below reads the base of the element that panel shows.
                    if (_SelectedGFE !=null)
                    {
                        _SelectedGFE.OutFormat = _DisplayFormat;
                        _SelectedGFE.UpdateElement();
                        // Bitfield rows are redrawn only for elements that define bitfields.
                        if (_SelectedElem.Base.LBitFields.Count > 0)
                        {
                            _SelectedGFE.UpdateElementBitField();
                        }
                    }                
                }
            }
            get { return _DisplayFormat; }          
        }

        /// <summary>
        /// When false, GetWholeDataBlock stops at the first ID of START_DR_CONFIG_ID or above, and
        /// GetAllElemToWrite and SaveCfgtoTXTfile skip IDs above 500 in each group;
        /// DecodeFwConfigBlock sets it to true when it finds the marker and never sets it back.
        /// </summary>
        public bool IsDRFWConfig { get; set; }


        /// <summary>
        /// return the binary version SW of configuration from xml file
        /// </summary>
        public String GetBinSWVersion
        {
            // Reads _FactorySet directly, so a successful load is required.
            get { return this._FactorySet.binary_version; }
        }

        /// <summary>
        /// return TreeViewUtils structure
        /// </summary>
        public TreeViewUtils.TreeViewElements GetTreeViewParams
        {
            // Null when no settings were loaded.
            get { return _TreeViewParams; }
        }

        #endregion
        #region XML PARSING

        /// <summary>
        /// load and deserialize the xml file to a serialize class
        /// </summary>
        /// <param name="sFilePath"></param>
        /// <returns>return true if file exist</returns>
        private bool LoadXML(string sFilePath)
        {
            XmlSerializer serializer;
            StreamReader reader;
            // Returns false after a message box both for a missing file and for a deserialization
            // error; after an error, _FactorySet and _ListOfElements keep whatever they held
            // before.
            if (File.Exists(sFilePath))
            {
                try
                {
                    serializer = new XmlSerializer(typeof(SettingsStruct));

                    reader = new StreamReader(sFilePath);
                    // DTD declarations are skipped, and with no resolver, no external resources
                    // are fetched while the XML is read.
                    XmlReader xmlReader = XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null });
                    _FactorySet = (SettingsStruct)serializer.Deserialize(xmlReader);
                    reader.Close();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false; // sore syntax error
                }

                // The ID list object is reused across loads: it is cleared if it exists, otherwise
                // created, and then refilled below.
                if (_ListOfElements != null)
                    _ListOfElements.Clear();
                else
                    _ListOfElements = new List<UInt16>();

                if (_FactorySet != null)
                {
                    // Group order and element order within each group are kept, and
                    // GetWholeDataBlock writes the block in this order.
                    foreach (SettingsStruct.SettingsStructure set in _FactorySet.LSettings)
                    {
                        foreach (SettingsStruct.Element elem in set.LElement)
                        {
                           _ListOfElements.Add(elem.ID);
                        }
                    }
                }
            }
            else
            {
                MessageBox.Show("The xml file  doesn't exist.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
           
            
            return true;
        }

        /// <summary>
        /// return the binary tag of xml file
        /// </summary>
        /// <param name="sFilePath"></param>
        /// <returns></returns>
        static public string PreviewXML(string sFilePath)
        {
            // Deserializes into a local object, so the settings loaded by any instance are not
            // touched; any exception, including one for a missing file, comes back as text
            // starting with "Error: " instead of being thrown.
            SettingsStruct dataPreview = null;
            XmlSerializer serializer;
            StreamReader reader;

            try
            {
                serializer = new XmlSerializer(typeof(SettingsStruct));

                reader = new StreamReader(sFilePath);
                XmlReader xmlReader = XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null });
                dataPreview = (SettingsStruct)serializer.Deserialize(xmlReader);
                reader.Close();
            }

            catch (Exception ex)
            {
                return "Error: " + ex.ToString();
            }

            // A version text containing "BINIMG" or "SWCFG" is returned as it is; any other
            // content gives an "Error: " text that quotes it.
            if ( dataPreview.binary_version.Contains("BINIMG")
                || dataPreview.binary_version.Contains("SWCFG"))
            {
                return dataPreview.binary_version;
            }
            else
            {
                StringBuilder erreur = new StringBuilder("Error: Content of binary_version line in xml = ");
                erreur.Append(dataPreview.binary_version);

                return erreur.ToString();
            }
        }


        /// <summary>
        /// update the element according to the dictionary key
        /// </summary>
        /// <param name="Id">key of the dictionary</param>
        /// <param name="value">the value to be updated</param>
        public void UpdateElementValue(UInt16 Id, string value)
        {
            // ExternFormChanged stays true only when Id is the element shown in the panel, so the
            // panel is redrawn only then. Id must name a loaded element: GetElement leaves null
            // for an unknown ID, and the type switch reads the element before any try block.
            SettingsStruct.Element ElemSelected; bool ExternFormChanged = true;
            // using select element to speed-up. For read, no selected element so serach in the dictionary.
            if (_SelectedElem != null && Id == _SelectedElem.ID)
            {
                ElemSelected = _SelectedElem;
            }
            else
            {
                GetElement(Id, out ElemSelected);
                ExternFormChanged = false;
            }

            // Each branch checks the text in its own way, stores it, redraws the panel when needed
            // and calls ClearModifiedElem. An exception inside a branch is swallowed and the rest
            // of that branch is skipped; a check that fails is only logged.
            switch (ElemSelected.GetElemType)
            {
                case SettingsStruct.TYPE.T_NUM:
                  
                        try
                        {
                        // IDs 140 to 189 inclusive skip both the read-only test and the range
                        // check and are always stored as given; every other numeric ID goes
                        // through the checks below.
                        if ((ElemSelected.ID < 140) || (ElemSelected.ID > 189))
                        {                          
                            // Writable elements must pass CheckElemValMinMax, and a rejected value
                            // leaves the element and its modified mark as they were. Read-only
                            // elements are stored without the range check, without a redraw and
                            // without clearing a mark.
                            if (!ElemSelected.IsElemReadOnly)
                            {
                                if (ElemSelected.CheckElemValMinMax(value))
                                {
                                    ElemSelected.SetNUMValue(value, false);  // update the value
                                    if (ExternFormChanged && _SelectedGFE != null)
                                    {
                                        _SelectedGFE.UpdateElement();
                                        // Reads the bitfields of _SelectedElem, which is the same
                                        // object as ElemSelected whenever ExternFormChanged is
                                        // true.
                                        if (_SelectedElem.Base.LBitFields.Count > 0)
                                        {
                                            _SelectedGFE.UpdateElementBitField();
                                        }
                                    }
                                    // Runs after the store, so the ID loses its modified mark and
                                    // its bold entry; if storing raised the element's change
                                    // event, the mark that event added is removed here as well.
                                    ClearModifiedElem(Id);
                                }
                                else
                                {
                                    TSConsole.WriteLine("UpdateElementValue check KO: ID {0} -> {1}", Id.ToString(), value);
                                }
                            }
                            else
                            {
                                // for visible if, la valeur est récupérée par label, quand le club a été sélectionné.
                                    ElemSelected.SetNUMValue(value, false);  // update the value
                            }

                        }
                        else
                        {
                            // Same store, redraw and unmark sequence as the checked path, but with
                            // no read-only or range test.
                            ElemSelected.SetNUMValue(value, false);  // update the value
                            if (ExternFormChanged && _SelectedGFE != null)
                            {
                                _SelectedGFE.UpdateElement();
                                if (_SelectedElem.Base.LBitFields.Count > 0)
                                {
                                    _SelectedGFE.UpdateElementBitField();
                                }
                            }
                            ClearModifiedElem(Id);
                        }
                    }
                        catch
                        {
                            // no update but don't hug Factory
                        }                   
                        break;

                case SettingsStruct.TYPE.T_ENUM:
                  
                        // The text is first read as hexadecimal after removing "0x" and looked up
                        // in the element's enum values; only if that number is not listed is it
                        // read again as decimal. Example: "10" is tried as 16 first and, if 16 is
                        // not listed, as 10. Text that is not valid hex, such as "1Z", throws on
                        // the first parse, so the decimal try never runs. The original text, "0x"
                        // included, is what gets stored.
                        try
                        {
                            // first try to convert without 0x, else do it, if the value is numeric or hexa.
                            if (ElemSelected.Base.EnumValue.Contains(Convert.ToInt64(value.Replace("0x", ""), 16)))
                            {
                                ElemSelected.SetNUMValue(value, false);// update the value
                                if (ExternFormChanged && _SelectedGFE != null)
                                {
                                    _SelectedGFE.UpdateElement();
                                    if (_SelectedElem.Base.LBitFields.Count > 0)
                                    {
                                        _SelectedGFE.UpdateElementBitField();
                                    }
                                }
                                ClearModifiedElem(Id);
                            }
                            else if (ElemSelected.Base.EnumValue.Contains(Convert.ToInt64(value.Replace("0x", ""))))
                            {
                                ElemSelected.SetNUMValue(value, false); // update the value
                                if (ExternFormChanged && _SelectedGFE != null)
                                {
                                    _SelectedGFE.UpdateElement();
                                    if (_SelectedElem.Base.LBitFields.Count > 0)
                                    {
                                        _SelectedGFE.UpdateElementBitField();
                                    }

                                }
                                ClearModifiedElem(Id);
                            }
                            else
                            {
                                TSConsole.WriteLine("UpdateElementValue check KO: ID {0} -> {1}", Id.ToString(), value);
                            }

                        }
                        catch
                        {
                            // no update but don't hug Factory
                        }
                   
                    break;

                case SettingsStruct.TYPE.T_FLOAT:                  
                        try
                        {
                            // Empty text is rejected before the range check, and the value is
                            // stored with DECIMAL format. Unlike the numeric and enum branches,
                            // bitfield rows are not redrawn here; read-only floats store any
                            // non-empty text without a check or an unmark.
                            if (!ElemSelected.IsElemReadOnly)
                            {
                                if (value != "" && ElemSelected.CheckElemFloatValMinMax(value))
                                {
                                    ElemSelected.SetNUMValue(value, SettingsStruct.BaseElem.FORMAT.DECIMAL, false);  // update the value
                                    if (ExternFormChanged && _SelectedGFE != null)
                                    {
                                        _SelectedGFE.UpdateElement();
                                    }
                                    ClearModifiedElem(Id);
                                }
                                else
                                {
                                    TSConsole.WriteLine("UpdateElementValue check KO: ID {0} -> {1}", Id.ToString(), value);
                                }
                            }
                            else
                            {
                                // for visible if, la valeur est récupérée par lobal, quand le club a été sélectionné.
                                if(value != "")
                                    ElemSelected.SetNUMValue(value, SettingsStruct.BaseElem.FORMAT.DECIMAL, false);  // update the value

                            }
                              
                        }
                        catch
                        {
                            // no update but don't hug Factory
                        }              
                    break;

                case SettingsStruct.TYPE.T_STRING:
                case SettingsStruct.TYPE.T_BOOL:
                default:
                    
                        // Strings, bools and any other type are stored through SetValueString
                        // without validation, then the panel is redrawn and the mark cleared as in
                        // the other branches.
                        try
                        {
                            ElemSelected.SetValueString(value, false);  // it's not major to check the content of string/bool
                            if (ExternFormChanged && _SelectedGFE != null)
                            {
                                _SelectedGFE.UpdateElement();
                            }

                            ClearModifiedElem(Id);
                        }
                        catch
                        {
                            // no update but don't hug Factory
                        }
                    
                    break;
            }
        }

        /// <summary>
        /// function to set the element to the default value
        /// </summary>
        /// <param name="Id">Element id</param>
        public void SetParameterToDefaultValue(UInt16 Id)
        {
            // _SelectedElem and _SelectedGFE must already be set by GetGraphicalElem; an Id other
            // than the selected one is ignored, so only the element on screen can be reset here.
            if (Id == _SelectedElem.ID)
            {
                _SelectedElem.SetDefaultValue();
                _SelectedGFE.UpdateElement();
                if (_SelectedElem.Base.LBitFields.Count > 0)
                {
                    _SelectedGFE.UpdateElementBitField();
                }
            }
        }

        /// <summary>
        /// apply for all config, the default value
        /// </summary>
        public void SetAllParameterDefaultValue()
        {
            // Resets every element of every group; only the selected element, if any, has its
            // panel redrawn, since the only panel held is for that element. Modified marks are
            // left as they are.
            foreach (SettingsStruct.SettingsStructure set in _FactorySet.LSettings)
            {
                foreach (SettingsStruct.Element elem in set.LElement)
                {
                    elem.SetDefaultValue();

                    if (_SelectedElem != null)
                    {
                        if (elem.ID == _SelectedElem.ID)
                        {
                            _SelectedGFE.UpdateElement();
                            if (_SelectedElem.Base.LBitFields.Count > 0)
                            {
                                _SelectedGFE.UpdateElementBitField();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// fettching if elem is readonly
        /// </summary>
        /// <param name="Id">key of the dictionary</param>
        /// <returns></returns>
        public bool IsElementReadOnly(UInt16 Id)
        {
            // Uses the selected element when Id matches it and skips the linear search; any other
            // Id must exist, because GetElement leaves null for an unknown ID.
            SettingsStruct.Element ElemSelected;
            // using select element to speed-up. For read, no selected element so serach in the dictionary.
            if (_SelectedElem != null && Id == _SelectedElem.ID)
            {
                ElemSelected = _SelectedElem;
                return (ElemSelected.IsElemReadOnly);
            }
            else
            {
                GetElement(Id, out ElemSelected);
                return (ElemSelected.IsElemReadOnly);
            }
         }

        /// <summary>
        /// return true if the element is signed
        /// </summary>
        /// <param name="Id">key of the dictionary</param>
        public bool IsSigned(UInt16 Id)
        {
            // Same lookup as IsElementReadOnly; gives the Signed flag of the element's base
            // description.
            SettingsStruct.Element ElemSelected;
            // using select element to speed-up. For read, no selected element so serach in the dictionary.
            if (_SelectedElem != null && Id == _SelectedElem.ID)
            {
                ElemSelected = _SelectedElem;
                return (ElemSelected.Base.Signed);
            }
            else
            {
                GetElement(Id, out ElemSelected);
                return (ElemSelected.Base.Signed);
            }
        }

        /// <summary>
        /// read the element value on the dictionary key
        /// </summary>
        /// <param name="Id">key of the dictionary</param>
        /// <returns>the value in string format</returns>
        public string ReadElementValue(UInt16 Id)
        {
            // Same lookup; GetValue without a format argument is also the form SaveCfgtoTXTfile
            // writes.
            SettingsStruct.Element ElemSelected;
            // using select element to speed-up. For read, no selected element so serach in the dictionary.
            if (_SelectedElem != null && Id == _SelectedElem.ID)
            {
                ElemSelected = _SelectedElem;
                return (ElemSelected.GetValue());
            }
            else
            {
                GetElement(Id, out ElemSelected);
                return (ElemSelected.GetValue());
            }
        }
        /// <summary>
        /// read the element value on the dictionary key
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="OutFormat"></param>
        /// <returns></returns>
        public string ReadElementValue(UInt16 Id, SettingsStruct.BaseElem.FORMAT OutFormat)
        {
            // GetWholeDataBlock reads values through GetValue with HEXA or DECIMAL, which gives it
            // text it can pack into the block.
            SettingsStruct.Element ElemSelected;
            // using select element to speed-up. For read, no selected element so serach in the dictionary.
            if (_SelectedElem != null && Id == _SelectedElem.ID)
            {
                ElemSelected = _SelectedElem;
                return (ElemSelected.GetValue(OutFormat));
            }
            else
            {
                GetElement(Id, out ElemSelected);
                return (ElemSelected.GetValue(OutFormat));
            }
        }

        /// <summary>
        /// get the block of configuration
        /// </summary>
        /// <returns>reurn string</returns>
        public string GetWholeDataBlock()
        {
            // Builds the block from hex digits only, in _ListOfElements order. Each value's
            // position in the result comes from load order and the sizes of the values before it,
            // not from the element's Offset.
            SettingsStruct.Element ElemSelected;
            StringBuilder sConfHexaBlock = new StringBuilder();

            // ordered list
            foreach (UInt16 ID in LElements)
            {
                // This leaves the loop entirely, so nothing after the first such ID is written,
                // even if a lower ID follows it.
                if(ID >= START_DR_CONFIG_ID && !IsDRFWConfig)
                {
                    // if the list is ordered before, drive config is appended at the end from 600 inclusive
                    break;
                }
                 // Id comes from the loaded list, so the lookup finds an element.
                 GetElement(ID, out ElemSelected);

                if (ID >= 400 && ID < 500)  // EXTRA TUNING SUB TABLE (id 400-> 499)
                {
                    // The value is read as decimal numbers separated by commas, each written as
                    // one byte of two hex digits; for example "10,20,30,40" gives "0A141E28". A
                    // number above 255 makes byte.Parse throw, and nothing here catches it.
                    String[] Stemp = ElemSelected.GetValue(SettingsStruct.BaseElem.FORMAT.DECIMAL).Split(',');
                    for (int j = 0; j < Stemp.Length; j++)
                    {
                        sConfHexaBlock.Append(byte.Parse(Stemp[j]).ToString("X2"));
                    }
                    continue;
                }

                // Values of four or more bytes are written back in the swapped order that
                // DecodeFwConfigBlock reverses. Smaller values are written in the order it reads
                // them.
                if (ElemSelected.Base.Size >= 4 && ID != 500)
                    sConfHexaBlock.Append(SwapBlock(ElemSelected.GetValue(SettingsStruct.BaseElem.FORMAT.HEXA).Replace("0x", ""), ElemSelected.Base.Size));
                else if (ID == 500)
                {
                    Int32 occ;
                    // The hex text is written in its stored order and padded with "00" bytes up to
                    // Base.Size. Example: Size 16 and text "414243" (3 bytes) gives 13 bytes of
                    // padding; a text longer than Size is written in full with no padding.
                    String CHLastResult = ElemSelected.GetValue(SettingsStruct.BaseElem.FORMAT.HEXA).Replace("0x", "");
                    // The shift halves the digit count to get a byte count; shift binds tighter
                    // than the comparison.
                    if (ElemSelected.Base.Size > CHLastResult.Length >> 1)
                        occ = ElemSelected.Base.Size - (CHLastResult.Length >> 1);
                    else
                        occ = 0;
                    sConfHexaBlock.Append(CHLastResult);
                    for (int j = 0; j < occ; j++)
                    {
                        sConfHexaBlock.Append("00");
                    }
                }
                else
                    sConfHexaBlock.Append(ElemSelected.GetValue(SettingsStruct.BaseElem.FORMAT.HEXA).Replace("0x", ""));


                // After element 199 the block always gets four more bytes of "FF".
                if (ID == 199)
                {
                    sConfHexaBlock.Append("FFFFFFFF");
                }
          
            }
            return sConfHexaBlock.ToString();
        }

        /// <summary>
        /// create an instance of the custom layout panel 
        /// </summary>
        /// <param name="Id">key of the dictionary</param>
        /// <param name="inWitdth">graphical container width</param>
        /// <param name="inHeight">graphical container height</param>
        /// <returns> a custom layout panel</returns>
        public DBLayoutPanel GetGraphicalElem(UInt16 Id, int inWitdth, int inHeight)
        {
            // The selection is replaced before the visibility check, so an unknown or hidden ID
            // still changes _SelectedElem; only a visible element gets a new panel, and otherwise
            // null is returned.
            GetElement(Id, out _SelectedElem);

            if (_SelectedElem !=null && _SelectedElem.IsElemVisible)
            {
                // The handler is added each time a visible element is selected; because it ignores
                // IDs already listed, repeated notifications add nothing.
                _SelectedElem.ElemValueChanged += SelectedElemValueChangedEventHandler;
                // The new panel starts with the current display format; later changes reach it
                // through ElemDisplayFormat.
                _SelectedGFE = new GraphFactoryElement(_SelectedElem, inWitdth, inHeight, _DisplayFormat);           
                return (_SelectedGFE.TLPEl);
            }

            return null;
        }

        /// <summary>
        /// look for the element in the settings object
        /// </summary>
        /// <param name="Id"></param>
        private void GetElement(UInt16 Id, out SettingsStruct.Element SelectedElem)
        {
            // Linear search over every group. The break leaves only the inner loop, so later
            // groups are still scanned, and if an ID occurs twice the last match is kept; the
            // result is null when no element matches.
            SelectedElem = null;

            foreach (SettingsStruct.SettingsStructure sets in _FactorySet.LSettings)
            {
                foreach (SettingsStruct.Element elem in sets.LElement)
                {
                    if (elem.ID == Id)
                    {
                        SelectedElem = elem;
                        break;
                    }
                }
            }
        }

       
        /// <summary>
        /// Update all configuration with the card read configuration
        /// </summary>
        /// <param name="sFWBlock">the block read in the card</param>
        public void DecodeFwConfigBlock(String sFWBlock)
        {
            TSConsole.WriteLine("Calling DecodeFwConfigBlock ");
            try
            {
                // The marker may appear anywhere in the block; finding it switches IsDRFWConfig on
                // for later writes, and the flag is not cleared here.
                if (sFWBlock.Contains(FWConfigUtilities.SW_CONFIG_PRIVATE_MAGIC_NUMBER))
                {
                    IsDRFWConfig = true;
                    TSConsole.WriteLine("DecodeFwConfigBlock, detected DR magic");
                }

                String sElem;
                // Elements are decoded in group order. Offset counts hex characters from the start
                // of the block, and a value spans 2 * Size characters; for example Offset 20 and
                // Size 2 read characters 20 to 23.
                foreach (SettingsStruct.SettingsStructure sets in _FactorySet.LSettings)
                {
                    foreach (SettingsStruct.Element elem in sets.LElement)
                    {
                        // The first element that does not fit ends the whole decode, so elements
                        // after it in this and later groups keep their values.
                        if (elem.Offset + (2 * elem.Base.Size) <= sFWBlock.Length)
                        {
                            sElem = sFWBlock.Substring((int)elem.Offset, 2 * (int)elem.Base.Size);
                            // IDs below 400 or from START_DR_CONFIG_ID up hold plain values; ID
                            // 500 is turned into characters; all other IDs from 400 to 599 are
                            // read by ExtractStringValue as four decimal bytes.
                            if (elem.ID < 400 || elem.ID >= START_DR_CONFIG_ID)
                            {

                                // Values of four or more bytes arrive with their byte order
                                // reversed; SwapBlock returns an empty string for any size other
                                // than 4 or 8.
                                if (elem.Base.Size >= 4)
                                {
                                    string stmp = SwapBlock(sElem, elem.Base.Size);

                                    if (elem.GetElemType == SettingsStruct.TYPE.T_FLOAT)
                                    {
                                        // The swapped hex digits are read as the raw bits of an
                                        // IEEE single for four-byte values, or of a double
                                        // otherwise. The result is written with seven decimals in
                                        // the invariant culture, so the decimal point is always
                                        // ".".
                                        Int64 value = Int64.Parse(stmp, NumberStyles.HexNumber);
                                        // Example: Size 4 text "0000803F" swaps to "3F800000",
                                        // which as single-precision bits is 1, passed on as
                                        // "1.0000000".
                                        UpdateElementValue(elem.ID, (elem.Base.Size == 4 ? (double)BitConverter.ToSingle(BitConverter.GetBytes((UInt32)value), 0) : BitConverter.Int64BitsToDouble(value)).ToString("F7", CultureInfo.InvariantCulture));
                                    }
                                    else
                                    {
                                        // Other wide values are passed as bare hex digits without
                                        // "0x"; the enum branch of UpdateElementValue tries such
                                        // text as hex first.
                                        UpdateElementValue(elem.ID, stmp);
                                    }

                                }
                                else
                                {
                                    // Values smaller than four bytes are passed in block order,
                                    // with no swap.
                                    UpdateElementValue(elem.ID, sElem);
                                }

                            }
                            else if(elem.ID == 500)
                            {
                                // Example: "41420000" becomes "AB", because zero bytes are
                                // dropped.
                                UpdateElementValue(elem.ID, ConvertStringHexToChar(sElem));
                            }
                            else
                            {
                                // Example: "0A141E28" becomes "10,20,30,40", the comma form that
                                // GetWholeDataBlock packs back into bytes.
                                UpdateElementValue(elem.ID, ExtractStringValue(sElem));
                            }
                        }
                        else
                        {
                            TSConsole.WriteLine("DecodeFwConfigBlock, end of sting, elem id {0}: ", elem.ID);
                            return;
                        }
                    }
                }
            }
            catch(Exception e)
            {
                // An exception stops decoding at that element; values already stored stay, and the
                // error is only logged.
                TSConsole.WriteLine("DecodeFwConfigBlock error: {0}", e.ToString());
            }
        }

        /// <summary>
        /// used for table containing extra tuning
        /// </summary>
        /// <param name="sHexValues"></param>
        /// <returns></returns>
        private string ExtractStringValue(string sHexValues)
        {
            // Only the first four bytes are read. Text shorter than four bytes throws inside the
            // try, and the result is then empty, because the four numbers are appended in a single
            // call.
            Int32 i, StrSize = sHexValues.Length / 2;

            StringBuilder sOut = new StringBuilder();
            String[] sData = new String[StrSize];
            try
            {
                for (i = 0; i < StrSize; i++)
                {
                    sData[i] = sHexValues.Substring(i * 2, 2);  // 2 digits by 2 hexa digits  
                }

                sOut.Append(Convert.ToInt32(sData[0], 16).ToString()
                    + "," + Convert.ToInt32(sData[1], 16).ToString()
                    + "," + Convert.ToInt32(sData[2], 16).ToString()
                    + "," + Convert.ToInt32(sData[3], 16).ToString());
            }
            catch(Exception e)
            {
                TSConsole.WriteLine("ConvertStringHexToChar:{0}", e.ToString());
            }

            return sOut.ToString();
        }

        private string ConvertStringHexToChar(string sHexValues)
        {  
                     
            // StringToByteArray runs outside the try, so an odd-length or non-hex input throws to
            // the caller. Each nonzero byte becomes the char with that code, so bytes above 0x7F
            // map to code points U+0080 to U+00FF.
            StringBuilder sOut = new StringBuilder();

            byte[] hexInBytes = StringToByteArray(sHexValues);
            try
            {
                foreach (Byte hexValue in hexInBytes)
                {
                    if(hexValue != 0)
                        sOut.Append(Convert.ToChar(hexValue));
                }

            }
            catch (Exception e)
            {
                TSConsole.WriteLine("ConvertStringHexToChar:{0}", e.ToString());
            }
            return sOut.ToString();
        }

        public static byte[] StringToByteArray(string hex)
        {
            // Takes two hex digits at each even index; for example "0AFF" gives {0x0A, 0xFF}. An
            // odd length makes the last Substring run past the end and throw.
            return Enumerable.Range(0, hex.Length)
                     .Where(x => x % 2 == 0)
                     .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
                     .ToArray();
        }

        /// <summary>
        /// called by the decoder
        /// </summary>
        /// <param name="sIn">string with hexa values</param>
        /// <param name="size">number of bytes</param>
        /// <returns></returns>
        private string SwapBlock(string sIn, UInt16 size)
        {
            Int32 i;
            StringBuilder sOut = new StringBuilder();

            // Eight slots cover the largest size that is swapped; a larger size throws when
            // indexing, and the exception is caught below.
            String[] sData = { "", "", "", "", "", "", "", "" };

            try
            {
                // Needs at least 2 * size characters; otherwise Substring throws, and because
                // nothing has been appended yet, the result is empty.
                for (i = 0; i < size; i++)
                {
                    sData[i] = sIn.Substring(i * 2, 2);  // 2 digits by 2 hexa digits  
                }

                // Example: "12345678" with size 4 gives "78563412". Reversing twice restores the
                // input, so the same method serves decoding and GetWholeDataBlock; sizes other
                // than 4 and 8 give an empty string.
                if (size == 4)
                {
                    sOut.Append(sData[3] + sData[2] + sData[1] + sData[0]);
                }
                else if (size == 8)
                {
                    sOut.Append(sData[7] + sData[6] + sData[5] + sData[4] + sData[3] + sData[2] + sData[1] + sData[0]);
                }
            }
            catch (Exception e)
            {
                TSConsole.WriteLine("SwapBlock:{0}", e.ToString());
            }
            return sOut.ToString();
        }


        private void SelectedElemValueChangedEventHandler(UInt16 Id)
        {
            // Each ID is listed once, and the whole list is bolded again after each new entry.
            if(_LModifiedElems.Contains(Id) == false )
            {
                _LModifiedElems.Add(Id);
                _TreeViewParams.BoldListId(_LModifiedElems);
                TSConsole.WriteLine("SelectedElemValueChangedEventHandler: modified {0}", Id.ToString());
            }
        }

        public List<UInt16>GetAllElemToWrite()
        {
            // Lists writable IDs in load order. Without the marker flag each group stops at its
            // first ID above 500, but later groups are still visited, because the break leaves
            // only the inner loop.
            List<UInt16> ListId = new List<UInt16>();
            foreach (SettingsStruct.SettingsStructure set in _FactorySet.LSettings)
            {
                foreach (SettingsStruct.Element elem in set.LElement)
                {
                    if (elem.ID > 500 && IsDRFWConfig == false)
                        break; // drive feature id.

                    if (elem.IsElemReadOnly == false)
                    {
                        ListId.Add(elem.ID);
                    }
                }
            }
            return ListId;
        }

        public void ClearListOfModifiedElems()
        {
            // Empties the list and unbolds every tree item together, so the list and the tree stay
            // in step.
            _LModifiedElems.Clear();
            _TreeViewParams.UnBoldAll();
        }

        public void ClearModifiedElem(UInt16 id)
        {
            // IDs that are not marked are ignored.
            if (_LModifiedElems.Contains(id) == true)
            {
                _LModifiedElems.Remove(id);
                _TreeViewParams.UnBoldItem(id);
            }
        }
        public void TreeViewSortByGroup(bool ShowVisible)
        {
            // The tree is rebuilt in the new order, then the modified IDs are bolded again in it.
            _TreeViewParams.InitTreeView(TreeViewUtils.TreeViewElements.SORT_MODE.T_GROUP, ShowVisible);

            if (_LModifiedElems.Count > 0)
              _TreeViewParams.BoldListId(_LModifiedElems);
       
        }
        public void TreeViewSortByFamily(bool ShowVisible)
        {
            // Same rebuild and re-bold as TreeViewSortByGroup, sorted by family.
            _TreeViewParams.InitTreeView(TreeViewUtils.TreeViewElements.SORT_MODE.T_FAMILY, ShowVisible);
            if (_LModifiedElems.Count > 0)
              _TreeViewParams.BoldListId(_LModifiedElems);
        }

        /// <summary>
        /// save the configuration in the xml settings
        /// </summary>
        public void SaveCfgtoXMLfile()
        {
            // Writes the current in-memory values, unsaved edits included, to a file chosen in a
            // save dialog; nothing is written if the dialog is cancelled.
            SerializeSettingsStruct(_FactorySet);
        }
        /// <summary>
        /// export the configuration in txt file
        /// </summary>
        public void SaveCfgtoTXTfile(bool OnlyModified)
        {
            TSConsole.WriteLine("Calling SaveCfgtoTXTfile");

            StringBuilder SBBlock = new StringBuilder();

            SaveFileDialog saving = new SaveFileDialog();
            saving.Filter = "txt|*.txt";
            saving.Title = "Choose a txt file to export the current configuration";

            if (DialogResult.OK == saving.ShowDialog())
            {

                try
                {
                    // Each line reads "ID -> value" with any "0x" removed, for example "12 -> 1F".
                    // With OnlyModified, only elements that are both marked and writable are
                    // written.
                    foreach (SettingsStruct.SettingsStructure set in _FactorySet.LSettings)
                    {
                        foreach (SettingsStruct.Element elem in set.LElement)
                        {
                            // As in GetAllElemToWrite, the break ends only the current group.
                            if (elem.ID > 500 && IsDRFWConfig == false)
                                break; // drive feature id.

                            if (OnlyModified)
                            {
                                if (_LModifiedElems.Contains(elem.ID) == true && elem.IsElemReadOnly == false)
                                {              
                                   SBBlock.AppendLine(elem.ID.ToString() + " -> " + elem.GetValue().Replace("0x", ""));
                                }
                            }
                            else
                            {
                                SBBlock.AppendLine(elem.ID.ToString() + " -> " + elem.GetValue().Replace("0x", ""));                       
                            }

                        }
                    }

                    // Overwrites the chosen file; a failure while building or writing is shown in
                    // a message box.
                    using (StreamWriter outputFile = new StreamWriter(saving.FileName))
                    {
                        outputFile.Write(SBBlock.ToString());
                    }

                }
                catch(Exception e)
                {
                    MessageBox.Show(e.ToString(), "SaveCfgtoTXTfile", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            TSConsole.WriteLine("SaveCfgtoTXTfile done");
        }
        #endregion

        #region CSV to XML
        public void BuildConfigXML(Form form)
        {
            // A new worker with its own handlers is created on each call, even if the file dialog
            // is then cancelled.
            _CSVBckgworker = new BackgroundWorker();
            _CSVBckgworker.WorkerReportsProgress = true;
            _CSVBckgworker.WorkerSupportsCancellation = true;

            _CSVBckgworker.DoWork += new DoWorkEventHandler(backgroundWorker1_DoWork);
            _CSVBckgworker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Bckgworker_RunWorkerCompleted);

            OpenFileDialog openFile = new OpenFileDialog();
            openFile.Filter = "csv|*.csv";
            openFile.Title = "FW config input file (CSV) ";

            if (DialogResult.OK == openFile.ShowDialog())
            {
                // _CSVConfig is replaced before the start, so the worker fills a fresh set and the
                // completion handler saves that one.
                _CSVConfig = new SettingsStruct();
                FormPrgBar = new Parsing_progress();
                // The progress window becomes an MDI child of the given form, which must therefore
                // be an MDI container.
                FormPrgBar.MdiParent = form;
                FormPrgBar.Show();
                FormPrgBar.Activate();
                FormPrgBar.BringToFront();

                // Start the asynchronous operation.
                _CSVBckgworker.RunWorkerAsync(openFile.FileName);
            }
        }

        void Bckgworker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

            // Runs after DoWork ends; the progress window is closed in every outcome before the
            // result is handled.
            FormPrgBar.Close();

            if (e.Cancelled)
            {
                MessageBox.Show("CSV parsing cancelled");

            }
            else if (e.Error != null)
            {
                MessageBox.Show("CSV parsing error: " + e.Error.Message);

            }
            else
            {
                // Only a parse that returned true gets here, and the user then chooses the XML
                // file to write.
                SerializeSettingsStruct(_CSVConfig); // save on hard disk
            }
        }
        
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            // Get the BackgroundWorker that raised this event.
            BackgroundWorker worker = sender as BackgroundWorker;
            // The argument is the CSV path passed to RunWorkerAsync.
            string filepath = e.Argument as string;
            // Cancellation is checked once, before parsing starts.
            if (worker.CancellationPending)
            {
                e.Cancel = true;
            }
            else
            {
                if (!ParseCSV(_CSVConfig, filepath))
                {
                    // A parse that failed is reported as cancelled, so its partial result is not
                    // offered for saving.
                    _CSVBckgworker.CancelAsync();
                    e.Cancel = true;
                }
            }
        }


        /// <summary>
        /// Function to parse a csv file
        /// </summary>
        /// <param name="CfgIn">A reference to data which will be modified by parsing</param>
        /// <param name="file">A file to parse</param>
        /// <returns>True if parsing finished successfully, False if error occurs</returns>
        private bool ParseCSV(SettingsStruct CfgIn, string file)
        {
            // Once ret is false the loop ends before the next line is read; lines already parsed
            // stay in CfgIn.
            bool ret = true;
            // True between a TABLE line and its ENDTABLE; while it is set, ELEM lines join the
            // table's group instead of each getting a group.
            bool bTemplateDetected = false;
            // Last element built, kept across groups, so ENUMVAL, BIT and BENUMVAL lines attach to
            // the most recent ELEM.
            SettingsStruct.Element elem = null;
            SettingsStruct.SettingsStructure structCurrent = null;

            try
            {
                StreamReader fp = new StreamReader(file);
                while (ret && !fp.EndOfStream)
                {

                    string line = fp.ReadLine();
                    // Spaces, tabs and apostrophes are removed from both ends before the keyword
                    // tests, which are case-sensitive prefix checks.
                    line = line.Trim(new[] { ' ', '\t', '\'' });
                    TSConsole.WriteLine(line);

                    if (line.StartsWith("BINVER"))
                    {
                        String[] stemp = line.Split(';');
                        // Field 1 after splitting on ';' becomes binary_version.
                        CfgIn.binary_version = stemp[1].Trim();
                    }

                    // TABLE lines give the first ID in field 1, the first offset in field 5 and
                    // the repeat count in field 8. "ENDTABLE" does not start with "TABLE", so the
                    // two tests never match the same line.
                    if (line.StartsWith("TABLE"))
                    {
                        bTemplateDetected = true;
                        structCurrent = new SettingsStruct.SettingsStructure();
                        String[] stemp = line.Split(';');

                        structCurrent.Table = true;
                        structCurrent.FirstID = UInt16.Parse(stemp[1].Trim());
                        structCurrent.FirstOffset = UInt16.Parse(stemp[5].Trim());
                        structCurrent.SizeTable = Int16.Parse(stemp[8].Trim());  //number of elements in the table

                        CfgIn.LSettings.Add(structCurrent);
                    }
                    if (line.StartsWith("ENDTABLE"))
                    {
                        if (structCurrent != null)
                        {
                            int nCount = structCurrent.LElement.Count;
                            List<SettingsStruct.Element> NewSubList = new List<SettingsStruct.Element>();
                            // The template's IDs from the CSV are overwritten: the template is
                            // renumbered from FirstID, and its offsets are laid end to end from
                            // FirstOffset, each one 2 * Size hex characters after the one before.
                            UInt16 id = structCurrent.FirstID;

                            for (UInt16 i = 0; i < nCount; i++)
                            {
                                structCurrent.LElement[i].ID = id++;

                                if (i > 0)
                                    structCurrent.LElement[i].Offset = (UInt16)(structCurrent.LElement[i - 1].Offset + (2 * structCurrent.LElement[i - 1].Base.Size));
                                else
                                    structCurrent.LElement[i].Offset = structCurrent.FirstOffset;

                                NewSubList.Add(structCurrent.LElement[i]);
                            }

                            // The template is then appended SizeTable - 1 more times, with IDs and
                            // offsets continuing. Example: FirstID 400, FirstOffset 100, template
                            // sizes 1 and 2, SizeTable 3 give IDs 400 to 405 at offsets 100, 102,
                            // 106, 108, 112, 114. A SizeTable of 0 or 1 keeps only the template.
                            for (int j = 1; j < structCurrent.SizeTable; j++)
                            {
                                foreach (SettingsStruct.Element el in NewSubList)
                                {
                                    // Each copy comes from the Element copy constructor and then
                                    // gets its own ID and offset.
                                    SettingsStruct.Element elsecond = new SettingsStruct.Element(el);
                                    structCurrent.LElement.Add(elsecond);
                                    structCurrent.LElement[structCurrent.LElement.Count - 1].ID = id++;
                                    structCurrent.LElement[structCurrent.LElement.Count - 1].Offset = (UInt16)(structCurrent.LElement[structCurrent.LElement.Count - 2].Offset + (2 * (UInt16)structCurrent.LElement[structCurrent.LElement.Count - 2].Base.Size));
                                }
                            }
                        }

                        // Later ELEM lines get a group each again.
                        bTemplateDetected = false;
                    }

                    if (line.StartsWith("ELEM") == true)
                    {
                        if (!bTemplateDetected)
                        {
                            // Outside a table every ELEM gets a group of its own.
                            structCurrent = new SettingsStruct.SettingsStructure();
                            CfgIn.LSettings.Add(structCurrent);
                        }
                        String[] stemp = line.Split(';');

                        if (stemp.Count() == NB_ELEM_SUB_STRINGS)
                        {
                            BuildElement(ref stemp, ref elem);
                            structCurrent.LElement.Add(elem);
                        }
                        else
                        {
                            TSConsole.WriteLine("ELEM: Syntax error: don't use ; in comments");
                            MessageBox.Show(line, "Syntax error: don't use ; in comments", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            // The rejected line is shown, and parsing stops after it.
                            ret = false;
                        }
                    }
                    else
                    {
                        if (line.StartsWith("ENUMVAL"))
                        {
                            // An ENUMVAL must follow an ELEM of type T_ENUM. The value is read as
                            // decimal, written either as "value,label" or as a bare value with an
                            // empty label; otherwise parsing stops with an error.
                            if (line.StartsWith("ENUMVAL") && elem != null && structCurrent != null && elem.Base.Type == SettingsStruct.TYPE.T_ENUM)
                            {
                                String[] stemp = line.Split(';');
                                String sEnumtemp = stemp[1].Trim();

                                if (sEnumtemp.Contains(","))
                                {
                                    String[] sEnum = sEnumtemp.Split(',');
                                    elem.Base.AddEnum(Int64.Parse(sEnum[0].Trim()), sEnum[1].Trim());
                                }
                                else
                                {

                                    elem.Base.AddEnum(Int64.Parse(sEnumtemp), "");   
                                }
                            }
                            else
                            {
                                ret = false;
                                MessageBox.Show(line, "ENUMVAL: wrong type detected", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                TSConsole.WriteLine("ENUMVAL: wrong type detected");
                            }
                        }
                        // BIT lines need a preceding ELEM and are skipped without an error
                        // otherwise. The mask is decimal from field 1, the name from 4, the bit
                        // offset from 5 and the type from 6; INT bitfields take optional min and
                        // max from fields 9 and 10, and field 16 is the description.
                        if (line.StartsWith("BIT") && elem != null && structCurrent != null)
                        {
                            String[] stemp = line.Split(';');
                            SettingsStruct.BitField bf = new SettingsStruct.BitField();
                            try
                            {
                                bf.Mask = UInt32.Parse(stemp[1].Trim());
                                bf.Name = stemp[4].Trim();
                                bf.Offset = Int32.Parse(stemp[5].Trim());

                                if (stemp[6].Trim() == "INT")
                                {
                                    bf.Type = SettingsStruct.BitField.BTYPE.INT;
                                    if (stemp[9].Trim() != "")
                                        bf.Min = UInt32.Parse(stemp[9]);
                                    if (stemp[10].Trim() != "")
                                        bf.Max = UInt32.Parse(stemp[10]);
                                }
                                else if (stemp[6].Trim() == "ENUM")
                                {
                                    bf.Type = SettingsStruct.BitField.BTYPE.ENUM;
                                }
                                else
                                {
                                    // An unknown type stops parsing, but the bitfield is still
                                    // added below with the fields read so far.
                                    MessageBox.Show(line, "Syntax error in bitfield type", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    ret = false;
                                }


                                bf.Description = stemp[16].Trim();
                            }
                            catch (Exception e)
                            {
                                // A parse error is only logged; the bitfield is still added with
                                // the fields set before the error.
                                TSConsole.WriteLine("BIT: " + e.ToString());
                            }
                            elem.Base.AddBitfield(bf);
                        }

                        if (line.StartsWith("BENUMVAL"))
                        {

                            // Attaches to the last bitfield of the last element, and that bitfield
                            // must be ENUM. If the element has no bitfields the index is -1, the
                            // list throws, and the outer catch ends parsing with false.
                            if (elem != null && structCurrent != null && elem.Base.LBitFields[elem.Base.LBitFields.Count - 1].Type == SettingsStruct.BitField.BTYPE.ENUM)
                            {
                                String[] stemp = line.Split(';');
                                String sEnumtemp = stemp[1].Trim();

                                if (sEnumtemp.Contains(","))
                                {
                                    String[] sEnum = sEnumtemp.Split(',');
                                    elem.Base.LBitFields[elem.Base.LBitFields.Count - 1].AddEnum(Int64.Parse(sEnum[0].Trim()), sEnum[1].Trim());
                                }
                                else
                                {

                                    elem.Base.LBitFields[elem.Base.LBitFields.Count - 1].AddEnum(Int64.Parse(sEnumtemp), "");
                                }
                            }
                            else
                            {
                                ret = false;
                                MessageBox.Show(line, "BENUMVAL: wrong type detected", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                TSConsole.WriteLine("BENUMVAL: wrong type detected");
                            }
                        }
                    }
                } // while 

                fp.Close();
            }

            catch (Exception e)
            {
                // Any exception, including one from a short line that is indexed past its fields,
                // ends parsing and returns false.
                MessageBox.Show(e.ToString(), "Generation has failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// function to build an element
        /// </summary>
        /// <param name="List"></param>
        /// <param name="Element"></param>
        private void BuildElement(ref String[] List, ref SettingsStruct.Element Element)
        {

            // A new element is assigned even when building fails partway, and the caller adds
            // whatever was filled. Fields: 1 ID, 2 group, 3 family, 4 name, 5 offset, 6 type key,
            // 7 signed, 8 size, 9 min, 10 max, 11 format, 12 default, 13 value, 14 read-only, 15
            // visible, 16 description.
            Element = new SettingsStruct.Element();
            try
            {
                // Empty ID or offset fields keep the defaults; inside a table, ENDTABLE assigns ID
                // and offset anyway.
                if (List[1].Trim() != "") Element.ID = UInt16.Parse(List[1]);
                Element.Group = List[2].Trim();
                Element.Family = List[3].Trim();
                Element.Name = List[4].Trim();
                if (List[5].Trim() != "") Element.Offset = UInt16.Parse(List[5]);

                // An unknown type key returns at once and leaves the rest of the element unset,
                // its description included.
                if (SettingsStruct.TYPEDICTIONNARY.ContainsKey(List[6].Trim()))
                    Element.Base.Type = SettingsStruct.TYPEDICTIONNARY[List[6].Trim()];
                else
                {
                    TSConsole.WriteLine("ELEM: Type unknown");
                    MessageBox.Show(List[6].ToString(), "Type unknown", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // Flags are true only for the exact text "TRUE"; anything else, "true" included,
                // gives false.
                if (List[7].Trim() == "TRUE")
                    Element.Base.Signed = true;
                else
                    Element.Base.Signed = false;

                Element.Base.Size = UInt16.Parse(List[8].Trim());

                // Only "HEX" selects hexadecimal; every other text, empty included, means decimal.
                if (List[11].Trim() == "HEX")
                    Element.Base.Format = SettingsStruct.BaseElem.FORMAT.HEXA;
                else
                    Element.Base.Format = SettingsStruct.BaseElem.FORMAT.DECIMAL;

                // Default, min, max and value are stored untrimmed, as they appear in the line.
                if (List[12].Trim() != "")
                {
                    Element.Base.DefaultValue = List[12];
                    if (Element.Base.Signed)
                        TSConsole.WriteLine("Element default value: " + Element.Base.DefaultValue);
                }

                if (List[9].Trim() != "") Element.Base.Min = List[9];
                if (List[10].Trim() != "") Element.Base.Max = List[10];
                if (List[13].Trim() != "") Element.Base.Value = List[13];

                if (List[14].Trim() == "TRUE")
                    Element.ReadOnly = true;
                else
                    Element.ReadOnly = false;

                if (List[15].Trim() == "TRUE")
                    Element.Visible = true;
                else
                    Element.Visible = false;
            }
            catch (Exception ex)
            {
                TSConsole.WriteLine("BuildElement: " + ex.ToString());
                MessageBox.Show(ex.ToString(), "CSV to XML Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Runs after the catch, so an element that hit a parse error still gets its
            // description.
            Element.Description = List[16].Trim();
           
        }

        /// <summary>
        /// serialize the xml settings
        /// </summary>
        /// <param name="CfgIn"></param>
        private void SerializeSettingsStruct(SettingsStruct CfgIn)
        {
            // Used both for the loaded settings and for a CSV result; cancelling the dialog writes
            // nothing, and a failure while writing is shown in a message box.
            SaveFileDialog saving = new SaveFileDialog();
            saving.Filter = "xml|*.xml";
            saving.Title = "Choose a file to store result ";
            if (DialogResult.OK == saving.ShowDialog())
            {
                try
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(SettingsStruct));
                    StreamWriter sw = new StreamWriter(saving.FileName);

                    serializer.Serialize(sw, CfgIn);
                    sw.Close();
                }

                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString(), "FW config generation", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }
        #endregion
    }
}
