/*
 * Tests FWConfigUtilities end to end through its public calls, against the shipped XML description
 * and against a CSV sheet written here. Most tests load the description, then change values with
 * UpdateElementValue or DecodeFwConfigBlock and check what ReadElementValue, GetWholeDataBlock and
 * LModifiedElems give back. The last test runs BuildConfigXML on a window thread of its own and
 * answers its open and save dialogs from a timer. Temporary files get unique names and are deleted
 * in finally blocks, so tests don't share state on disk.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using FactorySettingsLibrary;
using Xunit;

namespace AlraLio.Tests
{
    public class FactorySettingsTests
    {
        const string SHIPPED = "ConfigFWFactorySettings.xml";
        /// <summary>
        /// Shorthand for the format passed to ReadElementValue when a test wants the decimal form.
        /// </summary>
        static readonly SettingsStruct.BaseElem.FORMAT DEC = SettingsStruct.BaseElem.FORMAT.DECIMAL;

        // The block of the shipped description: id 1 (4 bytes, little endian), id 2 (1 byte), id 3 (1 byte),
        // id 4 (double 2.5, little endian), id 5 (-10 on 4 bytes), id 6 (2 on 4 bytes).
        const string BLOCK = "01000000" + "03" + "0A" + "0000000000000440" + "F6FFFFFF" + "02000000";

        /// <summary>
        /// A full path is passed so these tests don't depend on the working folder.
        /// </summary>
        static FWConfigUtilities LoadShipped()
        {
            return new FWConfigUtilities(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SHIPPED));
        }

        [Fact]
        public void ShippedDescriptionLoadsAndAValueWrittenIsReadBack()
        {
            // The program's constructor reads the description from the working folder, the output folder here.
            Assert.True(File.Exists(SHIPPED), "the description must be copied beside the program");
            // The parameterless constructor finds the description in the working folder, which the
            // File.Exists check above confirmed.
            FWConfigUtilities utils = new FWConfigUtilities();

            Assert.Equal("SWCFG_1.0", utils.GetBinSWVersion);
            Assert.Equal(new UInt16[] { 1, 2, 3, 4, 5, 6 }, utils.LElements);
            Assert.Equal("5", utils.ReadElementValue(3));

            // values from the card come in hexa; they are kept in the element's own format
            utils.UpdateElementValue(3, "1E");
            // Hexa 1E is 30; with no format asked, id 3 reads back as decimal.
            Assert.Equal("30", utils.ReadElementValue(3));
            // Asked for hexa, the same value comes back with a 0x prefix.
            Assert.Equal("0x1E", utils.ReadElementValue(3, SettingsStruct.BaseElem.FORMAT.HEXA));
            // A value that comes in through UpdateElementValue does not mark the element as
            // modified.
            Assert.Empty(utils.LModifiedElems);
        }

        [Fact]
        public void ValuesOutsideTheirRangeOrListAreRefused()
        {
            // Each refused update below leaves the previous value in place, which the following
            // assert checks.
            FWConfigUtilities utils = LoadShipped();

            utils.UpdateElementValue(3, "5B");              // 91 > max 90
            Assert.Equal("5", utils.ReadElementValue(3));

            // Read as a signed 4-byte number, 0xFFFFFC18 is -1000, so 0xFFFFFC17 is -1001.
            utils.UpdateElementValue(5, "FFFFFC17");        // -1001 < min -1000 (signed, 4 bytes)
            Assert.Equal("0", utils.ReadElementValue(5));
            utils.UpdateElementValue(5, "FFFFFC18");        // -1000 is the min itself
            Assert.Equal("-1000", utils.ReadElementValue(5));

            utils.UpdateElementValue(4, "10.5");            // float above max 10
            // Id 4 keeps its value of 1.
            Assert.Equal("1", utils.ReadElementValue(4, DEC));

            utils.UpdateElementValue(2, "07");              // not in the enumeration
            // Id 2 keeps its value of 4.
            Assert.Equal("4", utils.ReadElementValue(2, DEC));

            // a read-only element takes any value, without check
            utils.UpdateElementValue(1, "FFFFFFFF");
            // A 4-byte element reads back in hexa as eight digits.
            Assert.Equal("0xFFFFFFFF", utils.ReadElementValue(1));
        }

        [Fact]
        public void ConfigurationBlockIsDecodedAndRebuilt()
        {
            FWConfigUtilities utils = LoadShipped();

            // The block is a hexa string, two characters per byte, with elements in id order:
            // 4+1+1+8+4+4 = 22 bytes, 44 characters.
            utils.DecodeFwConfigBlock(BLOCK);

            Assert.Equal("0x00000001", utils.ReadElementValue(1));
            Assert.Equal("3", utils.ReadElementValue(2, DEC));
            Assert.Equal("10", utils.ReadElementValue(3, DEC));
            // Bytes 00 00 00 00 00 00 04 40, read little endian, make 0x4004000000000000, which is
            // the double 2.5.
            Assert.Equal("2.5", utils.ReadElementValue(4, DEC));
            // F6FFFFFF read little endian is 0xFFFFFFF6, which is -10 as a signed 4-byte number.
            Assert.Equal("-10", utils.ReadElementValue(5, DEC));
            Assert.Equal("0x00000002", utils.ReadElementValue(6));
            Assert.False(utils.IsDRFWConfig);

            // Rebuilding gives back the same uppercase string, character for character.
            Assert.Equal(BLOCK, utils.GetWholeDataBlock());
        }

        [Fact]
        public void FourByteFloatIsDecodedAndRebuiltAsASingle()
        {
            // id 4 of the shipped description as a four-byte float: 2.5 is 0x40200000, little endian
            string xml = Path.Combine(Path.GetTempPath(), "fwcfg_" + Guid.NewGuid().ToString("N") + ".xml");
            // In the block layout only id 4 is 8 bytes long, so this replacement turns only id 4
            // into a 4-byte float.
            File.WriteAllText(xml, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SHIPPED)).Replace("<Size>8</Size>", "<Size>4</Size>"));
            try
            {
                FWConfigUtilities utils = new FWConfigUtilities(xml);
                // Bytes 00 00 20 40 read little endian give 0x40200000, the single 2.5.
                utils.DecodeFwConfigBlock("01000000" + "03" + "0A" + "00002040");
                Assert.Equal("2.5", utils.ReadElementValue(4, DEC));
                // StartsWith is used because the rebuilt block goes on with ids 5 and 6 at their
                // current values.
                Assert.StartsWith("01000000" + "03" + "0A" + "00002040", utils.GetWholeDataBlock());
            }
            finally
            {
                File.Delete(xml);
            }
        }

        [Fact]
        public void DecodingStopsAtTheFirstElementBeyondTheBlock()
        {
            FWConfigUtilities utils = LoadShipped();

            utils.DecodeFwConfigBlock(BLOCK.Substring(0, 20));   // ids 1 to 3 only

            // Twenty characters are 10 bytes: ids 1 to 3 take 6, and the 4 left over cover only
            // half of id 4's 8.
            Assert.Equal("10", utils.ReadElementValue(3, DEC));
            // Id 4 is not decoded and keeps 1, and id 5 after it keeps 0.
            Assert.Equal("1", utils.ReadElementValue(4, DEC));
            Assert.Equal("0", utils.ReadElementValue(5, DEC));
        }

        [Fact]
        public void ElementChangedInItsPanelIsModifiedUntilTheCardValueComes()
        {
            FWConfigUtilities utils = LoadShipped();
            // Id 3's panel is built first, before the reset that the test expects to be recorded.
            Assert.NotNull(utils.GetGraphicalElem(3, 300, 100));

            utils.UpdateElementValue(3, "0A");
            // The reset takes id 3 from 10 back to its default of 5 and puts it in LModifiedElems.
            utils.SetParameterToDefaultValue(3);
            Assert.Equal(new UInt16[] { 3 }, utils.LModifiedElems);
            Assert.Equal("5", utils.ReadElementValue(3));

            // a value read back from the card that passes the checks clears the mark
            utils.UpdateElementValue(3, "05");
            Assert.Empty(utils.LModifiedElems);
        }

        [Fact]
        public void PreviewGivesTheBinaryVersionOrAnError()
        {
            // When the preview succeeds it returns the binary version.
            Assert.Equal("SWCFG_1.0", FWConfigUtilities.PreviewXML(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SHIPPED)));

            string other = Path.Combine(Path.GetTempPath(), "fwcfg_" + Guid.NewGuid().ToString("N") + ".xml");
            // A description whose binary_version differs from the one the library expects.
            File.WriteAllText(other, "<SettingsStruct><binary_version>V2</binary_version></SettingsStruct>");
            try
            {
                Assert.Equal("Error: Content of binary_version line in xml = V2", FWConfigUtilities.PreviewXML(other));
            }
            finally
            {
                File.Delete(other);
            }
        }

        #region BuildConfigXML

        // ELEM;id;group;family;name;offset;type;signed;size;min;max;format;default;value;readonly;visible;description
        const string CSV =
            "BINVER;SWCFG_2.1\n" +
            "ELEM;10;Ports;Communication;Baud rate;0;ENUM;FALSE;1;;;DEC;4;4;FALSE;TRUE;Serial port speed\n" +
            "ENUMVAL;0,9600\n" +
            "ENUMVAL;4,115200\n" +
            "ELEM;11;Ports;Communication;Messages;2;NUM;FALSE;4;;;HEX;0x00000001;;FALSE;TRUE;Messages sent\n" +
            "BIT;1;;;GGA;0;ENUM;;;;;;;;;;GGA message\n" +
            "BENUMVAL;1,on\n" +
            "TABLE;20;;;;10;;;3\n" +
            "ELEM;;Tuning;Tuning;Gain;;NUM;TRUE;4;-100;100;DEC;0;;FALSE;TRUE;Gain of a channel\n" +
            "ENDTABLE\n";

        // A dialog of Mono's WinForms is a form holding the file-name box and the Open/Save button.
        internal static bool FillFileDialog(string title, string button, string path)
        {
            // The matching forms are copied to a list first, since pressing the button can close a
            // form while Application.OpenForms is being walked.
            foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Text == title).ToList())
            {
                // The ampersand is dropped because button text can carry a mnemonic marker.
                Button ok = f.Controls.OfType<Button>().FirstOrDefault(b => b.Visible && b.Text.Replace("&", "") == button);
                // The file-name box is the only combo box that accepts typed text.
                ComboBox name = f.Controls.OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle != ComboBoxStyle.DropDownList);
                if (ok != null && name != null)
                {
                    name.Text = path;
                    ok.PerformClick();
                    return true;
                }
            }
            // False while the dialog is not yet shown, so the timer tries again on its next tick.
            return false;
        }

        // Mono's WinForms context posts to the first thread that ever made a control, which under the test
        // host may be a test thread with no message loop. The window thread of this test posts to its window.
        class WindowContext : SynchronizationContext
        {
            readonly Control _window;
            public WindowContext(Control window) { _window = window; }
            /// <summary>
            /// Post queues the callback on the window's thread and returns at once.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state) { _window.BeginInvoke(d, state); }
            /// <summary>
            /// Send runs the callback on the window's thread and waits for it to finish.
            /// </summary>
            public override void Send(SendOrPostCallback d, object state) { _window.Invoke(d, state); }
        }

        [Fact]
        public void BuildConfigXMLWritesTheSheetAsXml()
        {
            string dir = Path.Combine(Path.GetTempPath(), "fwcfg_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string csv = Path.Combine(dir, "config.csv");
            string xml = Path.Combine(dir, "config.xml");
            File.WriteAllText(csv, CSV);
            // Filled by the window thread, since an exception there would not reach the test
            // runner.
            Exception error = null;

            try
            {
                // As the main window does: an MDI window, the utilities, then BuildConfigXML(window).
                // The test answers the open and save dialogs as a user would.
                Thread ui = new Thread(() =>
                {
                    try
                    {
                        // An MDI container, as BuildConfigXML gets from the main window.
                        Form main = new Form { IsMdiContainer = true };
                        FWConfigUtilities utils = new FWConfigUtilities();
                        bool opened = false, saved = false;
                        // The timer fires on this thread's message loop, also while a modal dialog
                        // is running its own loop.
                        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
                        timer.Tick += (s, e) =>
                        {
                            // The dialogs come one after the other: first the CSV to open, then
                            // the XML to save.
                            if (!opened)
                                opened = FillFileDialog("FW config input file (CSV) ", "Open", csv);
                            else if (!saved)
                                saved = FillFileDialog("Choose a file to store result ", "Save", xml);
                            else
                            {
                                // the result was written when the save dialog closed, before this tick
                                timer.Stop();
                                // Closing the window ends Application.Run, which lets the thread
                                // end and Join return.
                                main.Close();
                            }
                        };
                        main.Shown += (s, e) =>
                        {
                            WindowsFormsSynchronizationContext.AutoInstall = false;
                            SynchronizationContext.SetSynchronizationContext(new WindowContext(main));
                            timer.Start();
                            // Called from Shown so the window exists and its loop is running; the
                            // call blocks in each dialog while the timer fills them in.
                            utils.BuildConfigXML(main);
                        };
                        Application.Run(main);
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }
                    finally
                    {
                        WindowsFormsSynchronizationContext.AutoInstall = true;
                    }
                });
                // WinForms file dialogs require a single-threaded apartment.
                ui.SetApartmentState(ApartmentState.STA);
                ui.Start();
                // Bounds the test at 60 seconds if a dialog is never answered.
                Assert.True(ui.Join(60000), "BuildConfigXML did not end");
                Assert.Null(error);

                XElement root = XDocument.Load(xml).Root;
                Assert.Equal("SWCFG_2.1", (string)root.Element("binary_version"));
                XElement[] elems = root.Descendants("Element").ToArray();
                // TABLE 20 with 3 rows gives ids 20, 21 and 22 from its single row, after elements
                // 10 and 11.
                Assert.Equal(new[] { "10", "11", "20", "21", "22" }, elems.Select(e => (string)e.Element("ID")));

                XElement baud = elems[0].Element("Base");
                // The sheet's ENUM and DEC are written as T_ENUM and DECIMAL.
                Assert.Equal("T_ENUM", (string)baud.Element("Type"));
                Assert.Equal("DECIMAL", (string)baud.Element("Format"));
                // Each ENUMVAL line is split at the comma into a value and its label.
                Assert.Equal(new[] { "0", "4" }, baud.Element("EnumValue").Elements().Select(v => v.Value));
                Assert.Equal(new[] { "9600", "115200" }, baud.Element("EnumLabel").Elements().Select(v => v.Value));

                XElement bit = elems[1].Descendants("BitField").Single();
                Assert.Equal("GGA", (string)bit.Element("Name"));
                Assert.Equal("ENUM", (string)bit.Element("Type"));
                Assert.Equal("on", bit.Element("EnumLabel").Elements().Single().Value);

                // the table row is laid down 3 times, each copy after the previous one (offsets in hexa digits)
                XElement table = root.Descendants("SettingsStructure").Last();
                Assert.Equal("true", (string)table.Element("Table"));
                // The table starts at 10, and a 4-byte row is 8 hexa digits, so the rows land at
                // 10, 18 and 26.
                Assert.Equal(new[] { "10", "18", "26" }, elems.Skip(2).Select(e => (string)e.Element("Offset")));
                Assert.All(elems.Skip(2), e => Assert.Equal("-100", (string)e.Element("Base").Element("Min")));
            }
            finally
            {
                // Removes the CSV and the XML written by the save dialog, whatever the outcome.
                Directory.Delete(dir, true);
            }
        }
        #endregion
    }
}
