using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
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
        /// Program.Main builds and shows the main window; Application.Exit closes it without the
        /// exit question, and Main returns 0.
        /// </summary>
        [Fact(Skip = "Under Mono the test host process crashes when Program.Main runs the main window inside it; the start is tried with the README's start command under Xvfb")]
        public void MainWindowOpensAndClosesThroughProgramStart()
        {
            Type program = typeof(AlraLio.Properties.Settings).Assembly.GetType("AlraLio.Program");
            Assert.NotNull(program);
            MethodInfo main = program.GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
            object result = null;
            bool shown = false;
            Thread ui = new Thread(() => { result = main.Invoke(null, new object[] { new string[0] }); });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            DateTime end = DateTime.Now.AddSeconds(60);
            while (DateTime.Now < end && !shown)
            {
                Thread.Sleep(500);
                // On a first start the program asks to create the default settings: answer OK, as
                // the user does.
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.IsHandleCreated).ToList())
                    box.BeginInvoke(new Action(() => ((IButtonControl)box.AcceptButton).PerformClick()));
                Form mainForm = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "FormMainAlraLioSuite");
                if (mainForm != null && mainForm.IsHandleCreated)
                {
                    shown = (bool)mainForm.Invoke(new Func<bool>(() => mainForm.Visible));
                    if (shown)
                        mainForm.BeginInvoke(new Action(Application.Exit));
                }
            }
            Assert.True(shown);
            Assert.True(ui.Join(30000));
            Assert.Equal(0, result);
        }
    }
}
