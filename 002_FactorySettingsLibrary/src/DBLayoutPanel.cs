using System.Windows.Forms;

namespace FactorySettingsLibrary
{
    /// <summary>
    /// double buffered layout panel, to redraw the element panel without flickering
    /// </summary>
    public class DBLayoutPanel : TableLayoutPanel
    {
        public DBLayoutPanel()
        {
            DoubleBuffered = true;
        }
    }
}
