using System.Windows.Forms;

namespace FactorySettingsLibrary
{
    /// <summary>
    /// shown while the CSV sheet is parsed
    /// </summary>
    public partial class Parsing_progress : Form
    {
        public Parsing_progress()
        {
            InitializeComponent();
        }
    }
}
