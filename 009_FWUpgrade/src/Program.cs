/*
 * Starts the Windows Forms application on a single-threaded apartment thread and runs a MainForm
 * as the main window until it closes.
 */
using System;
using System.Windows.Forms;

namespace FWUpgrade
{
    static class Program
    {
        /// <summary>
        /// Application entry point
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
