using System;
using System.Windows.Forms;

namespace zalvinia
{
    static class Program
    {
        /// <summary>
        /// The settings and the state of the running game: the start that the main window builds from its panels.
        /// </summary>
        public static start test;

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new mainform());
        }
    }
}
