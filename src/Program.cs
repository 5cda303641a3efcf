/*
 * Runs MainWindow as the main form; the program ends when it closes.
 */
using System;
using System.Windows.Forms;

namespace MBOXConverterWizard
{
    static class Program
    {
        /// <summary>
        /// Windows Forms dialogs such as the folder browser need a single-threaded apartment.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.Run(new MainWindow());
        }
    }
}
