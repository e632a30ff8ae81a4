using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq.Expressions;

namespace Tools.ToolListComboBox
{
    public class ToolComboBox
    {
        /// <summary>
        /// Turns the item elements of a combobox into a list
        /// </summary>
        /// <param name="CB"></param>
        /// <returns></returns>
        public static List<string> ItemsToList(ComboBox CB)
        {
            List<string> ls = new List<string>();
            // Each item is cast to string, so any item of another type makes this loop throw.
            foreach (string c in CB.Items)
            {
                ls.Add(c);
            }
            return ls;
        }
    }
}
