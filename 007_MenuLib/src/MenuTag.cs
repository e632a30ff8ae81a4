/*
 * Describes one menu node by its tag string, with flags for required, filled, root and exit, plus
 * the tag of its parent menu and at most one DataProxy. The proxy can be set once; later sets are
 * logged and ignored until ResetDateProxy clears it.
 */
using System;
using FWDataModel;
using Tools;

namespace MenuLib
{
    public class MenuTag
    {
        #region Properties
        public string Tag;
        public bool required;
        public bool Fullfilled;
        public bool Root = false;
        public bool Exit = false;

        public string MotherTag;

        /// <summary>
        /// This mechanical is supposed to check if a menu 
        /// has been filled by more or less data accesses
        /// </summary>
        private FWDataModel.DataProxy m_TagDataProxy;
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="tag">the tag's name</param>
        public MenuTag(string tag)
        {
            // A leading "!" marks an exit tag, and the "!" stays in Tag; a null tag throws here.
            if (tag.StartsWith("!") == true) Exit = true;

            Tag = tag;
            required = false;
            Fullfilled = false;
        }

        #region DataProxyInterface
        public FWDataModel.DataProxy TagDataProxy
        {
            get { return m_TagDataProxy; }
            // Only the first non-null assignment is kept, wrapped in a new DataProxy built from
            // value; a null value on an empty slot is only logged.
            set
            {
                if (m_TagDataProxy != null)
                {
                    TSConsole.WriteLine("MenuTag: there is already a data proxy saved for " + Tag);
                    return;
                }
                if (m_TagDataProxy == null && value != null)
                {
                    m_TagDataProxy = new FWDataModel.DataProxy(value);
                    return;
                }
                TSConsole.WriteLine("MenuTag error, value must be of type data proxy " + Tag);
            }
        }

        /// <summary>
        /// Clears the proxy so that the setter accepts a new one.
        /// </summary>
        public void ResetDateProxy()
        {
            m_TagDataProxy = null;
            TSConsole.WriteLine("MenuTag: reset data proxy for " + Tag);
        }
        #endregion
    }

}
