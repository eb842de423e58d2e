/*
 * Builds the per-user and machine-wide CbtKiosk settings folder paths and reads a saved kiosk
 * executable path from them, checking the per-user folder before the machine-wide one.
 */
using System;
using System.IO;

namespace CbtKioskTool
{
    internal static class SettingsStore
    {
        public static string SharedDirectory =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "CbtKiosk");

        public static string UserDirectory =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CbtKiosk");

        /// <summary>
        /// Reads KioskExePath.txt from UserDirectory, else from SharedDirectory; null when neither exists.
        /// </summary>
        public static string LoadKioskExePath()
        {
            foreach (var dir in new[] { UserDirectory, SharedDirectory })
            {
                var file = Path.Combine(dir, "KioskExePath.txt");
                // Trim removes surrounding spaces and line breaks, so a file holding "
                // C:\k\CbtKiosk.exe\r\n" returns the bare path, and the first folder whose file
                // exists wins.
                if (File.Exists(file)) return File.ReadAllText(file).Trim();
            }

            return null;
        }
    }
}
