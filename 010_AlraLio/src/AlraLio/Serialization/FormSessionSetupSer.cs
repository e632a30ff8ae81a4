/*
 * Adds DockPanelState to the base layout. Both constructors set it to false regardless of the
 * form's state.
 */
using System;
using System.Windows.Forms;


namespace AlraLio.Serialization
{
    [Serializable]
    public class FormSessionSetupSer : TLayoutFormSer
    {
        public bool DockPanelState;

        public FormSessionSetupSer()
            :base()
        {
            DockPanelState = false;
        }

        public FormSessionSetupSer(Form form)
            : base(form)
        {
            DockPanelState = false;
        }
    }
}
