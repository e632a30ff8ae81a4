/*
 * Exercises firmware configuration end to end. MakeImage writes synthetic image files into a
 * per-test temp folder, and the tests read and patch them through FWConfigEngine, FWCfgManager and
 * ManifestUtils, drive the wizard engine and the read form, and compare what is read back. The
 * receiver tests open a SessionsTests.Rig, run every form on the shared window thread of
 * RecordReplayTests through Ui, poll with SessionsTests.WaitFor, and answer message boxes through
 * Boxes. Window calls that open a file dialog are posted with BeginInvoke, which leaves the test
 * thread free to fill the dialog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using AlraLio.Forms;
using FWConfig;
using GNSSStationCore;
using FWDataModel;
using FW_Config_Manager;
using Manifest;
using MenuLib;
using Tools;
using Xunit;

namespace AlraLio.Tests
{
    /// <summary>
    /// Firmware configuration (010): the configuration wizards, and the configuration block of a
    /// firmware image read and written. The FW_CONFIG jobs are key-gated: the tests start behind
    /// the gate and call the jobs' own classes. The receiver jobs run on the receiver stand-in.
    /// </summary>
    [Collection("GNSSStationCore")]
    public class FWConfigTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own GUID-named folder.
        /// The constructor creates it and Dispose deletes it.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "fwconfig-" + Guid.NewGuid());

        public FWConfigTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            // Recursive delete, so the images, patches and reports the test wrote go with the
            // folder.
            Directory.Delete(dir, true);
        }

        static string WizardFolder
        {
            // The Wizards folder beside the test binaries; the shipped-wizard tests expect exactly
            // one manifest in it.
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Wizards"); }
        }

        /// <summary>
        /// A firmware image: code bytes, its version text, then the configuration area (marker,
        /// capacity on two bytes, text padded with zeros), then more code.
        /// </summary>
        string MakeImage(string name, string version, string block, int capacity = 128)
        {
            // Parts are appended in order: 64 code bytes, the version text with a zero terminator,
            // the configuration area, then 32 trailing bytes. A null version or block leaves that
            // part out, which the refusal tests use.
            var image = new List<byte>();
            // The values are 1, 8, 15 and so on, and the byte cast wraps anything past 255. None
            // of the 64 is zero, because a zero would need i = 73, so no stray terminator comes
            // before the version text.
            image.AddRange(Enumerable.Range(0, 64).Select(i => (byte)(i * 7 + 1)));
            if (version != null)
            {
                image.AddRange(Encoding.ASCII.GetBytes(version));
                // The zero ends the version text; twice.bin puts a zero inside the text as well,
                // which gives two version strings.
                image.Add(0);
            }
            if (block != null)
            {
                image.AddRange(Encoding.ASCII.GetBytes(FWConfigEngine.BLOCK_MARKER));
                // The capacity is written low byte first: 128 gives 0x80 then 0x00. Capacities
                // above 65535 lose their high bits.
                image.Add((byte)(capacity & 0xFF));
                image.Add((byte)(capacity >> 8));
                byte[] text = Encoding.ASCII.GetBytes(block);
                image.AddRange(text);
                // Zero padding fills the area up to capacity. A capacity equal to the text length
                // adds nothing and leaves no free room. A capacity below the text length gives a
                // negative array size, which throws.
                image.AddRange(new byte[capacity - text.Length]);
            }
            // Trailing code after the area places the configuration area inside the file rather
            // than at its end.
            image.AddRange(Enumerable.Range(0, 32).Select(i => (byte)(0xFF - i)));
            string file = Path.Combine(dir, name);
            File.WriteAllBytes(file, image.ToArray());
            return file;
        }

        /// <summary>
        /// Two parts holding four parameters, 40 characters in all. full.bin uses that length as
        /// its capacity. Values are hex text, so 102=A is later rewritten as B.
        /// </summary>
        const string Block = "[PART1]\n102=A\n200=1\n[PART2]\n305=5\n999=7\n";

        static IEnumerable<Control> All(Control c)
        {
            // Depth-first: each child is yielded before its descendants, so the page's whole
            // control tree can be searched by type.
            foreach (Control child in c.Controls)
            {
                yield return child;
                foreach (Control sub in All(child)) yield return sub;
            }
        }

        [Fact]
        public void ShippedWizardRunOnABinImageWritesThePatchedImage()
        {
            string bin = MakeImage("app.bin", "BINIMG_4.6.14.1_ARM", Block);

            // The wizard list, and the image's version checked against the manifest.
            List<AManifest> manifests = ManifestUtils.GetAvailableManifests(WizardFolder);
            AManifest manifest = Assert.Single(manifests);
            Assert.Equal("Receiver setup", manifest.WizardName);
            Assert.True(ManifestUtils.IsCompatibleSWVersion(manifest, ManifestUtils.GetBinImageSWVersion(bin)));

            // As FormCfgWizard: the data model of the wizard, loaded with the image's values.
            var dmc = new DataModelInterfaceImpl();
            // Takes the first DataModel*.xml in the wizard's folder; the index throws if there is
            // none.
            Assert.True(dmc.LoadDataModel(Directory.GetFiles(manifest.WizardDirectory, "DataModel*.xml")[0]));
            var manager = new FWCfgManager();
            manager.SetDataModelInstance(dmc);
            // 4 matches the four parameter lines of Block; the values go into dmc through the
            // manager.
            Assert.Equal(4, manager.ReadBinImageFwConfig(bin));
            // Cleared after the load, so the modified list, and the review tree built from it
            // below, hold only the changes made on the wizard page.
            dmc.ClearModifiedParamList();

            var mce = new MenuControlerEngine(WizardFolder, manifest.WizardDirectory, dmc, true);
            var status = new List<MenuControlerEngine.MenuStatus>();
            // Every status the engine raises is kept, so FINAL can be checked after Next.
            mce._Status += (ms, comment, data) => status.Add(ms);
            mce._ActionAllowed += a => { };
            string error = "";
            // On failure, the engine's error text becomes the assertion message.
            Assert.True(mce.LoadWizard(ref error, null), error);
            // Starts at the entry tag; GetRootMenu then returns the built page whose controls are
            // searched.
            Assert.True(mce.Start("MENU_WIZARD_ENTRY_TAG"));
            MenuTableLayoutBuilder page = mce.GetRootMenu();
            var controls = All(page).ToList();

            // The page shows the image's values; the user picks 115200 and adds GLONASS.
            ComboLayout baud = controls.OfType<ComboLayout>().Single();
            Assert.Equal("57600", baud.SelectedItem);
            Assert.Single(controls.OfType<CheckBoxWizard>(), c => c.Text.StartsWith("GPS") && c.Checked);
            baud.SelectedIndex = 5;
            controls.OfType<CheckBoxWizard>().Single(c => c.Text.StartsWith("GLONASS")).Checked = true;

            // Process returns null when the step goes through, and the status list must then
            // contain FINAL.
            Assert.Null(mce.Process(page, MenuControlerEngine.NEXT_ACTION.NEXT));
            Assert.Contains(MenuControlerEngine.MenuStatus.FINAL, status);

            // The review page lists the modified parameters only.
            var tree = new AlraLio.Layout.FWDataModelTree(manager, dmc, true);
            Assert.Equal(new[] { "Section 100", "Section 200" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
            // Nodes are keyed by number: section 100 holds parameter 102, and its first child
            // shows the new value in hex.
            Assert.Equal("Value: 0xB", tree.Nodes["100"].Nodes["102"].Nodes[0].Text);

            // Apply: the patched copy beside the image, the source left as it was.
            string patched = Path.Combine(dir, "cfg_app.bin");
            byte[] source = File.ReadAllBytes(bin);
            // 0 means success. The next assertions check that the source is unchanged byte for
            // byte and that the copy has the same length, since the patch rewrites the area in
            // place.
            Assert.Equal(0, manager.ApplyPatchToBinaryImage(bin, patched));
            Assert.Equal(source, File.ReadAllBytes(bin));
            Assert.Equal(source.Length, new FileInfo(patched).Length);

            var values = new Dictionary<string, string>();
            // Reads the patched copy back through the engine rather than the manager.
            Assert.Equal(FWConfigEngine.OPERATION_RESULT.NO_ERROR, new FWConfigEngine().ReadFirwareSettings(patched, ref values));
            // 102 and 200 changed on the page; 305 and 999 keep their Block values because the
            // wizard shows no field for them.
            Assert.Equal(new Dictionary<string, string> { { "102", "B" }, { "200", "3" }, { "305", "5" }, { "999", "7" } }, values);
            // The version text outside the area survives the patch.
            Assert.Equal("4.6.14.1", ManifestUtils.GetBinImageSWVersion(patched));
        }

        [Fact]
        public void BinImageConfigurationIsReadWrittenAndReadBack()
        {
            // The FW_CONFIG gate is off, so the engine is called directly rather than through a
            // job.
            Assert.False(LicenseFeatures.IsFeatureAvailable(LicenseFeatures.FEATURES.FW_CONFIG));

            string bin = MakeImage("fw.bin", "BINIMG_4.6.14.1_ARM", Block);
            string config = Path.Combine(dir, "patch.txt");
            // One "number -> hex" per line, with a blank line in between that is accepted. 134 is
            // not in Block, so it is added, which the default capacity of 128 has room for.
            File.WriteAllText(config, "102 -> 9\r\n\r\n305 -> F6\r\n134 -> 0A\r\n");
            string output = Path.Combine(dir, "cfg_fw.bin");

            // Write (FormWriteSWconfig's engine call), then the loader's one-parameter write.
            var engine = new FWConfigEngine();
            Assert.Equal(FWConfigEngine.FW_CONFIG_AVAILABILITY.DLL_AVAILABLE, engine.getFwEngLoadingStatus);
            Assert.Equal(FWConfigEngine.OPERATION_RESULT.NO_ERROR, engine.WriteFirwareSettings(bin, output, config));
            // This overload writes one parameter in place, with source and output the same file.
            // 11 at width 2 gives 0B, replacing the 0A from the file. It reports OK where the file
            // overload reports NO_ERROR.
            Assert.Equal(FWConfigEngine.OPERATION_RESULT.OK, engine.WriteFirwareSettings(output, output, "134", 11, 2));

            // Read back through the read form (on the tests' window thread).
            Dictionary<string, string> rows = null;
            // Invoke blocks until the form has read and been disposed, so rows is set before the
            // assertion.
            RecordReplayTests.WindowThread.Ui.Invoke((MethodInvoker)(() =>
            {
                using (var form = new AlraLio.FormReadSWConfig())
                {
                    form.Show();
                    form.Clear();
                    All(form).OfType<TextBox>().Single(t => t.Name == "tbBinFile").Text = output;
                    All(form).OfType<Button>().Single(b => b.Name == "btRead").PerformClick();
                    // Column 0 holds the parameter number and column 1 its value; a repeated
                    // number would make ToDictionary throw.
                    rows = All(form).OfType<ListView>().Single().Items.Cast<ListViewItem>()
                        .ToDictionary(i => i.SubItems[0].Text, i => i.SubItems[1].Text);
                }
            }));
            // 102 and 305 come from the file, 134 from the one-parameter write, and 200 and 999
            // are Block's originals.
            Assert.Equal(new Dictionary<string, string> { { "102", "9" }, { "200", "1" }, { "305", "F6" }, { "999", "7" }, { "134", "0B" } }, rows);
        }

        [Fact]
        public void WizardOfAnotherFirmwareVersionIsNotCompatible()
        {
            string wizards = Path.Combine(dir, "Wizards");
            // Three candidates: A_Old gets a valid manifest, B_NoManifest gets none, and C_Broken
            // gets unclosed XML.
            foreach (string name in new[] { "A_Old", "B_NoManifest", "C_Broken" })
            {
                Directory.CreateDirectory(Path.Combine(wizards, name));
            }
            File.WriteAllText(Path.Combine(wizards, "A_Old", "manifest.xml"),
                "<Manifest><Wizard Name=\"Old setup\"/><CompatibleSWVersions><Version>4.5.8</Version><Version>4.5.9</Version></CompatibleSWVersions></Manifest>");
            File.WriteAllText(Path.Combine(wizards, "C_Broken", "manifest.xml"), "<Manifest>");

            // Only the folders with a readable manifest are wizards.
            AManifest old = Assert.Single(ManifestUtils.GetAvailableManifests(wizards));
            // The versions come back in the order the manifest lists them.
            Assert.Equal(new List<string> { "4.5.8", "4.5.9" }, old.GetCompatibleSWVersions);
            // A folder that does not exist gives an empty list, not an exception.
            Assert.Empty(ManifestUtils.GetAvailableManifests(Path.Combine(dir, "none")));

            string bin = MakeImage("new.bin", "BINIMG_4.6.14.1_ARM", Block);
            Assert.False(ManifestUtils.IsCompatibleSWVersion(old, ManifestUtils.GetBinImageSWVersion(bin)));
            Assert.True(ManifestUtils.IsCompatibleSWVersion(old, ManifestUtils.GetBinImageSWVersion(MakeImage("old.bin", "BINIMG_4.5.9_ARM", Block))));

            // An image whose version cannot be told (none, or two) is not known to be compatible.
            Assert.Null(ManifestUtils.GetBinImageSWVersion(MakeImage("nover.bin", null, Block)));
            Assert.Null(ManifestUtils.GetBinImageSWVersion(MakeImage("twice.bin", "BINIMG_4.5.9_ARM\0BINIMG_4.5.8_ARM", Block)));
            // A null version never counts as compatible.
            Assert.False(ManifestUtils.IsCompatibleSWVersion(old, null));
        }

        [Fact]
        public void ConfigurationBlockDecodesIntoTheElements()
        {
            var dmc = new DataModelInterfaceImpl();
            Assert.True(dmc.LoadDataModel(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DataModels", "DataModel_FWCFG_1_0_0.xml")));
            var manager = new FWCfgManager();
            manager.SetDataModelInstance(dmc);

            // CRLF line ends are accepted here and LF ones further down.
            Assert.Equal(FWCfgManager.ConfigBlocks.BOTH_PARTS_RECEIVED, manager.DecodeFwConfigBlock("[PART1]\r\n200=5\r\n[PART2]\r\n303=0,5\r\n305=F6\r\n"));
            Assert.Equal(FWCfgManager.ConfigBlocks.BOTH, manager.GetConfigBlock());
            // Bits by mask and offset; a signed field sign-extended; a float with a decimal comma.
            Assert.Equal(new object[] { 1UL, 0UL, 1UL }, dmc.GetAllElemFromFWParam(200).Select(u => dmc.GetElementValue(u)).ToArray());
            // 305=F6 is 246; as an 8-bit signed field that is 246 - 256 = -10.
            Assert.Equal(-10L, dmc.GetElementValue(UUID.FactoryUUID("UUID_ELEVATION_MASK")));
            // 303=0,5 is read with the comma as the decimal mark, giving 0.5.
            Assert.Equal(0.5, dmc.GetElementValue(UUID.FactoryUUID("UUID_FIX_RATE")));
            Assert.Equal("F6", manager.GetFWParameterValue(305, FWCfgManager.FORMAT.HEXADECIMAL));
            // 999 has no element in this model, so its value reads as empty.
            Assert.Equal("", manager.GetFWParameterValue(999, FWCfgManager.FORMAT.HEXADECIMAL));

            // A value the element refuses (baud code 3 is no rate) is not taken.
            Assert.False(manager.SetFWParamValueAsString(102, "3"));
            Assert.Equal("A", manager.GetFWParameterValue(102, FWCfgManager.FORMAT.HEXADECIMAL));

            // A block with only the first part is reported as such, not as an error.
            Assert.Equal(FWCfgManager.ConfigBlocks.PART1_RECEIVED, manager.DecodeFwConfigBlock("[PART1]\n102=B\n"));
            Assert.Equal(FWCfgManager.ConfigBlocks.UNKNOWN, manager.DecodeFwConfigBlock(""));
            // A line without "=" fails the decode, and GetConfigBlock keeps that last result.
            Assert.Equal(FWCfgManager.ConfigBlocks.ERROR, manager.DecodeFwConfigBlock("[PART1]\nbaud:B\n"));
            Assert.Equal(FWCfgManager.ConfigBlocks.ERROR, manager.GetConfigBlock());
        }

        [Fact]
        public void ImageWithoutRoomOrBlockAndWrongConfigFileAreRefused()
        {
            var engine = new FWConfigEngine();
            string output = Path.Combine(dir, "out.bin");
            var values = new Dictionary<string, string>();

            string noBlock = MakeImage("noblock.bin", "BINIMG_4.6.14.1_ARM", null);
            // Without a marker the engine reports NO_CONFIG_BLOCK, and the manager returns -1.
            Assert.Equal(FWConfigEngine.OPERATION_RESULT.NO_CONFIG_BLOCK, engine.ReadFirwareSettings(noBlock, ref values));
            Assert.Equal(-1, new FWCfgManager().ReadBinImageFwConfig(noBlock));
            Assert.Equal(FWConfigEngine.OPERATION_RESULT.FILE_NOT_FOUND, engine.ReadFirwareSettings(Path.Combine(dir, "missing.bin"), ref values));

            // A block with one part only is not a configuration the wizard starts from.
            Assert.Equal(-1, new FWCfgManager().ReadBinImageFwConfig(MakeImage("half.bin", null, "[PART1]\n102=A\n")));

            // Capacity 40 equals Block.Length, so the padding is empty and 134 has nowhere to go.
            string full = MakeImage("full.bin", null, Block, Block.Length);
            Assert.Equal(FWConfigEngine.OPERATION_RESULT.BLOCK_FULL, engine.WriteFirwareSettings(full, output, "134", 1, 2));
            // A refused write leaves no output file behind.
            Assert.False(File.Exists(output));

            string config = Path.Combine(dir, "bad.txt");
            // One good line and one bad: the whole file is refused and nothing is written.
            File.WriteAllText(config, "102 -> 9\nbaud = 9\n");
            Assert.Equal(FWConfigEngine.OPERATION_RESULT.CONFIG_FILE_ERROR, engine.WriteFirwareSettings(MakeImage("ok.bin", null, Block), output, config));
            Assert.False(File.Exists(output));
        }

        [Fact]
        public void ModifiedParametersBecomeNmeaCommandsAndAPatchFile()
        {
            AManifest manifest = ManifestUtils.GetAvailableManifests(WizardFolder).Single();
            string model = Directory.GetFiles(manifest.WizardDirectory, "DataModel*.xml")[0];
            var dmc = new DataModelInterfaceImpl();
            dmc.LoadDataModel(model);
            var manager = new FWCfgManager();
            manager.SetDataModelInstance(dmc);

            string commands = "";
            // Nothing has been modified yet, so no commands are generated and the call returns
            // false.
            Assert.False(manager.GenerateNMEACommandFile(ref commands, FWCfgManager.OUTPUT_FORMAT.FINAL));

            // The elevation value is given as text and the baud code as ulong, and the element
            // converts each.
            Assert.True(dmc.UpdateElementValue(UUID.FactoryUUID("UUID_ELEVATION_MASK"), "-5"));
            Assert.True(dmc.UpdateElementValue(UUID.FactoryUUID("UUID_NMEA_PORT_BAUDRATE"), 11UL));
            Assert.True(manager.GenerateNMEACommandFile(ref commands, FWCfgManager.OUTPUT_FORMAT.FINAL));
            // 11 is B in hex, and -5 in 8 bits is 256 - 5 = 251 = FB. Each changed parameter gets
            // one SETPAR line, and the commands end with SAVEPAR.
            Assert.Equal("$PSTMSETPAR,1102,B\r\n$PSTMSETPAR,1305,FB\r\n$PSTMSAVEPAR\r\n", commands);
            Assert.True(manager.GenerateNMEACommandFile(ref commands, FWCfgManager.OUTPUT_FORMAT.CMD_FILE_KEY_MCUWS));
            // The MCUWS format appends SRR after the save.
            Assert.EndsWith("$PSTMSAVEPAR\r\n$PSTMSRR\r\n", commands);

            // The patch file, read back as the patch preview does, into a fresh data model.
            string patch = Path.Combine(dir, "patch.xml");
            // The patch file is written with the manifest so it records which configuration it
            // complies with.
            Assert.Equal(FWCfgManager.Result.OK, manager.SaveConfigurationInFile(manifest.ManifestFile, patch));
            var pf = new PatchFileLib.PatchFile();
            pf.ReadPatchFile(patch);
            Assert.Equal(new List<string> { "FWCFG_1_0_0" }, pf.GetCompliantSWCfg);
            var fresh = new DataModelInterfaceImpl();
            fresh.LoadDataModel(model);
            // Every saved UUID value must be accepted again by a freshly loaded model.
            foreach (KeyValuePair<string, object> kp in pf.GetUUIDValues)
            {
                Assert.True(fresh.UpdateElementValue(UUID.FactoryUUID(kp.Key), kp.Value));
            }
            Assert.Equal(-5L, fresh.GetElementValue(UUID.FactoryUUID("UUID_ELEVATION_MASK")));
            Assert.Equal(11UL, fresh.GetElementValue(UUID.FactoryUUID("UUID_NMEA_PORT_BAUDRATE")));

            File.WriteAllText(patch, "<Patch><UUID ID=\"UUID_GPS_ENABLE\" Value=\"1\"/></Patch>");
            // The same content without a CompliantSWCfg entry is rejected with FormatException.
            Assert.Throws<FormatException>(() => new PatchFileLib.PatchFile().ReadPatchFile(patch));
        }

        /// <summary>
        /// The wizard chosen for a device (the chooser's choice, TSession): the receiver stand-in is
        /// asked for its configuration block, the wizard shows its values, and "Send configuration
        /// to the device" sets the changed parameters on the receiver, saved, with the bits that no
        /// field of the wizard shows as the receiver had them.
        /// </summary>
        [Fact]
        public void DeviceWizard_ShowsTheReceiversValuesAndSendsTheChanges()
        {
            // The rig is disposed at the end of the using block, after the finally below has
            // closed the wizard.
            using (var rig = new SessionsTests.Rig("wiz"))
            {
                AManifest manifest = ManifestUtils.GetAvailableManifests(Tools.AppSettings.GetWizardFolder).Single();
                TSession session = null;
                Ui(() =>
                {
                    // Created on the window thread; the Notify call below acts as the user's
                    // choice in the wizard chooser.
                    session = new TSession { _FLPMainDock = new FlowLayoutPanel() };
                    session.DisplayAvailableWizards(null);
                    // the wait for the block goes on on this window thread
                    SynchronizationContext previous = SynchronizationContext.Current;
                    // Waiting for the block from the receiver posts its continuation through the
                    // current context; WindowContext sends it to this thread's message loop. The
                    // previous context is restored right after.
                    SynchronizationContext.SetSynchronizationContext(new WindowContext());
                    session.formWizardChoice.Notify(new WizardInfoEventArgs(manifest.WizardDirectory, manifest.WizardName, rig.Name, null));
                    SynchronizationContext.SetSynchronizationContext(previous);
                    return 0;
                });
                try
                {
                    List<Control> page = null;
                    // Polls for up to 15000 ms until the wizard form exists and shows a combo.
                    // page is reassigned on each poll, so it holds the last control list seen.
                    Assert.True(SessionsTests.WaitFor(() => (page = Ui(() => session.formCfgWizard == null ? new List<Control>() : All(session.formCfgWizard).ToList())).OfType<ComboLayout>().Any(), 15000));
                    // the receiver's values: 57600 baud (102=a), GLONASS without GPS (200=1a)
                    Assert.Equal("57600", Ui(() => page.OfType<ComboLayout>().Single().SelectedItem));
                    Assert.Equal(new[] { false, true }, Ui(() => new[] { "GPS", "GLONASS" }.Select(n => page.OfType<CheckBoxWizard>().Single(c => c.Text.StartsWith(n)).Checked).ToArray()));

                    Ui(() => page.OfType<ComboLayout>().Single().SelectedIndex = 5);
                    Ui(() => page.OfType<CheckBoxWizard>().Single(c => c.Text.StartsWith("Galileo")).Checked = true);
                    foreach (string button in new[] { "Next", "OK", "Send configuration to the device" })
                        Ui(() => { All(session.formCfgWizard).OfType<Button>().First(b => b.Text == button && b.Enabled).PerformClick(); return 0; });
                    // Boxes also presses each box's default button, which lets the send finish.
                    Assert.True(SessionsTests.WaitFor(() => Boxes().Contains("Target updated !"), 10000));
                    // Asks for the NVM value of 102, then waits for the reply sentence carrying
                    // the sent value.
                    Assert.True(GSM.GetProduct(rig.Name).GetNMEAReadCommand(102, ST_Product.STORAGE_TYPE.NVM));
                    Assert.True(SessionsTests.WaitFor(() => SessionsTests.Has(rig.Sentences, "$PSTMSETPAR,3102,b"), 5000));
                    Assert.True(GSM.GetProduct(rig.Name).GetNMEAReadCommand(200, ST_Product.STORAGE_TYPE.NVM));
                    Assert.True(SessionsTests.WaitFor(() => SessionsTests.Has(rig.Sentences, "$PSTMSETPAR,3200,1e"), 5000));
                }
                finally
                {
                    // The null check covers a wizard form that never opened.
                    Ui(() => { session.formCfgWizard?.Dispose(); return 0; });
                }
            }
        }

        /// <summary>
        /// A patch sent to the receiver stand-in from the patch preview (SEND): its parameter set,
        /// saved and the receiver restarted on it, the send ends in "Target updated".
        /// </summary>
        [Fact]
        public void PatchPreview_SendToTheReceiver_EndsInTargetUpdated()
        {
            using (var rig = new SessionsTests.Rig("patch"))
            {
                string patch = Path.Combine(dir, "patch.xml");
                // A minimal patch: the compliance entry that PatchFile requires, and one UUID
                // value.
                File.WriteAllText(patch, "<Patch><CompliantSWCfg>FWCFG_1_0_0</CompliantSWCfg><UUID ID=\"UUID_ELEVATION_MASK\" Value=\"-5\"/></Patch>");
                // The form is created and shown on the window thread, and the form object is
                // returned to the test.
                FormDataModelPreview preview = Ui(() => { var f = new FormDataModelPreview(patch, rig.Name, "patch"); f.Show(); return f; });
                try
                {
                    Ui(() => { All(preview).OfType<Button>().First(b => b.Text == "SEND").PerformClick(); return 0; });
                    var boxes = new List<string>();
                    // Boxes are gathered until at least one appears, and the assertion then
                    // requires exactly that one text.
                    Assert.True(SessionsTests.WaitFor(() => { boxes.AddRange(Boxes()); return boxes.Count > 0; }, 15000));
                    Assert.Equal(new[] { "Target updated" }, boxes);
                    // saved, and the current value after the restart is the saved one
                    Assert.True(GSM.GetProduct(rig.Name).GetNMEAReadCommand(305, ST_Product.STORAGE_TYPE.CURRENT));
                    Assert.True(SessionsTests.WaitFor(() => SessionsTests.Has(rig.Sentences, "$PSTMSETPAR,1305,fb"), 5000));
                }
                finally
                {
                    Ui(() => { preview.Dispose(); return 0; });
                }
            }
        }

        /// <summary>
        /// The FW configuration panel (TSession.FormFWConfigLoad, behind the FW_CONFIG gate) reads
        /// the current, default and NVM configurations of the receiver stand-in through the data
        /// model and writes the reports: the current parameter changed before is the one reported.
        /// </summary>
        [Fact]
        public void FWConfigPanel_ReadsTheReceiversConfigurationsAndWritesTheReports()
        {
            // With the gate closed, the panel is reached through TSession directly.
            Assert.False(LicenseFeatures.IsFeatureAvailable(LicenseFeatures.FEATURES.FW_CONFIG));
            using (var rig = new SessionsTests.Rig("panel"))
            {
                // The user settings are redirected to the test folder and restored in finally.
                string reports = Tools.AppSettings.Settings.User.FWSReportConfigPath, patches = Tools.AppSettings.Settings.User.FWConfigPath;
                Tools.AppSettings.Settings.User.FWSReportConfigPath = dir;
                Tools.AppSettings.Settings.User.FWConfigPath = dir;
                string model = Path.Combine(Tools.AppSettings.GetWizardFolder, "ReceiverSetup", "DataModel_FWCFG_1_0_0.xml");
                // Waits for the first GGA sentence so the receiver is talking before commands are
                // sent.
                Assert.True(SessionsTests.WaitFor(() => SessionsTests.Has(rig.Sentences, "$GPGGA,"), 5000));
                // Changes 102 on the receiver so the current configuration differs from the others
                // in one parameter.
                Assert.True(GSM.GetProduct(rig.Name).SendCtrlCommand("$PSTMSETPAR,1102,b\n"));
                Assert.True(SessionsTests.WaitFor(() => SessionsTests.Has(rig.Sentences, "$PSTMSETPAROK,1102"), 5000));
                TSession session = Ui(() => new TSession { _FLPMainDock = new FlowLayoutPanel() });
                // BeginInvoke because the call opens a file dialog; Invoke would block the test
                // thread on it.
                RecordReplayTests.WindowThread.Ui.BeginInvoke((MethodInvoker)(() => session.FormFWConfigLoad(true, null)));
                Assert.True(SessionsTests.WaitFor(() => Ui(() => FactorySettingsTests.FillFileDialog("Select the firmware data model", "Open", model)), 10000));
                try
                {
                    Assert.True(SessionsTests.WaitFor(() => Ui(() => session.formFWconfig != null), 5000));
                    Ui(() =>
                    {
                        // The receiver is chosen by its rig name in the panel's only combo.
                        All(session.formFWconfig).OfType<ComboBox>().Single().SelectedItem = rig.Name;
                        All(session.formFWconfig).OfType<Button>().Single(b => b.Text == "Read settings").PerformClick();
                        return 0;
                    });
                    // the text patch of the parameters that differ, written before the modified report
                    Assert.True(SessionsTests.WaitFor(() => File.Exists(Path.Combine(dir, "ModifiedReport_.html")), 20000));
                    Assert.Equal("102 -> B", File.ReadAllText(Path.Combine(dir, "ModifiedReport_.txt")).Trim());
                    Assert.Contains("<th>Current</th><th>Default</th><th>NVM</th>", File.ReadAllText(Path.Combine(dir, "GlobalReport_.html")));
                    // each image's text report holds its own values
                    Assert.Contains("102 -> B", File.ReadAllText(Path.Combine(dir, "Current_.txt")));
                    Assert.DoesNotContain("102 -> B", File.ReadAllText(Path.Combine(dir, "Default_.txt")));

                    // a panel first made hidden, then shown and closed by the user, is made anew
                    // when asked for again
                    Ui(() => { session.formFWconfig.Close(); return 0; });
                    Exception load = null;
                    // Catches any exception from the load into load so the test thread can assert
                    // on it.
                    MethodInvoker show = () => { try { session.FormFWConfigLoad(true, null); } catch (Exception e) { load = e; } };
                    // false makes the panel hidden; it still asks for the data model first.
                    RecordReplayTests.WindowThread.Ui.BeginInvoke((MethodInvoker)(() => session.FormFWConfigLoad(false, null)));
                    Assert.True(SessionsTests.WaitFor(() => Ui(() => FactorySettingsTests.FillFileDialog("Select the firmware data model", "Open", model)), 10000));
                    Assert.True(SessionsTests.WaitFor(() => Ui(() => session.formFWconfig != null), 5000));
                    // Invoke here: the call must return without a dialog and show the hidden
                    // panel, or the test thread would block.
                    RecordReplayTests.WindowThread.Ui.Invoke(show);
                    Assert.Null(load);
                    FormFWConfig hidden = Ui(() => session.formFWconfig);
                    Assert.True(Ui(() => hidden.Visible));
                    Ui(() => { hidden.Close(); return 0; });
                    // Posted, because after the close a new dialog is expected.
                    RecordReplayTests.WindowThread.Ui.BeginInvoke(show);
                    // The poll also stops early if the load threw.
                    Assert.True(SessionsTests.WaitFor(() => load != null || Ui(() => FactorySettingsTests.FillFileDialog("Select the firmware data model", "Open", model)), 10000));
                    Assert.Null(load);
                    Assert.True(SessionsTests.WaitFor(() => Ui(() => session.formFWconfig != null && session.formFWconfig.Visible), 5000));
                    // A new panel must replace the closed one.
                    Assert.NotSame(hidden, Ui(() => session.formFWconfig));
                }
                finally
                {
                    // Answers any boxes still open so they do not block later tests.
                    Boxes();
                    Ui(() => { session.formFWconfig?.Dispose(); return 0; });
                    Tools.AppSettings.Settings.User.FWSReportConfigPath = reports;
                    Tools.AppSettings.Settings.User.FWConfigPath = patches;
                }
            }
        }

        /// <summary>
        /// A command file sent to the receiver stand-in (SendCmd_Worker), stopped while the job waits
        /// for an answer that does not come: the job has ended, aborted, when Stop returns.
        /// </summary>
        [Fact]
        public void CommandFileSend_StoppedWhileWaiting_HasEndedWhenStopReturns()
        {
            using (var rig = new SessionsTests.Rig("send"))
            {
                string file = Path.Combine(dir, "commands.txt");
                // An unknown command, so no answer comes and the job stays waiting.
                File.WriteAllText(file, "$PSTMNOSUCHCOMMAND,1\n");   // the receiver ignores it
                var worker = new AlraLio.Utils.SendCmd_Worker(rig.Name, file);
                bool sent = false;
                var errors = new List<string>();
                // The flag is set once the job reports that sending has started, so Stop lands
                // while it waits.
                worker.OnUpdate += (task, text) => { if (text.StartsWith("Start sending")) sent = true; };
                // OnError may run on the worker's thread, so the list is locked.
                worker.OnError += (task, text, ex) => { lock (errors) errors.Add(text); };
                worker.Start();
                Assert.True(SessionsTests.WaitFor(() => sent, 5000));
                worker.Stop();
                // Checked without waiting: Stop has to return only after the job has reported the
                // abort.
                lock (errors) Assert.Contains("Operation aborted", errors);
            }
        }

        static T Ui<T>(Func<T> function)
        {
            // Filled by the delegate on the window thread; Invoke returns only after the delegate
            // has run.
            T result = default(T);
            RecordReplayTests.WindowThread.Ui.Invoke((MethodInvoker)(() => result = function()));
            return result;
        }

        /// <summary> The texts of the open message boxes, each answered with its default button </summary>
        static List<string> Boxes()
        {
            // Lists the message box forms whose handles exist on the window thread, then handles
            // each one on the calling thread.
            return Ui(() => Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.IsHandleCreated).ToList()).Select(box =>
            {
                // Posted rather than invoked, so the box is answered on its own thread without the
                // test waiting for it to close.
                box.BeginInvoke(new Action(() => ((IButtonControl)box.AcceptButton).PerformClick()));
                // The box's text is read from its private msgbox_text field by reflection.
                return (string)box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(box);
            }).ToList();
        }

        /// <summary> Posts to the tests' window thread (Mono's own context may post to a thread without a loop) </summary>
        class WindowContext : SynchronizationContext
        {
            /// <summary>
            /// Only Post is routed; Send keeps the base behaviour.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state) { RecordReplayTests.WindowThread.Ui.BeginInvoke(d, state); }
        }
    }
}
