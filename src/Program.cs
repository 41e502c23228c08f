/*
 * Passes the command-line arguments to the main form and runs its message loop.
 */
using System;
using System.Windows.Forms;

namespace DeviceApplication1
{
    static class Program
    {
        [MTAThread]
        static void Main(string[] args)
        {
            Application.Run(new Form1(args));
        }
    }
}
