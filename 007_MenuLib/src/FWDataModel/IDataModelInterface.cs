using System;
using System.Collections.Generic;

namespace FWDataModel
{
    /// <summary>
    /// The data model as its users (wizard, configuration manager, previews) see it.
    /// </summary>
    public interface IDataModelInterface : IDataAccess
    {
        bool LoadDataModel(string file);
        bool LoadDataModel(List<string> files);
        string GetFWConfigVersion();

        List<UInt16> GetAllCDBIDs();
        List<UUID> GetAllElemFromFWParam(UInt16 CDBID);
        bool GetCompleteCBIDValue(UInt16 CDBID, ref string value);
        List<UUID> GetUUIDFilter(List<string> LFilter);

        List<UInt16> GetListofModifiedFWParams();
        List<UUID> GetListofModifiedUUID();
        Dictionary<UInt16, List<UUID>> GetListofModifiedUUIDperCDBID();
        void ClearModifiedParamList();
        void ResetGroup(int group, List<UInt16> LCDBID);

        bool SerializeUUIDs(string file, List<Element> LElement);
        bool DeserializeUUIDs(string file);

        void RegisterOnUpdateEvt(EventHandler handler);
        void UnregisterOnUpdateEvt(EventHandler handler);
        void RegisterOnErrorEvt(EventHandler handler);
        void UnregisterOnErrorEvt(EventHandler handler);
    }
}
