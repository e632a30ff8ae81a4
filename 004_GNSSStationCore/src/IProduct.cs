using System;

using Tools;

namespace GNSSStationCore
{
    ///<summary> Semantic Interface for acces to Product optics </summary>
    ///<remarks> GNSSStation.HMI developers should use this interface
    /// for Product Receiver control</remarks>   
    public interface IProduct
    {
        //Useful Product Informations
        ///<returns> <see cref="ST_Product.product"/> current Stream product identification</returns>
        ST_Product.product GetProductID();

        // Outgoing commands

        bool SendCtrlCommand(String Command);
        /// <summary>
        /// Sends length bytes starting at the beginning of data.
        /// </summary>
        bool SendCtrlCommand(byte[] data, UInt64 length);
        /// <summary>
        /// Sends length bytes starting at offset.
        /// </summary>
        bool SendCtrlCommand(byte[] data, UInt64 offset, UInt64 length);
        /// <summary>
        /// delay is the pause between characters.
        /// </summary>
        bool SendCtrlCaracter(string str, UInt64 delay);
        bool SendCtrlCaracter(byte[] data, UInt64 offset, UInt64 delay);
        /// <summary>
        /// Sends the contents of the file at FileLocation.
        /// </summary>
        bool SendCtrlFile(String FileLocation);

        //Commandes
        bool ResetRTS(bool set);
        /// <summary>
        /// set chooses whether the line is raised or lowered.
        /// </summary>
        bool ResetDTR(bool set);

        //Sarts
        bool ColdStart(string option);
        /// <summary>
        /// option is passed with the start command.
        /// </summary>
        bool HotStart(string option);
        bool WarmStart(string option);

        //Demande de version
        bool GetVersion(string option);
        bool ResetSoftware(string option);
        bool IsDRProduct();
        
        //Gestion du mode de decodage et Metadata informations
        bool AddVersion(string key, string Value);
        /// <summary>
        /// Returns the settings stored with registerNMEAConfiguration.
        /// </summary>
        NMEASettings GetNmeaConfiguration();
        void registerNMEAConfiguration(NMEASettings nmearsetup);
        VersionNumber GetVersionNumber(string key);
        TeseoInfo GetInfo();

        //Gestion d'envoi d'ordre a partir de l'interface NMEA
        bool SendNMEAWriteCommand(UInt16 Id, UInt32 value);
        /// <summary>
        /// Overloads write a value to parameter Id as a number, a string or a whole raw command.
        /// </summary>
        bool SendNMEAWriteCommand(UInt16 Id, string value);
        bool SendNMEAWriteCommand(string cmd);
        /// <summary>
        /// Same as the numeric write, with an added mode.
        /// </summary>
        bool SendNMEAWriteCommand(UInt16 Id, UInt32 value, UInt16 mode);
        bool SendNMEAReadCommand(UInt16 Id);
        /// <summary>
        /// Builds the read command text for Id and storage without sending it.
        /// </summary>
        string GetNMEAReadCommandString(UInt16 Id, ST_Product.STORAGE_TYPE storage);
        bool GetNMEAReadCommand(UInt16 Id, ST_Product.STORAGE_TYPE storage);
        /// <summary>
        /// Reads every configuration section except the dead-reckoning ones.
        /// </summary>
        bool GetNMEAReadAllSectionExcludedDR(ST_Product.STORAGE_TYPE storage);

        bool SendSaveParCommand();
        bool SendResetCommand();
        bool SendRequestConfigurationBlocks();
        /// <summary>
        /// Mode selects which configuration blocks are requested.
        /// </summary>
        bool SendRequestConfigurationBlocks(int Mode);
        bool SendRequestSWVersion();
        bool SendNMEAReadSWVersion(ST_Product.LIB_ID id);
        /// <summary>
        /// isp is the stream port the control commands go through.
        /// </summary>
        void LoadControleInterface(IStreamPort isp);

    }
}
