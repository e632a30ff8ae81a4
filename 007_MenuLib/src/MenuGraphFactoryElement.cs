/*
 * Builds the WinForms panel that edits one menu element, or a group of them, choosing controls
 * from the element's layout kind and data type. The single-element constructor calls UpdateElement
 * and the list constructor calls UpdateGroupElement, each inside SuspendLayout/ResumeLayout on a
 * fresh MenuTableLayout that starts with one auto row and one column. UpdateElement puts either a
 * label and an editor or a single control in row 0. It then appends a last column holding a done
 * image and registers ElementHasBeenModified, so the image follows later edits. Any exception
 * during building is logged to TSConsole, and the panel keeps whatever was built up to that point.
 */
using FWDataModel;
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Linq;
using Tools;
using System.Collections.Generic;
using MenuLib.Properties;

namespace MenuLib
{
    internal class MenuGraphFactoryElement
    {
        const int TLP_COLUMNS_NUMBER = 1;

        /// <summary>
        /// Cell of the name label; editors are placed one column to its right, at column 1.
        /// </summary>
        const int TLP_VALUE_LABEL_COL = 0;
        const int TLP_VALUE_LABEL_ROW = 0;

        const int TLP_NATIVE_LABEL_ROW = 0;

        const int TLP_NATIVE_GRAPHICS_COL = 1;
        #region Members
        /// <summary>
        /// Panel the caller places in its form; every control built here is added to it.
        /// </summary>
        public MenuTableLayout TLPEl;
        /// <summary>
        /// The text box and combo editors are null-checked in some UpdateElement branches, so a
        /// second call on the same instance does not add them twice there.
        /// </summary>
        TextBoxLayout ElementTextBoxEditor;
        ComboLayout ElementComboBoxEditor;
        CheckBoxWizard ElementCheckBoxEditor;
        GroupBoxAtomicLayout Groupbox;

        /// <summary>
        /// Set only by the single-element constructor; the list constructor leaves these null and
        /// fills LAtomic and LElementInterface instead.
        /// </summary>
        Atomic AtomicElement;
        MenuElementInterface ElementInterface;
        /// <summary>
        /// Done image in the panel's last column, visible while the element reports itself fully
        /// filled.
        /// </summary>
        PictureBox PB_Done;
        List<Atomic> LAtomic;
        List<MenuElementInterface> LElementInterface;
        ImageLayout imgl;
        #endregion

        #region Properties
        /// <summary>
        /// True while the pointer is over the panel, as set by the two mouse handlers below.
        /// </summary>
        public bool focus { get; set; }

        private void TLou_MouseLeave(object obj, EventArgs e)
        {
            focus = false;
        }
        private void TLou_MouseEnter(object obj, EventArgs e)
        {
            focus = true;
        }
        #endregion

