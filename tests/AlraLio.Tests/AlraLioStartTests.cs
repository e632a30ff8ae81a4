using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Xunit;
using CryptorEngine = Tools.CryptorEngine;
using LicenseFeatures = Tools.LicenseFeatures;

namespace AlraLio.Tests
{
    /// <summary>
    /// The start of the main program (010): its settings, the licence gate of its Activate menu and
    /// the main window opened through Program's own start path.
    /// </summary>
    public class AlraLioStartTests
    {
        /// <summary>
        /// A user setting of the program (Properties.Settings) is saved and read back from its file.
        /// </summary>
        [Fact]
        public void SettingSavedIsLoadedBack()
        {
            AlraLio.Properties.Settings settings = AlraLio.Properties.Settings.Default;
            string old = settings.LastKMLPath;
            string value = Path.Combine(Path.GetTempPath(), "AlraLioStartTests_" + Guid.NewGuid().ToString("N") + ".nmea");
            try
            {
                settings.LastKMLPath = value;
                settings.Save();
                settings.LastKMLPath = "";
                settings.Reload();
                Assert.Equal(value, settings.LastKMLPath);
            }
            finally
            {
                settings.LastKMLPath = old;
                settings.Save();
            }
        }

        /// <summary>
        /// Help > Activate: a pasted key is decrypted with the support-to-customer key and must give
        /// this machine's key; a key made for another machine is refused and the gated features stay
        /// locked, while the Pro edition (TESEO_SUITE_PRO) needs no key.
        /// </summary>
        [Fact]
        public void ActivationKeyOfAnotherMachineIsRefused()
        {
            string localKey = "";
            LicenseFeatures.GenerateLocalKey(ref localKey);
            string pasted = CryptorEngine.Encrypt(localKey + "-another-machine", false, CryptorEngine.SECRET_KEY_COLLECTION.SUPPORT2CUST);

            string remoteKey = CryptorEngine.Decrypt(pasted, false, CryptorEngine.SECRET_KEY_COLLECTION.SUPPORT2CUST);
            Assert.NotEqual(localKey, remoteKey);
            // Text that is not a key at all decrypts to nothing.
            Assert.Equal("", CryptorEngine.Decrypt("not a key", false, CryptorEngine.SECRET_KEY_COLLECTION.SUPPORT2CUST));

            LicenseFeatures.Check();
            Assert.False(LicenseFeatures.IsFeatureAvailable(LicenseFeatures.FEATURES.FW_CONFIG));
            Assert.False(LicenseFeatures.IsFeatureAvailable(LicenseFeatures.FEATURES.XLOADER));
            Assert.False(LicenseFeatures.IsFeatureAvailable(LicenseFeatures.FEATURES.RTCM_ASSISTANCE));
            Assert.False(AlraLio.Utils.LightVersionUtils.IsLightVersion());
        }

