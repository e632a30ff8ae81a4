/*
 * Builds a two-level TreeView of a device's configured commands, with one top node per class id
 * and message nodes beneath it, for use as a message filter. The tree runs in one of two modes
 * fixed at construction. With check boxes, the user ticks classes and messages and GetChecked
 * reads them back as a class-to-messages dictionary. Without them, fonts are used instead, and
 * BoldListId marks given entries in bold. Selecting a message node raises an event carrying a
 * 16-bit compound id, with the class in the high byte and the message in the low byte; BoldListId
 * unpacks the same packing. initializeTreeViewClassMsgId must run first, since the other methods
 * act only on the nodes it creates.
 */
using GNSSStationCore;
using static GNSSStationCore.NMEA;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace AlraLio
{
    /// <summary>
    /// This public class provide all utilities
    /// thandler that needs to share
    /// </summary>
    public class TFormFilterUtility
    {
        public TFormFilterUtility()
        {
        }


        /// <summary>
        /// This internal TreeView class liste up all the commands and messages into the device using
        /// the filter we build this on a TreeViewBinary
        /// </summary>
        public class TreeViewBinaryFilter : TreeView
        {
            /// <summary>
            /// Shared error logger; in this class only initializeTreeViewClassMsgId writes to it,
            /// when building the tree throws.
            /// </summary>
            static Tools.ErrorIO log = new Tools.ErrorIO((int)Tools.ApplicationSystem.GroupID.FORM, (int)Tools.ApplicationSystem.ID.BIN_PROTOCOL, Tools.Vortex.Collect);

            private List<DecodePayloadBinary.TPayloadXmlStruct> _lstPayloadStruct;
            /// <summary>
            /// Device name used to look up the product whose command list fills the tree.
            /// </summary>
            private String _objDevice;
            /// <summary>
            /// True turns on check boxes and checked-state filtering; false leaves the tree without
            /// boxes, and every method that touches node state switches to regular or bold fonts
            /// instead.
            /// </summary>
            private bool _CheckedBox;

            /// <summary>
            /// This event rised when a some element changed
            /// </summary>
            public event NodeEventCompound _NodeEventCompound;

            /// <summary>
            /// Messages of the form
            /// </summary>
            private enum EnumMessage
            {
                /// <summary>
                /// Each value is an index into vecMessages, so the enum and the array must stay in
                /// the same order; only E_ERR_INITIALIZE_TREE_CLASS_MSG_ID, E_NODE_TEXT_LABEL and
                /// E_CHILD_NODE_TEXT_LABEL are read in this class.
                /// </summary>
                E_ERR_INITIALIZE_CB_CLASS_MSG_ID = 0,
                E_ERR_GET_MSG_FROM_LIST = 1,
                E_ERR_SELECT_INDEX_IN_CB_LIST = 2,
                E_ERR_SEL_INDEX_CHANGED_CB_CLASSMSGID = 3,
                E_ERR_SET_FORM_BIN_DECODING = 4,
                E_ERR_INITIALIZE_TREE_CLASS_MSG_ID = 5,
                E_ERR_FORMAT_EXCEPTION = 6,
                E_ERR_INITILIALIZE_BIN_Dictionary = 7,
                E_ERR_KEY_NOT_FOUND_EXCEPTION = 8,
                E_ERR_UNABLE_RETRIEVE_PAYLOAD_STRUCT_XML = 9,
                E_ERR_UNABLE_DECODE_CLASS_MSG_ID_NAMECOMMAND = 10,
                E_ERR_UNABLE_UPDATE_COLUMN = 11,
                E_CLASS_MSG_ID_NAMECOMMAND = 12,
                E_NODE_TEXT_LABEL = 13,
                E_CHILD_NODE_TEXT_LABEL = 14,
                E_TITLE_FORM = 15,
                E_LABEL = 16,
                E_NAME_COLUMN_LABEL = 17,
                E_NAME_COLUMN_VALUE = 18,
            }
            /// <summary>
            /// Format strings indexed by EnumMessage, 19 entries for values 0 to 18; top node texts
            /// come from the "Class Id 0x{0}" entry and message node texts from the "[0x{0}]: {1}"
            /// entry.
            /// </summary>
            static String[] vecMessages = {
        "FormBinaryMonitoring: Exception in initializeCbDecodingClassMsgId function:{0}",
        "FormBinaryMonitoring: Exception in lbBinMessageView_DoubleClik function:{0}",
        "FormBinaryMonitoring: Exception in lbBinMessageView_DoubleClik function:{0}",
        "FormBinaryMonitoring: Exception in onSelIndexChangedcbClassMsgId function:{0}",
        "FormBinaryMonitoring: Exception in setFormBinDecoding function:{0}",
        "FormBinaryMonitoring: Exception in initializeTreeViewClassMsgId function:{0}",
        "FormBinaryMonitoring: Exception in initializeTreeViewClassMsgId function. The  value '{0}' is not in a recognizable format.",
        "FormBinaryMonitoring: Exception in InitializeBinMessagesDictionary function:{0}",
        "FormBinaryMonitoring: Exception in writeMessage function: key {0} is not found",
        "FormBinaryMonitoring: Unable to retrieve the structure of the xml payload with ClassId [{0}], MsgId [{1}, NameCommand [{2}]]",
        "FormBinaryMonitoring: Unable to decode the ClassId, MsgId, Name Command: [{0}]",
        "FormBinaryMonitoring: (ClassId:[{0}], MsgId[{1}]): Unable to update \"Value\" column with index [{2}]; Multiplicity = [{3}]",
        "{0} - {1} - {2}",
        "Class Id 0x{0}",
        "[0x{0}]: {1}",
        "Binary Decoding - {0}",
        "Label{0}",
        "Label",
        "Value{0}"
      };



            /// <summary>
            /// The constructor of the treeview class
            /// </summary>
            /// <param name="objDevice">Is the name of the device we are loking at </param>
            public TreeViewBinaryFilter(String objDevice,bool CheckedBox)
            {
                // Only stores settings and wires events; the tree stays empty until
                // initializeTreeViewClassMsgId is called.
                _objDevice = objDevice;
                _CheckedBox = CheckedBox;
                // AfterSelect turns a message selection into a compound-id event; AfterCheck keeps
                // parent and child check boxes consistent.
                this.AfterSelect += new TreeViewEventHandler(NodeEvent);
                this.AfterCheck += new TreeViewEventHandler(CheckBoxEvent);
            }


            /// <summary>
            /// Groups the device's commands by class. Class nodes are tagged with TDataBase.ClassID
            /// of the command name and message nodes with TDataBase.MsgID; GetChecked, BoldListId
            /// and NodeEvent read these tags back.
            /// </summary>
            public void initializeTreeViewClassMsgId()
            {
                bool bNewClass = true;

                try
                {
                    // BeginUpdate suspends repainting while many nodes are added; EndUpdate at the
                    // end of the block resumes it.
                    this.BeginUpdate();
                    foreach (Command TC in GSM.GetProduct(_objDevice).GetNmeaConfiguration().GetListCommand())
                    {
                        // With an empty tree, the first command always starts a new class node
                        // through the else branch.
                        if (this.Nodes.Count != 0)
                        {
                            bNewClass = true;
                            for (int i = 0; i < this.Nodes.Count; i++)
                            {
                                // The match is a substring test on the node text, which also
                                // carries trailing padding spaces; every class node that matches
                                // receives a copy of the message child.
                                if (Nodes[i].Text.Contains(TDataBase.UnCompoundClassId((UInt16)TC.Name)))
                                {
                                    this.Nodes[i].Nodes.Add(String.Format(vecMessages[(int)EnumMessage.E_CHILD_NODE_TEXT_LABEL],TDataBase.UnCompoundMsgId((UInt16)TC.Name),GSM.GetProduct(_objDevice).GetNmeaConfiguration().GetCommandLabel(TC.Name) + "         ")).Tag = TDataBase.MsgID((UInt16)TC.Name);
                                    bNewClass = false;
                                }
                            }

                            // No existing class node matched, so this command opens a new class
                            // group with itself as the first message.
                            if (bNewClass == true)
                            {
                                TreeNode node = this.Nodes.Add(String.Format(vecMessages[(int)EnumMessage.E_NODE_TEXT_LABEL], TDataBase.UnCompoundClassId((UInt16)TC.Name)) + "         ");
                                node.Tag = TDataBase.ClassID((UInt16)TC.Name);
      

                                node.Nodes.Add(String.Format(vecMessages[(int)EnumMessage.E_CHILD_NODE_TEXT_LABEL], TDataBase.UnCompoundMsgId((UInt16)TC.Name), GSM.GetProduct(_objDevice).GetNmeaConfiguration().GetCommandLabel(TC.Name) + "         ")).Tag = TDataBase.MsgID((UInt16)TC.Name);
                            }
                        }
                        else
                        {
                            TreeNode node = this.Nodes.Add(String.Format(vecMessages[(int)EnumMessage.E_NODE_TEXT_LABEL],  TDataBase.UnCompoundClassId((UInt16)TC.Name)) + "         ");
                            node.Tag = TDataBase.ClassID((UInt16)TC.Name);
                            node.Nodes.Add(String.Format(vecMessages[(int)EnumMessage.E_CHILD_NODE_TEXT_LABEL],TDataBase.UnCompoundMsgId((UInt16)TC.Name),GSM.GetProduct(_objDevice).GetNmeaConfiguration().GetCommandLabel(TC.Name) + "         ")).Tag = TDataBase.MsgID((UInt16)TC.Name); ;
                        }
                    }
                    this.ShowPlusMinus = true;

                    if (_CheckedBox)
                    {
                        // Configure TreeView 
                        this.CheckBoxes = true;
                    }

                    // Set CheckBox
                    foreach (TreeNode node in this.Nodes)
                    {
                       // In check-box mode every class and message starts checked, so GetChecked
                       // initially reports every class with all its messages; otherwise all nodes
                       // get the regular font.
                       if (_CheckedBox )
                       { 
                           node.Checked = true;
                       } else
                       {
                           node.NodeFont = BoldFont(false);
                       }
                       foreach (TreeNode node2 in node.Nodes)
                       {
                            if (_CheckedBox)
                            {
                                node2.Checked = true;
                            }
                            else
                            {
                                node2.NodeFont = BoldFont(false);
                            }

                       }
                    }

                    // The tree starts collapsed, showing only class nodes.
                    this.CollapseAll();
                    this.EndUpdate();

                }

                catch (Exception ex)
                {
                    // Any failure while building is logged with the exception message and
                    // swallowed, leaving the nodes added so far in the tree.
                    String sErr = String.Format(vecMessages[(int)EnumMessage.E_ERR_INITIALIZE_TREE_CLASS_MSG_ID], ex.Message);
                    log.SetError(sErr);
                }
            }

            /// <summary>
            /// This function uncheck all filters
            /// </summary>
            public void ClearFilter()
            {
                foreach (TreeNode node in this.Nodes)
                {
                    // Setting Checked from code raises AfterCheck with TreeViewAction.Unknown,
                    // which CheckBoxEvent ignores, so parents and children are each set here
                    // directly rather than propagated.
                    if (_CheckedBox)
                    {
                        node.Checked = false;
                    }
                    else
                    {
                        // Without check boxes, clearing the filter means removing bold from every
                        // node.
                        node.NodeFont = BoldFont(false);
                    }

                    foreach (TreeNode node2 in node.Nodes)
                    {
                        if (_CheckedBox)
                        {
                            node2.Checked = false;
                        } else
                        {
                            node2.NodeFont = BoldFont(false);
                        }                        
                    }
                }
            }

            /// <summary>
            /// This function check all filters
            /// </summary>
            public void CheckAllFilter()
            {
                // Mirror of ClearFilter: checks every node, or bolds every node when check boxes
                // are off.
                foreach (TreeNode node in this.Nodes)
                {
                    if (_CheckedBox)
                    {
                        node.Checked = true;
                    }
                    else
                    {
                        node.NodeFont = BoldFont(true);
                    }

                    foreach (TreeNode node2 in node.Nodes)
                    {
                        if (_CheckedBox)
                        {
                            node2.Checked = true;
                        }
                        else
                        {
                            node2.NodeFont = BoldFont(true);
                        }
                    }
                }
            }


            /// <summary>
            /// Take the a node and browse through the children to set the value
            /// </summary>
            /// <param name="treeNode">The node you want to modify teh children</param>
            /// <param name="nodeChecked">The setting value</param>
            private void CheckAllChildNodes(TreeNode treeNode, bool nodeChecked)
            {
                // Recurses to any depth, though the tree built here has two levels; each
                // assignment raises AfterCheck with action Unknown, which CheckBoxEvent skips, so
                // no event loop arises.
                foreach (TreeNode node in treeNode.Nodes)
                {
                    node.Checked = nodeChecked;
                    if (node.Nodes.Count > 0)
                    {
                        CheckAllChildNodes(node, nodeChecked);
                    }
                }
            }

            /// <summary>
            /// Recursive function to set the parent value
            /// </summary>
            /// <param name="node"></param>
            /// <param name="isChecked"></param>
            private void SelectParents(TreeNode node, bool isChecked)
            {
                TreeNode parentNode = node.Parent;

                if (parentNode == null)
                    return;

                // When unchecking, propagation stops at the first parent that still has a checked
                // child. Example: a class with messages A and B both checked; unchecking A leaves
                // the class checked because B still is, and unchecking B afterwards unchecks the
                // class. When checking, every ancestor is checked.
                if (!isChecked && HasCheckedNode(parentNode))
                    return;
                parentNode.Checked = isChecked;
                SelectParents(parentNode, isChecked);
            }

            /// <summary>
            /// Check all the nodes to select the parent nodes if one node is slelected 
            /// </summary>
            /// <param name="node"></param>
            /// <returns></returns>
            private bool HasCheckedNode(TreeNode node)
            {
                // Looks only at direct children, not deeper descendants.
                return node.Nodes.Cast<TreeNode>().Any(n => n.Checked);
            }

            /// <summary>
            /// This get the filter setting you have set.
            /// </summary>
            /// <param name="ElementChecked">List of commands:subcommands</param>
            /// <returns>Return the number of elements checked</returns>
            public int GetChecked(ref Dictionary<UInt16, List<UInt16>> ElementChecked)
            {

                // The caller's dictionary is emptied first, so it holds only this call's result
                // even when 0 is returned.
                ElementChecked.Clear();
                // Only top-level nodes are tested here and below, so a checked message under an
                // unchecked class is not reported.
                if (HasCheckedNodes(this.Nodes))
                {
                    UInt16 classId;
                    List<UInt16> lstmsgId;
                    foreach (TreeNode node in this.Nodes)
                    {
                        if (node.Checked == true)
                        {
                            // Convert.ToUInt16 accepts the tag whatever numeric type it holds and
                            // throws if the value is out of range; Add throws if two checked class
                            // nodes carry the same tag.
                            classId = Convert.ToUInt16(node.Tag);
                            lstmsgId = new List<UInt16>();
                            // The list is added before it is filled, so a checked class with no
                            // checked messages yields an empty list.
                            ElementChecked.Add(classId, lstmsgId);

                            foreach (TreeNode node2 in node.Nodes)
                            {
                                if (node2.Checked == true)
                                {
                                    lstmsgId.Add(Convert.ToUInt16(node2.Tag));
                                }
                            }
                        }
                    }

                }
                else
                {
                    return 0;
                }

                // The count is of classes, not messages: two checked classes holding five checked
                // messages in total return 2.
                return ElementChecked.Count();
            }

            /// <summary>
            /// A leaf node counts as having no checked children.
            /// </summary>
            private bool HasCheckedChildNodes(TreeNode node)
            {
                if (node.Nodes.Count == 0)
                {
                    return false;
                }

                foreach (TreeNode subNode in node.Nodes)
                {
                    if (subNode.Checked)
                    {
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// A leaf node counts as having unchecked children, the opposite default to
            /// HasCheckedChildNodes.
            /// </summary>
            private bool HasUnCheckedChildNodes(TreeNode node)
            {
                if (node.Nodes.Count == 0)
                {
                    return true;
                }

                foreach (TreeNode subNode in node.Nodes)
                {
                    if (!subNode.Checked)
                    {
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// Only the given collection is scanned, not the children of its nodes.
            /// </summary>
            private bool HasCheckedNodes(TreeNodeCollection treenode)
            {
                foreach (TreeNode node in treenode)
                {
                    if (node.Checked)
                    {
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// This fonction set a list of node with bold font
            /// </summary>
            /// <param name="LBoldItems">List of elements are to set to bold font</param>
            public void BoldListId(List<UInt16> LBoldItems)
            {
                // list to bold contains compounded Key, so need to convert
                UInt16 classid;
                UInt16 messageId;

                // Convert each elements
                foreach (UInt16 item in LBoldItems)
                {
                    // Unpacks the compound id built by NodeEvent: 0x0107 gives class 0x01 and
                    // message 0x07.
                    classid = (UInt16)(item >> 8);
                    messageId = (UInt16)(item & 0xff);

                    // Find the node with ths classid
                    foreach (TreeNode node in Nodes)
                    {
                        // The (UInt16) cast unboxes Tag, so it requires the tag to hold a UInt16
                        // value exactly.
                        if ((UInt16)node.Tag == classid)
                        {
                            // The class node is bolded as soon as its class matches, even if none
                            // of its messages does; fonts of unlisted nodes are left unchanged, so
                            // earlier bolding persists until UnBoldAll.
                            node.NodeFont = BoldFont(true);
                            foreach (TreeNode node2 in node.Nodes)
                            {
                                if ((UInt16)node2.Tag == messageId)
                                {
                                    node2.NodeFont = BoldFont(true);
                                    // EnsureVisible expands the class node and scrolls so that
                                    // each bolded message is on screen.
                                    node2.EnsureVisible();
                                }
                            }
                        }
                    }
                }
            }


            /// <summary>
            /// Set the bold font of no element
            /// </summary>
            public void UnBoldAll()
            {
                // Calling EnsureVisible on every message node expands every class node, so the
                // whole tree ends up expanded.
                foreach (TreeNode node in Nodes)
                {
                    node.NodeFont = BoldFont(false);
                    foreach (TreeNode node2 in node.Nodes)
                    {
                        node2.NodeFont = BoldFont(false);
                        node2.EnsureVisible();
                    }
                }
            }


            /// <summary>
            /// Return the bold font if requested
            /// </summary>
            /// <param name="Bold">True to enable the bold font</param>
            /// <returns></returns>
            private Font BoldFont(bool Bold)
            {
                // A new 8-point Font is created on every call, one for each node assignment.
                if (Bold == false)
                {
                    return new Font("Microsoft Sans Serif", 8.0F, FontStyle.Regular);
                }
                else
                {
                    return new Font("Microsoft Sans Serif", 8.0F, FontStyle.Bold);
                }
            }

            /// <summary>
            /// eraise an event when one node is selected
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            private void NodeEvent(object sender, TreeViewEventArgs e)
            {
                try
                {
                    // Only message nodes raise the event; a class node has no parent, so selecting
                    // it does nothing.
                    if (e.Node.Parent != null)
                    {
                        UInt16 ClassId = Convert.ToUInt16(e.Node.Parent.Tag);
                        // The class goes to the high byte and the message to the low byte: class
                        // 0x01 and message 0x07 give 0x0107, which BoldListId decodes back.
                        ClassId = (UInt16)(ClassId << 8);
                        UInt16 MsgId = Convert.ToUInt16(e.Node.Tag);
                        NodeEventCompoundEventArgs a = new NodeEventCompoundEventArgs();
                        a.Compound = (UInt16)(ClassId | MsgId);
                        // With no handler attached the event field is null and this call throws;
                        // that exception, like a failed conversion, is caught and ignored below.
                        _NodeEventCompound(this, a);
                    }
                }
                catch (Exception)
                {
                }
            }

            /// <summary>
            /// This event eraise when user changed one filter manually
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            private void CheckBoxEvent(object sender, TreeViewEventArgs e)
            {
                // Only user actions by mouse or keyboard propagate; changes made from code by
                // ClearFilter, CheckAllFilter or the propagation methods arrive with
                // TreeViewAction.Unknown and are skipped, which prevents recursive re-entry.
                if (e.Action != TreeViewAction.Unknown)
                {
                    // A class node pushes its state down to all its messages; a message node pulls
                    // its ancestors up through SelectParents.
                    if (e.Node.Nodes.Count > 0)
                    {
                        /* Calls the CheckAllChildNodes method, passing in the current 
                    Checked value of the TreeNode whose checked state changed. */
                        this.CheckAllChildNodes(e.Node, e.Node.Checked);
                    }
                    else
                    {
                        this.SelectParents(e.Node, e.Node.Checked);
                    }
                }
            }
        }


    }
}
