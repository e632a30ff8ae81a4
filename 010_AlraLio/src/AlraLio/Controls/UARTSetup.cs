using System;
using System.IO.Ports;
using System.Windows.Forms;
using GNSSStationCore;

namespace AlraLio.Controls
{
    /// <summary>
    /// Choice of a serial port and of its line settings (the serial sibling of EthernetSetup)
    /// </summary>
    public class UARTSetup : UserControl
    {
        private TableLayoutPanel TLP_MAIN;
        private ComboBox CB_PORT;
        private ComboBox CB_BAUDRATE;
        private ComboBox CB_DATABITS;
        private ComboBox CB_PARITY;
        private ComboBox CB_STOPBITS;
        private CheckBox CB_DTR;
        private string _ReadTimeout;

        public UARTSetup(TSerialSettings Settings)
        {
            TLP_MAIN = new TableLayoutPanel();
            TLP_MAIN.ColumnCount = 2;
            TLP_MAIN.RowCount = 6;
            TLP_MAIN.Dock = DockStyle.Fill;
            TLP_MAIN.AutoSize = true;
            CB_PORT = AddRow("Port", SerialPort.GetPortNames(), 0);
            CB_PORT.DropDownStyle = ComboBoxStyle.DropDown;
            CB_BAUDRATE = AddRow("Baud rate", TSerialSettings.arrayBaudRate, 1);
            CB_DATABITS = AddRow("Data bits", TSerialSettings.arrayDataBits, 2);
            CB_PARITY = AddRow("Parity", TSerialSettings.arrayParity, 3);
            CB_STOPBITS = AddRow("Stop bits", TSerialSettings.arrayStopBits, 4);
            CB_DTR = new CheckBox();
            CB_DTR.Text = "DTR";
            TLP_MAIN.Controls.Add(CB_DTR, 1, 5);
            this.Controls.Add(TLP_MAIN);
            this.AutoSize = true;

            _ReadTimeout = (Settings != null ? Settings : new TSerialSettings()).StrReadTimeout;
            if (Settings != null)
            {
                CB_PORT.Text = Settings.StrNameCom;
                CB_BAUDRATE.Text = Settings.StrBaudRate;
                CB_DATABITS.Text = Settings.StrDataBits;
                CB_PARITY.Text = Settings.StrParity;
                CB_STOPBITS.Text = Settings.StrStopBits;
                CB_DTR.Checked = Settings.bDTR;
            }
        }

        private ComboBox AddRow(string label, string[] values, int row)
        {
            Label l = new Label();
            l.Text = label;
            l.AutoSize = true;
            ComboBox cb = new ComboBox();
            cb.DropDownStyle = ComboBoxStyle.DropDownList;
            cb.Items.AddRange(values);
            TLP_MAIN.Controls.Add(l, 0, row);
            TLP_MAIN.Controls.Add(cb, 1, row);
            return cb;
        }

        /// <summary>
        /// The settings chosen, or null when no port is given
        /// </summary>
        public TSerialSettings LoadChoice()
        {
            if (CB_PORT.Text.Trim() == "")
                return null;
            return new TSerialSettings(CB_PORT.Text.Trim(), CB_BAUDRATE.Text, CB_DATABITS.Text,
                                       CB_PARITY.Text, CB_STOPBITS.Text, _ReadTimeout, CB_DTR.Checked);
        }
    }
}
