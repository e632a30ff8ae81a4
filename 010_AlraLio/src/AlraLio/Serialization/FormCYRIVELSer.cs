/*
 * Stores only the base form layout (size, location, window state and visibility) and adds no
 * fields of its own.
 */
using System;
using System.Windows.Forms;

namespace AlraLio.Serialization
{
   [Serializable]
   public class FormCYRIVELSer: TLayoutFormSer
    {
        public FormCYRIVELSer()
            : base()
        {
        }

        public FormCYRIVELSer(Form form)
            : base(form)
        {
        }
    }
}
