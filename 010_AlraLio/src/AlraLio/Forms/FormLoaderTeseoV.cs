using System.Collections.Generic;
using Flasher;

namespace AlraLio.Forms
{
    /// <summary>
    /// X-Loader window of the Teseo V receivers: the generic loader window (FormLoader) opened on
    /// that target.
    /// </summary>
    public class FormLoaderTeseoV : FormLoader
    {
        public FormLoaderTeseoV(FlashBridge.TARGET target, List<string> ports, List<string> baudRates, bool eraseOnly, string binary)
            : base(target, ports, baudRates, eraseOnly, binary)
        {
        }
    }
}
