/*
 * Supplies fixed product identity strings and version text for the running assembly. The name
 * variants derive from one constant, while VersionString reads the file version, parses it through
 * VersionNumber and maps its third part to a release state. It then builds a short title from the
 * parts and keeps the result in a static field, so the formatting runs only on the first call.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using AlraLio.Utils;
using VersionNumber = Tools.VersionNumber;

namespace AlraLio
{
    static class AppInfo
    {
        /// <summary>
        /// Cache for VersionString; the empty string marks "not built yet".
        /// </summary>
        private static string _versionString = "";

        public static class Const
        {
            public const string Name = "Teseo-Suite Pro";
        }

        public static string Name
        {
            get
            {
                return Const.Name;
            }
        }

        /// <summary>
        /// "Teseo-Suite Pro" becomes "TESEO_SUITE_PRO": spaces and hyphens both turn into
        /// underscores after upper-casing.
        /// </summary>
        public static string NameUpperUnderscored
        {
            get
            {
                return Name.ToUpper().Replace(' ', '_').Replace('-', '_');
            }
        }

        /// <summary>
        /// "Teseo-Suite Pro" becomes "TESEO SUITE PRO", with hyphens and underscores turned into
        /// spaces.
        /// </summary>
        public static string NameUpperSpaced
        {
            get
            {
                return Name.ToUpper().Replace('_', ' ').Replace('-', ' ');
            }
        }

        public static String Version
        {
            get
            {
                // Reads the Win32 file version resource of the executing assembly's file, which
                // can differ from the AssemblyVersion below.
                FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
                return versionInfo.FileVersion;
            }
        }
        public static string VersionString
        {
            get
            {
                // Built once and reused; later calls return the cached text without re-reading the
                // file version.
                if (_versionString == "")
                {
                    // The fixed prefix is joined to the file version so that VersionNumber can
                    // parse it; the parts are then read by index, 0 to 3.
                    VersionNumber tesoSuiteVersion = new VersionNumber("TeseoSuite_" + Version);
                    StringBuilder appTitle = new StringBuilder();
                    appTitle.Append(tesoSuiteVersion.VersionNumbers[0]);
                    appTitle.Append(".");
                    appTitle.Append(tesoSuiteVersion.VersionNumbers[1]);

                    // Only the third version part picks the state: 3, 2, 1 and 0 map to RC, Beta,
                    // Dev and Nightly, and any other value, such as 5, maps to Release.
                    switch (tesoSuiteVersion.VersionNumbers[2])
                    {
                        case 3:
                            tesoSuiteVersion.Status.Value = VersionNumber.VersionState.RC;
                            break;

                        case 2:
                            tesoSuiteVersion.Status.Value = VersionNumber.VersionState.Beta;
                            break;

                        case 1:
                            tesoSuiteVersion.Status.Value = VersionNumber.VersionState.Dev;
                            break;

                        case 0:
                            tesoSuiteVersion.Status.Value = VersionNumber.VersionState.Nightly;
                            break;

                        default:
                            tesoSuiteVersion.Status.Value = VersionNumber.VersionState.Release;
                            break;
                    }

                    // For parts 2,1,0,7 a test state gives "2.1 Testing 7"; for 2,1,2,7 it gives
                    // "2.1 Testing 2.7". A zero part is omitted, along with its separator.
                    if ( tesoSuiteVersion.Status.IsTest )
                    {
                        appTitle.Append(" Testing");

                        if ( tesoSuiteVersion.VersionNumbers[2] != 0 )
                        {
                            appTitle.Append(" ");
                            appTitle.Append(tesoSuiteVersion.VersionNumbers[2]);
                        }

                        // When the third part is nonzero, the fourth joins it with a dot;
                        // otherwise a space follows "Testing" directly.
                        if ( tesoSuiteVersion.VersionNumbers[3] != 0 )
                        {
                            if (tesoSuiteVersion.VersionNumbers[2] != 0 )
                            {
                                appTitle.Append(".");
                            }
                            else
                            {
                                appTitle.Append(" ");
                            }

                            appTitle.Append(tesoSuiteVersion.VersionNumbers[3]);
                        }
                    }
                    else if( !tesoSuiteVersion.Status.IsStable )
                    {
                        // Non-test, non-stable states append the state's name, then the fourth
                        // part when it is nonzero.
                        appTitle.Append(" ");

                        if (tesoSuiteVersion.Status.IsRC)
                        {
                            // RC text is appended as ToString gives it; the other states go
                            // through Capitalize.
                            appTitle.Append(tesoSuiteVersion.Status.ToString());
                        }
                        else
                        {
                            appTitle.Append(tesoSuiteVersion.Status.ToString().Capitalize());
                        }

                        if (tesoSuiteVersion.VersionNumbers[3] != 0 )
                        {
                            appTitle.Append(" ");
                            appTitle.Append(tesoSuiteVersion.VersionNumbers[3]);
                        }
                    }

                    // Stable states that are not test states keep only "major.minor", for example
                    // "2.1".
                    _versionString = appTitle.ToString();
                }
                
                return _versionString;
            }
        }

        /// <summary>
        /// Assembly identity version in four-part form, taken from the assembly name rather than
        /// the file resource.
        /// </summary>
        public static string AssemblyVersion
        {
            get
            {
                return Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }

        public static string SupportEmail
        {
            get
            {
                return "gnss-tool-support@vendor.example";
            }
        }
    }
}
