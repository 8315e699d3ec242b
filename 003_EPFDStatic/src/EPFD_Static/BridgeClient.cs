/*
 * Runs a separate bridge executable as a child process and exchanges one JSON object per line with
 * it over redirected standard input and output. Start launches the process and asks it for a
 * provider name. It keeps the static Instance only when that name is non-empty; otherwise it
 * disposes the client. Each command method builds a request with a fresh id and a cmd name and
 * passes it to Send. Send writes the request and reads the reply under one lock, so each request
 * is paired with the next output line. Query replies become DataTables through ToDataTable,
 * extraction replies become status integers through Status, and Dispose asks the child to exit
 * before killing it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EPFD_Static
{
    public class BridgeClient : IDisposable
    {
        /// <summary>
        /// Set by Start once the process has launched and cleared by Dispose, so callers reach the
        /// bridge through this one shared client.
        /// </summary>
        public static BridgeClient Instance { get; private set; }

        public static bool IsActive
        {
            get { return Instance != null; }
        }

        public string Provider { get; private set; }
        /// <summary>
        /// Null until Start launches the child and again after Dispose; Send refuses to run while
        /// it is null or has exited.
        /// </summary>
        private Process _process;
        /// <summary>
        /// Guards the write-then-read sequence in Send so concurrent callers cannot take each
        /// other's reply lines.
        /// </summary>
        private readonly object _lock = new object();
        /// <summary>
        /// Pre-incremented by NextId, so the first request (the provider probe in Start) carries id
        /// 1.
        /// </summary>
        private int _nextId;

        public static string BridgePath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EPFD.Bridge.exe"); }
        }

        public static bool Start(out string error)
        {
            error = null;
            // A repeat call reuses the existing client and leaves error null.
            if (Instance != null) return true;

            string bridge = BridgePath;
            if (!File.Exists(bridge))
            {
                error = "Database bridge not found at:\n" + bridge;
                return false;
            }

            BridgeClient client = new BridgeClient();
            try
            {
                client._process = new Process();
                client._process.StartInfo.FileName = bridge;
                client._process.StartInfo.WorkingDirectory = Path.GetDirectoryName(bridge);
                client._process.StartInfo.UseShellExecute = false;
                client._process.StartInfo.RedirectStandardInput = true;
                client._process.StartInfo.RedirectStandardOutput = true;
                client._process.StartInfo.RedirectStandardError = true;
                client._process.StartInfo.CreateNoWindow = true;
                // The handler discards stderr lines, but reading them asynchronously keeps the
                // error pipe from filling and stalling the child.
                client._process.ErrorDataReceived += delegate(object s, DataReceivedEventArgs e)
                {
                };
                client._process.Start();
                client._process.BeginErrorReadLine();
            }
            catch (Exception ex)
            {
                error = "Could not start the database bridge:\n" + ex.Message;
                return false;
            }

            // Instance is published before the probe, and both failure paths below call Dispose,
            // which resets it to null.
            Instance = client;
            try
            {
                JObject response = client.Send(new JObject { ["id"] = client.NextId(), ["cmd"] = "provider" });
                client.Provider = (string)response["provider"];
            }
            catch (Exception ex)
            {
                error = "The database bridge did not respond:\n" + ex.Message;
                client.Dispose();
                return false;
            }

            // A reply without a provider name counts as failure, and the started process is shut
            // down.
            if (string.IsNullOrEmpty(client.Provider))
            {
                error = "No compatible database providers found in system. Please install Microsoft Access Database Drivers.";
                client.Dispose();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Names a database file directly in the request instead of a connection id opened earlier
        /// with OpenConnection.
        /// </summary>
        public DataTable QueryDataTable(string file, string sql)
        {
            JObject response = Send(new JObject
            {
                ["id"] = NextId(),
                ["cmd"] = "query",
                ["file"] = file,
                ["sql"] = sql
            });
            return ToDataTable(response);
        }

        // Queries an already-open bridge connection (no per-call file open)
        public DataTable QueryDataTableOn(string connId, string sql)
        {
            JObject response = Send(new JObject
            {
                ["id"] = NextId(),
                ["cmd"] = "query_on",
                ["connId"] = connId,
                ["sql"] = sql
            });
            return ToDataTable(response);
        }

        /// <summary>
        /// The reply is ignored; a failure reaches the caller only as the exception thrown by Send.
        /// </summary>
        public void CreateDb(string template, string dest, string connId)
        {
            Send(new JObject
            {
                ["id"] = NextId(),
                ["cmd"] = "create_db",
                ["template"] = template,
                ["dest"] = dest,
                ["connId"] = connId
            });
        }

        public void OpenConnection(string file, string connId)
        {
            Send(new JObject
            {
                ["id"] = NextId(),
                ["cmd"] = "open",
                ["file"] = file,
                ["connId"] = connId
            });
        }

        /// <summary>
        /// A null parms list is sent as an empty array, and a reply without "affected" yields 0.
        /// </summary>
        public int Execute(string connId, string sql, IList<BridgeParam> parms = null)
        {
            JObject response = Send(new JObject
            {
                ["id"] = NextId(),
                ["cmd"] = "exec",
                ["connId"] = connId,
                ["sql"] = sql,
                ["params"] = ParamsToJson(parms)
            });
            return response["affected"] != null ? (int)response["affected"] : 0;
        }

        // One round trip, many parameter rows for the same statement
        public int ExecuteBatch(string connId, string sql, IList<IList<BridgeParam>> rows)
        {
            // A null or empty batch returns 0 without contacting the bridge.
            if (rows == null || rows.Count == 0) return 0;
            JArray batch = new JArray();
            foreach (IList<BridgeParam> row in rows) batch.Add(ParamsToJson(row));

            JObject response = Send(new JObject
            {
                ["id"] = NextId(),
                ["cmd"] = "exec_batch",
                ["connId"] = connId,
                ["sql"] = sql,
                ["rows"] = batch
            });
            return response["affected"] != null ? (int)response["affected"] : 0;
        }

        public object Scalar(string connId, string sql)
        {
            JObject response = Send(new JObject
            {
                ["id"] = NextId(),
                ["cmd"] = "scalar",
                ["connId"] = connId,
                ["sql"] = sql
            });
            JToken value = response["value"];
            // Returns the raw JValue payload, so a JSON integer such as 5 comes back as a long,
            // not an int; JSON null or a missing value gives null.
            return (value == null || value.Type == JTokenType.Null) ? null : ((JValue)value).Value;
        }

        public void CloseConnection(string connId)
        {
            Send(new JObject
            {
                ["id"] = NextId(),
                ["cmd"] = "close",
                ["connId"] = connId
            });
        }

        /// <summary>
        /// Returns the bridge's status code through Status, or -1 if the reply has none.
        /// </summary>
        public int MasksExtract(uint ntcId, uint maskId, string dbPath, string xmlPath)
        {
            return Status(Send(new JObject
            {
                ["id"] = NextId(),
                ["cmd"] = "masks_extract",
                ["ntcId"] = ntcId,
                ["maskId"] = maskId,
                ["dbPath"] = dbPath,
                ["xmlPath"] = xmlPath
            }));
        }

        /// <summary>
        /// Opens the state that LimitsExtract works against and LimitsClose ends; both report
        /// status the same way.
        /// </summary>
        public int LimitsOpen(string dbPath)
        {
            return Status(Send(new JObject { ["id"] = NextId(), ["cmd"] = "limits_open", ["dbPath"] = dbPath }));
        }

        public int LimitsClose()
        {
            return Status(Send(new JObject { ["id"] = NextId(), ["cmd"] = "limits_close" }));
        }

        public int LimitsExtract(int exam, int link, string service, double freqAssgn, double freqBdwdth,
            double opHeight, uint dateOfReceipt, out JArray exams)
        {
            JObject response = Send(new JObject
            {
                ["id"] = NextId(),
                ["cmd"] = "limits_extract",
                ["exam"] = exam,
                ["link"] = link,
                ["service"] = service,
                ["freqAssgn"] = freqAssgn,
                ["freqBdwdth"] = freqBdwdth,
                ["opHeight"] = opHeight,
                ["dateOfReceipt"] = dateOfReceipt
            });
            // A reply without an "exams" array still gives the caller an empty array rather than
            // null.
            exams = response["exams"] as JArray ?? new JArray();
            return Status(response);
        }

        private static int Status(JObject response)
        {
            JToken status = response["status"];
            // For example, {"status":0} gives 0, while a missing or null status gives -1.
            return status != null && status.Type != JTokenType.Null ? (int)status : -1;
        }

        private JObject Send(JObject request)
        {
            lock (_lock)
            {
                // Checked inside the lock so the process state cannot change between the check and
                // the write.
                if (_process == null || _process.HasExited)
                    throw new InvalidOperationException("The database bridge is not running.");

                // Formatting.None keeps the request on a single line, which matches the
                // line-by-line reading used for replies.
                _process.StandardInput.WriteLine(request.ToString(Formatting.None));
                _process.StandardInput.Flush();

                // Replies are not matched by id; correctness relies on the bridge answering
                // requests in order, one line each.
                string line = _process.StandardOutput.ReadLine();
                if (line == null) throw new InvalidOperationException("The database bridge closed unexpectedly.");

                JObject response = JObject.Parse(line);
                JToken ok = response["ok"];
                // Only an explicit "ok": false is an error; a reply without "ok" is accepted as
                // success.
                if (ok != null && !(bool)ok)
                {
                    string error = (string)response["error"] ?? "Unknown error";
                    throw new Exception("Database bridge error: " + error);
                }
                return response;
            }
        }

        private int NextId()
        {
            return ++_nextId;
        }

        private static JArray ParamsToJson(IList<BridgeParam> parms)
        {
            JArray array = new JArray();
            if (parms == null) return array;
            foreach (BridgeParam p in parms)
            {
                // Both null and DBNull become JSON null, while the declared type name is still
                // sent.
                bool isNull = p.Value == null || p.Value == DBNull.Value;
                array.Add(new JObject
                {
                    ["type"] = p.TypeName,
                    ["value"] = isNull ? JValue.CreateNull() : JToken.FromObject(p.Value)
                });
            }
            return array;
        }

        private static DataTable ToDataTable(JObject response)
        {
            DataTable table = new DataTable();
            JArray columns = response["columns"] as JArray;
            JArray types = response["types"] as JArray;
            JArray rows = response["rows"] as JArray;
            // If "columns" or "rows" is missing, the result is an empty table with no columns.
            if (columns == null || rows == null) return table;

            List<Type> clrTypes = new List<Type>();
            for (int i = 0; i < columns.Count; i++)
            {
                string name = (string)columns[i];
                // When "types" is absent or shorter than "columns", the extra columns are typed as
                // object.
                Type clr = (types != null && i < types.Count) ? ClrType((string)types[i]) : typeof(object);
                clrTypes.Add(clr);
                table.Columns.Add(name, clr);
            }

            foreach (JToken rowToken in rows)
            {
                JArray row = rowToken as JArray;
                if (row == null) continue;
                DataRow dr = table.NewRow();
                // Cells beyond the column count are dropped, and columns past a short row's end
                // stay DBNull, the default for a new DataRow.
                for (int i = 0; i < clrTypes.Count && i < row.Count; i++)
                {
                    JToken cell = row[i];
                    dr[i] = (cell == null || cell.Type == JTokenType.Null)
                        ? DBNull.Value
                        : cell.ToObject(clrTypes[i]);
                }
                table.Rows.Add(dr);
            }
            return table;
        }

        /// <summary>
        /// Maps the bridge's type names to CLR types; any other name, such as "Guid", falls back to
        /// object.
        /// </summary>
        private static Type ClrType(string name)
        {
            switch (name)
            {
                case "Int16": return typeof(short);
                case "Int32": return typeof(int);
                case "Int64": return typeof(long);
                case "Single": return typeof(float);
                case "Double": return typeof(double);
                case "Decimal": return typeof(decimal);
                case "String": return typeof(string);
                case "DateTime": return typeof(DateTime);
                case "Boolean": return typeof(bool);
                case "Byte": return typeof(byte);
                default: return typeof(object);
            }
        }

        /// <summary>
        /// Sends "exit" directly rather than through Send and waits up to 3000 ms. It then kills
        /// the process if it is still alive, swallowing errors because the process may already be
        /// gone.
        /// </summary>
        public void Dispose()
        {
            if (_process != null && !_process.HasExited)
            {
                try
                {
                    _process.StandardInput.WriteLine(new JObject { ["id"] = NextId(), ["cmd"] = "exit" }.ToString(Formatting.None));
                    _process.StandardInput.Flush();
                    _process.WaitForExit(3000);
                }
                catch { }
                try { if (!_process.HasExited) _process.Kill(); } catch { }
            }
            if (_process != null)
            {
                _process.Dispose();
                _process = null;
            }
            // Cleared unconditionally so IsActive reports false after disposal.
            Instance = null;
        }
    }

    /// <summary>
    /// A typed value for a parameter row; TypeName is sent as-is as the "type" field, and the
    /// default constructor sets "VarChar".
    /// </summary>
    public class BridgeParam
    {
        public BridgeParam() { TypeName = "VarChar"; }
        public string TypeName { get; set; }
        public object Value { get; set; }

        public static BridgeParam Int(object v) { return new BridgeParam { TypeName = "Integer", Value = v }; }
        public static BridgeParam SmallInt(object v) { return new BridgeParam { TypeName = "SmallInt", Value = v }; }
        public static BridgeParam Dbl(object v) { return new BridgeParam { TypeName = "Double", Value = v }; }
        public static BridgeParam Sgl(object v) { return new BridgeParam { TypeName = "Single", Value = v }; }
        public static BridgeParam Str(object v) { return new BridgeParam { TypeName = "VarChar", Value = v }; }
        public static BridgeParam Memo(object v) { return new BridgeParam { TypeName = "LongVarChar", Value = v }; }
        public static BridgeParam Date(object v) { return new BridgeParam { TypeName = "Date", Value = v }; }
        public static BridgeParam DbDate(object v) { return new BridgeParam { TypeName = "DBDate", Value = v }; }
        public static BridgeParam Bool(object v) { return new BridgeParam { TypeName = "Boolean", Value = v }; }
        public static BridgeParam WChar(object v) { return new BridgeParam { TypeName = "WChar", Value = v }; }
        public static BridgeParam Variant(object v) { return new BridgeParam { TypeName = "Variant", Value = v }; }
        public static BridgeParam Char(object v)
        {
            // Converts the value to its string form; null or DBNull stay null, which ParamsToJson
            // sends as JSON null.
            return new BridgeParam { TypeName = "Char", Value = (v == null || v == DBNull.Value) ? null : v.ToString() };
        }
    }
}