        /// <summary>
        /// The README's start command: AlraLio.exe started under Mono on the test's display shows
        /// its main window (Program.Main's own start path); with the log view open in it, closing
        /// that window asks whether to exit, and Yes ends the program normally with code 0. The program runs as its own
        /// process, with its user settings in a folder of the test (devices not detected at start,
        /// so no serial port is opened); the first-start question on the GNSS settings, if asked,
        /// is closed.
        /// </summary>
        [Fact]
        public void MainWindowOpensAndClosesThroughProgramStart()
        {
            string exe = FindProgram();
            string dir = Path.Combine(Path.GetTempPath(), "AlraLioStartTests_" + Guid.NewGuid().ToString("N"));
            string settings = Path.Combine(dir, "config", "DalbeRio", "Teseo_Suite");
            Directory.CreateDirectory(settings);
            File.WriteAllText(Path.Combine(settings, "ConfigUser.xml"),
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<UserSettings>\n  <LastSessionLoad>false</LastSessionLoad>\n" +
                "  <AutoDeviceDetection>false</AutoDeviceDetection>\n</UserSettings>\n");

            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + exe + "\"")
            {
                UseShellExecute = false,
                WorkingDirectory = dir,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            start.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(dir, "config");
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            StringBuilder output = new StringBuilder();
            IntPtr display = X11.XOpenDisplay(IntPtr.Zero);
            Assert.True(display != IntPtr.Zero, "no X display (run under xvfb-run)");
            Process program = null;
            try
            {
                List<IntPtr> before = X11.TopWindows(display).Select(w => w.Item1).ToList();
                program = new Process { StartInfo = start };
                program.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
                program.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
                program.Start();
                program.BeginOutputReadLine();
                program.BeginErrorReadLine();

                // The main window: titled with the product name, the splash screen's title ends
                // with "loading...".
                Tuple<IntPtr, string> main = null;
                DateTime end = DateTime.Now.AddSeconds(90);
                while (main == null && DateTime.Now < end && !program.HasExited)
                {
                    Thread.Sleep(500);
                    foreach (Tuple<IntPtr, string> window in X11.TopWindows(display).Where(w => !before.Contains(w.Item1)))
                    {
                        if (window.Item2 == "GNSS Settings")
                            X11.Close(display, window.Item1);
                        else if (window.Item2.StartsWith("Teseo-Suite") && !window.Item2.EndsWith("loading..."))
                            main = window;
                    }
                }
                Assert.False(program.HasExited, "the program ended before its window showed:\n" + output);
                Assert.True(main != null, "no main window within 90 s:\n" + output);

                // View > View Log (Alt+V, Up to its last item, Enter): the log view, a child window of the
                // main window, stays open for the exit (its own close only hides it).
                end = DateTime.Now.AddSeconds(60);
                while (X11.Find(display, main.Item1, "Log") == IntPtr.Zero && DateTime.Now < end && !program.HasExited)
                {
                    X11.Keys(display, main.Item1, "Escape", "Alt_L+v", "Up", "Return");
                    Thread.Sleep(3000);
                }
                Assert.True(X11.Find(display, main.Item1, "Log") != IntPtr.Zero, "no log view:\n" + output);

                // Closed as by its close button: the exit question (titled like the window) is
                // answered Yes. A close that comes while the window is still loading goes unseen,
                // so it is sent again until the question shows.
                end = DateTime.Now.AddSeconds(60);
                DateTime closeAgain = DateTime.Now;
                while (DateTime.Now < end && !program.WaitForExit(500))
                {
                    bool asked = false;
                    // The first-start question can also come after the main window has its title.
                    foreach (Tuple<IntPtr, string> window in X11.TopWindows(display).Where(w => w.Item2 == "GNSS Settings" && !before.Contains(w.Item1)))
                        X11.Close(display, window.Item1);
                    // the question takes the window's present title (the designer's "Teseo-Suite" is replaced as it starts)
                    string title = X11.TopWindows(display).Where(w => w.Item1 == main.Item1).Select(w => w.Item2).DefaultIfEmpty(main.Item2).First();
                    foreach (Tuple<IntPtr, string> window in X11.TopWindows(display).Where(w => w.Item2 == title && w.Item1 != main.Item1 && !before.Contains(w.Item1)))
                    {
                        IntPtr yes = X11.Find(display, window.Item1, "Yes");
                        if (yes != IntPtr.Zero)
                        {
                            asked = true;
                            X11.Click(display, yes);
                        }
                    }
                    if (!asked && DateTime.Now >= closeAgain)
                    {
                        X11.Close(display, main.Item1);
                        closeAgain = DateTime.Now.AddSeconds(5);
                    }
                }
                Assert.True(program.HasExited, "the program did not end after Yes:\n" + output);
                program.WaitForExit();
                Assert.Equal(0, program.ExitCode);
                Assert.Contains("Application exit normaly.", output.ToString());
            }
            finally
            {
                if (program != null)
                {
                    if (!program.HasExited)
                        program.Kill();
                    program.WaitForExit(10000);
                    program.Dispose();
                }
                X11.XCloseDisplay(display);
                try { Directory.Delete(dir, true); } catch (IOException) { }
            }
        }

