using System;

namespace FW_Config_Manager
{
    public interface IFWConfigManagerInterface
    {
        /// <summary> Value of a firmware parameter (CDB id) in the given format </summary>
        string GetFWParameterValue(UInt16 CDBID, FWCfgManager.FORMAT format);
    }
}
