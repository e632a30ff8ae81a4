using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Linq;

namespace FWDataModel
{
    /// <summary>
    /// The firmware data model: every element of the firmware parameters read from a data-model
    /// file, plus the virtual elements the wizard adds, with the list of the elements changed
    /// since load (or since ClearModifiedParamList).
    ///
    /// Data-model file (XML):
    ///   &lt;DataModel FWConfigVersion="..."&gt;
    ///     &lt;Parameter CDBID="200" Group="2"&gt;
    ///       &lt;Element UUID="UUID_..." Name="..." Type="TYPE_INTEGER" Offset="0" Mask="0xF"
    ///                Min="0" Max="15" Default="10" Format="STANDARD" Description="..."&gt;
    ///         &lt;Enum Label="..." Value="..."/&gt;  &lt;Constraint&gt;UUID_...&lt;=10&lt;/Constraint&gt;
    ///       &lt;/Element&gt;
    ///     &lt;/Parameter&gt;
    ///   &lt;/DataModel&gt;
    /// Optional element attributes: Size, Handler, Label, Comment, Visible, Group.
    /// </summary>
    public class DataModelInterfaceImpl : IDataModelInterface
    {
        #region Members
        private Dictionary<string, Element> DElement = new Dictionary<string, Element>();
        private Dictionary<UInt16, List<UUID>> DCDBID = new Dictionary<UInt16, List<UUID>>();
        private List<UUID> LModified = new List<UUID>();
        private string FWConfigVersion = "";

        private event EventHandler OnUpdateEvt;
        private event EventHandler OnErrorEvt;
        #endregion

        #region Constructor
        public DataModelInterfaceImpl()
        {
        }
        #endregion

        #region Events
        public void RegisterOnUpdateEvt(EventHandler handler)
        {
            OnUpdateEvt += handler;
        }

        public void UnregisterOnUpdateEvt(EventHandler handler)
        {
            OnUpdateEvt -= handler;
        }

        public void RegisterOnErrorEvt(EventHandler handler)
        {
            OnErrorEvt += handler;
        }

        public void UnregisterOnErrorEvt(EventHandler handler)
        {
            OnErrorEvt -= handler;
        }

        private void FireError(EVENT_TYPE type, UUID uuid, string text)
        {
            EventHandler handler = OnErrorEvt;
            if (handler != null)
            {
                handler(this, new OnErrorEventArgs(type, uuid, text));
            }
        }

        private void FireUpdate(UUID uuid, string text)
        {
            EventHandler handler = OnUpdateEvt;
            if (handler != null)
            {
                handler(this, new OnUpdateEventArgs(uuid, text));
            }
        }
        #endregion

        #region Load
        /// <summary>
        /// Loads each file in turn; false when one of them fails (the others still load).
        /// </summary>
        public bool LoadDataModel(List<string> files)
        {
            bool status = true;
            foreach (string file in files)
            {
                if (!LoadDataModel(file))
                {
                    status = false;
                }
            }
            return status;
        }

