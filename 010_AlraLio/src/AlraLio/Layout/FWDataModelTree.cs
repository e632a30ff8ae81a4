/*
 * Fills a TreeView with firmware configuration parameters grouped in four levels: a section node,
 * a CDBID node, a hex value node, and one node per element of that parameter. The data model gives
 * the CDBIDs and their elements, and the configuration manager gives each parameter's value. Load
 * can show every parameter or only those with modified elements; in both cases, modified elements
 * and all their ancestors are shown in bold and expanded.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FW_Config_Manager;
using FWDataModel;

namespace AlraLio.Layout
{
    public class FWDataModelTree : TreeView
    {
        IDataModelInterface InterfaceDataModel;
        IFWConfigManagerInterface IFwConfigManager;

        /// <summary>
        /// Sets up both data sources before calling Load, since Load reads them straight away.
        /// </summary>
        public FWDataModelTree(IFWConfigManagerInterface IFwCfgMngr, IDataModelInterface IDataModel, bool only_modified_element = false)
        {
            InterfaceDataModel = IDataModel;
            IFwConfigManager = IFwCfgMngr;
            this.Dock = DockStyle.Fill;
            Load(only_modified_element);
        }

        /// <summary>
        /// Rebuilds the whole tree from scratch on each call. The local Error is never changed, so
        /// the method returns 0 whenever it completes.
        /// </summary>
        public int Load(bool only_modified_element = false)
        {
            int Error = 0;
            this.Nodes.Clear();
            List<ushort> IDwithElementChanged;
            // Holds the modified elements' IDs as strings; it is used to filter elements in
            // modified-only mode and to highlight them in both modes.
            List<string> ListModifiedElemID = UUID.FactoryListID(InterfaceDataModel.GetListofModifiedUUID());

            //Filter the params to be displayed according to the source of configuration
            if (only_modified_element)
            {
                IDwithElementChanged = InterfaceDataModel.GetListofModifiedUUIDperCDBID().Keys.ToList();
            }
            else
            {
                IDwithElementChanged = InterfaceDataModel.GetAllCDBIDs();
            }
            // The ascending sort sets the order of the CDBID nodes, and also of the section nodes,
            // because a section is created when its first CDBID is met.
            IDwithElementChanged.Sort();

            ShowNodeToolTips = true;

            foreach (ushort CDBID in IDwithElementChanged)
            {
                string val_str = "";
                // The section key is the first decimal digit times 100: CDBID 1234 → "1" → 100, so
                // the node is "Section 100"; CDBID 345 → 300.
                ushort idx = UInt16.Parse(CDBID.ToString().Substring(0, 1));
                idx *= 100;
                //create a section node
                if (!(Nodes.ContainsKey(idx.ToString())))
                {
                    TreeNode NodeSect = new TreeNode("Section " + idx.ToString());
                    NodeSect.Name = idx.ToString();
                    NodeSect.Tag = idx;
                    Nodes.Add(NodeSect);
                }


                TreeNode NodeCDBID = new TreeNode("CDBID-" + CDBID.ToString());
                NodeCDBID.Name = CDBID.ToString();
                NodeCDBID.Tag = CDBID;
                val_str = IFwConfigManager.GetFWParameterValue(CDBID, FWCfgManager.FORMAT.HEXADECIMAL);
                TreeNode NodeValue;
                // An empty hex string from the configuration manager marks an unset parameter; its
                // value node is given the text "Undefined value" and Tag "notdefined".
                if (val_str != "")
                {
                    NodeValue = new TreeNode("Value: 0x" + val_str);
                    NodeValue.Tag = val_str;
                }
                else
                {
                    NodeValue = new TreeNode("Undefined value");
                    NodeValue.Tag = "notdefined";
                }
                NodeValue.Name = "CBDID_value" + CDBID.ToString();
                NodeCDBID.Nodes.Add(NodeValue);

                List<UUID> ListElementPerParam = new List<UUID>();
                if (!only_modified_element)
                {
                    ListElementPerParam = InterfaceDataModel.GetAllElemFromFWParam(CDBID);
                }
                else
                {
                    ListElementPerParam = InterfaceDataModel.GetListofModifiedUUIDperCDBID()[CDBID];
                }
                //populate the list of element of the parameter
                int n_element_in_param = 0;
                List<Element> ListofElements = new List<Element>();

                // Element UUIDs that the data model cannot resolve to an object are dropped here.
                foreach (UUID elementUUID in ListElementPerParam)
                {
                    Element element = InterfaceDataModel.GetElementObj(elementUUID);
                    if (element != null)
                    {
                        ListofElements.Add(element);
                    }
                }

                // Elements are listed by ascending bit offset within the parameter.
                foreach (var element in ListofElements.OrderBy(o => o.Properties.Offset).ToList())
                {
                    if (!only_modified_element || ListModifiedElemID.Contains(element.ElemID.ID))
                    {
                        TreeNode ElemNode = new TreeNode(string.Format("{0} {1} : {2}", element.Properties.BitRangeToString(), element.Name, element.Properties.FormatValueToString()));
                        ElemNode.Name = element.Name;
                        ElemNode.Tag = element.Name;
                        NodeValue.Nodes.Add(ElemNode);
                        ElemNode.ToolTipText = element.Description;
                        n_element_in_param++;
                        // A modified element turns its whole path bold and expanded (element,
                        // value, CDBID and section), so it can be seen without opening the tree by
                        // hand.
                        if ((ListModifiedElemID.Contains(element.ElemID.ID)))
                        {
                            ElemNode.Expand();
                            ElemNode.NodeFont = new Font("Arial", 10, FontStyle.Bold);
                            NodeValue.Expand();
                            NodeValue.NodeFont = new Font("Arial", 10, FontStyle.Bold);
                            NodeCDBID.Expand();
                            NodeCDBID.NodeFont = new Font("Arial", 10, FontStyle.Bold);
                            Nodes[idx.ToString()].Expand();
                            Nodes[idx.ToString()].NodeFont = new Font("Arial", 10, FontStyle.Bold);
                        }

                    }
                }
                // A CDBID node is attached only if at least one element was added under it, so in
                // modified-only mode, parameters with no matching element are left out; their
                // section node still stays in the tree.
                if (n_element_in_param > 0)
                {
                    Nodes[idx.ToString()].Nodes.Add(NodeCDBID);
                }
            }

            this.Dock = DockStyle.Fill;
            return Error;
        }
    }
}
