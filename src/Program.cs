using System;
using System.Windows.Forms;

namespace BlogBot
{
    public static class Program
    {
        /// <summary>
        /// Nothing in this program registers a copy, so it always runs as the free version.
        /// </summary>
        public static bool IsRegistered
        {
            get { return false; }
        }

        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
