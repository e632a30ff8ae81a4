/*
 * Reads an XML manifest into the inherited properties, turning any load or parse failure into a
 * false result instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Manifest
{
    /// <summary>
    /// A manifest written in xml:
    /// &lt;Manifest&gt;
    ///   &lt;Wizard Name="Receiver setup" Description=".."/&gt;
    ///   &lt;CompatibleSWVersions&gt;&lt;Version&gt;4.6.14.1&lt;/Version&gt;&lt;/CompatibleSWVersions&gt;
    /// &lt;/Manifest&gt;
    /// </summary>
    public class XMLManifest : AManifest
    {
        public override bool ReadManifest(string file)
        {
            try
            {
                XElement root = XDocument.Load(file).Root;
                XElement wizard = root.Element("Wizard");
                ManifestFile = file;
                // The full path makes WizardDirectory absolute even for a relative file; its last
                // segment names the wizard when the Wizard element or its Name attribute is
                // absent.
                WizardDirectory = Path.GetDirectoryName(Path.GetFullPath(file));
                WizardName = (wizard != null && wizard.Attribute("Name") != null) ? wizard.Attribute("Name").Value : Path.GetFileName(WizardDirectory);
                Description = (wizard != null && wizard.Attribute("Description") != null) ? wizard.Attribute("Description").Value : "";
                GetCompatibleSWVersions = root.Elements("CompatibleSWVersions").Elements("Version").Select(v => v.Value.Trim()).ToList();
                return true;
            }
            catch (Exception)
            {
                // GetAvailableManifests skips such a manifest.
                return false;
            }
        }
    }
}
