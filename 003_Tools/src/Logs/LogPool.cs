using System;
using System.Linq;
using System.Collections.Generic;


namespace Tools.Logs
{
    /// <summary>
    /// Static registry of open log files keyed by alias. It is a plain Dictionary, so calls from
    /// several threads need outside locking.
    /// </summary>
    public static class LogPool
    {
        static Dictionary<String, LogHandle> DLogs;

        /// <summary>
        /// Creates the dictionary on first use. Every public method calls it first.
        /// </summary>
        public static void Singleton()
        {
            if (DLogs == null)
            {
                DLogs = new Dictionary<string, LogHandle>();
            }
        }
        /// <summary>
        /// Creation of a new log in the pool. If an alias already exists return false. If the file cannot be openned return false.
        /// </summary>
        /// <param name="Alias">An alias name for saving log in pool</param>
        /// <param name="LogPath">the name of the file for writing.</param>
        /// <param name="mode">
        /// CREATE: Erase previous file.
        /// APPEND: add the new line to the existing file.
        /// </param>
        /// <returns></returns>
        public static Boolean Creation(String Alias, String LogPath, LogHandle.Mode mode = LogHandle.Mode.CREATE)
        {
            Singleton();

            try
            {
                // Aliases use the default case-sensitive comparer. A duplicate returns false and
                // leaves the existing log open. A null alias throws, and the catch turns that into
                // false.
                if (DLogs.ContainsKey(Alias))
                {
                    return false;
                }

                LogHandle New = new LogHandle(Alias, LogPath, mode);

                // LogHandle swallows open failures and marks itself busy. Such a handle is not
                // added.
                if (New.IsBusy())
                {
                    return false;
                }
                else
                {
                    DLogs.Add(Alias, New);
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Destroy log in the pool
        /// </summary>
        /// <param name="Alias"></param>
        /// <returns></returns>
        public static Boolean Destroy(String Alias)
        {
            Singleton();
            LogHandle Log;
            if (DLogs.TryGetValue(Alias, out Log))
            {
                // Whatever Close returns, the entry is removed and the alias can be reused.
                Log.Close();
                DLogs.Remove(Alias);
                return true;
            }
            else
                return false;
        }

        public static Boolean DestroyAll()
        {
            Singleton();
            Boolean success = true;
            // Keys are copied to a list because Destroy removes entries during the loop.
            foreach (String alias in DLogs.Keys.ToList())
            {
                success &= Destroy(alias);
            }
            return success;
        }

        /// <summary>
        /// Returns null for an unknown alias.
        /// </summary>
        public static LogHandle GetLogHandle(String Alias)
        {
            Singleton();
            LogHandle Log;
            if (DLogs.TryGetValue(Alias, out Log))
            {
                return Log;
            }
            else
                return null;
        }
    }
}
