/*
 * Adds the string strcbClassMsgIdNameCommand, empty by default, to the base layout. There is no
 * constructor that takes a form.
 */
using System;
using System.Windows.Forms;

namespace AlraLio.Serialization
{
    [Serializable]
    public class TFormBinaryCommandsSer : TLayoutFormSer
    {
        public String strcbClassMsgIdNameCommand;

        public TFormBinaryCommandsSer()
            : base()
        {
            strcbClassMsgIdNameCommand = "";
        }
    }
}
