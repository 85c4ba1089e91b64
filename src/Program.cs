/*
 * Starts the Windows Forms application, with visual styles on, by running MainForm on an STA
 * thread.
 */
using System;
using System.Windows.Forms;

namespace EasyStereoscopicView
{
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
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
