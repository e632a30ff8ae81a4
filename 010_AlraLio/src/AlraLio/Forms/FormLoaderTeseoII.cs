using System.Collections.Generic;
using Flasher;

namespace AlraLio.Forms
{
    /// <summary>
    /// X-Loader window of the Teseo II receivers: the generic loader window (FormLoader) opened on
    /// that target.
    /// </summary>
    public class FormLoaderTeseoII : FormLoader
    {
        public FormLoaderTeseoII(FlashBridge.TARGET target, List<string> ports, List<string> baudRates, bool eraseOnly, string binary)
            : base(target, ports, baudRates, eraseOnly, binary)
        {
        }
    }
}