        #region Constructor
        /// <summary>
        /// All-side anchoring lets the panel stretch with its container; layout is suspended so the
        /// controls added by UpdateElement are laid out once, at ResumeLayout.
        /// </summary>
        public MenuGraphFactoryElement(Atomic Atomic, MenuElementInterface elf)
        {
            AtomicElement = Atomic;
            ElementInterface = elf;
            TLPEl = new MenuTableLayout();
            TLPEl.SuspendLayout();
            TLPEl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            TLPEl.AddRowAuto();
            TLPEl.AddColumnAuto(false);
            TLPEl.Anchor = (((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right);
            UpdateElement();
            TLPEl.ResumeLayout();
        }

        /// <summary>
        /// Same panel setup as the single-element constructor, but the content is decided by the
        /// first atomic's layout; see UpdateGroupElement.
        /// </summary>
        public MenuGraphFactoryElement(List<Atomic> latomic, List<MenuElementInterface> lElementInterface)
        {
            LAtomic = latomic;
            LElementInterface = lElementInterface;
            TLPEl = new MenuTableLayout();
            TLPEl.SuspendLayout();
            TLPEl.AddRowAuto();
            TLPEl.AddColumnAuto(false);
            TLPEl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            TLPEl.Anchor = (((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right);
            UpdateGroupElement();
            TLPEl.ResumeLayout();
        }
        #endregion

        #region Atomic Element's processing function
        /// <summary>
        /// This function works as a factory, to produce the adequate graphics rendering
        /// </summary>
        public void UpdateElement()
        {
            try
            {
                // The layout kind picks the control set; kinds not listed add no editor but still
                // get the done image below.
                switch (AtomicElement.Layout.Layout)
                {
                    case MENU_LAYOUT.LAYOUT.NATIVE:
                        // A non-empty value set means a fixed list of choices; a null or empty set
                        // falls through to the type-based choice in the else branch.
                        if (AtomicElement.DME.Properties.SetOfValues != null && AtomicElement.DME.Properties.SetOfValues.Count() > 0)
                        {
                            if (ElementComboBoxEditor == null)
                            {
                                // With enum paths, the choices are shown as images sized by the
                                // element's Width and Height; otherwise the name label goes in
                                // column 0 and a combo box goes in a new column 1.
                                if (AtomicElement.DME.Properties.IsEnumPath == true)
                                {
                                    imgl = new ImageLayout(ElementInterface, AtomicElement.Layout.Layout, AtomicElement.DME.Properties.SetOfValues, AtomicElement.DME.Properties.EnumPath, AtomicElement.DME.Properties.Width, AtomicElement.DME.Properties.Height);
                                    TLPEl.Controls.Add(imgl, 0, 0);
                                }
                                else
                                {
                                    TLPEl.AddColumnAuto(true);
                                    ElementComboBoxEditor = new ComboLayout(ElementInterface, AtomicElement.DME.Properties.SetOfValues);
                                    ElementComboBoxEditor.UpdateValue();
                                    // Dock Fill makes the combo take the width of its cell, so 200
                                    // serves only as an initial width.
                                    ElementComboBoxEditor.Width = 200;
                                    ElementComboBoxEditor.Dock = DockStyle.Fill;
                                    Label l = new Label();
                                    l.Text = ElementInterface.GetName();
                                    l.AutoSize = true;
                                    TLPEl.Controls.Add(l, 0, 0);
                                    TLPEl.Controls.Add(ElementComboBoxEditor, 1, 0);
                                }
                            }
                        }
                        else
                        {
                            switch (AtomicElement.DME.Properties.Type)
                            {
                                case USettingsStruct.TYPE.BOOL:
                                case USettingsStruct.TYPE.ENUM:
                                    // Bit elements render as a single checkbox in column 0 with no
                                    // separate label; other BOOL or ENUM values get a label and a
                                    // text box.
                                    if (ElementInterface.IsBit())
                                    {
                                        ElementCheckBoxEditor = new CheckBoxWizard(ElementInterface, true);
                                        TLPEl.Controls.Add(ElementCheckBoxEditor, 0, 0);
                                        ElementCheckBoxEditor.Dock = DockStyle.Fill;
                                    }
                                    else
                                    {
                                        if (ElementTextBoxEditor == null)
                                        {
                                            TLPEl.AddColumnAuto(true);
                                            Label l = new Label();
                                            l.Text = ElementInterface.GetName();
                                            l.AutoSize = true;
                                            l.TextAlign = ContentAlignment.MiddleCenter;
                                            TLPEl.Controls.Add(l, 0, 0);
                                            ElementTextBoxEditor = new TextBoxLayout(ElementInterface);
                                            ElementTextBoxEditor.Dock = DockStyle.Fill;
                                            TLPEl.Controls.Add(ElementTextBoxEditor, TLP_VALUE_LABEL_COL + 1, TLP_VALUE_LABEL_ROW);
                                        }
                                    }
                                    break;
                                // Integers are edited as text; this label is not auto-sized,
                                // unlike the labels in the other branches.
                                case USettingsStruct.TYPE.INT:
                                case USettingsStruct.TYPE.UINT:
                                    if (ElementTextBoxEditor == null)
                                    {
                                        TLPEl.AddColumnAuto(true);
                                        Label l = new Label();
                                        l.Text = ElementInterface.GetName();
                                        l.TextAlign = ContentAlignment.MiddleCenter;
                                        TLPEl.Controls.Add(l, 0, 0);
                                        ElementTextBoxEditor = new TextBoxLayout(ElementInterface);
                                        ElementTextBoxEditor.Dock = DockStyle.Fill;
                                        TLPEl.Controls.Add(ElementTextBoxEditor, TLP_VALUE_LABEL_COL + 1, TLP_VALUE_LABEL_ROW);
                                    }
                                    break;
                                // Types not handled here add no editor, only the log line.
                                default:
                                    TSConsole.WriteLine("UpdateElement: Type unknown");
                                    break;
                            }
                        }
                        break;

                    // Checkbox and radio layouts fill cell (0,0) on their own, with no name label.
                    case MENU_LAYOUT.LAYOUT.CHECKBOX:
                        ElementCheckBoxEditor = new CheckBoxWizard(ElementInterface, true);
                        ElementCheckBoxEditor.Dock = DockStyle.Fill;
                        TLPEl.Controls.Add(ElementCheckBoxEditor, 0, 0);
                        break;

                    case MENU_LAYOUT.LAYOUT.RADIOBOX:
                        Groupbox = new GroupBoxAtomicLayout(ElementInterface, AtomicElement.DME.Properties.SetOfValues);
                        Groupbox.Dock = DockStyle.Fill;
                        // The panel hosts the group-box layout's DBL control, not the
                        // GroupBoxAtomicLayout itself.
                        TLPEl.Controls.Add(Groupbox.DBL, 0, 0);
                        break;

                    // The string layout always builds a label and a text box, without the null
                    // check used in other branches, so each call adds a new pair.
                    case MENU_LAYOUT.LAYOUT.STRING:
                        TLPEl.AddColumnAuto(true);
                        Label ls = new Label();
                        ls.Text = ElementInterface.GetName();
                        ls.AutoSize = true;
                        TLPEl.Controls.Add(ls, TLP_VALUE_LABEL_COL, TLP_VALUE_LABEL_ROW);
                        ElementTextBoxEditor = new TextBoxLayout(ElementInterface);
                        ElementTextBoxEditor.Dock = DockStyle.Fill;
                        TLPEl.Controls.Add(ElementTextBoxEditor, TLP_VALUE_LABEL_COL + 1, TLP_VALUE_LABEL_ROW);
                        break;

                    // The text layout uses a one-line text box for BOOL and ENUM, and for any
                    // other type a rich text box placed in column 1 without a label.
                    case MENU_LAYOUT.LAYOUT.TEXT:
                        switch (AtomicElement.DME.Properties.Type)
                        {
                            case USettingsStruct.TYPE.BOOL:
                            case USettingsStruct.TYPE.ENUM:
                                if (ElementTextBoxEditor == null)
                                {
                                    TLPEl.AddColumnAuto(true);
                                    Label l = new Label();
                                    l.Text = ElementInterface.GetName();
                                    l.AutoSize = true;
                                    l.TextAlign = ContentAlignment.MiddleCenter;
                                    TLPEl.Controls.Add(l, TLP_VALUE_LABEL_COL, TLP_VALUE_LABEL_ROW);
                                    ElementTextBoxEditor = new TextBoxLayout(ElementInterface);
                                    ElementTextBoxEditor.Dock = DockStyle.Fill;
                                    TLPEl.Controls.Add(ElementTextBoxEditor, TLP_VALUE_LABEL_COL + 1, TLP_VALUE_LABEL_ROW);
                                }
                                break;
                            default:
                                RichTextBoxLayout rc = new RichTextBoxLayout(ElementInterface);
                                TLPEl.Controls.Add(rc, TLP_VALUE_LABEL_COL + 1, TLP_VALUE_LABEL_ROW);
                                break;
                        }
                        break;
                    // The three image layouts share one ImageLayout; the layout kind is passed on
                    // so that it can pick the rendering.
                    case MENU_LAYOUT.LAYOUT.IMAGE_IN_LINE:
                    case MENU_LAYOUT.LAYOUT.IMAGE_COMBO_BOX:
                    case MENU_LAYOUT.LAYOUT.IMAGE_RADIO_BOX:
                        imgl = new ImageLayout(ElementInterface, AtomicElement.Layout.Layout, AtomicElement.DME.Properties.SetOfValues, AtomicElement.DME.Properties.EnumPath, AtomicElement.DME.Properties.Width, AtomicElement.DME.Properties.Height);
                        TLPEl.Controls.Add(imgl, 0, 0);
                        break;
                    default:
                        break;
                }

                // Added a tiny flag to automate form filling detection
                ElementInterface.SetEventHandler(ElementHasBeenModified);
                // Extra column for the done image, and ColumnCount - 1 is that new column. If each
                // Add call adds one column, a label-and-editor row has columns 0 and 1 and the
                // image lands in column 2, while a lone checkbox puts it in column 1.
                TLPEl.AddColumn(33);
                PB_Done = new PictureBox();

                PB_Done.Image = Resources.ok;
                PB_Done.SizeMode = PictureBoxSizeMode.AutoSize;
                TLPEl.Controls.Add(PB_Done, TLPEl.ColumnCount - 1, 0);

                // Initial visibility reflects the fill state at build time; ElementHasBeenModified
                // keeps it current afterwards.
                if (ElementInterface.IsFullFilled() == true)
                {
                    PB_Done.Show();
                }
                else
                {
                    PB_Done.Hide();
                }
            }
            catch (Exception e)
            {
                TSConsole.WriteLine("UpdateElement: {0}", e.ToString());
            }
        }

        /// <summary>
        /// Event handler subscriber
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="evt">Argument of event holding the modified element</param>
        private void ElementHasBeenModified(object sender, ElementFormatEventArgs evt)
        {
            // Reads the fill state from the element carried by the event (MEI), not from
            // ElementInterface.
            if (evt.MEI.IsFullFilled() == false)
            {
                PB_Done.Hide();
            }
            else
            {
                PB_Done.Show();
            }
        }

        #endregion

        #region Group Element's Processing function

        /// <summary>
        /// Only the first atomic's layout is checked, and it applies to the whole group. CHECKBOX
        /// and RADIOBOX build one GroupBoxLayout over all element interfaces; any other layout
        /// leaves the panel empty. An empty list makes ElementAt(0) throw, which the catch logs. No
        /// done image is added on this path.
        /// </summary>
        public void UpdateGroupElement()
        {
            try
            {
                switch (LAtomic.ElementAt(0).Layout.Layout)
                {
                    case MENU_LAYOUT.LAYOUT.CHECKBOX:
                        GroupBoxLayout gboxck = new GroupBoxLayout(LElementInterface, GroupBoxLayout.MODEL.CHECKBOX);
                        TLPEl.Controls.Add(gboxck.DBL, 0, 0);
                        break;
                    case MENU_LAYOUT.LAYOUT.RADIOBOX:
                        GroupBoxLayout gboxrb = new GroupBoxLayout(LElementInterface, GroupBoxLayout.MODEL.RADIO_BOX);
                        TLPEl.Controls.Add(gboxrb.DBL, 0, 0);
                        break;
                    default:
                        break;
                }


            }
            catch (Exception e)
            {
                TSConsole.WriteLine("UpdateElement: {0}", e.ToString());
            }
        }
        #endregion
    }
}
