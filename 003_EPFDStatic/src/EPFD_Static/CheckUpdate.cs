using System;
using System.Diagnostics;
using System.IO;
using System.Windows;

namespace EPFD_Static
{
    /// <summary>
    /// The update check of the internal build: compares the file version of the setup program with
    /// that of the running program, and runs the setup.
    /// </summary>
    public class CheckUpdate
    {
        private readonly string _setupExe;
        private readonly bool _exitOnUpdate;

        public bool IsUpdateAvailable { get; private set; }
        public string AvailableVersion { get; private set; }

        /// <param name="setupExe">the setup program of the newest release</param>
        /// <param name="exeName">the program's file, in its own folder</param>
        /// <param name="exitOnUpdate">whether ExecuteUpdate closes the program, so the setup can replace it</param>
        public CheckUpdate(string setupExe, string exeName, bool exitOnUpdate)
        {
            _setupExe = setupExe;
            _exitOnUpdate = exitOnUpdate;
            // An unreachable setup or a file without a version means no update.
            try
            {
                if (!File.Exists(setupExe)) return;
                AvailableVersion = FileVersionInfo.GetVersionInfo(setupExe).FileVersion;
                string running = FileVersionInfo.GetVersionInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exeName)).FileVersion;
                IsUpdateAvailable = Version.TryParse(AvailableVersion, out Version available) && Version.TryParse(running, out Version current)
                    && available > current;
            }
            catch (Exception)
            {
                IsUpdateAvailable = false;
            }
        }

        public void ExecuteUpdate()
        {
            Process.Start(_setupExe);
            if (_exitOnUpdate) Application.Current.Shutdown();
        }
    }
}
