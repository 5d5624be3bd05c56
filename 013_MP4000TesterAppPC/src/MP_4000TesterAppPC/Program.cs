using System;
using System.Windows.Forms;

namespace MP_4000TesterAppPC
{
    internal static class Program
    {
        /// <summary>
        /// The start of the tester: its main menu.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.Run(new MainForm());
        }
    }
}
