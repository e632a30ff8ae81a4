using System;
using System.Collections.Generic;
using System.IO;
using AlraLio.Forms;

namespace Manifest
{
    public static class ManifestUtils
    {
        public const string MANIFEST_FILE = "manifest.xml";

        /// <summary>
        /// The wizards of the folder: one per sub-folder holding a readable manifest.xml
        /// </summary>
        public static List<WizardInfoEventArgs> GetAvailableManifests(string folder)
        {
            List<WizardInfoEventArgs> wizards = new List<WizardInfoEventArgs>();
            if (!Directory.Exists(folder))
                return wizards;
            foreach (string dir in Directory.GetDirectories(folder))
            {
                XMLManifest manifest = new XMLManifest();
                if (File.Exists(Path.Combine(dir, MANIFEST_FILE)) && manifest.ReadManifest(Path.Combine(dir, MANIFEST_FILE)))
                {
                    wizards.Add(new WizardInfoEventArgs()
                    {
                        WizardDirectory = dir,
                        WizardName = manifest.WizardName,
                        Device = manifest.Device,
                        BinImageFile = "",
                        IsPatch = false
                    });
                }
            }
            return wizards;
        }
    }
}
