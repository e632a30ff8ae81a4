/*
 * Serializable container pairing a list of Atomic elements with an optional title and a
 * UUID_HANDLER; the constructor starts the list empty so callers can add to it directly.
 */
using System.Collections.Generic;
using DataHandler;
using System;

namespace MenuLib
{
    [System.Serializable]
    public class Group
    {
        #region Properties
        public List<Atomic> LAtomic { get; set; }
        public string Title { get; set; } = null;
        public UUID_HANDLER Uuid_handler { get; set; }
        #endregion

        #region Constructor
        public Group()
        {
            LAtomic = new List<Atomic>();
        }
        #endregion
    }
}
