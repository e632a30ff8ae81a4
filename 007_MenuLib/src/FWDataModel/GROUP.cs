using System;

namespace FWDataModel
{
    /// <summary>
    /// Firmware group an element belongs to (the FWGroup of the element), for example "6".
    /// </summary>
    [Serializable()]
    public class GROUP
    {
        public string ID { get; set; }

        public GROUP()
        {
        }
    } // class
} // namespace