        /// <summary>
        /// Adds the parameters and elements of one data-model file; an element already known is
        /// replaced. A file that cannot be read raises an error event and gives false.
        /// </summary>
        public bool LoadDataModel(string file)
        {
            try
            {
                XElement root = XDocument.Load(file).Root;
                if (root.Attribute("FWConfigVersion") != null)
                {
                    FWConfigVersion = root.Attribute("FWConfigVersion").Value;
                }

                foreach (XElement param in root.Elements("Parameter"))
                {
                    UInt16 cdbid = UInt16.Parse(param.Attribute("CDBID").Value, CultureInfo.InvariantCulture);
                    string group = Attr(param, "Group", null);
                    if (!DCDBID.ContainsKey(cdbid))
                    {
                        DCDBID.Add(cdbid, new List<UUID>());
                    }

                    foreach (XElement xel in param.Elements("Element"))
                    {
                        Element el = ReadElement(xel, cdbid, group);
                        if (!DCDBID[cdbid].Any(u => u.ID == el.ElemID.ID))
                        {
                            DCDBID[cdbid].Add(el.ElemID);
                        }
                        DElement[el.ElemID.ID] = el;
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                FireError(EVENT_TYPE.ERROR, null, "LoadDataModel " + file + " : " + e.Message);
                return false;
            }
        }

        private static string Attr(XElement x, string name, string def)
        {
            XAttribute a = x.Attribute(name);
            return (a == null) ? def : a.Value;
        }

        /// <summary>
        /// Reads one element; Min, Max and Default are text converted to the element's type.
        /// </summary>
        private Element ReadElement(XElement xel, UInt16 cdbid, string group)
        {
            string id = xel.Attribute("UUID").Value;
            Element el = new Element(id, Attr(xel, "Comment", null), Attr(xel, "Name", id), Attr(xel, "Description", null));
            el.Label = Attr(xel, "Label", el.Name);
            el.CBDID = cdbid;
            el.FWGroup = Attr(xel, "Group", group);
            el.HandlerId = Attr(xel, "Handler", null);
            el.Visible = bool.Parse(Attr(xel, "Visible", "true"));

            ElemProperties p = el.Properties;
            p.Type = (USettingsStruct.TYPE)Enum.Parse(typeof(USettingsStruct.TYPE), Attr(xel, "Type", "TYPE_INTEGER"));
            p.Format = (ElemProperties.FORMAT)Enum.Parse(typeof(ElemProperties.FORMAT), Attr(xel, "Format", "STANDARD"));
            p.Offset = int.Parse(Attr(xel, "Offset", "0"), CultureInfo.InvariantCulture);
            p.Mask = ElemProperties.ParseUnsigned(Attr(xel, "Mask", "0"));
            p.Size = UInt16.Parse(Attr(xel, "Size", "4"), CultureInfo.InvariantCulture);

            foreach (XElement xenum in xel.Elements("Enum"))
            {
                p.AddEnum(ElemProperties.ParseUnsigned(xenum.Attribute("Value").Value), xenum.Attribute("Label").Value);
            }
            foreach (XElement xcons in xel.Elements("Constraint"))
            {
                el.LConstraints.Add(xcons.Value.Trim());
            }

            switch (p.Type)
            {
                case USettingsStruct.TYPE.TYPE_LITTERAL:
                    p.Min = UInt64.Parse(Attr(xel, "Min", "0"), CultureInfo.InvariantCulture);
                    p.Max = UInt64.Parse(Attr(xel, "Max", "255"), CultureInfo.InvariantCulture);
                    p.DefaultValue = Attr(xel, "Default", "");
                    break;
                case USettingsStruct.TYPE.TYPE_FLOAT:
                    p.Min = double.Parse(Attr(xel, "Min", double.MinValue.ToString("R", CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
                    p.Max = double.Parse(Attr(xel, "Max", double.MaxValue.ToString("R", CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
                    p.DefaultValue = double.Parse(Attr(xel, "Default", "0"), CultureInfo.InvariantCulture);
                    break;
                case USettingsStruct.TYPE.TYPE_BITMAP:
                case USettingsStruct.TYPE.UINT32:
                    p.Min = Int64.Parse(Attr(xel, "Min", Int64.MinValue.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
                    p.Max = Int64.Parse(Attr(xel, "Max", Int64.MaxValue.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
                    p.DefaultValue = Int64.Parse(Attr(xel, "Default", "0"), CultureInfo.InvariantCulture);
                    break;
                default:
                    p.Min = ElemProperties.ParseUnsigned(Attr(xel, "Min", "0"));
                    p.Max = ElemProperties.ParseUnsigned(Attr(xel, "Max", UInt64.MaxValue.ToString(CultureInfo.InvariantCulture)));
                    p.DefaultValue = ElemProperties.ParseUnsigned(Attr(xel, "Default", "0"));
                    break;
            }
            p.Value = p.DefaultValue;
            return el;
        }

        public string GetFWConfigVersion()
        {
            return FWConfigVersion;
        }
        #endregion

        #region IDataAccess
        public Element GetElementObj(UUID uuid)
        {
            return (uuid == null) ? null : GetElementObj(uuid.ID);
        }

        public Element GetElementObj(string id)
        {
            Element el;
            if (id != null && DElement.TryGetValue(id, out el))
            {
                return el;
            }
            return null;
        }

        public object GetElementValue(UUID uuid)
        {
            Element el = GetElementObj(uuid);
            return (el == null) ? null : el.Properties.Value;
        }

        /// <summary>
        /// Sets the value when the element's rules accept it and records the element as modified
        /// when the value changes. An unknown element or a refused value raises an error event
        /// and gives false.
        /// </summary>
        public bool UpdateElementValue(UUID uuid, object value)
        {
            Element el = GetElementObj(uuid);
            if (el == null)
            {
                FireError(EVENT_TYPE.ERROR, uuid, " unknown element");
                return false;
            }
            object converted;
            if (!el.Properties.CheckValue(value, out converted))
            {
                FireError(EVENT_TYPE.ERROR, uuid, string.Format(" value {0} refused", value));
                return false;
            }
            if (!converted.Equals(el.Properties.Value))
            {
                el.Properties.Value = converted;
                if (!LModified.Any(u => u.ID == el.ElemID.ID))
                {
                    LModified.Add(el.ElemID);
                }
            }
            FireUpdate(el.ElemID, " = " + el.Properties.FormatValueToString());
            return true;
        }
        #endregion

        #region Parameters
        public List<UInt16> GetAllCDBIDs()
        {
            return DCDBID.Keys.ToList();
        }

        public List<UUID> GetAllElemFromFWParam(UInt16 CDBID)
        {
            List<UUID> LUuid;
            if (DCDBID.TryGetValue(CDBID, out LUuid))
            {
                return new List<UUID>(LUuid);
            }
            return new List<UUID>();
        }

        /// <summary>
        /// Value of a whole parameter. Integer and bitmap fields are merged by their mask and
        /// offset and given in hexadecimal without prefix, for example fields 0x3 at offset 0 and
        /// 0x1 at offset 4 give "13". A parameter made of a float or text element gives that value
        /// as text. False for an unknown parameter.
        /// </summary>
        public bool GetCompleteCBIDValue(UInt16 CDBID, ref string value)
        {
            if (!DCDBID.ContainsKey(CDBID))
            {
                return false;
            }
            UInt64 acc = 0;
            foreach (UUID uuid in DCDBID[CDBID])
            {
                Element el = GetElementObj(uuid);
                switch (el.Properties.Type)
                {
                    case USettingsStruct.TYPE.TYPE_FLOAT:
                    case USettingsStruct.TYPE.TYPE_LITTERAL:
                        value = el.Properties.Value.ToString();
                        return true;
                    default:
                        UInt64 raw = (el.Properties.Value is Int64) ? unchecked((UInt64)(Int64)el.Properties.Value) : Convert.ToUInt64(el.Properties.Value);
                        if (el.Properties.Mask != 0)
                        {
                            raw &= el.Properties.Mask;
                        }
                        acc |= raw << el.Properties.Offset;
                        break;
                }
            }
            value = acc.ToString("X");
            return true;
        }

        /// <summary>
        /// Elements whose identifier contains every term, for example "NMEA" and "RATE".
        /// </summary>
        public List<UUID> GetUUIDFilter(List<string> LFilter)
        {
            return DElement.Values.Where(e => LFilter.All(f => e.ElemID.ID.Contains(f.Trim()))).Select(e => e.ElemID).ToList();
        }

        /// <summary>
        /// Puts the elements of group whose parameter is listed back to their default value.
        /// </summary>
        public void ResetGroup(int group, List<UInt16> LCDBID)
        {
            foreach (Element el in DElement.Values)
            {
                if (el.FWGroup == group.ToString() && LCDBID.Contains(el.CBDID))
                {
                    UpdateElementValue(el.ElemID, el.Properties.DefaultValue);
                }
            }
        }
        #endregion

        #region Modified
        /// <summary>
        /// Parameters holding at least one modified element.
        /// </summary>
        public List<UInt16> GetListofModifiedFWParams()
        {
            return GetListofModifiedUUIDperCDBID().Keys.ToList();
        }

        public List<UUID> GetListofModifiedUUID()
        {
            return new List<UUID>(LModified);
        }

        /// <summary>
        /// Modified elements by parameter; virtual elements (CBDID 0) are left out.
        /// </summary>
        public Dictionary<UInt16, List<UUID>> GetListofModifiedUUIDperCDBID()
        {
            Dictionary<UInt16, List<UUID>> DModified = new Dictionary<UInt16, List<UUID>>();
            foreach (UUID uuid in LModified)
            {
                Element el = GetElementObj(uuid);
                if (el == null || el.CBDID == 0)
                {
                    continue;
                }
                if (!DModified.ContainsKey(el.CBDID))
                {
                    DModified.Add(el.CBDID, new List<UUID>());
                }
                DModified[el.CBDID].Add(uuid);
            }
            return DModified;
        }

        public void ClearModifiedParamList()
        {
            LModified.Clear();
        }
        #endregion

        #region UUID files
        /// <summary>
        /// Writes the elements to a binary .dsc file, read back by DeserializeUUIDs.
        /// </summary>
        public bool SerializeUUIDs(string file, List<Element> LElement)
        {
            try
            {
                using (FileStream fs = new FileStream(file, FileMode.Create, FileAccess.Write))
                {
                    new BinaryFormatter().Serialize(fs, LElement);
                }
                return true;
            }
            catch (Exception e)
            {
                FireError(EVENT_TYPE.ERROR, null, "SerializeUUIDs " + file + " : " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Adds the elements of a .dsc file; an element already known is replaced.
        /// </summary>
        public bool DeserializeUUIDs(string file)
        {
            try
            {
                List<Element> LElement;
                using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read))
                {
                    // A .dsc file holds the elements written by SerializeUUIDs: no other type is read
                    LElement = (List<Element>)new BinaryFormatter { Binder = new Tools.KnownTypesBinder(typeof(List<Element>), typeof(Element), typeof(UUID),
                        typeof(ElemProperties), typeof(ElemProperties.FORMAT), typeof(List<ElemProperties.Enumeration>), typeof(ElemProperties.Enumeration),
                        typeof(USettingsStruct.TYPE), typeof(List<string>)) }.Deserialize(fs);
                }
                foreach (Element el in LElement)
                {
                    DElement[el.ElemID.ID] = el;
                }
                return true;
            }
            catch (Exception e)
            {
                FireError(EVENT_TYPE.ERROR, null, "DeserializeUUIDs " + file + " : " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Adds an element of no parameter (CBDID 0), as DeserializeUUIDs adds those of a .dsc
        /// file; an element already known is replaced.
        /// </summary>
        public void AddVirtualElem(Element el)
        {
            DElement[el.ElemID.ID] = el;
        }
        #endregion
    } // class
} // namespace
