/*
 * Starts the Windows Forms application with visual styles and GDI text rendering, then blocks in
 * the message loop until FrmMain closes.
 */
using System;
using System.Windows.Forms;
using Ticky_Task_Printer;

namespace Garlevex
{
    static class Program
    {
        /// <summary>
        /// Der Haupteinstiegspunkt für die Anwendung.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // This must run before any window is created, or it throws InvalidOperationException.
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FrmMain());
        }
    }
}
