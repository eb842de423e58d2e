/*
 * Checks where KioskLocator looks for CbtKiosk.exe: a saved path beats the exe beside the tool,
 * the user's saved file beats the shared one, a quoted auto-start command beats the tool's folder,
 * and the user settings folder and a dist folder beside the tool are searched. A saved path to a
 * missing file or to another file name is ignored. When nothing matches, Find falls back to the
 * path beside the tool. Each test creates real files and registry values, and Dispose removes them
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using Xunit;

// The tests share the registry, the settings folders and the tool's folder.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CbtKioskTool.Tests
{
    public sealed class KioskLocatorTests : IDisposable
    {
        private const string ExeName = "CbtKiosk.exe";
        private const string SavedFile = "KioskExePath.txt";
        private static readonly string ToolDir = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// Every folder and file created through Make, in creation order. Dispose walks the list in
        /// reverse, so files are deleted before the folders that hold them, and only folders that
        /// Make itself created are removed.
        /// </summary>
        private readonly List<string> made = new List<string>();

        public void Dispose()
        {
            made.Reverse();
            foreach (var path in made)
                if (Directory.Exists(path)) Directory.Delete(path, true);
                else File.Delete(path);
        }

        private static string NewTempDir() => Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        private string Make(string dir, string name = ExeName, string text = "")
        {
            // Only a folder that did not already exist is recorded, so existing settings folders
            // and the tool's folder survive cleanup.
            if (!Directory.Exists(dir)) made.Add(Directory.CreateDirectory(dir).FullName);
            var path = Path.Combine(dir, name);
            File.WriteAllText(path, text);
            made.Add(path);
            return path;
        }

        [Fact]
        public void NothingFoundFallsBackToThePathBesideTheTool()
        {
            Assert.Null(KioskLocator.FindOrNull());
            // With no candidate present, Find still returns the full path the exe would have
            // beside the tool.
            Assert.Equal(Path.GetFullPath(Path.Combine(ToolDir, ExeName)), KioskLocator.Find());
        }

        [Fact]
        public void FindsTheExeInDistBesideTheTool()
        {
            var exe = Make(Path.Combine(ToolDir, "dist"));
            Assert.Equal(exe, KioskLocator.Find());
        }

        [Fact]
        public void SavedPathComesFirstAndTheUserFileBeforeTheSharedOne()
        {
            var userExe = Make(NewTempDir());
            var sharedExe = Make(NewTempDir());
            Make(ToolDir);
            // The leading space and trailing CRLF check that the saved text is trimmed.
            Make(SettingsStore.SharedDirectory, SavedFile, " " + sharedExe + "\r\n");
            Assert.Equal(sharedExe, KioskLocator.Find());
            // Adding the user file must override the shared file written above.
            Make(SettingsStore.UserDirectory, SavedFile, userExe);
            Assert.Equal(userExe, KioskLocator.Find());
        }

        [Fact]
        public void SavedPathToAMissingFileOrAnotherNameIsPassedOver()
        {
            Make(SettingsStore.UserDirectory, SavedFile, Path.Combine(NewTempDir(), ExeName));
            Assert.Null(KioskLocator.FindOrNull());
            // An existing file whose name is not CbtKiosk.exe is rejected too.
            Make(SettingsStore.UserDirectory, SavedFile, Make(NewTempDir(), "Other.exe"));
            Assert.Null(KioskLocator.FindOrNull());
        }

        [Fact]
        public void WithNoSavedPathTheExeInTheUserDirectoryIsFound()
        {
            var exe = Make(SettingsStore.UserDirectory);
            Assert.Equal(exe, KioskLocator.Find());
        }

        [Fact]
        public void QuotedAutoStartCommandComesBeforeTheExeBesideTheTool()
        {
            var exe = Make(NewTempDir());
            Make(ToolDir);
            using (var key = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run"))
            {
                // The quotes around the path check that the locator strips them.
                key.SetValue("CbtKiosk", "\"" + exe + "\"");
                try
                {
                    Assert.Equal(exe, KioskLocator.Find());
                }
                finally
                {
                    key.DeleteValue("CbtKiosk");
                }
            }
        }
    }
}
