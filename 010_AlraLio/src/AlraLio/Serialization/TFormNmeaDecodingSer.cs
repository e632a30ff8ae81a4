/*
 * Adds strcbTypeNmeaMes, empty by default, to the base layout.
 */
using System;

namespace AlraLio.Serialization
{
    [Serializable]
    public class TFormNmeaDecodingSer : TLayoutFormSer
    {
        public String strcbTypeNmeaMes;

        public TFormNmeaDecodingSer()
            : base()
        {
            strcbTypeNmeaMes = "";
        }
    }
}
