/*
 * Declares lookup of an element's value, a value update and a lookup of the element object, each
 * keyed by a UUID.
 */
using FWDataModel;

namespace MenuLib
{
    interface MenuModelBridgeInterface
    {
        // The get & set methods
        object GetElementValue(UUID el_uuid);
        bool UpdateElementValue(UUID el_uuid, object value);
        Element GetElementObj(UUID uuid);
    }
}
