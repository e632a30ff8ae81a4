using System;
using System.Collections.Generic;

namespace FWDataModel
{
    /// <summary>
    /// One element of the firmware data model: a field of a firmware parameter (CBDID), or a
    /// virtual element that only the wizard menus use (CBDID 0).
    /// </summary>
    [Serializable()]
    public class Element
    {
        #region Properties
        public UUID ElemID { get; set; }
        public string Name { get; set; }
        public string Label { get; set; }
        public string Description { get; set; }
        public string Comment { get; set; }
        /// <summary>
        /// Firmware parameter (config data block id) holding the element; 0 for a virtual one.
        /// </summary>
        public UInt16 CBDID { get; set; }
        public string FWGroup { get; set; }
        public string HandlerId { get; set; }
        /// <summary>
        /// Handler expressions that must hold for the element value, for example "UUID_A&lt;=10".
        /// </summary>
        public List<string> LConstraints { get; set; }
        public bool Visible { get; set; }
        public ElemProperties Properties { get; set; }
        #endregion

        #region Constructors
        public Element()
        {
            Properties = new ElemProperties();
            LConstraints = new List<string>();
            Visible = true;
        }

        public Element(UUID uuid, GROUP group) : this()
        {
            ElemID = uuid;
            Name = (uuid == null) ? null : uuid.ID;
            FWGroup = (group == null) ? null : group.ID;
        }

        /// <summary>
        /// The name defaults to the identifier.
        /// </summary>
        public Element(string id, string comment) : this()
        {
            ElemID = UUID.FactoryUUID(id);
            Name = id;
            Comment = comment;
        }

        /// <summary>
        /// A null name gives the identifier as name.
        /// </summary>
        public Element(string id, string comment, string name, string description) : this(id, comment)
        {
            if (name != null)
            {
                Name = name;
                Label = name;
            }
            Description = description;
        }
        #endregion

        /// <summary>
        /// Copy whose properties (value included) can change without touching this element.
        /// </summary>
        public Element Clone()
        {
            Element e = (Element)MemberwiseClone();
            e.Properties = Properties.Clone();
            e.LConstraints = new List<string>(LConstraints);
            return e;
        }
    } // class
} // namespace
