using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using FWUpgrade;
using Xunit;

namespace AlraLio.Tests
{
    /// <summary>
    /// The firmware upgrade of 009_FWUpgrade, run by MainForm's own Start handler and worker
    /// against the receiver stand-in (stubs/receiver/receiver.py) on a pseudo-terminal.
    /// </summary>
    public class FWUpgradeTests
    {
        [Fact]
        public void Upgrade_WritesTheImageToTheReceiver()
        {
            // 40000 bytes: two full 16 KiB blocks and one of 7232, with both erases on the way.
            RunResult run = Upgrade(40000, false, true, null);
            Assert.Null(run.Error);
            Assert.Equal("Device successfully programmed!", run.Result);
            Assert.Equal(run.Image, run.Flash);
        }

        [Fact]
        public void Upgrade_FailsWhenTheReceivedImageDoesNotMatchTheCrc()
        {
            // A byte changed on the line: the receiver's CRC over what it got differs from the
            // CRC sent in the options (program-only run, no erase waits).
            RunResult run = Upgrade(20000, true, false, "--corrupt=100");
            Assert.NotNull(run.Error);
            Assert.Equal("Error: CRC check failed", run.Error.Message);
        }

        class RunResult
        {
            public Exception Error;
            public string Result;
            public byte[] Image;
            public byte[] Flash;
        }

        static RunResult Upgrade(int size, bool programOnly, bool eraseNvm, string receiverOption)
        {
            string dir = Path.Combine(Path.GetTempPath(), "fwupgrade-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            RunResult run = new RunResult();
            string flash = Path.Combine(dir, "flash.bin");
            string link = Path.Combine(dir, "ttyFW0");
            // The image has a folder of its own: under Mono the form's file watcher reports a
            // change of any file in the image's folder (the flash file here) and reloads the image.
            Directory.CreateDirectory(Path.Combine(dir, "image"));
            string imageFile = Path.Combine(dir, "image", "image.bin");
            run.Image = new byte[size];
            new Random(size).NextBytes(run.Image);
            File.WriteAllBytes(imageFile, run.Image);

            Process receiver = StartReceiver(link, flash, receiverOption);
            SynchronizationContext previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            try
            {
                using (MainForm form = new MainForm())
                {
                    // What the user does: load the image, pick the port and options, press Start.
                    Assert.True((bool)Call(form, "loadBinaryImageFile", imageFile));
                    Set(form, "fileName", imageFile);
                    ComboBox port = Get<ComboBox>(form, "outputPort_comboBox");
                    port.Items.Add(link);
                    port.SelectedItem = link;
                    Get<ComboBox>(form, "nmeaBaudRate_comboBox").SelectedItem = "Auto";
                    Get<ComboBox>(form, "baudRate_comboBox").SelectedItem = "921600";
                    Get<CheckBox>(form, "recovery_checkBox").Checked = false;
                    Get<CheckBox>(form, "programOnly_checkBox").Checked = programOnly;
                    Get<CheckBox>(form, "eraseNvm_checkBox").Checked = eraseNvm;

                    // The worker's own completion handler ends in a message box: take its outcome
                    // here instead.
                    BackgroundWorker worker = Get<BackgroundWorker>(form, "uart_backgroundWorker");
                    EventInfo completed = typeof(BackgroundWorker).GetEvent("RunWorkerCompleted");
                    completed.RemoveEventHandler(worker, Delegate.CreateDelegate(typeof(RunWorkerCompletedEventHandler), form, "uart_backgroundWorker_RunWorkerCompleted"));
                    bool done = false;
                    worker.RunWorkerCompleted += (s, e) =>
                    {
                        run.Error = e.Error;
                        run.Result = e.Error == null ? (string)e.Result : null;
                        done = true;
                    };

                    form.upgrade_button_Click(form, EventArgs.Empty);
                    Assert.True(worker.IsBusy, "the upgrade did not start");
                    Stopwatch sw = Stopwatch.StartNew();
                    while (!done && sw.Elapsed < TimeSpan.FromSeconds(60))
                    {
                        Application.DoEvents();
                        Thread.Sleep(10);
                    }
                    Assert.True(done, "the upgrade did not end");
                }
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
                StopReceiver(receiver);
                if (File.Exists(flash))
                {
                    run.Flash = File.ReadAllBytes(flash);
                }
                Directory.Delete(dir, true);
            }
            return run;
        }

        static Process StartReceiver(string link, string flash, string option)
        {
            string script = Path.Combine(RepositoryRoot(), "stubs", "receiver", "receiver.py");
            ProcessStartInfo info = new ProcessStartInfo("python3",
                string.Format("\"{0}\" --link \"{1}\" --flash \"{2}\" {3}", script, link, flash, option ?? ""));
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            Process receiver = Process.Start(info);
            string ready = receiver.StandardOutput.ReadLine();
            Assert.Equal("ready " + link, ready);
            return receiver;
        }

        static void StopReceiver(Process receiver)
        {
            // SIGTERM lets it stop socat and remove the link.
            Process.Start("kill", "-TERM " + receiver.Id).WaitForExit();
            if (!receiver.WaitForExit(5000))
            {
                receiver.Kill();
            }
        }

        static string RepositoryRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (dir != null && !File.Exists(Path.Combine(dir, "stubs", "receiver", "receiver.py")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            }
            Assert.NotNull(dir);
            return dir;
        }

        static T Get<T>(MainForm form, string field)
        {
            return (T)typeof(MainForm).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        static void Set(MainForm form, string field, object value)
        {
            typeof(MainForm).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, value);
        }

        static object Call(MainForm form, string method, params object[] args)
        {
            return typeof(MainForm).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, args);
        }
    }
}
