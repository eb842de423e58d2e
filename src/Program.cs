/*
 * Shows the path KioskLocator.Find returns in a message box titled CbtKiosk.
 */
using System;
using System.Windows.Forms;

namespace CbtKioskTool
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            MessageBox.Show(KioskLocator.Find(), "CbtKiosk");
        }
    }
}
