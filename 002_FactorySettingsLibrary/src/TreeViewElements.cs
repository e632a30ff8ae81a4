using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FactorySettingsLibrary;

namespace TreeViewUtils
{
    /// <summary>
    /// tree of the FW settings: a node by group (or family), under it a node by element,
    /// the element id in the node Tag. Modified elements are shown in bold.
    /// </summary>
    public class TreeViewElements : TreeView
    {
        public enum SORT_MODE
        {
            T_GROUP,
            T_FAMILY
        }

        SettingsStruct _Settings;

        /// <param name="Settings">settings to show</param>
        /// <param name="bCheckBoxes">a check box in front of each node</param>
        public TreeViewElements(SettingsStruct Settings, bool bCheckBoxes)
        {
            _Settings = Settings;
            CheckBoxes = bCheckBoxes;
        }

        /// <summary>
        /// rebuild the nodes
        /// </summary>
        /// <param name="Mode">sort by group or by family</param>
        /// <param name="ShowVisible">true: only the visible elements</param>
        public void InitTreeView(SORT_MODE Mode, bool ShowVisible)
        {
            BeginUpdate();
            Nodes.Clear();

            foreach (SettingsStruct.SettingsStructure set in _Settings.LSettings)
            {
                foreach (SettingsStruct.Element elem in set.LElement)
                {
                    if (ShowVisible && !elem.IsElemVisible)
                        continue;

                    String sParent = (Mode == SORT_MODE.T_GROUP) ? elem.Group : elem.Family;
                    if (String.IsNullOrEmpty(sParent))
                        sParent = "-";

                    TreeNode parent = Nodes[sParent];
                    if (parent == null)
                        parent = Nodes.Add(sParent, sParent);

                    TreeNode node = parent.Nodes.Add(elem.ID.ToString(), elem.ID.ToString() + " - " + elem.Name);
                    node.Tag = elem.ID;
                    node.ToolTipText = elem.Description;
                }
            }

            EndUpdate();
        }

        public void BoldListId(List<UInt16> LId)
        {
            foreach (UInt16 id in LId)
            {
                foreach (TreeNode node in Nodes.Find(id.ToString(), true))
                {
                    node.NodeFont = new Font(Font, FontStyle.Bold);
                }
            }
        }

        public void UnBoldItem(UInt16 id)
        {
            foreach (TreeNode node in Nodes.Find(id.ToString(), true))
            {
                node.NodeFont = null;
            }
        }

        public void UnBoldAll()
        {
            foreach (TreeNode parent in Nodes)
            {
                foreach (TreeNode node in parent.Nodes)
                {
                    node.NodeFont = null;
                }
            }
        }
    }
}
