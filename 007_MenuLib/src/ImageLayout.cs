using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FWDataModel;

namespace MenuLib
{
    /// <summary>
    /// Picture choice for an element whose set of values has images (one file a value).
    /// IMAGE_COMBO_BOX shows a drop-down list and the picture of the chosen value; the other
    /// layouts show every picture, each under a radio button (IMAGE_RADIO_BOX, IMAGE_IN_LINE).
    /// Internal, so that it does not clash with System.Windows.Forms.ImageLayout outside MenuLib.
    /// </summary>
    internal class ImageLayout : MenuTableLayout
    {
        MenuElementInterface _ELi;
        List<ElemProperties.Enumeration> _LEnum;
        List<string> _LPath;
        int _Width, _Height;
        PictureBox PBSelected;

        public ImageLayout(MenuElementInterface ELi, MENU_LAYOUT.LAYOUT layout, List<ElemProperties.Enumeration> LEnum, List<string> LPath, int width, int height)
        {
            _ELi = ELi;
            _LEnum = LEnum;
            _LPath = LPath;
            _Width = width;
            _Height = height;

            UInt64 index = 0;
            bool found = ELi.GetIndexValue(ref index);

            AddRowAuto();
            AddRowAuto();
            if (layout == MENU_LAYOUT.LAYOUT.IMAGE_COMBO_BOX)
            {
                AddColumnAuto();
                ComboLayout combo = new ComboLayout(ELi, LEnum);
                PBSelected = NewPicture(found ? (int)index : 0);
                combo.SelectedIndexChanged += Combo_SelectedIndexChanged;
                combo.UpdateValue();
                Controls.Add(combo, 0, 0);
                Controls.Add(PBSelected, 0, 1);
                return;
            }

            for (int i = 0; i < LEnum.Count; i++)
            {
                AddColumnAuto();
                RadioButton rb = new RadioButton();
                rb.Text = LEnum[i].Label;
                rb.AutoSize = true;
                rb.Tag = i;
                rb.Checked = found && ((int)index == i);
                rb.CheckedChanged += Rb_CheckedChanged;
                Controls.Add(rb, i, 0);
                Controls.Add(NewPicture(i), i, 1);
            }
        }

        /// <summary>
        /// Picture of value i, scaled to the element's width and height; empty when the file
        /// cannot be read.
        /// </summary>
        private PictureBox NewPicture(int i)
        {
            PictureBox pb = new PictureBox();
            pb.SizeMode = PictureBoxSizeMode.Zoom;
            if (_Width > 0 && _Height > 0)
            {
                pb.Size = new Size(_Width, _Height);
            }
            ShowPicture(pb, i);
            return pb;
        }

        private void ShowPicture(PictureBox pb, int i)
        {
            try
            {
                if (i >= 0 && i < _LPath.Count)
                {
                    pb.Image = Image.FromFile(_LPath[i]);
                }
            }
            catch (Exception)
            {
                pb.Image = null;
            }
        }

        void Combo_SelectedIndexChanged(object sender, EventArgs e)
        {
            ShowPicture(PBSelected, ((ComboBox)sender).SelectedIndex);
        }

        void Rb_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton rb = (RadioButton)sender;
            if (rb.Checked)
            {
                _ELi.SetValue(_LEnum[(int)rb.Tag].Value);
            }
        }
    } // class
} // namespace
