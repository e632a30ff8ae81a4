using System;
using System.Collections.Generic;
using System.Linq;

namespace FWDataModel
{
    /// <summary>
    /// A layer over a data model or over another proxy. An element read through the proxy is
    /// copied into it, and changes stay in the copy until Flush writes them to the layer below
    /// (and, down a chain of proxies, to the data model). Virtual elements live in the proxy only.
    /// </summary>
    public class DataProxy : IDataAccess
    {
        #region Members
        private IDataAccess Parent;
        private Dictionary<string, Element> DLocal = new Dictionary<string, Element>();
        private List<string> LVirtual = new List<string>();
        #endregion

        #region Constructors
        public DataProxy(IDataAccess parent)
        {
            Parent = parent;
        }

        /// <summary>
        /// Proxy over the given elements themselves (not copies); other elements come from dmc.
        /// </summary>
        public DataProxy(List<Element> LElement, DataModelInterfaceImpl dmc)
        {
            Parent = dmc;
            foreach (Element el in LElement)
            {
                if (el != null && el.ElemID != null)
                {
                    DLocal[el.ElemID.ID] = el;
                }
            }
        }
        #endregion

        #region IDataAccess
        public Element GetElementObj(UUID uuid)
        {
            return (uuid == null) ? null : GetElementObj(uuid.ID);
        }

        public Element GetElementObj(string id)
        {
            if (id == null)
            {
                return null;
            }
            Element el;
            if (DLocal.TryGetValue(id, out el))
            {
                return el;
            }
            if (Parent == null)
            {
                return null;
            }
            Element src = Parent.GetElementObj(id);
            if (src == null)
            {
                return null;
            }
            el = src.Clone();
            DLocal.Add(id, el);
            return el;
        }

        public object GetElementValue(UUID uuid)
        {
            Element el = GetElementObj(uuid);
            return (el == null) ? null : el.Properties.Value;
        }

        /// <summary>
        /// Same rules as the data model: the value is converted to the element's type and
        /// refused (false) out of range or out of its set of values.
        /// </summary>
        public bool UpdateElementValue(UUID uuid, object value)
        {
            Element el = GetElementObj(uuid);
            if (el == null)
            {
                return false;
            }
            object converted;
            if (!el.Properties.CheckValue(value, out converted))
            {
                return false;
            }
            el.Properties.Value = converted;
            return true;
        }
        #endregion

        /// <summary>
        /// Adds an element known to this proxy only (and to the proxies built over it).
        /// </summary>
        public void AddVirtualElem(Element el)
        {
            DLocal[el.ElemID.ID] = el;
            if (!LVirtual.Contains(el.ElemID.ID))
            {
                LVirtual.Add(el.ElemID.ID);
            }
        }

        /// <summary>
        /// Writes every element of this proxy to the layer below, then flushes that layer when
        /// it is a proxy too. Virtual elements are handed down to a proxy, and kept back from
        /// the data model. False when the data model refused a value.
        /// </summary>
        public bool Flush()
        {
            bool status = true;
            DataProxy ParentProxy = Parent as DataProxy;
            foreach (KeyValuePair<string, Element> kvp in DLocal.ToList())
            {
                if (ParentProxy != null)
                {
                    if (LVirtual.Contains(kvp.Key) || ParentProxy.GetElementObj(kvp.Key) == null)
                    {
                        ParentProxy.AddVirtualElem(kvp.Value);
                    }
                    else
                    {
                        ParentProxy.DLocal[kvp.Key] = kvp.Value.Clone();
                    }
                }
                else if (Parent != null && !LVirtual.Contains(kvp.Key) && Parent.GetElementObj(kvp.Key) != null)
                {
                    if (!Parent.UpdateElementValue(kvp.Value.ElemID, kvp.Value.Properties.Value))
                    {
                        status = false;
                    }
                }
            }
            if (ParentProxy != null)
            {
                status = ParentProxy.Flush();
            }
            return status;
        }
    } // class
} // namespace
