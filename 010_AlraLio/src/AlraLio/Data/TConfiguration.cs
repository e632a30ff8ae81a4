using System;

namespace AlraLio.Data
{
    /// <summary>
    /// Configuration of the session, shared by the session setup window and the stream filters.
    /// </summary>
    public class TConfiguration
    {
        private string strConfigFile;

        public TConfiguration(string strConfigFileIn)
        {
            strConfigFile = strConfigFileIn;
        }

        /*** Accesseur ***/
        public string ConfigFile
        {
            get { return strConfigFile; }
        }
    }
}
