/*
 * Adds the selected command name, empty by default, to the base layout.
 */
using System;
using System.Windows.Forms;

namespace AlraLio.Serialization
{
    [Serializable]
    public class TFormNMEACommandsSer : TLayoutFormSer
    {
        public String SelectedCommand;

        public TFormNMEACommandsSer()
            : base()
        {
            SelectedCommand = "";
        }
    }
}
