/*
 * Supplies the product name and the version text the program shows. Name switches to the Pro form
 * when the license feature is available, and the two upper-case variants are derived from it on
 * every read. Version, VersionString and AssemblyVersion all read AssemblyRef, so it has to be
 * assigned before any of them is used. VersionString also caches its result in _versionString
 * after the first read.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Text;

namespace Tools
{    
    public static class AppInfo
    {
        /// <summary>
        /// This is the assembly whose file and assembly versions are reported. While it is null,
        /// reading Version or AssemblyVersion throws NullReferenceException.
        /// </summary>
        public static Assembly AssemblyRef { get; set; }

        public static String Name
        {
            get
            {
                if (LicenseFeatures.IsFeatureAvailable(LicenseFeatures.FEATURES.TESEO_SUITE_PRO))
                     return Const.NamePro;
                else return Const.Name;
            }
        }
        /// <summary>
        /// Recomputed from Name on each read: "Ab-Cd Ef" becomes "AB_CD_EF".
        /// </summary>
        public static String NameUpperUnderscored { get { return Name.ToUpper().Replace(' ', '_').Replace('-', '_'); } }
        /// <summary>
        /// Works the same way with spaces: "Ab-Cd Ef" becomes "AB CD EF", and underscores also turn
        /// into spaces.
        /// </summary>
        public static String NameUpperSpaced { get { return Name.ToUpper().Replace('_', ' ').Replace('-', ' '); } }
        public static String Version { get { return FileVersionInfo.GetVersionInfo(AssemblyRef.Location).FileVersion; } }


        /// <summary>
        /// Empty means the text is not built yet. Once VersionString fills it, later reads return
        /// this text without reading the file version again.
        /// </summary>
        private static String _versionString = ""; 

        public static String VersionString
        {
            get
            {
                if (string.IsNullOrEmpty(_versionString))
                {

                    // The file version string is handed to VersionNumber with a fixed prefix. The
                    // code below reads four entries of VersionNumbers: entries 0 and 1 form the
                    // "x.y" head, and entries 2 and 3 drive the suffix.
                    VersionNumber vn = new VersionNumber("TeseoSuite_" + Version);

                    StringBuilder sb = new StringBuilder();
                    sb.Append(vn.VersionNumbers[0]);
                    sb.Append(".");
                    sb.Append(vn.VersionNumbers[1]);

                    // Entry 2 alone decides the status and replaces whatever VersionNumber set.
                    // The values 3, 2 and 1 give the three release candidates, 0 gives beta, and
                    // any other value gives alpha.
                    switch (vn.VersionNumbers[2])
                    {
                        case 3:
                            vn.Status.Value = VersionStatus.RELEASE_CANDIDATE3;
                            break;
                        case 2:
                            vn.Status.Value = VersionStatus.RELEASE_CANDIDATE2;
                            break;
                        case 1:
                            vn.Status.Value = VersionStatus.RELEASE_CANDIDATE1;
                            break;
                        case 0:
                            vn.Status.Value = VersionStatus.BETA;
                            break;
                        default:
                            vn.Status.Value = VersionStatus.ALPHA;
                            break;
                    }

                    // Test suffix: with entries 2 and 3 equal to 0 and 5, the text is "x.y Testing
                    // 5"; with 2 and 5 it is "x.y Testing 2.5". Zero entries are left out.
                    if (vn.Status.IsTest)
                    {
                        sb.Append(" Testing");
                        if (vn.VersionNumbers[2] != 0) { sb.Append(" "); sb.Append(vn.VersionNumbers[2]); }
                        if (vn.VersionNumbers[3] != 0)
                        {
                            if (vn.VersionNumbers[2] != 0) { sb.Append("."); } else { sb.Append(" "); }
                            sb.Append(vn.VersionNumbers[3]);
                        }
                    }
                    else if (!vn.Status.IsStable)
                    {
                        sb.Append(" ");
                        if (vn.Status.IsRC)
                            sb.Append(vn.Status.ToString());
                        else
                            sb.Append(vn.Status.ToString().ToUpper());
                        if (vn.VersionNumbers[3] != 0) { sb.Append(" "); sb.Append(vn.VersionNumbers[3]); }
                    }

                    _versionString = sb.ToString();
                }
                return _versionString; 
                
            } 
        }


        public static String AssemblyVersion { get { return AssemblyRef.GetName().Version.ToString(); } }

        public static String SupportEmail { get { return "suite-support@vendor.example"; } }

        public static class Const
        {
            public const String Name = "Teseo-Suite";
            public const String NamePro = "Teseo-Suite Pro";
        }


    }
}
