/*
 * Builds a table panel for one settings element, with its id and name in bold, a value editor, its
 * description and one label per bitfield. Enum elements get a drop-down list and all other types
 * get a text box. The constructor lays out the rows, then fills them through UpdateElement and
 * UpdateElementBitField. User edits go back to the element through the two event handlers, which
 * then refresh the display from the element. The element therefore stays the single source of what
 * is shown.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Tools;

namespace FactorySettingsLibrary
{
    /// <summary>
    /// build the panel showing one element: name, value editor, description and bitfields
    /// </summary>
    public class GraphFactoryElement
    {
        #region Members
        public DBLayoutPanel TLPEl;
        /// <summary>
        /// Applies only to the text of T_NUM elements and to the bitfield labels. A change shows at
        /// the next UpdateElement or UpdateElementBitField call.
        /// </summary>
        public SettingsStruct.BaseElem.FORMAT OutFormat;

        SettingsStruct.Element _Elem;
        /// <summary>
        /// Only one of _TBValue and _CBValue is created, chosen by element type. UpdateElement
        /// tests _CBValue for null to know which one to fill.
        /// </summary>
        TextBox _TBValue;
        ComboBox _CBValue;
        Label[] _LBitFields;
        #endregion

        #region Constructor
        public GraphFactoryElement(SettingsStruct.Element elem, int inWitdth, int inHeight, SettingsStruct.BaseElem.FORMAT format)
        {
            _Elem = elem;
            OutFormat = format;

            TLPEl = new DBLayoutPanel();
            // Paired with ResumeLayout at the end, so the layout is computed once after all
            // controls are added.
            TLPEl.SuspendLayout();
            TLPEl.Width = inWitdth;
            TLPEl.Height = inHeight;
            TLPEl.ColumnCount = 2;
            TLPEl.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            TLPEl.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            // Title, value and description rows, then one row per bitfield. With two bitfields
            // there are 5 rows, and bitfield i sits in row 3 + i.
            TLPEl.RowCount = 3 + _Elem.Base.LBitFields.Count;

            Label title = new Label();
            title.Text = _Elem.ID.ToString() + " - " + _Elem.Name;
            title.Font = new Font(title.Font, FontStyle.Bold);
            title.AutoSize = true;
            TLPEl.Controls.Add(title, 0, 0);
            TLPEl.SetColumnSpan(title, 2);

            Label lvalue = new Label();
            lvalue.Text = "Value";
            lvalue.AutoSize = true;
            TLPEl.Controls.Add(lvalue, 0, 1);

            if (_Elem.GetElemType == SettingsStruct.TYPE.T_ENUM)
            {
                _CBValue = new ComboBox();
                _CBValue.DropDownStyle = ComboBoxStyle.DropDownList;
                // Item i stands for EnumValue[i], so SelectedIndex maps straight to an enum value.
                // EnumLabel needs at least as many entries as EnumValue.
                for (int i = 0; i < _Elem.Base.EnumValue.Count; i++)
                {
                    _CBValue.Items.Add(_Elem.Base.EnumValue[i].ToString() + " - " + _Elem.Base.EnumLabel[i]);
                }
                _CBValue.Enabled = !_Elem.IsElemReadOnly;
                _CBValue.Dock = DockStyle.Fill;
                // SelectionChangeCommitted fires only on a user choice, not when UpdateElement
                // sets SelectedIndex, so a refresh does not write the value back.
                _CBValue.SelectionChangeCommitted += CBValue_SelectionChangeCommitted;
                TLPEl.Controls.Add(_CBValue, 1, 1);
            }
            else
            {
                _TBValue = new TextBox();
                _TBValue.ReadOnly = _Elem.IsElemReadOnly;
                _TBValue.Dock = DockStyle.Fill;
                // Validated fires once focus leaves the box, so the value is committed then, not
                // on each keystroke.
                _TBValue.Validated += TBValue_Validated;
                TLPEl.Controls.Add(_TBValue, 1, 1);
            }

            Label ldesc = new Label();
            ldesc.Text = _Elem.Description;
            ldesc.AutoSize = true;
            TLPEl.Controls.Add(ldesc, 0, 2);
            TLPEl.SetColumnSpan(ldesc, 2);

            _LBitFields = new Label[_Elem.Base.LBitFields.Count];
            for (int i = 0; i < _LBitFields.Length; i++)
            {
                _LBitFields[i] = new Label();
                _LBitFields[i].AutoSize = true;
                TLPEl.Controls.Add(_LBitFields[i], 0, 3 + i);
                TLPEl.SetColumnSpan(_LBitFields[i], 2);
            }

            UpdateElement();
            if (_LBitFields.Length > 0)
                UpdateElementBitField();
            TLPEl.ResumeLayout();
        }
        #endregion

        #region Update
        /// <summary>
        /// show the element value in the output format (floats and strings as they are)
        /// </summary>
        public void UpdateElement()
        {
            if (_CBValue != null)
            {
                // Cleared first, so a failed conversion or a value missing from EnumValue leaves
                // no stale selection.
                _CBValue.SelectedIndex = -1;
                try
                {
                    Int64 val = Convert.ToInt64(_Elem.GetValue(SettingsStruct.BaseElem.FORMAT.DECIMAL));
                    _CBValue.SelectedIndex = _Elem.Base.EnumValue.IndexOf(val);
                }
                catch (Exception e)
                {
                    TSConsole.WriteLine("UpdateElement: {0}", e.Message);
                }
            }
            else
            {
                if (_Elem.GetElemType == SettingsStruct.TYPE.T_NUM)
                    _TBValue.Text = _Elem.GetValue(OutFormat);
                else
                    _TBValue.Text = _Elem.GetValue(SettingsStruct.BaseElem.FORMAT.DECIMAL);
            }
        }

        /// <summary>
        /// show each bitfield: (value and mask) shifted by the bitfield offset
        /// </summary>
        public void UpdateElementBitField()
        {
            UInt64 val = 0;
            try
            {
                // The hexadecimal text without its prefix is parsed in base 16, so "0x1A" gives
                // 26. On failure val stays 0 and every bitfield shows 0.
                val = Convert.ToUInt64(_Elem.GetValue(SettingsStruct.BaseElem.FORMAT.HEXA).Replace("0x", ""), 16);
            }
            catch (Exception e)
            {
                TSConsole.WriteLine("UpdateElementBitField: {0}", e.Message);
            }

            for (int i = 0; i < _LBitFields.Length; i++)
            {
                SettingsStruct.BitField bf = _Elem.Base.LBitFields[i];
                // The mask is already in position and is applied before the shift. With val 0x1A,
                // Mask 0x18 and Offset 3, this gives 0x18 >> 3 = 3.
                Int64 bval = (Int64)((val & bf.Mask) >> bf.Offset);
                String sval = (OutFormat == SettingsStruct.BaseElem.FORMAT.HEXA) ? "0x" + bval.ToString("X") : bval.ToString();

                // A value not listed in the bitfield's enum shows as a bare number.
                if (bf.Type == SettingsStruct.BitField.BTYPE.ENUM && bf.EnumValue.Contains(bval))
                    sval += " (" + bf.EnumLabel[bf.EnumValue.IndexOf(bval)] + ")";

                _LBitFields[i].Text = bf.Name + ": " + sval + "  " + bf.Description;
            }
        }
        #endregion

        #region Events
        void TBValue_Validated(object sender, EventArgs e)
        {
            String value = _TBValue.Text;
            try
            {
                switch (_Elem.GetElemType)
                {
                    case SettingsStruct.TYPE.T_NUM:
                        // The value is written only if it passes the range check. Otherwise
                        // nothing changes and the refresh below restores the old text.
                        if (_Elem.CheckElemValMinMax(value, OutFormat))
                            _Elem.SetNUMValue(value, OutFormat, true);
                        break;

                    case SettingsStruct.TYPE.T_FLOAT:
                        // An empty entry is skipped rather than parsed, and the refresh puts the
                        // current value back.
                        if (value != "" && _Elem.CheckElemFloatValMinMax(value))
                            _Elem.SetNUMValue(value, SettingsStruct.BaseElem.FORMAT.DECIMAL, true);
                        break;

                    default:
                        // Used by every non-numeric text-box type. Enum elements never reach here,
                        // since they have no text box.
                        _Elem.SetValueString(value, true);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Errors from the setters are only logged. The refresh below still runs.
                TSConsole.WriteLine("TBValue_Validated: {0}", ex.Message);
            }

            // a refused value is replaced by the current one
            UpdateElement();
            // A written value can change the bitfields, so their labels are recomputed too.
            if (_LBitFields.Length > 0)
                UpdateElementBitField();
        }

        void CBValue_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // -1 means no item is chosen, which has no enum value to write.
            if (_CBValue.SelectedIndex >= 0)
            {
                // Invariant culture keeps the decimal text free of local formatting. Only the
                // bitfields are refreshed, because the list already shows the chosen item.
                _Elem.SetNUMValue(_Elem.Base.EnumValue[_CBValue.SelectedIndex].ToString(CultureInfo.InvariantCulture), SettingsStruct.BaseElem.FORMAT.DECIMAL, true);
                if (_LBitFields.Length > 0)
                    UpdateElementBitField();
            }
        }
        #endregion
    }
}
