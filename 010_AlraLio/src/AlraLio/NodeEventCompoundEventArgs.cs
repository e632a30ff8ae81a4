using System;

namespace AlraLio
{
    /// <summary>
    /// The class of events raised by Compound
    /// </summary>
    public class NodeEventCompoundEventArgs : EventArgs
    {
        /// <summary>
        /// refer to Compounding class
        /// </summary>
        public ushort Compound;
    }



}