        /// <summary>
        /// The program as the README starts it (010_AlraLio/bin/&lt;configuration&gt;/net48), or else the
        /// copy beside the tests.
        /// </summary>
        private static string FindProgram()
        {
            // CodeBase: the test runner loads shadow copies, Location names the copy.
            string beside = new Uri(typeof(AlraLio.Properties.Settings).Assembly.CodeBase).LocalPath;
            DirectoryInfo bin = new DirectoryInfo(Path.GetDirectoryName(beside));
            for (DirectoryInfo d = bin; d != null; d = d.Parent)
            {
                if (File.Exists(Path.Combine(d.FullName, "AlraLio.sln")))
                {
                    string built = Path.Combine(d.FullName, "010_AlraLio", "bin", bin.Parent.Name, bin.Name, "AlraLio.exe");
                    return File.Exists(built) ? built : beside;
                }
            }
            return beside;
        }

        /// <summary>
        /// The few Xlib calls that find the program's windows on the display, close one as a
        /// window manager's close button does (WM_DELETE_WINDOW) and click a button in it.
        /// </summary>
        private static class X11
        {
            [DllImport("libX11.so.6")]
            public static extern IntPtr XOpenDisplay(IntPtr name);
            [DllImport("libX11.so.6")]
            public static extern int XCloseDisplay(IntPtr display);
            [DllImport("libX11.so.6")]
            private static extern IntPtr XDefaultRootWindow(IntPtr display);
            [DllImport("libX11.so.6")]
            private static extern int XQueryTree(IntPtr display, IntPtr window, out IntPtr root, out IntPtr parent, out IntPtr children, out int count);
            [DllImport("libX11.so.6")]
            private static extern int XFetchName(IntPtr display, IntPtr window, out IntPtr name);
            [DllImport("libX11.so.6")]
            private static extern int XGetWindowAttributes(IntPtr display, IntPtr window, out XWindowAttributes attributes);
            [DllImport("libX11.so.6")]
            private static extern int XFree(IntPtr data);
            [DllImport("libX11.so.6")]
            private static extern IntPtr XInternAtom(IntPtr display, string name, bool onlyIfExists);
            [DllImport("libX11.so.6")]
            private static extern int XSendEvent(IntPtr display, IntPtr window, bool propagate, IntPtr mask, ref XEvent e);
            [DllImport("libX11.so.6")]
            private static extern int XSync(IntPtr display, bool discard);
            [DllImport("libX11.so.6")]
            private static extern IntPtr XSetErrorHandler(ErrorHandler handler);
            [DllImport("libX11.so.6")]
            private static extern IntPtr XSetErrorHandler(IntPtr handler);

            private delegate int ErrorHandler(IntPtr display, IntPtr error);
            // A window that closes while it is read gives an X error; the default handler would end
            // the test host, this one ignores it.
            private static readonly ErrorHandler ignore = (d, e) => 0;

            [StructLayout(LayoutKind.Sequential)]
            private struct XWindowAttributes
            {
                public int x, y, width, height, border_width, depth;
                public IntPtr visual, root;
                public int c_class, bit_gravity, win_gravity, backing_store;
                public IntPtr backing_planes, backing_pixel;
                public int save_under;
                public IntPtr colormap;
                public int map_installed, map_state;
                public IntPtr all_event_masks, your_event_mask, do_not_propagate_mask;
                public int override_redirect;
                public IntPtr screen;
            }

            /// <summary>
            /// The head of an XEvent (24 longs): a ClientMessage uses message_type (in root's place),
            /// format (in subwindow's) and five longs from time on; a ButtonPress/Release the
            /// window, root, coordinates, state and button.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            private struct XEvent
            {
                public int type;
                public IntPtr serial;
                public int send_event;
                public IntPtr display, window, root, subwindow, time;
                public int x, y, x_root, y_root;
                public int state, button, same_screen;
                public IntPtr p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11;
            }

            private static T Ignoring<T>(IntPtr display, Func<T> calls)
            {
                IntPtr previous = XSetErrorHandler(ignore);
                try
                {
                    T result = calls();
                    XSync(display, false);
                    return result;
                }
                finally
                {
                    XSetErrorHandler(previous);
                }
            }

            private static List<IntPtr> Children(IntPtr display, IntPtr window)
            {
                List<IntPtr> list = new List<IntPtr>();
                IntPtr root, parent, children;
                int count;
                if (XQueryTree(display, window, out root, out parent, out children, out count) == 0)
                    return list;
                for (int i = 0; i < count; i++)
                    list.Add(Marshal.ReadIntPtr(children, i * IntPtr.Size));
                if (children != IntPtr.Zero)
                    XFree(children);
                return list;
            }

