/*
 * Each test starts EPFD.Bridge.exe from the test output folder and talks to it over standard input
 * and output: a request is one JSON object on one line carrying an id and a cmd, and the reply is
 * the next line of output. xUnit makes a new instance per test, so every test gets its own
 * process, its own id counter starting at 1, and its own connection ids; Dispose kills the process
 * unless a test has already ended it. Raw writes and reads one line without checks, and Send adds
 * the id and cmd and asserts that the reply carries the same id.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace EPFD.Tests
{
    /// <summary>EPFD.Bridge (002) through its real process, one JSON line each way.</summary>
    public class BridgeTests : IDisposable
    {
        private readonly Process _bridge;
        private int _id;

        public BridgeTests()
        {
            var psi = new ProcessStartInfo(Path.Combine(AppContext.BaseDirectory, "EPFD.Bridge.exe"))
            { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
            _bridge = Process.Start(psi);
            // Standard error is read asynchronously and discarded, so error output that nobody
            // reads cannot fill its pipe and stall the bridge while the tests read only standard
            // output.
            _bridge.ErrorDataReceived += (s, e) => { };
            _bridge.BeginErrorReadLine();
        }

        private JObject Raw(string line)
        {
            _bridge.StandardInput.WriteLine(line);
            // ReadLine blocks until the bridge writes a line, so a command that gets no reply
            // hangs the test instead of failing it.
            return JObject.Parse(_bridge.StandardOutput.ReadLine());
        }

        private JObject Send(string cmd, object args = null)
        {
            var req = args == null ? new JObject() : JObject.FromObject(args);
            // The id is incremented before it is used, so the first request carries 1. id and cmd
            // are set after FromObject, so they replace any property of args with the same name.
            req["id"] = ++_id;
            req["cmd"] = cmd;
            var reply = Raw(req.ToString(Newtonsoft.Json.Formatting.None));
            Assert.Equal(_id, (int)reply["id"]);
            return reply;
        }

        /// <summary>
        /// A null value is written as an explicit JSON null rather than left out: P("VarChar",
        /// null) gives {"type":"VarChar","value":null}.
        /// </summary>
        private static JObject P(string type, object value) => new JObject { ["type"] = type, ["value"] = value == null ? JValue.CreateNull() : JToken.FromObject(value) };

        public void Dispose()
        {
            if (!_bridge.HasExited) _bridge.Kill();
            _bridge.Dispose();
        }

        [Fact]
        public void ProviderIsReported()
        {
            Assert.Equal("Microsoft.Jet.OLEDB.4.0", (string)Send("provider")["provider"]);
        }

        [Fact]
        public void QueryReturnsTheJetTypesOfTheColumns()
        {
            // Eleven result columns: the second txt must come back renamed txt1, Max(t.f) keeps
            // f's Single type, True AS b is Boolean, [f]*1000 is Double, and STR(l) + ' ' + txt
            // concatenates text, giving " 70000 a" with the leading sign space for a non-negative
            // number.
            var r = Send("query", new { file = TestDb.Make("bridge.sql"), sql = "SELECT s, l, f, d, dt, txt, Max(t.f) AS MaxOff, STR(l) + ' ' + txt AS descr, txt, [f]*1000 AS [fk], True AS b FROM t GROUP BY s, l, f, d, dt, txt ORDER BY s" });
            Assert.True((bool)r["ok"]);
            Assert.Equal(new[] { "Int16", "Int32", "Single", "Double", "DateTime", "String", "Single", "String", "String", "Double", "Boolean" }, r["types"].Values<string>());
            Assert.Equal(new[] { "s", "l", "f", "d", "dt", "txt", "MaxOff", "descr", "txt1", "fk", "b" }, r["columns"].Values<string>());
            var row = (JArray)r["rows"][0];
            Assert.Equal((70000, 1.5, new DateTime(2020, 5, 1), " 70000 a"), ((int)row[1], (double)row[2], (DateTime)row[4], (string)row[7]));
            Assert.Equal(JTokenType.Null, r["rows"][1][3].Type);
        }

        [Fact]
        public void OpenQueryOnAndClose()
        {
            Assert.True((bool)Send("open", new { file = TestDb.Make("bridge.sql"), connId = "c" })["ok"]);
            Assert.Equal(2, Send("query_on", new { connId = "c", sql = "SELECT * FROM t" })["rows"].Count());
            // An id that is still open cannot be opened again; after close the same id is unknown
            // to query_on.
            Assert.Contains("already open", (string)Send("open", new { file = TestDb.Make("bridge.sql"), connId = "c" })["error"]);
            Assert.True((bool)Send("close", new { connId = "c" })["ok"]);
            var after = Send("query_on", new { connId = "c", sql = "SELECT * FROM t" });
            Assert.Equal((false, "No connection with id 'c'"), ((bool)after["ok"], (string)after["error"]));
        }

        [Fact]
        public void CreateDbCopiesTheTemplateAndOpensTheCopy()
        {
            string template = TestDb.Make("bridge.sql");
            string dest = Path.Combine(Path.GetDirectoryName(template), "out.mdb");
            Assert.True((bool)Send("create_db", new { template, dest, connId = "out" })["ok"]);
            // The count arrives as a JSON integer, so it is read as long; the copy holds the
            // template's two rows of t.
            Assert.Equal(2L, (long)Send("scalar", new { connId = "out", sql = "SELECT Count(*) FROM t" })["value"]);
        }

        [Fact]
        public void ExecBindsTypedAndNullParametersInOrder()
        {
            Send("open", new { file = TestDb.Make("bridge.sql"), connId = "w" });
            // Markers of both forms, @P1, @P2, ? and @P4, bind by position to the four parameters
            // in order; the Integer parameter given as the text "12" is stored as the number 12,
            // and the VarChar null is stored as null.
            var r = Send("exec", new { connId = "w", sql = "INSERT INTO w (k, v, x, dt) VALUES (@P1, @P2, ?, @P4)", @params = new[] { P("Integer", "12"), P("VarChar", null), P("Double", 2.5), P("DBDate", new DateTime(2021, 2, 3)) } });
            Assert.Equal(1, (int)r["affected"]);
            var row = Send("query_on", new { connId = "w", sql = "SELECT k, v, x, dt FROM w" })["rows"][0];
            Assert.Equal((12, JTokenType.Null, 2.5, new DateTime(2021, 2, 3)), ((int)row[0], row[1].Type, (double)row[2], (DateTime)row[3]));
        }

        [Fact]
        public void ExecBatchWritesAllRowsOrRollsBackAll()
        {
            Send("open", new { file = TestDb.Make("bridge.sql"), connId = "b" });
            const string sql = "INSERT INTO w (k, v) VALUES (@P1, @P2)";
            Assert.Equal(2, (int)Send("exec_batch", new { connId = "b", sql, rows = new[] { new[] { P("Integer", 1), P("WChar", "a") }, new[] { P("Integer", 2), P("Variant", 7) } } })["affected"]);
            // The second row's null k makes the batch fail; the query below still finds only rows
            // 1 and 2, so row 3, although valid, was rolled back with it.
            var failed = Send("exec_batch", new { connId = "b", sql, rows = new[] { new[] { P("Integer", 3), P("WChar", "c") }, new[] { P("Integer", null), P("WChar", "d") } } });
            Assert.False((bool)failed["ok"]);
            Assert.Equal(new[] { "1|a", "2|7" }, Send("query_on", new { connId = "b", sql = "SELECT k, v FROM w ORDER BY k" })["rows"].Select(x => $"{x[0]}|{x[1]}"));
        }

        [Fact]
        public void ScalarGivesAValueOrNull()
        {
            Send("open", new { file = TestDb.Make("bridge.sql"), connId = "s" });
            Assert.Equal(70005L, (long)Send("scalar", new { connId = "s", sql = "SELECT Sum(l) FROM t" })["value"]);
            // A row that exists but whose value is null gives a JSON null value in the reply.
            Assert.Equal(JTokenType.Null, Send("scalar", new { connId = "s", sql = "SELECT d FROM t WHERE s = 2" })["value"].Type);
        }

        [Fact]
        public void MasksExtractWritesTheStoredXml()
        {
            string db = TestDb.Make("masks.sql"), xml = Path.Combine(Path.GetDirectoryName(db), "mask 2.xml");
            // Status 0 means the XML was written; the file name contains a space. A mask id not
            // stored for the notice gives -1, and an output path that cannot be written gives -3.
            Assert.Equal(0, (int)Send("masks_extract", new { ntcId = 100000001, maskId = 2, dbPath = db, xmlPath = xml })["status"]);
            Assert.Contains("b_name=\"azimuth\"", File.ReadAllText(xml));
            Assert.Equal(-1, (int)Send("masks_extract", new { ntcId = 100000001, maskId = 9, dbPath = db, xmlPath = xml })["status"]);
            Assert.Equal(-3, (int)Send("masks_extract", new { ntcId = 100000001, maskId = 2, dbPath = db, xmlPath = "/nonexistent/m.xml" })["status"]);
        }

        [Fact]
        public void LimitsOpenExtractAndClose()
        {
            var extract = new { exam = 3, link = 1, service = "FSS", freqAssgn = 11000.0, freqBdwdth = 500000.0, opHeight = 1200.0, dateOfReceipt = 20210101u };
            // limits_extract before limits_open replies with status -1 instead of an error.
            Assert.Equal(-1, (int)Send("limits_extract", extract)["status"]);
            Assert.Equal(0, (int)Send("limits_open", new { dbPath = TestDb.Make("EPFD_limits_RES85.sql") })["status"]);
            var r = Send("limits_extract", extract);
            var exam = (JObject)r["exams"].Single();
            Assert.Equal(("9.7B 10.7-12.75 GHz", 10.7, "DN", 40d), ((string)exam["ref_rr"], (double)exam["freq_min"], (string)exam["link_direction"], (double)exam["rf_band_wdth"]));
            Assert.Equal((-174.5, 0d), ((double)exam["limits"][0]["epfd"], (double)exam["limits"][0]["time_percent"]));
            // The same request with a 1999 date of receipt yields an empty exams list.
            Assert.Empty(Send("limits_extract", new { exam = 3, link = 1, service = "FSS", freqAssgn = 11000.0, freqBdwdth = 500000.0, opHeight = 1200.0, dateOfReceipt = 19990101u })["exams"]);
            Assert.Equal(0, (int)Send("limits_close")["status"]);
        }

        [Fact]
        public void ErrorsAreRepliedAndExitEndsTheProcess()
        {
            // A line that is not JSON still gets a reply, with id 0, ok false and an error
            // beginning "Invalid JSON".
            var bad = Raw("{not json");
            Assert.Equal((0, false), ((int)bad["id"], (bool)bad["ok"]));
            Assert.StartsWith("Invalid JSON", (string)bad["error"]);
            Assert.Equal("Unknown command: nope", (string)Send("nope")["error"]);
            Assert.Equal("No connection with id 'x'", (string)Send("exec", new { connId = "x", sql = "DELETE FROM t" })["error"]);
            Assert.StartsWith("Could not find file", (string)Send("query", new { file = "/nonexistent.mdb", sql = "SELECT 1" })["error"]);
            Assert.True((bool)Send("exit")["ok"]);
            // exit replies first and then ends the process within five seconds, so Dispose skips
            // Kill for this test.
            Assert.True(_bridge.WaitForExit(5000));
        }
    }
}
