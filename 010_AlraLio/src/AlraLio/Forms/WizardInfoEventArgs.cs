using System;

namespace AlraLio.Forms
{
    /// <summary>
    /// One wizard chosen in FormWizardChoice and what it works on: a device (its name), a binary
    /// image, or neither (the data model defaults). For a patch (IsPatch), WizardDirectory is the
    /// patch file.
    /// </summary>
    public class WizardInfoEventArgs : EventArgs
    {
        public string WizardDirectory { get; set; }
        public string WizardName { get; set; }
        public string Device { get; set; }
        public string BinImageFile { get; set; }
        public bool IsPatch { get; set; }

        public WizardInfoEventArgs(string wizardDirectory, string wizardName, string device, string binImageFile, bool isPatch = false)
        {
            WizardDirectory = wizardDirectory;
            WizardName = wizardName;
            Device = device;
            BinImageFile = binImageFile;
            IsPatch = isPatch;
        }
    }
}
