using System;
using System.Collections.Generic;
using System.Linq;

namespace FWDataModel
{
    /// <summary>
    /// Identifier of a data-model element, for example "UUID_NMEA_PORT_BAUDRATE".
    /// </summary>
    [Serializable()]
    public class UUID
    {
        public string ID { get; set; }

        public UUID()
        {
        }

        /// <summary>
        /// Builds an identifier from its text; surrounding spaces are dropped.
        /// </summary>
        public static UUID FactoryUUID(string id)
        {
            UUID uuid = new UUID();
            uuid.ID = (id == null) ? null : id.Trim();
            return uuid;
        }

        /// <summary>
        /// Returns the texts of the identifiers, in the same order.
        /// </summary>
        public static List<string> FactoryListID(List<UUID> LUuid)
        {
            return LUuid.Select(u => u.ID).ToList();
        }
    } // class
} // namespace
