using System;
using System.Collections.Generic;

namespace Manifest
{
    /// <summary>
    /// Description of a configuration wizard: its name and the firmware versions it applies to.
    /// </summary>
    public abstract class AManifest
    {
        public string WizardName { get; protected set; }

        public List<string> GetCompatibleSWVersions { get; protected set; }

        protected AManifest()
        {
            WizardName = "";
            GetCompatibleSWVersions = new List<string>();
        }

        /// <summary> Reads the manifest file </summary>
        public abstract bool ReadManifest(string file);
    }
}
