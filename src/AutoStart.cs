/*
 * Returns the current user's CbtKiosk auto-start command from the Run key, or null when absent.
 */
using Microsoft.Win32;

namespace CbtKioskTool
{
    internal static class AutoStart
    {
        public static string RegisteredRunCommand()
        {
            using (var key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run"))
                return key?.GetValue("CbtKiosk") as string;
        }
    }
}
