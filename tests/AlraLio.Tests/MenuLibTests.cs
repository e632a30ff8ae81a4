/*
 * Exercises the menu library against the firmware configuration data model shipped beside the test
 * binaries. The tests cover loading that model, editing values through stacked data proxies,
 * evaluating handler strings, and building wizard pages from menu text. Each test calls LoadModel
 * for a fresh model, so edits and the lists of modified parameters never carry over between tests.
 * The wizard tests write menu text into a unique temporary folder and have MenuControlerEngine
 * convert it, with the model, into wizard files. The engine then loads the wizard and starts it in
 * that order, and the folder is deleted in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using DataHandler;
using FWDataModel;
using MenuLib;
using Xunit;

namespace AlraLio.Tests
{
    public class MenuLibTests
    {
        /// <summary>
        /// The path is resolved against the application base directory, so the model file must sit
        /// in a DataModels folder next to the test assembly for LoadModel to succeed.
        /// </summary>
        static string ShippedModel
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DataModels", "DataModel_FWCFG_1_0_0.xml"); }
        }

        /// <summary>
        /// Asserting the load here makes a missing or broken model fail at once, rather than later
        /// as null elements.
        /// </summary>
        static DataModelInterfaceImpl LoadModel()
        {
            var dmi = new DataModelInterfaceImpl();
            Assert.True(dmi.LoadDataModel(ShippedModel));
            return dmi;
        }

        /// <summary>
        /// Shorthand that builds a UUID from its text ID through the factory.
        /// </summary>
        static UUID U(string id) { return UUID.FactoryUUID(id); }

        [Fact]
        public void ShippedDataModelLoadsItsParametersAndElements()
        {
            var dmi = LoadModel();

            Assert.Equal("FWCFG_1_0_0", dmi.GetFWConfigVersion());
            // The IDs are sorted before comparison, so the order the model returns them in is not
            // relied on.
            Assert.Equal(new List<ushort> { 102, 200, 201, 303, 305 }, dmi.GetAllCDBIDs().OrderBy(c => c).ToList());
            // Unlike the ID list above, the elements of parameter 200 are compared in the order
            // they are returned.
            Assert.Equal(new List<string> { "UUID_GPS_ENABLE", "UUID_GLONASS_ENABLE", "UUID_GALILEO_ENABLE" },
                UUID.FactoryListID(dmi.GetAllElemFromFWParam(200)));

            // The stored integer 10 is shown as 57600 by FormatValueToString. The element also
            // keeps six allowed values and the bit field [3:0].
            Element baud = dmi.GetElementObj(U("UUID_NMEA_PORT_BAUDRATE"));
            Assert.Equal((ushort)102, baud.CBDID);
            Assert.Equal(USettingsStruct.TYPE.TYPE_INTEGER, baud.Properties.Type);
            Assert.Equal(6, baud.Properties.SetOfValues.Count);
            Assert.Equal((ulong)10, baud.Properties.Value);
            Assert.Equal("57600", baud.Properties.FormatValueToString());
            Assert.Equal("[3:0]", baud.Properties.BitRangeToString());

            // The fields of a parameter are merged by mask and offset: GPS on, the others off.
            string value = "";
            // The merged value comes back through the ref string; with only GPS set, parameter 200
            // reads 1.
            Assert.True(dmi.GetCompleteCBIDValue(200, ref value));
            Assert.Equal("1", value);
            // An unknown parameter ID gives false rather than an exception.
            Assert.False(dmi.GetCompleteCBIDValue(999, ref value));

            // A missing file makes LoadDataModel return false, even on an instance that already
            // holds a model.
            Assert.False(dmi.LoadDataModel(Path.Combine(Path.GetTempPath(), "no-such-DataModel.xml")));
        }

        [Fact]
        public void ValueChangedThroughProxyFollowsTheElementRulesAndReachesTheModelOnFlush()
        {
            var dmi = LoadModel();
            var errors = new List<OnErrorEventArgs>();
            // Collects the model's error events so the test can later check that exactly one
            // refused update was reported.
            dmi.RegisterOnErrorEvt((s, e) => errors.Add((OnErrorEventArgs)e));

            // Two proxies are stacked: ida wraps page, which wraps the model, so an edit made
            // through ida passes page before it can reach dmi.
            var page = new DataProxy(dmi);
            IDataAccess ida = new DataProxy(page);

            // Text is converted to the element's type; integers take 0x hex.
            Assert.True(ida.UpdateElementValue(U("UUID_NMEA_PORT_BAUDRATE"), "0xB"));
            // 0xB parses to 11, which the element formats as 115200.
            Assert.Equal((ulong)11, ida.GetElementValue(U("UUID_NMEA_PORT_BAUDRATE")));
            Assert.Equal("115200", ida.GetElementObj("UUID_NMEA_PORT_BAUDRATE").Properties.FormatValueToString());
            Assert.True(ida.UpdateElementValue(U("UUID_NMEA_MSG_MASK"), "63"));
            // The message mask is shown in hex, so decimal 63 reads back as 0x3F.
            Assert.Equal("0x3F", ida.GetElementObj("UUID_NMEA_MSG_MASK").Properties.FormatValueToString());
            // A value may also be passed already numeric, with no text conversion.
            Assert.True(ida.UpdateElementValue(U("UUID_GLONASS_ENABLE"), 1UL));

            // Out of range, out of the set of values, or not a number: refused, value kept.
            Assert.False(ida.UpdateElementValue(U("UUID_NMEA_PORT_BAUDRATE"), "16"));
            // Neither of these baud values is accepted, and the fix rate refuses both a fraction
            // and plain text.
            Assert.False(ida.UpdateElementValue(U("UUID_NMEA_PORT_BAUDRATE"), "3"));
            Assert.False(ida.UpdateElementValue(U("UUID_ELEVATION_MASK"), "-20"));
            Assert.False(ida.UpdateElementValue(U("UUID_FIX_RATE"), "12.5"));
            Assert.False(ida.UpdateElementValue(U("UUID_FIX_RATE"), "fast"));
            // An ID the model does not hold is refused in the same way.
            Assert.False(ida.UpdateElementValue(U("UUID_UNKNOWN"), "1"));
            // The refusals leave the last accepted value, 11, in place.
            Assert.Equal((ulong)11, ida.GetElementValue(U("UUID_NMEA_PORT_BAUDRATE")));

            // A virtual element lives in the proxies only.
            var mode = new Element("UUID_WIZ_MODE", "test");
            ((DataProxy)ida).AddVirtualElem(mode);

            // Nothing reaches the model before Flush, which commits down the whole chain.
            Assert.Equal((ulong)10, dmi.GetElementValue(U("UUID_NMEA_PORT_BAUDRATE")));
            // Until Flush, edits stay in the proxies, so the model still holds 10 and lists no
            // modified UUIDs.
            Assert.Empty(dmi.GetListofModifiedUUID());
            // Flush on the outer proxy commits into page and from there into the model.
            Assert.True(((DataProxy)ida).Flush());

            Assert.Equal((ulong)11, dmi.GetElementValue(U("UUID_NMEA_PORT_BAUDRATE")));
            // The virtual element reaches page but never the model.
            Assert.NotNull(page.GetElementObj("UUID_WIZ_MODE"));
            Assert.Null(dmi.GetElementObj("UUID_WIZ_MODE"));
            // The three edited elements mark three parameters: 102 for the baud rate, 200 for
            // GLONASS and 201, the one left, for the message mask.
            Assert.Equal(new List<ushort> { 102, 200, 201 }, dmi.GetListofModifiedFWParams().OrderBy(c => c).ToList());
            string value = "";
            dmi.GetCompleteCBIDValue(200, ref value);
            // GPS (1) and the newly set GLONASS merge to 3, so GLONASS adds 2.
            Assert.Equal("3", value);

            // The model itself refuses and reports a value out of range.
            Assert.False(dmi.UpdateElementValue(U("UUID_ELEVATION_MASK"), -11L));
            // Only this direct model update fired the error event; none of the earlier proxy
            // refusals added anything to errors.
            Assert.Single(errors);
            Assert.Equal(EVENT_TYPE.ERROR, errors[0].EventType);
            Assert.Equal("UUID_ELEVATION_MASK", errors[0].uuid.ID);

            // Clearing also empties the per-parameter record of modified UUIDs.
            dmi.ClearModifiedParamList();
            Assert.Empty(dmi.GetListofModifiedUUIDperCDBID());
        }

        [Fact]
        public void HandlersCheckConstraintsAndFireActions()
        {
            var dmi = LoadModel();
            var handler = new Handler();
            // Each handler string is wrapped in a UUID_HANDLER and evaluated against the freshly
            // loaded model.
            Func<string, Handler.HandlerReport> run = id => handler.ExecuteHandler(new UUID_HANDLER { ID = id }, dmi);

            Assert.Equal(Handler.HandlerReport.HandlerReportLevel.OK, run("UUID_NO_HANDLER").ReportLevel);
            // A comparison with a literal that holds passes, while a comparison between two
            // elements that fails reports Error.
            Assert.Equal(Handler.HandlerReport.HandlerReportLevel.OK, run("UUID_FIX_RATE>=0.5").ReportLevel);
            Assert.Equal(Handler.HandlerReport.HandlerReportLevel.Error, run("UUID_FIX_RATE>UUID_ELEVATION_MASK").ReportLevel);

            // When the condition holds, the result is Action and the bracketed assignment comes
            // back as the comment.
            var action = run("UUID_GPS_ENABLE==1[UUID_GLONASS_ENABLE=1]");
            Assert.Equal(Handler.HandlerReport.HandlerReportLevel.Action, action.ReportLevel);
            Assert.Equal("[UUID_GLONASS_ENABLE=1]", action.Comment);
            // When the condition fails, the action is skipped and the result is OK.
            Assert.Equal(Handler.HandlerReport.HandlerReportLevel.OK, run("UUID_GPS_ENABLE==0[UUID_GLONASS_ENABLE=1]").ReportLevel);

            // An unknown element and unrecognised handler text both give only a warning.
            Assert.Equal(Handler.HandlerReport.HandlerReportLevel.Warning, run("UUID_MISSING==1").ReportLevel);
            Assert.Equal(Handler.HandlerReport.HandlerReportLevel.Warning, run("CheckEverything").ReportLevel);
        }

        /// <summary>
        /// Each line is a tagged record: the menu with its tag and title, a virtual element with
        /// its choices, groups, and graphic controls bound to element IDs with optional bracketed
        /// label text. The final radio line carries the action that the test triggers by choosing
        /// Expert.
        /// </summary>
        const string Menu = @"+MENU:MENU_WIZARD_ENTRY_TAG:Receiver setup
+UUID:UUID_WIZ_MODE:MODE:Simple,Expert
+GROUP:Port
+GRAPH:NATIVE:UUID_NMEA_PORT_BAUDRATE[NAME]
+GROUP:Constellations
+GRAPH:CHECKBOX:UUID_GPS_ENABLE
+GROUP:Other constellations
+GRAPH:CHECKBOX:UUID_GLONASS_ENABLE
+GRAPH:CHECKBOX:UUID_GALILEO_ENABLE
+GROUP:Timing
+GRAPH:STRING:UUID_FIX_RATE
+GRAPH:NATIVE:UUID_ELEVATION_MASK[Lowest elevation]
+GROUP:Mode
+GRAPH:RADIOBOX:UUID_WIZ_MODE::1[UUID_NMEA_MSG_MASK=0x3F]
";

        /// <summary>
        /// Walks the control tree depth first, yielding each child before its descendants, so a
        /// search reaches every control on a page.
        /// </summary>
        static IEnumerable<Control> All(Control c)
        {
            foreach (Control child in c.Controls)
            {
                yield return child;
                foreach (Control sub in All(child)) yield return sub;
            }
        }

        [Fact]
        public void WizardMenuIsBuiltFromTheDataModelAndCommitsOnNext()
        {
            // A unique folder for each run keeps runs from sharing wizard files.
            string root = Path.Combine(Path.GetTempPath(), "menulib-" + Guid.NewGuid());
            string wizard = Path.Combine(root, "wizard");
            Directory.CreateDirectory(Path.Combine(wizard, "Menu"));
            // The engine reads the menu text from the Menu folder inside the wizard folder.
            File.WriteAllText(Path.Combine(wizard, "Menu", "MENU_WIZARD_ENTRY.txt"), Menu);
            try
            {
                var dmi = LoadModel();
                var mce = new MenuControlerEngine(root, wizard, dmi);
                var status = new List<MenuControlerEngine.MenuStatus>();
                var comments = new List<string>();
                // Every status and comment is recorded, and the comments become the failure
                // message if Start fails.
                mce._Status += (ms, comment, data) => { status.Add(ms); comments.Add(comment); };
                mce._ActionAllowed += a => { };

                string error = "";
                // Conversion writes the wizard files, among them the virtual element file checked
                // next.
                Assert.True(mce.CreateWizardMenus(ref error), error);
                Assert.True(File.Exists(Path.Combine(wizard, "UUID", "UUID_VIRTUAL.dsc")));
                Assert.True(mce.LoadWizard(ref error), error);
                Assert.True(mce.Start(), string.Join(" | ", comments));

                MenuTableLayoutBuilder page = mce.GetRootMenu();
                Assert.NotNull(page);
                // The seven GRAPH lines in the menu give seven entries that map a control to its
                // atomic.
                Assert.Equal(7, page.DGraph2Atomic.Count);
                var controls = All(page).ToList();
                ComboLayout baud = controls.OfType<ComboLayout>().Single();
                Assert.Equal("57600", baud.SelectedItem);
                // its element gives the stored value as hex text into an empty buffer
                string hex = "";
                // The ref buffer starts empty and receives the stored 10 as 0xA.
                Assert.True(page.DGraph2Atomic.Single(kvp => kvp.Key.DME.ElemID.ID == "UUID_NMEA_PORT_BAUDRATE").Value.GetHexValue(ref hex));
                Assert.Equal("0xA", hex);
                // The checkbox text carries the element's mask, and the GPS box is the one that
                // shows as checked.
                Assert.Single(controls.OfType<CheckBoxWizard>(), c => c.Text == "GPS (M:0x1)" && c.Checked);
                Assert.Single(controls.OfType<GroupBoxLayout>());
                Assert.Equal(2, controls.Count(c => c.GetType().Name == "TextBoxLayout"));
                GroupBoxAtomicLayout mode = controls.OfType<GroupBoxAtomicLayout>().Single();
                // The bracketed text replaces the element's label, and the mask is appended to it.
                Assert.Contains(controls.OfType<Label>(), l => l.Text == "Lowest elevation (M:0xFF)");

                // The user picks 115200 and the Expert mode, whose action sets the message list.
                baud.SelectedIndex = 5;
                All(mode).OfType<RadioButton>().Single(r => r.Text == "Expert").Checked = true;

                // NEXT_MENU on the only page returns no next page and reports TERMINATED. It also
                // commits both the chosen baud and the mask set by the radio action.
                Assert.Null(mce.Process(page, MenuControlerEngine.NEXT_ACTION.NEXT_MENU));
                Assert.Contains(MenuControlerEngine.MenuStatus.TERMINATED, status);
                Assert.Equal((ulong)11, dmi.GetElementValue(UUID.FactoryUUID("UUID_NMEA_PORT_BAUDRATE")));
                Assert.Equal((ulong)0x3F, dmi.GetElementValue(UUID.FactoryUUID("UUID_NMEA_MSG_MASK")));
                // The constellation checks were left untouched, so parameter 200 is not listed.
                Assert.Equal(new List<ushort> { 102, 201 }, dmi.GetListofModifiedFWParams().OrderBy(c => c).ToList());
            }
            finally
            {
                // The recursive delete removes everything the engine wrote, even when an assertion
                // fails.
                Directory.Delete(root, true);
            }
        }

        /// <summary>
        /// A folder of pictures beside the wizard's menus becomes an image element of the data
        /// model, which a page of the wizard shows as a picture choice.
        /// </summary>
        [Fact]
        public void WizardPicturesBecomeAnImageElementThatAPageShows()
        {
            string root = Path.Combine(Path.GetTempPath(), "menulib-" + Guid.NewGuid());
            string wizard = Path.Combine(root, "wizard");
            // The folder named antenna matches the UUID_ANTENNA element asserted below.
            string pictures = Path.Combine(wizard, "Pictures", "antenna");
            Directory.CreateDirectory(Path.Combine(wizard, "Menu"));
            Directory.CreateDirectory(pictures);
            // Two pictures are saved, matching the Max of 1 and the width of 40 checked after
            // loading.
            foreach (string name in new[] { "helix", "patch" })
                using (var picture = new System.Drawing.Bitmap(40, 30))
                    picture.Save(Path.Combine(pictures, name + ".png"), System.Drawing.Imaging.ImageFormat.Png);
            File.WriteAllText(Path.Combine(wizard, "Menu", "MENU_WIZARD_ENTRY.txt"),
                "+MENU:MENU_WIZARD_ENTRY_TAG:Antenna\n+GROUP:Antenna\n+GRAPH:IMAGE_COMBO_BOX:UUID_ANTENNA\n");
            try
            {
                var dmi = LoadModel();
                var mce = new MenuControlerEngine(root, wizard, dmi);
                var comments = new List<string>();
                mce._Status += (ms, comment, data) => comments.Add(comment);
                mce._ActionAllowed += a => { };

                string error = "";
                Assert.True(mce.CreateWizardMenus(ref error), error);
                Assert.True(mce.LoadWizard(ref error), error);
                Element antenna = dmi.GetElementObj("UUID_ANTENNA");
                Assert.NotNull(antenna);
                Assert.Equal((ulong)1, antenna.Properties.Max);
                Assert.Equal(40, antenna.Properties.Width);
                Assert.True(mce.Start(), string.Join(" | ", comments));
                // The IMAGE_COMBO_BOX line becomes exactly one ImageLayout on the root page.
                Assert.Single(All(mce.GetRootMenu()), c => c.GetType().Name == "ImageLayout");
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        /// <summary>
        /// A wizard folder of binary files only (menus and elements in .dsc files) loads; a file
        /// of the same kind whose element value is of a type such files never hold is left out, as
        /// a damaged file is, and that type is not made.
        /// </summary>
        [Fact]
        public void BinaryWizardFilesLoadAndOneHoldingAnotherTypeIsLeftOut()
        {
            string root = Path.Combine(Path.GetTempPath(), "menulib-" + Guid.NewGuid());
            string wizard = Path.Combine(root, "wizard");
            string menus = Path.Combine(wizard, "Menu");
            Directory.CreateDirectory(menus);
            File.WriteAllText(Path.Combine(menus, "MENU_WIZARD_ENTRY.txt"), Menu);
            try
            {
                string error = "";
                // A first engine converts the text menu into wizard files, and the XML menus are
                // then deleted so the Model has only .dsc menus to read.
                Assert.True(new MenuControlerEngine(root, wizard, LoadModel()).CreateWizardMenus(ref error), error);
                foreach (string xml in Directory.GetFiles(menus, "*.xml"))
                    File.Delete(xml);

                var model = new Model(menus, "MENU_WIZARD_ENTRY_TAG");
                // The seven graphic lines come back as seven atomics.
                Assert.Equal(7, model.DicoMenu["MENU_WIZARD_ENTRY_TAG"].CatchElementGroup().Count);
                var dmi = new DataModelInterfaceImpl();
                // A fresh model loads the virtual element file alone and gets the two mode
                // choices.
                Assert.True(dmi.DeserializeUUIDs(Path.Combine(wizard, "UUID", "UUID_VIRTUAL.dsc")));
                Assert.Equal(2, dmi.GetElementObj(U("UUID_WIZ_MODE")).Properties.SetOfValues.Count);

                // The stray element holds a StrayRecord value and is written into both a menu file
                // and an element file.
                var stray = new Element("UUID_STRAY", "stray");
                stray.Properties.Value = new StrayRecord();
                var other = new MenuWizard();
                other.FillMenu("MENU_OTHER_TAG", "Other");
                other.LGroup.Add(new Group { LAtomic = new List<Atomic> { new Atomic { DME = stray } } });
                using (FileStream fs = File.Create(Path.Combine(menus, "MENU_OTHER.dsc")))
                    new BinaryFormatter().Serialize(fs, other);
                using (FileStream fs = File.Create(Path.Combine(wizard, "UUID", "UUID_OTHER.dsc")))
                    new BinaryFormatter().Serialize(fs, new List<Element> { stray });

                // Made is read before reloading, so an unchanged count shows that reading the
                // files created no StrayRecord.
                int made = StrayRecord.Made;
                model = new Model(menus, "MENU_WIZARD_ENTRY_TAG");
                Assert.True(model.DicoMenu.ContainsKey("MENU_WIZARD_ENTRY_TAG"));
                // The menu file holding the stray element is skipped while the good menu loads.
                Assert.False(model.DicoMenu.ContainsKey("MENU_OTHER_TAG"));
                // The element file is refused, and nothing from it enters the model.
                Assert.False(dmi.DeserializeUUIDs(Path.Combine(wizard, "UUID", "UUID_OTHER.dsc")));
                Assert.Null(dmi.GetElementObj(U("UUID_STRAY")));
                Assert.Equal(made, StrayRecord.Made);
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }
    }
}
