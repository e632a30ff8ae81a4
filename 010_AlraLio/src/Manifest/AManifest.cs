using System;
using System.Collections.Generic;

namespace Manifest
{
    /// <summary>
    /// The manifest of a configuration wizard: its name, what it is for and the firmware
    /// versions it was written for. A wizard is a folder holding manifest.xml, its data model
    /// (DataModel*.xml) and its menus (Menu/*MENU*.txt).
    /// </summary>
    public abstract class AManifest
    {
        /// <summary> File the manifest was read from </summary>
        public string ManifestFile { get; protected set; }

        /// <summary> Folder of the wizard (the folder of the manifest file) </summary>
        public string WizardDirectory { get; protected set; }

        public string WizardName { get; protected set; }

        public string Description { get; protected set; }

        /// <summary>
        /// Firmware versions the wizard suits, as VersionNumber.VersionNumbersAsString gives them
        /// (for example "4.6.14.1"). Empty when the manifest names none.
        /// </summary>
        public List<string> GetCompatibleSWVersions { get; protected set; }

        protected AManifest()
        {
            GetCompatibleSWVersions = new List<string>();
        }

        /// <summary>
        /// Reads the manifest file; false when it cannot be read.
        /// </summary>
        public abstract bool ReadManifest(string file);
    }
}
