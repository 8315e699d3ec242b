/*
 * Hosts the bridge's request loop. It reads newline-delimited JSON requests from stdin, routes
 * each by its cmd field to DbHandler or NativeHandler, and writes one single-line JSON reply for
 * each non-empty input line. Each reply echoes the request id and carries an ok flag, with error
 * text when ok is false. The loop ends at end of input or on the exit command, and the using block
 * disposes the DbHandler either way.
 */
using System;
using System.IO;
using System.Text;
using Newtonsoft.Json.Linq;

namespace EPFD.Bridge
{
    /// <summary>
    /// 32-bit companion process. Reads one JSON command per stdin line, writes one
    /// JSON response per stdout line, both tagged with the caller's id. stdout is
    /// reserved for the protocol - any stray Console.WriteLine would desynchronize
    /// the channel, so everything diagnostic goes to stderr.
    /// </summary>
    internal class Program
    {
        private static int Main()
        {
            // Uses UTF-8 without a byte-order mark, so the first reply carries no extra prefix
            // bytes. AutoFlush pushes each reply to the parent immediately instead of leaving it
            // in the buffer.
            var stdout = new StreamWriter(Console.OpenStandardOutput(), new UTF8Encoding(false)) { AutoFlush = true };
            Console.SetOut(stdout);
            Console.Error.WriteLine("EPFD.Bridge started (32-bit, pid " + System.Diagnostics.Process.GetCurrentProcess().Id + ")");

            // The native DLLs are loaded by relative paths - resolve them against
            // the bridge's own folder, not whatever working directory the parent has.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            var native = new NativeHandler();

            using (var db = new DbHandler())
            {
                string line;
                // ReadLine returns null once the parent closes stdin, which ends the loop.
                while ((line = Console.ReadLine()) != null)
                {
                    if (line.Length == 0) continue;
                    JObject req;
                    try
                    {
                        req = JObject.Parse(line);
                    }
                    catch (Exception ex)
                    {
                        // Uses id 0 because no id could be read from an unparsable line.
                        WriteError(0, "Invalid JSON: " + ex.Message);
                        continue;
                    }

                    // A missing id becomes 0, the same id used for parse errors.
                    int id = req["id"] == null ? 0 : (int)req["id"];
                    // A missing cmd becomes "", which Dispatch reports as an unknown command.
                    string cmd = (string)req["cmd"] ?? "";
                    try
                    {
                        // Any exception from a handler is reported under the request's id, and the
                        // loop goes on to the next line.
                        if (Dispatch(db, native, cmd, req, id)) break;   // exit
                    }
                    catch (Exception ex)
                    {
                        WriteError(id, ex.Message);
                    }
                }
            }
            return 0;
        }

        /// <returns>true when the bridge was asked to exit</returns>
        private static bool Dispatch(DbHandler db, NativeHandler native, string cmd, JObject req, int id)
        {
            // Fields are read by explicit casts. A missing string field becomes null and is passed
            // on, while a missing numeric field makes its cast throw, and Main reports that as an
            // error.
            switch (cmd)
            {
                case "masks_extract":
                    WriteStatus(id, native.MasksExtract((uint)req["ntcId"], (uint)req["maskId"], (string)req["dbPath"], (string)req["xmlPath"]));
                    break;
                case "limits_open":
                    WriteStatus(id, native.LimitsOpen((string)req["dbPath"]));
                    break;
                case "limits_close":
                    WriteStatus(id, native.LimitsClose());
                    break;
                case "limits_extract":
                    {
                        int status = native.LimitsExtract(
                            (int)req["exam"],
                            (int)req["link"],
                            (string)req["service"],
                            (double)req["freqAssgn"],
                            (double)req["freqBdwdth"],
                            (double)req["opHeight"],
                            (uint)req["dateOfReceipt"],
                            out JArray exams);
                        // The exams list goes into the reply even when status is nonzero.
                        Write(new JObject { ["id"] = id, ["ok"] = true, ["status"] = status, ["exams"] = exams });
                        break;
                    }
                case "provider":
                    // With no provider found, this replies with "provider": null rather than
                    // failing.
                    Write(new JObject { ["id"] = id, ["ok"] = true, ["provider"] = db.Provider });
                    break;
                case "query":
                    WriteQuery(id, db.Query((string)req["file"], (string)req["sql"]));
                    break;
                case "query_on":
                    WriteQuery(id, db.QueryOn((string)req["connId"], (string)req["sql"]));
                    break;
                case "open":
                    db.Open((string)req["file"], (string)req["connId"]);
                    WriteOk(id);
                    break;
                case "create_db":
                    db.CreateDb((string)req["template"], (string)req["dest"], (string)req["connId"]);
                    WriteOk(id);
                    break;
                case "exec":
                    // A missing or non-array params value becomes null, and the statement runs
                    // without parameters.
                    Write(new JObject { ["id"] = id, ["ok"] = true,
                        ["affected"] = db.Execute((string)req["connId"], (string)req["sql"], req["params"] as JArray) });
                    break;
                case "exec_batch":
                    // A missing or non-array rows value becomes null, which ExecuteBatch answers
                    // with 0 affected.
                    Write(new JObject { ["id"] = id, ["ok"] = true,
                        ["affected"] = db.ExecuteBatch((string)req["connId"], (string)req["sql"], req["rows"] as JArray) });
                    break;
                case "scalar":
                    var value = db.Scalar((string)req["connId"], (string)req["sql"]);
                    // Scalar's null (a database null or no row) becomes JSON null; any other value
                    // is converted by JToken.FromObject.
                    Write(new JObject { ["id"] = id, ["ok"] = true,
                        ["value"] = value == null ? JValue.CreateNull() : JToken.FromObject(value) });
                    break;
                case "close":
                    db.Close((string)req["connId"]);
                    WriteOk(id);
                    break;
                case "exit":
                    // Connections are closed before the reply, so they are released by the time
                    // the parent sees ok. The later using-block Dispose finds the dictionary
                    // empty.
                    db.Dispose();
                    WriteOk(id);
                    // Returning true makes Main leave its loop after this reply.
                    return true;
                default:
                    WriteError(id, "Unknown command: " + cmd);
                    break;
            }
            return false;
        }

        private static void WriteQuery(int id, QueryResult r)
        {
            // Columns, types and rows are parallel arrays, and database nulls already appear as
            // JSON null.
            Write(new JObject
            {
                ["id"] = id,
                ["ok"] = true,
                ["columns"] = JArray.FromObject(r.Columns),
                ["types"] = JArray.FromObject(r.Types),
                ["rows"] = JArray.FromObject(r.Rows)
            });
        }

        private static void WriteStatus(int id, int status)
        {
            Write(new JObject { ["id"] = id, ["ok"] = true, ["status"] = status });
        }

        private static void WriteOk(int id)
        {
            Write(new JObject { ["id"] = id, ["ok"] = true });
        }

        private static void WriteError(int id, string message)
        {
            Write(new JObject { ["id"] = id, ["ok"] = false, ["error"] = message });
        }

        private static void Write(JObject response)
        {
            // Formatting.None keeps each reply on one line, which the line-per-message protocol
            // requires.
            Console.WriteLine(response.ToString(Newtonsoft.Json.Formatting.None));
        }
    }
}
