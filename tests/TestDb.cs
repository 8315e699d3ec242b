using System;
using System.Diagnostics;
using System.IO;
using EPFD_Static;
using Xunit;

// One bridge process and one native limits connection serve every test, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EPFD.Tests
{
    /// <summary>Test databases, made from the SQL text in data/ with the sqlite3 program.</summary>
    internal static class TestDb
    {
        public static string Make(string sqlFile, string name = null)
        {
            string dir = Path.Combine(Path.GetTempPath(), "epfd-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string db = Path.Combine(dir, name ?? Path.GetFileNameWithoutExtension(sqlFile) + ".mdb");
            var psi = new ProcessStartInfo("sqlite3", $"\"{db}\"") { RedirectStandardInput = true, RedirectStandardError = true, UseShellExecute = false };
            using (var p = Process.Start(psi))
            {
                p.StandardInput.Write(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", sqlFile)));
                p.StandardInput.Close();
                string err = p.StandardError.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0) throw new InvalidOperationException(sqlFile + ": " + err);
            }
            return db;
        }

        /// <summary>Runs statements on a test database, through the bridge.</summary>
        public static string Exec(string db, string sql)
        {
            Bridge.OpenConnection(db, "edit");
            try { Bridge.Execute("edit", sql); }
            finally { Bridge.CloseConnection("edit"); }
            return db;
        }

        /// <summary>The program's own bridge client, started once as DB.Init starts it.</summary>
        public static BridgeClient Bridge
        {
            get
            {
                if (!BridgeClient.Start(out string error)) throw new InvalidOperationException(error);
                return BridgeClient.Instance;
            }
        }
    }
}
