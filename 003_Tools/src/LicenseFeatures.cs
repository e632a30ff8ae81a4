/*
 * Keeps a per-process table of feature flags that stays false until Check finds a stored license
 * key matching this machine. Check gathers candidate keys through Load, which reads two registry
 * hives and two key.txt files. It then builds a local fingerprint with GenerateLocalKey and
 * decrypts each candidate twice. If a decrypted value equals the fingerprint, every feature is set
 * to true. IsFeatureAvailable reads that table, so licensed features show as available only after
 * Check has run. Store tries to write a key to all four places, and Delete blanks the registry
 * values and removes the files.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Microsoft.Win32;
using Tools.ExportInFile;

namespace Tools
{
    #region ENUMS
    /// <summary>
    /// The three enums list their shared members in the same order, so OK is 0 and KO is 1 in each
    /// of them.
    /// </summary>
    public class EResult
    {
        public enum OKO { OK, KO };
        public enum OKOC { OK, KO, CANCEL };
        public enum OKOCA { OK, KO, CANCEL, ABORTED }
    }
    #endregion

    public static class LicenseFeatures
    {
        public enum FEATURES { TESEO_SUITE_PRO, DR_PANEL, DR_WIZARD, PGPS, AGPS_RT, FW_CONFIG, XLOADER,
                               TEST_PLAN, XML_GENERATION,RTCM_ASSISTANCE, GNSS_TOPOLOGY }
        
        /// <summary>
        /// Shared by every caller in the process. Prepare adds missing entries as false, and only
        /// Check ever sets a flag to true.
        /// </summary>
        private static Dictionary<FEATURES, bool> DLicencesFeatures = new Dictionary<FEATURES, bool>();

        /// <summary>
        /// Adds only the members that are not yet present, so calling it on every query never
        /// resets a flag that Check has already set to true.
        /// </summary>
        private static void Prepare()
        {
            
            foreach (var item in Enum.GetValues(typeof(FEATURES)))
            {
                if (!DLicencesFeatures.ContainsKey((FEATURES)item))
                {
                    DLicencesFeatures.Add((FEATURES)item, false);
                }
            }
                
        }
        public static bool IsFeatureAvailable(FEATURES feature)
        {
            Prepare();
            // Two members return true without consulting the table. All other members reflect the
            // license state.
            switch (feature)
            {
                case FEATURES.FW_CONFIG:
                    return DLicencesFeatures[FEATURES.FW_CONFIG];
                case FEATURES.XML_GENERATION:
                    return DLicencesFeatures[FEATURES.XML_GENERATION];
                case FEATURES.XLOADER:
                    return DLicencesFeatures[FEATURES.XLOADER];
                case FEATURES.TESEO_SUITE_PRO:
                    return true;
                case FEATURES.DR_PANEL:
                    return DLicencesFeatures[FEATURES.DR_PANEL];
                case FEATURES.DR_WIZARD:
                    return DLicencesFeatures[FEATURES.DR_WIZARD];
                case FEATURES.AGPS_RT:
                    return true;
                case FEATURES.PGPS:
                    return DLicencesFeatures[FEATURES.PGPS];
                case FEATURES.TEST_PLAN:
                    return DLicencesFeatures[FEATURES.TEST_PLAN];
                case FEATURES.RTCM_ASSISTANCE:
                    return DLicencesFeatures[FEATURES.RTCM_ASSISTANCE];
                case FEATURES.GNSS_TOPOLOGY:
                    return DLicencesFeatures[FEATURES.GNSS_TOPOLOGY];
                // Reached only for a value cast from outside the enum.
                default:
                    return false;
            }
           
        }

        /// <summary>
        /// Overwrites the incoming value of LocalKey with the BIOS and machine strings that
        /// ComputerID appends, in that order, wrapped in a fixed prefix and suffix. Any change in
        /// the reported hardware data changes the key.
        /// </summary>
        public static int GenerateLocalKey(ref string LocalKey)
        {
            List<String> cpulist = new List<string>();
            ComputerID.GetBiosInfo(ref cpulist);
            ComputerID.GetMachineInfo(ref cpulist);
            // Joins with no separator, so the pieces are simply concatenated.
            LocalKey = string.Join("", cpulist.ToList());
            LocalKey = LocalKey.Insert(0, "Teseo");
            LocalKey += "IXVIRO";
            // Check compares keys only when this length exceeds 24. The fixed prefix and suffix
            // alone contribute 11 characters.
            return LocalKey.Length;
        }

        /// <summary>
        /// Store moves through these locations in ascending numeric order and reports the last one
        /// that succeeded.
        /// </summary>
        public enum LICENSE_KEY_STORAGE { NOT_POSSIBLE = 0, LOCAL_MACHINE_REGISTER = 1, USER_REGISTER = 2, PUBLIC_ROAMING = 3, USER_ROAMING = 4 };
        /// <summary>
        /// Appends every non-empty key found, in this order: local-machine registry, current-user
        /// registry, the file under the common folder, then the file under the user roaming folder.
        /// Each source has its own try block, so one failing source does not stop the rest.
        /// Duplicates are kept. The return value counts the whole list, including entries it held
        /// before the call.
        /// </summary>
        public static int Load(ref List<string> StoredKey)
        {
            try
            {
                RegistryKey LMR = Registry.LocalMachine.OpenSubKey("SOFTWARE\\TeseoSuite");
                if (LMR != null)
                {
                    string KeyVal = (string)LMR.GetValue("Key");
                    if (KeyVal != null && KeyVal.Count() > 0)
                        StoredKey.Add(KeyVal);
                    LMR.Close();
                }
            }
            catch (Exception) { }
            try
            {

                RegistryKey UR = Registry.CurrentUser.OpenSubKey("SOFTWARE\\TeseoSuite");
                if (UR != null)
                {
                    string KeyVal = (string)UR.GetValue("Key");
                    if (KeyVal != null && KeyVal.Count() > 0)
                        StoredKey.Add(KeyVal);
                    UR.Close();
                }
            }
            catch (Exception) { }
            try
            {
                string path;
                // Takes the parent of the common documents folder and builds the AppData\Roaming
                // path beneath it.
                path = System.IO.Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments));
                if (System.IO.File.Exists(System.IO.Path.Combine(path, "AppData", "Roaming", "ST TESEOSUITE", "key.txt")))
                {
                    System.IO.TextReader theReader = IOService.OpenReadOnlyText(System.IO.Path.Combine(path, "AppData", "Roaming", "ST TESEOSUITE", "key.txt"), false);
                    // Only the first line is used, trimmed. On an empty file ReadLine returns null
                    // and Trim throws, so that file contributes nothing.
                    string KeyVal = theReader.ReadLine().Trim();
                    theReader.Close();
                    if (KeyVal != null && KeyVal.Count() > 0)
                        StoredKey.Add(KeyVal);
                }
            }
            catch (Exception) { }
            try
            {
                if (System.IO.File.Exists(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ST TESEOSUITE", "key.txt")))
                {
                    System.IO.TextReader theReader = IOService.OpenReadOnlyText(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ST TESEOSUITE", "key.txt"), false);
                    string KeyVal = theReader.ReadLine().Trim();
                    theReader.Close();
                    if (KeyVal != null && KeyVal.Count() > 0)
                        StoredKey.Add(KeyVal);
                }
            }
            catch (Exception) { }

            return StoredKey.Count();
        }
        /// <summary>
        /// Each successful step overwrites store, so the result names the last location that
        /// worked. For example, if the local-machine write is denied but the user registry and both
        /// files succeed, the result is USER_ROAMING. The two file writes run only if at least one
        /// registry write succeeded; otherwise the result is NOT_POSSIBLE and no files are written.
        /// </summary>
        public static LICENSE_KEY_STORAGE Store(string StoreKey)
        {
            LICENSE_KEY_STORAGE store = LICENSE_KEY_STORAGE.NOT_POSSIBLE;
            try
            {
                RegistryKey LMR = Registry.LocalMachine.CreateSubKey("SOFTWARE\\TeseoSuite");
                if (LMR != null)
                {
                    LMR.SetValue("Version", AppInfo.AssemblyVersion);
                    LMR.SetValue("Key", StoreKey);
                    LMR.Close();
                    // Reopens the subkey read-only to confirm it exists before reporting
                    // LOCAL_MACHINE_REGISTER.
                    LMR = Registry.LocalMachine.OpenSubKey("SOFTWARE\\TeseoSuite");
                    if (LMR != null)
                    {
                        store = LICENSE_KEY_STORAGE.LOCAL_MACHINE_REGISTER;
                        LMR.Close();
                    }
                }
            }
            catch (Exception) { }
            try
            {

                RegistryKey UR = Registry.CurrentUser.CreateSubKey("SOFTWARE\\TeseoSuite");
                if (UR != null)
                {
                    UR.SetValue("Version", AppInfo.AssemblyVersion);
                    UR.SetValue("Key", StoreKey);
                    UR.Close();
                    store = LICENSE_KEY_STORAGE.USER_REGISTER;
                }
            }
            catch (Exception) { }
            if (store != LICENSE_KEY_STORAGE.NOT_POSSIBLE)
            {
                try
                {
                    string path = System.IO.Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments));
                    System.IO.TextWriter theWriter = ToolExportInFile.GiveFileHandleTextWriter(System.IO.Path.Combine(path, "AppData", "Roaming", "ST TESEOSUITE", "key.txt"));
                    // Writes the key without a line break. Load reads it back as the first line.
                    theWriter.Write(StoreKey);
                    theWriter.Close();
                    store = LICENSE_KEY_STORAGE.PUBLIC_ROAMING;
                }
                catch (Exception) { }
            }
            if (store != LICENSE_KEY_STORAGE.NOT_POSSIBLE)
            {
                try
                {
                    System.IO.TextWriter theWriter = ToolExportInFile.GiveFileHandleTextWriter(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ST TESEOSUITE", "key.txt"));
                    theWriter.Write(StoreKey);
                    theWriter.Close();
                    store = LICENSE_KEY_STORAGE.USER_ROAMING;
                }
                catch (Exception) { }
            }
            return store;
        }
        /// <summary>
        /// Sets the registry values to an empty string instead of removing them. Load skips empty
        /// values, so a blanked value counts as absent. The store variable only gates the file
        /// deletions, which run when at least one registry step succeeded.
        /// </summary>
        public static void Delete()
        {
            LICENSE_KEY_STORAGE store = LICENSE_KEY_STORAGE.NOT_POSSIBLE;
            try
            {
                RegistryKey LMR = Registry.LocalMachine.CreateSubKey("SOFTWARE\\TeseoSuite");
                if (LMR != null)
                {
                    LMR.SetValue("Version", AppInfo.AssemblyVersion);
                    LMR.SetValue("Key", "");
                    LMR.Close();
                    LMR = Registry.LocalMachine.OpenSubKey("SOFTWARE\\TeseoSuite");
                    if (LMR != null)
                    {
                        store = LICENSE_KEY_STORAGE.LOCAL_MACHINE_REGISTER;
                        LMR.Close();
                    }
                }
            }
            catch (Exception) { }
            try
            {

                RegistryKey UR = Registry.CurrentUser.CreateSubKey("SOFTWARE\\TeseoSuite");
                if (UR != null)
                {
                    UR.SetValue("Version", AppInfo.AssemblyVersion);
                    UR.SetValue("Key", "");
                    UR.Close();
                    store = LICENSE_KEY_STORAGE.USER_REGISTER;
                }
            }
            catch (Exception) { }
            if (store != LICENSE_KEY_STORAGE.NOT_POSSIBLE)
            {
                try
                {
                    string path = System.IO.Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments));
                    System.IO.File.Delete(System.IO.Path.Combine(path, "AppData", "Roaming", "ST TESEOSUITE", "key.txt"));
                }
                catch (Exception) { }
            }
            if (store != LICENSE_KEY_STORAGE.NOT_POSSIBLE)
            {
                try
                {
                    System.IO.File.Delete(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ST TESEOSUITE", "key.txt"));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Checks every stored candidate, and one match is enough. No code path sets a flag back to
        /// false, so features stay unlocked for the rest of the process. A fingerprint of 24
        /// characters or fewer skips the loop and leaves everything locked.
        /// </summary>
        public static void Check()
        {
            List<String> KeStorage = new List<string>();
            Load(ref KeStorage);
            string lokey = "";
            GenerateLocalKey(ref lokey);
            if (lokey.Count() > 24)
                foreach (string iterator in KeStorage)
                {
                    try
                    {
                        // The outer layer uses the storage secret. Decrypt returns an empty string
                        // on failure, so candidates that are not valid ciphertext under that
                        // secret are skipped here.
                        string KeyAux1 = CryptorEngine.Decrypt(iterator, false, CryptorEngine.SECRET_KEY_COLLECTION.CUST2STORAGE);
                        if (KeyAux1 != null && KeyAux1.Count() > 0)
                        {
                            // The inner value is itself Base64 ciphertext, which is decrypted with
                            // the support-to-customer secret.
                            string KeyAux2 = CryptorEngine.Decrypt(KeyAux1, false, CryptorEngine.SECRET_KEY_COLLECTION.SUPPORT2CUST);
                            if (KeyAux2 != null)
                            {
                                // Uses exact ordinal string equality, so any difference in
                                // hardware data or character case prevents the unlock.
                                if (KeyAux2 == lokey)
                                {
                                    // unlock all features
                                    foreach (var item in Enum.GetValues(typeof(FEATURES)))
                                    {
                                        if (DLicencesFeatures.ContainsKey((FEATURES)item))
                                        {
                                            DLicencesFeatures[(FEATURES)item] = true;
                                        }
                                        else
                                        {
                                            DLicencesFeatures.Add((FEATURES)item, true);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception) { }
                }
        }
    }
}
