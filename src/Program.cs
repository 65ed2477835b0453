/*
 * Starts the program by running the main form's message loop.
 */
using System;
using System.Windows.Forms;

namespace FENTEDOR
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new AppMainForm());
        }
    }
}