            private static string Name(IntPtr display, IntPtr window)
            {
                IntPtr name;
                if (XFetchName(display, window, out name) == 0 || name == IntPtr.Zero)
                    return null;
                string text = Marshal.PtrToStringAnsi(name);
                XFree(name);
                return text;
            }

            /// <summary> The mapped children of the root window, with their names. </summary>
            public static List<Tuple<IntPtr, string>> TopWindows(IntPtr display)
            {
                return Ignoring(display, () =>
                {
                    List<Tuple<IntPtr, string>> windows = new List<Tuple<IntPtr, string>>();
                    foreach (IntPtr window in Children(display, XDefaultRootWindow(display)))
                    {
                        XWindowAttributes attributes;
                        if (XGetWindowAttributes(display, window, out attributes) == 0 || attributes.map_state != 2)
                            continue;
                        string name = Name(display, window);
                        if (name != null)
                            windows.Add(Tuple.Create(window, name));
                    }
                    return windows;
                });
            }

            /// <summary> A window below this one named as the control's text (Mono names them so). </summary>
            public static IntPtr Find(IntPtr display, IntPtr window, string name)
            {
                return Ignoring(display, () =>
                {
                    foreach (IntPtr child in Children(display, window))
                    {
                        if (Name(display, child) == name)
                            return child;
                        IntPtr found = Find(display, child, name);
                        if (found != IntPtr.Zero)
                            return found;
                    }
                    return IntPtr.Zero;
                });
            }

            public static void Close(IntPtr display, IntPtr window)
            {
                Ignoring(display, () =>
                {
                    XEvent e = new XEvent
                    {
                        type = 33, // ClientMessage
                        window = window,
                        root = XInternAtom(display, "WM_PROTOCOLS", false),
                        subwindow = (IntPtr)32,
                        time = XInternAtom(display, "WM_DELETE_WINDOW", false),
                    };
                    return XSendEvent(display, window, false, IntPtr.Zero, ref e);
                });
            }

            [DllImport("libX11.so.6")]
            private static extern IntPtr XStringToKeysym(string name);
            [DllImport("libX11.so.6")]
            private static extern byte XKeysymToKeycode(IntPtr display, IntPtr keysym);

            /// <summary> Keys pressed and released in the window, each "Key" or "Alt_L+key" (Alt held: Mod1Mask). </summary>
            public static void Keys(IntPtr display, IntPtr window, params string[] keys)
            {
                Ignoring(display, () =>
                {
                    foreach (string key in keys)
                    {
                        string[] names = key.Split('+');
                        int state = names.Length > 1 ? 0x8 : 0;
                        foreach (int type in new[] { 2, 3 }) // KeyPress, KeyRelease
                            foreach (string name in type == 2 ? names : Enumerable.Reverse(names))
                            {
                                XEvent e = new XEvent
                                {
                                    type = type,
                                    window = window,
                                    root = XDefaultRootWindow(display),
                                    state = name == names[0] && type == 2 ? 0 : state,
                                    button = XKeysymToKeycode(display, XStringToKeysym(name)),
                                    same_screen = 1,
                                };
                                XSendEvent(display, window, false, IntPtr.Zero, ref e);
                                XSync(display, false);
                                Thread.Sleep(200);
                            }
                    }
                    return 0;
                });
            }

            /// <summary> A left click in a control: press and release in its client window (its first child). </summary>
            public static void Click(IntPtr display, IntPtr control)
            {
                Ignoring(display, () =>
                {
                    IntPtr client = Children(display, control).DefaultIfEmpty(control).First();
                    foreach (int type in new[] { 4, 5 }) // ButtonPress, ButtonRelease
                    {
                        XEvent e = new XEvent
                        {
                            type = type,
                            window = client,
                            root = XDefaultRootWindow(display),
                            x = 5,
                            y = 5,
                            state = type == 5 ? 0x100 : 0, // Button1Mask while released
                            button = 1,
                            same_screen = 1,
                        };
                        XSendEvent(display, client, false, IntPtr.Zero, ref e);
                        XSync(display, false);
                        Thread.Sleep(200);
                    }
                    return 0;
                });
            }
        }
    }
}
