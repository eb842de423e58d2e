/*
 * Finds the kiosk executable by trying sources in a fixed order: a saved path, the registered
 * auto-start command, folders around the running tool, then folders on each ready fixed drive and
 * under user profiles. Every candidate must pass IsValid, so a hit exists on disk and has the
 * expected file name. Errors in any source are swallowed and the next source is tried. FindOrNull
 * returns null when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace CbtKioskTool
{
    internal static class KioskLocator
    {
        private const string ExeName = "CbtKiosk.exe";

        public static string Find()
        {
            try
            {
                var found = FindOrNull();
                if (found != null) return found;
            }
            catch
            {
            }

            // With no hit, Find still returns the path beside the tool, even though that file may
            // not exist, and falls back to the bare name if that fails.
            try
            {
                return Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ExeName));
            }
            catch
            {
                return ExeName;
            }
        }

        public static string FindOrNull()
        {
            try
            {
                var saved = SettingsStore.LoadKioskExePath();
                if (IsValid(saved)) return saved;
            }
            catch
            {
            }

            try
            {
                var run = AutoStart.RegisteredRunCommand();
                // Only surrounding spaces and quotes are removed, so a command with arguments
                // after the path fails the checks and this source is skipped.
                var exe = run?.Trim().Trim('"');
                if (IsValid(exe) && string.Equals(Path.GetFileName(exe), ExeName, StringComparison.OrdinalIgnoreCase))
                    return exe;
            }
            catch
            {
            }

            foreach (var candidate in AroundTool())
                if (IsValid(candidate)) return candidate;

            foreach (var candidate in WellKnownFolders())
                if (IsValid(candidate)) return candidate;

            return null;
        }

        /// <summary>
        /// Returns false for null, blank, missing or differently named paths, and for any exception
        /// thrown by the path calls.
        /// </summary>
        private static bool IsValid(string path)
        {
            try
            {
                return !string.IsNullOrWhiteSpace(path)
                       && File.Exists(path)
                       && string.Equals(Path.GetFileName(path), ExeName, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Candidates are yielded lazily, so the caller stops at the first valid one, e.g. base
        /// C:\Tools\ yields C:\Tools\CbtKiosk.exe before C:\Tools\dist\CbtKiosk.exe.
        /// </summary>
        private static IEnumerable<string> AroundTool()
        {
            var baseDir = AppDomain.CurrentDomain.BaseDirectory;
            yield return Path.Combine(baseDir, ExeName);
            yield return Path.Combine(baseDir, "dist", ExeName);
            yield return Path.Combine(baseDir, "publish", "win-x64", ExeName);
            yield return Path.Combine(baseDir, "..", ExeName);
            yield return Path.Combine(baseDir, "..", "dist", ExeName);
        }

        private static IEnumerable<string> WellKnownFolders()
        {
            var roots = new List<string>();
            try
            {
                foreach (var drive in DriveInfo.GetDrives())
                    if (drive.DriveType == DriveType.Fixed && drive.IsReady)
                        roots.Add(drive.RootDirectory.FullName);
            }
            catch
            {
            }

            // If drive enumeration fails or finds no ready fixed drive, C:\ is still searched.
            if (roots.Count == 0) roots.Add(@"C:\");

            foreach (var root in roots)
            {
                yield return Path.Combine(root, "CbtKiosk", ExeName);

                // Profile names are read again for every root and come from the system drive's
                // Users folder, but are joined under each root.
                foreach (var profile in UserProfiles())
                {
                    yield return Path.Combine(root, "Users", profile, "Desktop", ExeName);
                    yield return Path.Combine(root, "Users", profile, "Downloads", ExeName);
                    yield return Path.Combine(root, "Users", profile, ExeName);
                }
            }

            yield return Path.Combine(SettingsStore.SharedDirectory, ExeName);
            yield return Path.Combine(SettingsStore.UserDirectory, ExeName);
        }

        private static IEnumerable<string> UserProfiles()
        {
            var list = new List<string>();
            try
            {
                // The root of the system directory is the system drive, e.g. C:\Windows\system32
                // gives C:\.
                var usersRoot = Path.Combine(Path.GetPathRoot(Environment.SystemDirectory) ?? @"C:\", "Users");
                if (!Directory.Exists(usersRoot)) return list;

                foreach (var dir in Directory.GetDirectories(usersRoot))
                {
                    var name = Path.GetFileName(dir);
                    // Built-in profile folders are skipped by case-insensitive name.
                    if (string.Equals(name, "Public", StringComparison.OrdinalIgnoreCase)
                        || string.Equals(name, "Default", StringComparison.OrdinalIgnoreCase)
                        || string.Equals(name, "Default User", StringComparison.OrdinalIgnoreCase)
                        || string.Equals(name, "All Users", StringComparison.OrdinalIgnoreCase))
                        continue;
                    list.Add(name);
                }
            }
            catch
            {
            }

            return list;
        }
    }
}
