/*
 * Edits one serial port's settings in a grid of labelled combo boxes, a time-out text box and a
 * DTR check box. Both constructors build the controls and then fill the choices from the
 * TSerialSettings arrays and the machine's sorted port names. They select the values of the given
 * settings, or of a new TSerialSettings when none is given. LoadChoice reads the controls back
 * into a new TSerialSettings, or returns null when no port name is entered.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Windows.Forms;
using GNSSStationCore;

namespace AlraLio.Controls
{
    /// <summary>
    /// Implementation of UARTSetup UserControl class: the serial settings of one port (name, baud
    /// rate, data bits, parity, stop bits, read time-out, DTR).
    /// </summary>
    public partial class UARTSetup : UserControl
    {
        /// <summary>
        /// Generated default public constructor.
        /// </summary>
        public UARTSetup()
        {
            InitializeComponent();
            FillChoices(null);
        }

        /// <summary>
        /// Public constructor; a null setting gives the default choices and no port.
        /// </summary>
        public UARTSetup(TSerialSettings SS)
        {
            InitializeComponent();
            FillChoices(SS);
        }

        private void FillChoices(TSerialSettings SS)
        {
            // The ports of the machine, plus the saved one when it is absent now.
            this.CB_PORTNAME.Items.AddRange(SerialPort.GetPortNames().OrderBy(name => name).ToArray());
            // These four boxes are drop-down lists, so assigning Text below can only select one of
            // these array items.
            this.CB_BAUDRATE.Items.AddRange(TSerialSettings.arrayBaudRate);
            this.CB_DATABITS.Items.AddRange(TSerialSettings.arrayDataBits);
            this.CB_PARITY.Items.AddRange(TSerialSettings.arrayParity);
            this.CB_STOPBITS.Items.AddRange(TSerialSettings.arrayStopBits);

            if (SS == null)
                SS = new TSerialSettings();

            // A saved port that is absent now is added so it stays selectable. The port box is
            // editable, so a name can also be typed.
            if (SS.StrNameCom != "" && !this.CB_PORTNAME.Items.Contains(SS.StrNameCom))
                this.CB_PORTNAME.Items.Add(SS.StrNameCom);
            this.CB_PORTNAME.Text = SS.StrNameCom;
            this.CB_BAUDRATE.Text = SS.StrBaudRate;
            this.CB_DATABITS.Text = SS.StrDataBits;
            this.CB_PARITY.Text = SS.StrParity;
            this.CB_STOPBITS.Text = SS.StrStopBits;
            this.TB_READTIMEOUT.Text = SS.StrReadTimeout;
            this.CB_DTR.Checked = SS.bDTR;
        }

        /// <summary>
        /// Loading user-selected properties for the serial connexion.
        /// </summary>
        /// <returns>TSerialSettings filled with user-selected choices, or null when no port is chosen.</returns>
        public TSerialSettings LoadChoice()
        {
            // A blank or whitespace-only port name means no port was chosen. The other fields go
            // to the TSerialSettings constructor as the raw text of the controls.
            if (this.CB_PORTNAME.Text.Trim() == "")
                return null;

            return new TSerialSettings(this.CB_PORTNAME.Text.Trim(),
                                       this.CB_BAUDRATE.Text,
                                       this.CB_DATABITS.Text,
                                       this.CB_PARITY.Text,
                                       this.CB_STOPBITS.Text,
                                       this.TB_READTIMEOUT.Text,
                                       this.CB_DTR.Checked);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private System.ComponentModel.IContainer components = null;
        private TableLayoutPanel TLP_MAIN;
        private Label LBL_PORTNAME;
        private Label LBL_BAUDRATE;
        private Label LBL_DATABITS;
        private Label LBL_PARITY;
        private Label LBL_STOPBITS;
        private Label LBL_READTIMEOUT;
        private ComboBox CB_PORTNAME;
        private ComboBox CB_BAUDRATE;
        private ComboBox CB_DATABITS;
        private ComboBox CB_PARITY;
        private ComboBox CB_STOPBITS;
        private System.Windows.Forms.TextBox TB_READTIMEOUT;
        private CheckBox CB_DTR;

        /// <summary>
        /// Lays out seven fixed 26-pixel rows (7 × 26 = 182, within the 186-pixel control) in a
        /// 90-pixel label column and an input column that fills the rest. DTR sits in the input
        /// column of the last row.
        /// </summary>
        private void InitializeComponent()
        {
            this.TLP_MAIN = new System.Windows.Forms.TableLayoutPanel();
            this.LBL_PORTNAME = new System.Windows.Forms.Label();
            this.LBL_BAUDRATE = new System.Windows.Forms.Label();
            this.LBL_DATABITS = new System.Windows.Forms.Label();
            this.LBL_PARITY = new System.Windows.Forms.Label();
            this.LBL_STOPBITS = new System.Windows.Forms.Label();
            this.LBL_READTIMEOUT = new System.Windows.Forms.Label();
            this.CB_PORTNAME = new System.Windows.Forms.ComboBox();
            this.CB_BAUDRATE = new System.Windows.Forms.ComboBox();
            this.CB_DATABITS = new System.Windows.Forms.ComboBox();
            this.CB_PARITY = new System.Windows.Forms.ComboBox();
            this.CB_STOPBITS = new System.Windows.Forms.ComboBox();
            this.TB_READTIMEOUT = new System.Windows.Forms.TextBox();
            this.CB_DTR = new System.Windows.Forms.CheckBox();
            this.TLP_MAIN.SuspendLayout();
            this.SuspendLayout();
            // 
            // TLP_MAIN
            // 
            this.TLP_MAIN.ColumnCount = 2;
            this.TLP_MAIN.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 90F));
            this.TLP_MAIN.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TLP_MAIN.Controls.Add(this.LBL_PORTNAME, 0, 0);
            this.TLP_MAIN.Controls.Add(this.CB_PORTNAME, 1, 0);
            this.TLP_MAIN.Controls.Add(this.LBL_BAUDRATE, 0, 1);
            this.TLP_MAIN.Controls.Add(this.CB_BAUDRATE, 1, 1);
            this.TLP_MAIN.Controls.Add(this.LBL_DATABITS, 0, 2);
            this.TLP_MAIN.Controls.Add(this.CB_DATABITS, 1, 2);
            this.TLP_MAIN.Controls.Add(this.LBL_PARITY, 0, 3);
            this.TLP_MAIN.Controls.Add(this.CB_PARITY, 1, 3);
            this.TLP_MAIN.Controls.Add(this.LBL_STOPBITS, 0, 4);
            this.TLP_MAIN.Controls.Add(this.CB_STOPBITS, 1, 4);
            this.TLP_MAIN.Controls.Add(this.LBL_READTIMEOUT, 0, 5);
            this.TLP_MAIN.Controls.Add(this.TB_READTIMEOUT, 1, 5);
            this.TLP_MAIN.Controls.Add(this.CB_DTR, 1, 6);
            this.TLP_MAIN.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TLP_MAIN.Name = "TLP_MAIN";
            this.TLP_MAIN.RowCount = 7;
            for (int i = 0; i < 7; i++)
                this.TLP_MAIN.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            // 
            // labels
            // 
            this.LBL_PORTNAME.Text = "Port name";
            this.LBL_BAUDRATE.Text = "Baud rate";
            this.LBL_DATABITS.Text = "Data bits";
            this.LBL_PARITY.Text = "Parity";
            this.LBL_STOPBITS.Text = "Stop bits";
            this.LBL_READTIMEOUT.Text = "Read time-out";
            foreach (Label lbl in new Label[] { this.LBL_PORTNAME, this.LBL_BAUDRATE, this.LBL_DATABITS, this.LBL_PARITY, this.LBL_STOPBITS, this.LBL_READTIMEOUT })
            {
                lbl.Dock = System.Windows.Forms.DockStyle.Fill;
                lbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            }
            // 
            // combo boxes
            // 
            this.CB_PORTNAME.Name = "CB_PORTNAME";
            this.CB_BAUDRATE.Name = "CB_BAUDRATE";
            this.CB_DATABITS.Name = "CB_DATABITS";
            this.CB_PARITY.Name = "CB_PARITY";
            this.CB_STOPBITS.Name = "CB_STOPBITS";
            foreach (ComboBox cb in new ComboBox[] { this.CB_BAUDRATE, this.CB_DATABITS, this.CB_PARITY, this.CB_STOPBITS })
            {
                cb.Dock = System.Windows.Forms.DockStyle.Fill;
                cb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            }
            this.CB_PORTNAME.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // TB_READTIMEOUT
            // 
            this.TB_READTIMEOUT.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TB_READTIMEOUT.Name = "TB_READTIMEOUT";
            // 
            // CB_DTR
            // 
            this.CB_DTR.AutoSize = true;
            this.CB_DTR.Name = "CB_DTR";
            this.CB_DTR.Text = "DTR";
            // 
            // UARTSetup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.TLP_MAIN);
            this.Name = "UARTSetup";
            this.Size = new System.Drawing.Size(260, 186);
            this.TLP_MAIN.ResumeLayout(false);
            this.TLP_MAIN.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
