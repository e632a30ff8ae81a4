using GNSSStationCore;

namespace Tools
{
    using System;
    using System.Collections.Generic;

    using GNSSStationCore;

    /// <summary>

    /// The t test plan devices.

    /// </summary>

    [Serializable]
    public class TTestPlanDevices
    {
        /// <summary>

        /// The device name.

        /// </summary>

        public string DeviceName;

        /// <summary>

        /// The control port protocol.

        /// </summary>

        public List<Decoder.DECODER_TYPE> ControlPortProtocol;

        /// <summary>

        /// The product.

        /// </summary>

        public ST_Product.product product_id;

        /// <summary>

        /// The ctr l_ port.

        /// </summary>

        public TSerialSettings CTRL_PORT;

        /// <summary>

        /// The deb u g_ port.

        /// </summary>

        public TSerialSettings DEBUG_PORT;
    }
}
