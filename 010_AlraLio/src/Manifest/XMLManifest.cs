using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Manifest
{
    /// <summary>
    /// Manifest written in XML (manifest.xml of a wizard folder):
    /// &lt;Manifest&gt;&lt;WizardName&gt;..&lt;/WizardName&gt;&lt;Device&gt;..&lt;/Device&gt;&lt;CompatibleSWVersion&gt;..&lt;/CompatibleSWVersion&gt;...&lt;/Manifest&gt;
    /// </summary>
    public class XMLManifest : AManifest
    {
        public string Device { get; private set; }

        public override bool ReadManifest(string file)
        {
            try
            {
                XElement root = XDocument.Load(file).Root;
                WizardName = (string)root.Element("WizardName") ?? "";
                Device = (string)root.Element("Device") ?? "";
                GetCompatibleSWVersions = root.Elements("CompatibleSWVersion").Select(e => e.Value.Trim()).ToList();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
