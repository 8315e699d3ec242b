/*
 * Records, per product, which release version has already been logged in an update_history.json
 * file under the user's application-data folder. Check builds the folder path, loads any saved
 * history list, and looks for the current release version in it. If that version is missing, it
 * appends an entry with its notes and the current time, rewrites the file, and leaves Displayed
 * false; otherwise Displayed becomes true.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Drawing.Printing;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using System.Windows.Documents;


namespace EPFD_Static
{
    public static class CheckVersion
    {
        /// <summary>
        /// Maps each release version to its release note, and the two fields derived from it below
        /// need it built first, since static field initializers run in the order they appear.
        /// </summary>
        public static Dictionary<string, string> AllVersions = new Dictionary<string, string> {
            {"1.7.3.0" , " - Improved cut off latitude detection"}
            ,{ "1.8.0.0" , " - First release supporting SNS v10. Improved cut off latitude detection"}
            ,{ "1.8.2.0" , " - Added summary cross-table in report"}
        };

        /// <summary>
        /// One saved history entry: which version was recorded, its note, and when it was first
        /// recorded.
        /// </summary>
        public class VersionUpdateInfo
        {
            public DateTime Updated;
            public string Version;
            public string VersionInfo;
        }

        private static Version GetRunningVersion
        {
            get
            {
                return Assembly.GetExecutingAssembly().GetName().Version;
            }
        }

        /// <summary>
        /// Takes the key that enumerates last; IndexCurrentReleaseVersion is its position, so with
        /// three entries the index is 2.
        /// </summary>
        public static string CurrentReleaseVersion = AllVersions.Keys.Last();
        public static int IndexCurrentReleaseVersion = AllVersions.Keys.Count-1;
        public static bool Displayed = false;
        public static void Check(string product)
        {

            List<VersionUpdateInfo> versions = new List<VersionUpdateInfo>();
            var runningVersion = GetRunningVersion.ToString();

            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), product);
            // Nothing changes if the folder already exists, so the history file can be written on
            // first run.
            Directory.CreateDirectory(path);

            // With no history file, versions stays an empty list, so the current version counts as
            // not yet shown.
            if (File.Exists(path + "\\update_history.json"))
            {
                using (StreamReader reader = new StreamReader(path + "\\update_history.json"))
                {
                    versions = JsonConvert.DeserializeObject<List<VersionUpdateInfo>>(reader.ReadToEnd());
                }

            }

            // The deserializer can return null for a file holding only null, and then neither
            // Displayed nor the file is updated.
            if (versions != null)
            {
                // Matching is exact string equality on the version key, and an entry with a null
                // Version would throw here.
                Displayed = versions.Any(r => r.Version.Equals(CurrentReleaseVersion));

                if (!Displayed)
                {
                    // Update the displayed list
                    versions.Add(new VersionUpdateInfo() { Version = CurrentReleaseVersion , VersionInfo = AllVersions[CurrentReleaseVersion], Updated = DateTime.Now }) ;

                    // Passing false overwrites the file, so the whole list, old entries plus the
                    // new one, is written each time.
                    using (StreamWriter writer = new StreamWriter(path + "\\update_history.json", false))
                    {
                        var output = JsonConvert.SerializeObject(versions);
                        writer.Write(output);
                    }
                }                                            
            }

        }

    }
}
