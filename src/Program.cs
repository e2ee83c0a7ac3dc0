/*
 * Runs the UI on an STA thread until FormMain closes.
 */
using System;
using System.Windows.Forms;

namespace ModbusNetworkSimulator
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Application.Run(new FormMain());
        }
    }
}
