/*
 * Builds the main window's view model, the update check and What's new without showing any window,
 * and lists the compiled WPF resources to find the start view. The view models need the
 * synchronization context that the constructor sets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Resources;
using System.Threading;
using System.Xml.Linq;
using EPFD_Static;
using Xunit;

namespace EPFD.Tests
{
    /// <summary>The main window's options and log, the update check and What's new, beneath their windows.</summary>
    public class ProgramTests
    {
        public ProgramTests()
        {
            // The view models post their notifications to the UI thread's context.
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
        }

        [Fact]
        public void OptionsStartAtTheirDefaultsAndEveryNewStatusGoesToTheLog()
        {
            // A fresh view model offers the three S1714 methods, defaults to Rev.1 and saves only
            // the worst case.
            var vm = new MainWindowsViewModel(false);
            Assert.Equal(new[] { "S1714 Rev.0", "S1714 Rev.1", "S1714 Rev.Exp" }, vm.Methods);
            Assert.Equal(("S1714 Rev.1", true, false, false), (vm.MethodToUse, vm.SaveOnlyWorstCase, vm.DoNotUseSrs, vm.PreselectVLES));
            vm.Update("Extracting mask files...");
            // A status equal to the previous one is not logged again, and the log begins with
            // Ready.
            vm.Update("Extracting mask files...");
            vm.Update("Done.");
            // Line endings are normalised so the comparison holds on any platform.
            Assert.Equal("Ready.\nExtracting mask files...\nDone.\n", vm.Log.Replace(Environment.NewLine, "\n"));
            Assert.Equal("Version 1.8.2.0", vm.Version);
        }

        [Fact]
        public void UpdateCheckComparesTheSetupVersionWithTheProgramAndWhatsNewIsShownOnce()
        {
            string bin = AppContext.BaseDirectory;
            // The first argument is the setup file whose version is compared with the program
            // named second; the executable is newer than the bridge library, so an update is
            // found.
            var newer = new CheckUpdate(Path.Combine(bin, "EPFD Static.exe"), "EPFD.Bridge.dll", true);
            Assert.Equal((true, "1.8.2.0"), (newer.IsUpdateAvailable, newer.AvailableVersion));
            // With the two files swapped the setup is older, and a setup file that does not exist
            // gives no update.
            Assert.False(new CheckUpdate(Path.Combine(bin, "EPFD.Bridge.dll"), "EPFD Static.exe", true).IsUpdateAvailable);
            Assert.False(new CheckUpdate(Path.Combine(bin, "no-setup.exe"), "EPFD Static.exe", true).IsUpdateAvailable);

            // A unique product name keeps the history of earlier runs out of the check.
            string product = "EPFD Static test " + Guid.NewGuid().ToString("N");
            try
            {
                // The first check for a product leaves Displayed false; the second sets it.
                CheckVersion.Check(product);
                Assert.False(CheckVersion.Displayed);
                CheckVersion.Check(product);
                Assert.True(CheckVersion.Displayed);
            }
            finally
            {
                // The program names its file with a Windows separator: off Windows it stands beside the folder.
                string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), product);
                // File.Delete does not throw when the file is absent.
                File.Delete(folder + "\\update_history.json");
                Directory.Delete(folder, true);
            }

            var news = new WhatsNewAnnounceViewModel();
            Assert.Equal("1.8.2.0", news.Version);
            // Already at the newest version, increasing stays put, while decreasing moves to the
            // previous release and its notes.
            news.IncreaseVersionDisplayed();
            Assert.Equal("1.8.2.0", news.Version);
            news.DecreaseVersionDisplayed();
            Assert.Equal(("1.8.0.0", " - First release supporting SNS v10. Improved cut off latitude detection"), (news.Version, news.Revisions));
        }

        [Fact]
        public void TheStartOpensAWindowTheBuildCompiled()
        {
            // WPF looks the StartupUri up among the compiled views, by path from the project's root.
            string startup = (string)XDocument.Load(Path.Combine(AppContext.BaseDirectory, "data", "App.xaml")).Root.Attribute("StartupUri");
            var views = new List<string>();
            // The keys of the compiled resources are the view paths in lower case with a .baml
            // extension.
            using (var reader = new ResourceReader(typeof(MainWindowsViewModel).Assembly.GetManifestResourceStream("EPFD Static.g.resources")))
            {
                var entry = reader.GetEnumerator();
                while (entry.MoveNext()) views.Add((string)entry.Key);
            }
            Assert.Contains(Path.ChangeExtension(startup, ".baml").ToLowerInvariant(), views);
        }
    }
}
