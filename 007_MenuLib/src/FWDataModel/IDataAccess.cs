namespace FWDataModel
{
    /// <summary>
    /// Access to the elements of a data model, or of a proxy layered over one.
    /// </summary>
    public interface IDataAccess
    {
        Element GetElementObj(UUID uuid);
        Element GetElementObj(string id);
        /// <summary>
        /// Returns the value of the element, or null when the element is unknown.
        /// </summary>
        object GetElementValue(UUID uuid);
        /// <summary>
        /// The value may be text ("12", "0x0C") or a number; it is converted to the element's
        /// type and refused (false) when it breaks the element's rules.
        /// </summary>
        bool UpdateElementValue(UUID uuid, object value);
    }
}
