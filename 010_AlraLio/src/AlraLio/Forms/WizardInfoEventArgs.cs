using System;

namespace AlraLio.Forms
{
    /// <summary>
    /// A configuration wizard found on disk, as handed from the chooser to the session
    /// </summary>
    public class WizardInfoEventArgs : EventArgs
    {
        /// <summary> Folder of the wizard (manifest and data model) </summary>
        public string WizardDirectory { get; set; }
        /// <summary> Device the wizard configures </summary>
        public string Device { get; set; }
        public string WizardName { get; set; }
        /// <summary> Binary image to patch </summary>
        public string BinImageFile { get; set; }
        /// <summary> True for a patch of a binary image, false for a configuration wizard </summary>
        public bool IsPatch { get; set; }
    }
}
