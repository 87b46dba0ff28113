/*
 * Starts the Windows Forms application with visual styles and runs the Main form until it closes.
 */
using System;
using System.Windows.Forms;

namespace CALLAZA.fromSEPAtrans
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new Main());
        }
    }
}
