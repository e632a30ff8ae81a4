/*
 * Builds the About dialog, whose labels are filled once at construction with the application's
 * name, version, assembly version and support address, plus the assembly versions of the protocol,
 * payload decoding, capture-to-map and map library components and the loader version. Clicking the
 * contact link builds a mailto URI whose body repeats the same version details, hand
 * percent-encoded, and passes it to Process.Start. Two helpers read the product version or file
 * description from a file's version resource.
 */
using System;
using System.Windows.Forms;

namespace AlraLio
{
    public partial class FormAbout : Form
    {
        private const string DLL_DECODE_PAYLOAD_BINARY_NAME = "DecodePayloadBinary";
        private const string DLL_PROTCOL_BINARY_NAME = "ProtocolBinary";

        public FormAbout()
        {
            System.IO.Directory.GetCurrentDirectory();
            InitializeComponent();
            Text = "About " + Tools.AppInfo.Name;
            lProductName.Text = @"Product Name: " + Tools.AppInfo.Name;
            // Shows the readable version string followed by the raw version in parentheses, the
            // same pairing used in the support mail body.
            lVersion.Text = @"Version: " + Tools.AppInfo.VersionString + " (" + Tools.AppInfo.Version + ")";
            lProtocolBin.Text =  "ProtocolBinary: " + ProtocolBinary.Info.AssemblyVersion;
            lDecPayloadBin.Text = "DecodePayloadBinary: " + DecodePayloadBinary.Info.AssemblyVersion;
            lAssemblyVersion.Text = "Assembly Version: " + Tools.AppInfo.AssemblyVersion;
            linkLabelContact.Text = Tools.AppInfo.SupportEmail;
            LoaderUpgrade.Text = "Loader/Upgrade: " + Flasher.FlashBridge.GetVersion();
            Drarovel.Text = "Capture2Map: " + drarovel.Info.AssemblyVersion;
            Maplibrary.Text = "MapLibrary: " + MapLibrary.Info.AssemblyVersion;
        }

        /// <summary>
        /// Returns the ProductVersion from the file's version resource, or an empty string when the
        /// file does not exist or the resource has no product version, so callers never receive
        /// null.
        /// </summary>
        private string GetProductVersion(string path2exe)
        {
            string productVersion;

            if (System.IO.File.Exists(path2exe))
                productVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo(path2exe).ProductVersion ?? "";
            else
                productVersion = "";

            return productVersion;
        }

        /// <summary>
        /// Works like GetProductVersion but reads FileDescription, again falling back to an empty
        /// string for a missing file or value.
        /// </summary>
        private string GetfileDescription(string path2exe)
        {
            string fileDescription;

            if (System.IO.File.Exists(path2exe))
                fileDescription = System.Diagnostics.FileVersionInfo.GetVersionInfo(path2exe).FileDescription ?? "";
            else
                fileDescription = "";

            return fileDescription;
        }

        /// <summary>
        /// Builds the mail body already URI-encoded: five leading encoded line breaks leave space
        /// for the user's own text above a dashed block of version lines; only spaces in the name
        /// and version string become %20, so other reserved characters pass through unencoded.
        /// </summary>
        private string GetTeseoSuiteInfoForSupport()
        {
            System.Text.StringBuilder infoSB = new System.Text.StringBuilder();

            infoSB.Append("%0A%0A%0A%0A%0A");
            infoSB.Append("---------------------%0A");
            infoSB.Append("Product:%20");
            infoSB.Append(Tools.AppInfo.Name.Replace(" ", "%20"));
            infoSB.Append("%0A");
            infoSB.Append("Version:%20");
            infoSB.Append(Tools.AppInfo.VersionString.Replace(" ", "%20"));
            infoSB.Append("%20(");
            infoSB.Append(Tools.AppInfo.Version);
            infoSB.Append(")%0A");
            infoSB.Append("Protocol%20Binary:%20");
            infoSB.Append(ProtocolBinary.Info.AssemblyVersion);
            infoSB.Append("%0A");
            infoSB.Append("Decode%20Payload%20Binary:%20");
            infoSB.Append(DecodePayloadBinary.Info.AssemblyVersion);
            infoSB.Append("%0A");
            infoSB.Append("Assembly%20Version:%20");
            infoSB.Append(Tools.AppInfo.AssemblyVersion);
            infoSB.Append("%0A");
            infoSB.Append("Capture2Map:%20");
            infoSB.Append(drarovel.Info.AssemblyVersion);
            infoSB.Append("%0A");
            infoSB.Append("MapLibrary:%20");
            infoSB.Append(MapLibrary.Info.AssemblyVersion);
            infoSB.Append("%0A---------------------%0A");            

            return infoSB.ToString();
        }

        private void linkLabelContactClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // The subject is "Info" plus the application name with spaces encoded; any
                // exception from starting the mail handler is caught and the click then has no
                // visible effect.
                System.Diagnostics.Process.Start("mailto:" + Tools.AppInfo.SupportEmail + "?body=" + GetTeseoSuiteInfoForSupport() + "&subject=Info%20" + Tools.AppInfo.Name.Replace(" ", "%20"));
            } 
            catch(Exception) { }
        }
    }
}
