/*
 * Drives Flasher.FlashBridge in two ways: through the loader and upgrade windows, whose private
 * port, binary and bridge fields are reached by reflection before their START handler is invoked
 * on the shared window thread, and directly through its Teseo2 load call. Either way the bridge's
 * LoadProgress callbacks are gathered into Report lists, and a wait handle is set on the report
 * that ends the operation: an ERROR or ABORTED state, or the expected final state on the item that
 * closes the run. Each test writes a seeded random image into a fresh temporary folder and, where
 * a receiver is wanted, starts receiver.py with python3 and stops it with SIGTERM afterwards.
 * Outcomes are checked against the report sequence and, for a successful load, against the bytes
 * the receiver wrote to its flash file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using AlraLio.Forms;
using Flasher;
using Xunit;

namespace AlraLio.Tests
{
    /// <summary>
    /// Firmware flashing of 010_AlraLio: Flasher.FlashBridge driven as the loader and upgrade
    /// windows drive it, through the programmer library (its stand-in, stubs/TeseoProgrammer), to the
    /// receiver stand-in (stubs/receiver/receiver.py) on a pseudo-terminal.
    /// </summary>
    public class FlashingTests
    {
        /// <summary>
        /// One LoadProgress callback as received: the item it concerns, its state and the progress
        /// value that came with it.
        /// </summary>
        class Report
        {
            public FlashBridge.STATUS_ITEM Item;
            public FlashBridge.STATUS_STATE State;
            public int Progress;
        }

        [Fact]
        public void LoaderWindow_LoadsTheFirmwareWithProgressToComplete()
        {
            // The Teseo III X-Loader window, its START button on a 40000-byte binary (SQI flash,
            // the default): the program area is erased, the image goes in 16 KiB blocks.
            string dir = TempDir();
            string link = Path.Combine(dir, "tty");
            string flash = Path.Combine(dir, "flash.bin");
            byte[] image = Image(dir, 40000);
            // StartReceiver returns only after the receiver printed its ready line, so the link
            // exists before the window opens the port.
            Process receiver = StartReceiver("--link \"" + link + "\" --flash \"" + flash + "\"");
            try
            {
                AlraLio.AppSession.Factory();
                // The fields are looked up on FormLoader rather than on the window's own class,
                // because GetField with NonPublic finds private fields only on the type that
                // declares them. The binary goes in through the constructor, so no binary argument
                // is passed, and with final OK the run ends on COMPLETE.
                List<Report> reports = RunWindow(() => new FormLoaderTeseoIII(FlashBridge.TARGET.TARGET_TESEO_III_TLF, new List<string> { link },
                    new List<string> { "115200" }, false, Path.Combine(dir, "fw.bin")), typeof(FormLoader), link, FlashBridge.STATUS_STATE.OK);
                // one report per acknowledged 16 KiB block: 40 %, 81 %, 100 %
                Assert.Equal(new[] { 40, 81, 100 }, reports.FindAll(r => r.State == FlashBridge.STATUS_STATE.IN_PROGRESS && r.Item == FlashBridge.STATUS_ITEM.COMPLETE).ConvertAll(r => r.Progress).ToArray());
                // The expected percentages are 16384 and 32768 of 40000 bytes, 40.96 and 81.92,
                // truncated; the flash file must then equal the 40000 generated bytes.
                Assert.Equal(image, File.ReadAllBytes(flash));
            }
            finally
            {
                StopReceiver(receiver);
            }
        }

        [Fact]
        public void UpgradeWindow_AnnouncesTheUpgradeAndEndsWithTheReset()
        {
            // The STA808x/9x upgrade window, its START button: the receiver runs its firmware
            // (NMEA), the library sends $PSTMFWUPGRADE first and reports SUCCESS states, the last
            // one RESET_AFTER.
            string dir = TempDir();
            string link = Path.Combine(dir, "tty");
            string flash = Path.Combine(dir, "flash.bin");
            byte[] image = Image(dir, 20000);
            Process receiver = StartReceiver("--link \"" + link + "\" --flash \"" + flash + "\"");
            try
            {
                AlraLio.AppSession.Factory();
                // Fails early, before any window opens, when the programming library in the output
                // folder is missing or refused by CheckLibrary.
                Assert.True(FlashBridge.CheckLibrary(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FlashBridge.LIBRARY_NAME)));
                List<string> bauds = new List<string> { "115200" };
                // One baud list serves all three baud arguments. The binary is handed to
                // RunWindow, which sets it once the window is shown, and the run ends on
                // RESET_AFTER in state SUCCESS.
                List<Report> reports = RunWindow(() => new FormFirmwareUpgrade(bauds, bauds, bauds, false, ""), typeof(FormFirmwareUpgrade), link,
                    FlashBridge.STATUS_STATE.SUCCESS, Path.Combine(dir, "fw.bin"));
                Assert.Equal(FlashBridge.STATUS_ITEM.RESET_AFTER, reports[reports.Count - 1].Item);
                // COMPLETE at 100 % arrives in state RUNNING here, which is why a SUCCESS run does
                // not end on COMPLETE.
                Assert.Contains(reports, r => r.Item == FlashBridge.STATUS_ITEM.COMPLETE && r.State == FlashBridge.STATUS_STATE.RUNNING && r.Progress == 100);
                Assert.Equal(image, File.ReadAllBytes(flash));
            }
            finally
            {
                StopReceiver(receiver);
            }
        }

        /// <summary>
        /// Makes the window on the tests' window thread, picks the port (and the binary, set once
        /// shown: the upgrade window binds its box to the settings), clicks START and waits (30 s at
        /// most) for the report that ends the operation, in the final state; the window then shows
        /// "Done". An error box the window opens is answered, so it cannot hold the run.
        /// </summary>
        static List<Report> RunWindow(Func<Form> make, Type formClass, string port, FlashBridge.STATUS_STATE final, string binary = null)
        {
            // Every window of the test run lives on one window thread owned by RecordReplayTests,
            // so each touch of the window below goes through Invoke on it.
            Control ui = RecordReplayTests.WindowThread.Ui;
            List<Report> reports = new List<Report>();
            ManualResetEvent done = new ManualResetEvent(false);
            Form form = null;
            try
            {
                ui.Invoke((MethodInvoker)(() =>
                {
                    form = make();
                    form.Show();
                    if (binary != null)
                        Field<TextBox>(form, formClass, "TB_BINARY").Text = binary;
                    Field<ComboBox>(form, formClass, "CB_PORT").Text = port;
                    // Subscribed before START is clicked so no report is missed; the list is
                    // locked because the test thread reads it while reports may still arrive.
                    Field<FlashBridge>(form, formClass, "FFB").LoadProgress += (item, state, progress) =>
                    {
                        lock (reports)
                            reports.Add(new Report { Item = item, State = state, Progress = progress });
                        // Ends on ERROR, ABORTED or ABORT whatever the item, on RESET_AFTER in the
                        // final state, or on COMPLETE only when the final state is OK. So for the
                        // loader a COMPLETE/OK report ends the wait, and for the upgrade only
                        // RESET_AFTER/SUCCESS does.
                        if (state == FlashBridge.STATUS_STATE.ERROR || state == FlashBridge.STATUS_STATE.ABORTED || state == FlashBridge.STATUS_STATE.ABORT
                            || (state == final && (item == FlashBridge.STATUS_ITEM.RESET_AFTER || (item == FlashBridge.STATUS_ITEM.COMPLETE && final == FlashBridge.STATUS_STATE.OK))))
                            done.Set();
                    };
                    // BT_START_Click is called directly, with the window as sender, as a click on
                    // START would call it.
                    formClass.GetMethod("BT_START_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { form, EventArgs.Empty });
                }));
                Stopwatch watch = Stopwatch.StartNew();
                // Waits in 100 ms slices for at most 30 s, answering any message box between
                // slices so a box the window opens cannot hold up the operation.
                while (!done.WaitOne(100) && watch.ElapsedMilliseconds < 30000)
                    ui.Invoke((MethodInvoker)AnswerBoxes);
                // WaitOne(0) only tests the handle: a loop that stopped on the 30 s limit leaves
                // it unset and fails here.
                Assert.True(done.WaitOne(0), "the operation did not end");
                string status = null;
                // The status box turns to Done some time after the last report, so it is read up
                // to 50 times 100 ms apart, about 5 s, answering boxes each time.
                for (int i = 0; i < 50 && status != "Done"; i++)
                {
                    ui.Invoke((MethodInvoker)(() =>
                    {
                        AnswerBoxes();
                        status = Field<TextBox>(form, formClass, "TB_STATUS").Text;
                    }));
                    Thread.Sleep(100);
                }
                // Late reports may still be appended, hence the lock; a copy is returned so later
                // callbacks cannot change what the caller checks.
                lock (reports)
                {
                    Assert.Equal(final, reports[reports.Count - 1].State);
                    Assert.Equal("Done", status);
                    return new List<Report>(reports);
                }
            }
            finally
            {
                // Runs even after a failed assertion: open boxes are answered and the window is
                // disposed on its own thread, so the shared window thread is left without it for
                // the next test.
                ui.Invoke((MethodInvoker)(() =>
                {
                    AnswerBoxes();
                    if (form != null)
                        form.Dispose();
                }));
            }
        }

        /// <summary> Answers the message boxes open on the window thread (their default button) </summary>
        static void AnswerBoxes()
        {
            // Message boxes are found by class name among the open forms, and only those with a
            // handle can take BeginInvoke. ToList copies the set first because closing boxes
            // changes OpenForms; each click on the accept button is queued rather than run here.
            foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.IsHandleCreated).ToList())
                box.BeginInvoke(new Action(() => ((IButtonControl)box.AcceptButton).PerformClick()));
        }

        /// <summary>
        /// Reads a private instance field declared on formClass; a name not declared there makes
        /// GetField return null and the call throw.
        /// </summary>
        static T Field<T>(Form form, Type formClass, string name)
        {
            return (T)formClass.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        [Fact]
        public void Load_TimesOutWhenNothingAnswers()
        {
            // A line with nobody on its other end: the synchronisation gets no answer.
            string dir = TempDir();
            string link = Path.Combine(dir, "tty");
            Image(dir, 1000);
            // socat joins two pseudo-terminals, one reached through link and the other through
            // other; nothing reads the other end, so nothing the bridge sends is answered.
            Process socat = Process.Start(new ProcessStartInfo("socat",
                "pty,raw,echo=0,link=\"" + link + "\" pty,raw,echo=0,link=\"" + Path.Combine(dir, "other") + "\"") { UseShellExecute = false });
            try
            {
                // socat makes the link on its own time: up to 100 checks 50 ms apart, about 5 s.
                for (int i = 0; i < 100 && !File.Exists(link); i++)
                    Thread.Sleep(50);
                FlashBridge bridge = new FlashBridge();
                // Run ends on the first ERROR report, so the item checked next is the one the
                // failure came on.
                List<Report> reports = Run(bridge, () => Load(bridge, Path.Combine(dir, "fw.bin"), link), FlashBridge.STATUS_STATE.ERROR);
                Assert.Equal(FlashBridge.STATUS_ITEM.TIMEOUT, reports[reports.Count - 1].Item);
            }
            finally
            {
                // socat is killed outright and waited for, with no SIGTERM step.
                socat.Kill();
                socat.WaitForExit();
            }
        }

        [Fact]
        public void Load_FailsOnAMissingFileOrPortOrABadCrc()
        {
            string dir = TempDir();
            string link = Path.Combine(dir, "tty");
            Image(dir, 20000);
            // One bridge serves all three loads; Run pauses after each so the next one may start.
            FlashBridge bridge = new FlashBridge();

            // none.bin was never written, so the load must fail on ERROR_INVALID_PARAM.
            List<Report> noFile = Run(bridge, () => Load(bridge, Path.Combine(dir, "none.bin"), link), FlashBridge.STATUS_STATE.ERROR);
            Assert.Equal(FlashBridge.STATUS_ITEM.ERROR_INVALID_PARAM, noFile[noFile.Count - 1].Item);

            // fw.bin exists now, but no receiver has made the link yet, so opening the port fails
            // and the error comes on SET.
            List<Report> noPort = Run(bridge, () => Load(bridge, Path.Combine(dir, "fw.bin"), link), FlashBridge.STATUS_STATE.ERROR);
            Assert.Equal(FlashBridge.STATUS_ITEM.SET, noPort[noPort.Count - 1].Item);

            // A byte changed on the line: the receiver refuses the image's CRC.
            Process receiver = StartReceiver("--link \"" + link + "\" --mode upgrade --corrupt 100");
            try
            {
                // This time the transfer runs and the error comes at the end, on COMPLETE, not on
                // SET or TIMEOUT.
                List<Report> badCrc = Run(bridge, () => Load(bridge, Path.Combine(dir, "fw.bin"), link), FlashBridge.STATUS_STATE.ERROR);
                Assert.Equal(FlashBridge.STATUS_ITEM.COMPLETE, badCrc[badCrc.Count - 1].Item);
            }
            finally
            {
                StopReceiver(receiver);
            }
        }

        /// <summary>
        /// Starts a load of file to port at 115200 baud with one fixed set of options shared by the
        /// three Load tests. It returns the bridge's start code, which Run requires to be 0; the
        /// outcome arrives later through LoadProgress.
        /// </summary>
        static int Load(FlashBridge bridge, string file, string port)
        {
            return bridge.Teseo2(file, "", port, 115200, (int)FlashBridge.CMD.LOAD, 0x20000000, 0,
                (int)FlashBridge.MEMORY_TYPE.NOR_SPI, 0, 0x100000, 1024 * 1024, false, true, false, false, true);
        }

        /// <summary>
        /// Starts the operation (0 when it started) and collects the reports up to the first one in
        /// the final state (OK/SUCCESS or ERROR) of the item that ends it
        /// </summary>
        static List<Report> Run(FlashBridge bridge, Func<int> start, FlashBridge.STATUS_STATE final)
        {
            List<Report> reports = new List<Report>();
            ManualResetEvent done = new ManualResetEvent(false);
            // Ends on ERROR or ABORTED, or in the final state on COMPLETE or RESET_AFTER, except
            // that COMPLETE does not end a SUCCESS run. With final ERROR, the first ERROR report
            // ends the wait whatever its item.
            FlashBridge.LoadProgressHandler handler = (item, state, progress) =>
            {
                lock (reports)
                    reports.Add(new Report { Item = item, State = state, Progress = progress });
                bool end = state == FlashBridge.STATUS_STATE.ERROR || state == FlashBridge.STATUS_STATE.ABORTED
                    || (state == final && (item == FlashBridge.STATUS_ITEM.COMPLETE || item == FlashBridge.STATUS_ITEM.RESET_AFTER)
                        && !(final == FlashBridge.STATUS_STATE.SUCCESS && item == FlashBridge.STATUS_ITEM.COMPLETE));
                if (end)
                    done.Set();
            };
            // Added before start and removed in finally, so a later Run on the same bridge does
            // not feed this list.
            bridge.LoadProgress += handler;
            try
            {
                Assert.Equal(0, start());
                Assert.True(done.WaitOne(30000), "the operation did not end");
                // the library lets the next operation start once it returned
                Thread.Sleep(200);
            }
            finally
            {
                bridge.LoadProgress -= handler;
            }
            // Read after the handler is removed, so the list no longer grows; the last report must
            // carry the final state.
            Assert.Equal(final, reports[reports.Count - 1].State);
            return reports;
        }

        static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "flashing-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Random is seeded with the size, so a given size always gives the same bytes; the file is
        /// always fw.bin in dir, the name the tests pass on.
        /// </summary>
        static byte[] Image(string dir, int size)
        {
            byte[] image = new byte[size];
            new Random(size).NextBytes(image);
            File.WriteAllBytes(Path.Combine(dir, "fw.bin"), image);
            return image;
        }

        static Process StartReceiver(string arguments)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the output folder, one parent at a time, to the first folder that
            // holds stubs/receiver/receiver.py.
            while (!File.Exists(Path.Combine(dir, "stubs", "receiver", "receiver.py")))
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            ProcessStartInfo info = new ProcessStartInfo("python3",
                "\"" + Path.Combine(dir, "stubs", "receiver", "receiver.py") + "\" " + arguments);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            Process receiver = Process.Start(info);
            // ReadLine blocks until the receiver prints its first line; it must start with ready,
            // so the port exists once this returns.
            Assert.StartsWith("ready ", receiver.StandardOutput.ReadLine());
            return receiver;
        }

        static void StopReceiver(Process receiver)
        {
            // SIGTERM is sent first through the kill command; a receiver still running 5 s later
            // is killed outright.
            Process.Start("kill", "-TERM " + receiver.Id).WaitForExit();
            if (!receiver.WaitForExit(5000))
                receiver.Kill();
        }
    }
}
