using System;

namespace FW_Config_Manager
{
    /// <summary>
    /// The configuration manager as the data-model views (FWDataModelTree) see it.
    /// </summary>
    public interface IFWConfigManagerInterface
    {
        /// <summary>
        /// Value of a whole firmware parameter in the given format, or "" when the parameter is unknown.
        /// </summary>
        string GetFWParameterValue(UInt16 CDBID, FWCfgManager.FORMAT format);
    }
}
