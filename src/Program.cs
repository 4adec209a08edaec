using System;
using System.Windows.Forms;

namespace JalroRex
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [MTAThread]
        static void Main()
        {
            // Runs the birthday list until the form closes or Application.Exit is called.
            Application.Run(new JalroRex());
        }
    }
}
