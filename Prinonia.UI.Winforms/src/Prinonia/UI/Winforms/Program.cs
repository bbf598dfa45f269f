using System;
using System.Windows.Forms;

namespace Prinonia.UI.Winforms
{
    /// <summary>
    /// The program's start: opens the main window.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
