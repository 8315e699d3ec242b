/*
 * Runs SQL against Access-format database files through OLE DB for the bridge's JSON commands. The
 * constructor picks a provider once, and every connection string is built from it; if none was
 * found, each database call throws before it touches a file. Query opens and closes its own
 * connection on each call. Open and CreateDb instead register a long-lived connection under a
 * caller-chosen id, which QueryOn, Execute, ExecuteBatch and Scalar look up until Close or Dispose
 * removes it. Statement parameters arrive as a JSON array of type/value objects and are bound in
 * array order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using Newtonsoft.Json.Linq;

namespace EPFD.Bridge
{
    /// <summary>
    /// OLEDB via JET 4.0, falling back to ACE 12.0.
    /// Owns a set of named connections so several databases can be open at once.
    /// </summary>
    public class DbHandler : IDisposable
    {
        /// <summary>
        /// Null when DetectProvider found neither provider. The check happens in ConnString on each
        /// call, so the constructor still succeeds and the provider command can still answer.
        /// </summary>
        private readonly string _provider;
        /// <summary>
        /// Open connections keyed by caller id. An entry stays until Close or Dispose, and Open
        /// refuses an id that is already present rather than replacing it.
        /// </summary>
        private readonly Dictionary<string, OleDbConnection> _connections = new Dictionary<string, OleDbConnection>();

        public DbHandler()
        {
            _provider = DetectProvider();
            // Goes to stderr, because stdout carries only protocol replies.
            Console.Error.WriteLine("DbHandler using provider: " + _provider);
        }

        public string Provider => _provider;

        /// <summary>
        /// Scans every cell of the registered OLE DB source list. A match counts in any column
        /// whose name merely contains SOURCES_CLSID or SOURCES_NAME. Jet is returned whenever both
        /// providers are present, because its check comes first.
        /// </summary>
        private static string DetectProvider()
        {
            try
            {
                DataTable dtSource = new OleDbEnumerator().GetElements();
                bool foundJet = false;
                bool foundAce = false;

                foreach (DataRow row in dtSource.Rows)
                {
                    foreach (DataColumn col in dtSource.Columns)
                    {
                        // DBNull.ToString() gives an empty string, so null and DBNull cells both
                        // end up as "", which matches neither test.
                        string val = row[col] == null ? "" : row[col].ToString();

                        // Jet is recognised by this class id in the CLSID column. ACE is
                        // recognised by its source name.
                        if (col.ColumnName.Contains("SOURCES_CLSID") && val.Contains("{dee35070-506b-11cf-b1aa-00aa00b8de95}"))
                        {
                            foundJet = true;
                        }
                        if (col.ColumnName.Contains("SOURCES_NAME") && val.Contains("Microsoft.ACE.OLEDB.12.0"))
                        {
                            foundAce = true;
                        }
                    }
                }

                if (foundJet) return "Microsoft.Jet.OLEDB.4.0";
                if (foundAce) return "Microsoft.ACE.OLEDB.12.0";
            }
            catch (Exception ex)
            {
                // Enumeration failure is logged and treated like finding no provider, so the
                // method returns null.
                Console.Error.WriteLine("Provider enumeration failed: " + ex.Message);
            }
            return null;
        }

        private string ConnString(string file)
        {
            if (string.IsNullOrEmpty(_provider))
            {
                throw new InvalidOperationException("No compatible database provider found in the 32-bit bridge. Please install Microsoft Access Database Drivers.");
            }
            // For provider Microsoft.Jet.OLEDB.4.0 and file a.mdb this yields
            // "Provider=Microsoft.Jet.OLEDB.4.0; Data Source=a.mdb".
            return $"Provider={_provider}; Data Source={file}";
        }

        /// <summary>
        /// Uses a one-shot connection that is disposed on return and is independent of the
        /// registered ids. Fill loads the whole result into memory before it is converted.
        /// </summary>
        public QueryResult Query(string file, string sql)
        {
            using (var conn = new OleDbConnection(ConnString(file)))
            {
                conn.Open();
                using (var adapter = new OleDbDataAdapter(sql, conn))
                {
                    var dt = new DataTable();
                    adapter.Fill(dt);
                    return QueryResult.From(dt);
                }
            }
        }

        /// <summary>
        /// Runs on a registered connection, which stays open afterwards. An unknown id throws from
        /// GetConnection.
        /// </summary>
        public QueryResult QueryOn(string connId, string sql)
        {
            var conn = GetConnection(connId);
            using (var adapter = new OleDbDataAdapter(sql, conn))
            {
                var dt = new DataTable();
                adapter.Fill(dt);
                return QueryResult.From(dt);
            }
        }

        /// <summary>Opens a Jet/ACE connection and keeps it registered as connId until close.</summary>
        public void Open(string file, string connId)
        {
            if (_connections.ContainsKey(connId))
            {
                throw new InvalidOperationException($"Connection '{connId}' is already open");
            }
            var conn = new OleDbConnection(ConnString(file));
            // The connection is opened before it is stored, so a failed open leaves the id
            // unregistered and free for a retry.
            conn.Open();
            _connections[connId] = conn;
        }

        public void CreateDb(string template, string dest, string connId)
        {
            // Overwrites dest without asking. If the copy fails nothing is opened. If Open then
            // fails, the copied file stays on disk.
            File.Copy(template, dest, overwrite: true);
            Open(dest, connId);
        }

        public int Execute(string connId, string sql, JArray parms)
        {
            var conn = GetConnection(connId);
            using (var cmd = new OleDbCommand(sql, conn))
            {
                BindParams(cmd, parms);
                // Returns the affected-row count that ExecuteNonQuery reports for the statement.
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Runs the same statement once per element of rows. Each element is a parameter array in
        /// the BindParams format, and all runs share one transaction: either every row commits, or
        /// the first failure rolls everything back and rethrows. For example, three inserts that
        /// each affect one row return 3.
        /// </summary>
        public int ExecuteBatch(string connId, string sql, JArray rows)
        {
            // Returns before the connection lookup, so an empty or missing rows array gives 0 even
            // for an unknown connId.
            if (rows == null || rows.Count == 0) return 0;
            var conn = GetConnection(connId);
            int total = 0;
            using (var tx = conn.BeginTransaction())
            {
                try
                {
                    using (var cmd = new OleDbCommand(sql, conn, tx))
                    {
                        foreach (var tok in rows)
                        {
                            // Clears the previous row's parameters, so each run binds only its own
                            // values.
                            cmd.Parameters.Clear();
                            // An element that is not a JSON array becomes null, and the statement
                            // then runs with no parameters bound.
                            BindParams(cmd, tok as JArray);
                            total += cmd.ExecuteNonQuery();
                        }
                    }
                    tx.Commit();
                }
                catch
                {
                    // A rollback error is swallowed, so the exception rethrown is the one that
                    // caused the failure.
                    try { tx.Rollback(); } catch { }
                    throw;
                }
            }
            return total;
        }

        public object Scalar(string connId, string sql)
        {
            var conn = GetConnection(connId);
            using (var cmd = new OleDbCommand(sql, conn))
            {
                object v = cmd.ExecuteScalar();
                // Returns the first column of the first row. DBNull becomes null so the caller can
                // emit JSON null.
                return v == DBNull.Value ? null : v;
            }
        }

        public void Close(string connId)
        {
            // An unknown id is ignored silently, unlike the lookups that go through GetConnection.
            if (_connections.TryGetValue(connId, out var conn))
            {
                conn.Close();
                conn.Dispose();
                _connections.Remove(connId);
            }
        }

        public void Dispose()
        {
            foreach (var conn in _connections.Values)
            {
                // Errors are swallowed per connection, so one failing close does not stop the
                // rest. Because the dictionary is cleared afterwards, a second Dispose does
                // nothing.
                try { conn.Close(); conn.Dispose(); } catch { }
            }
            _connections.Clear();
        }

        private OleDbConnection GetConnection(string connId)
        {
            if (!_connections.TryGetValue(connId, out var conn))
            {
                throw new InvalidOperationException($"No connection with id '{connId}'");
            }
            return conn;
        }

        // Parameters are JSON objects: { "type": "Integer", "value": 12 }
        private static void BindParams(OleDbCommand cmd, JArray parms)
        {
            // A null array binds nothing; this is how Execute runs statements without parameters.
            if (parms == null) return;
            foreach (var tok in parms)
            {
                // An element that is not an object adds no parameter, so each later value moves up
                // one placeholder.
                if (!(tok is JObject obj)) continue;
                // A missing or unrecognised type name falls back to VarChar in ParseOleDbType.
                OleDbType type = ParseOleDbType((string)obj["type"]);
                var param = cmd.Parameters.Add(new OleDbParameter { OleDbType = type });
                JToken value = obj["value"];
                // A missing "value" key and a JSON null both bind as a database null, whatever the
                // declared type.
                if (value == null || value.Type == JTokenType.Null)
                {
                    param.Value = DBNull.Value;
                    continue;
                }
                // The declared type picks the .NET conversion of the JSON token. For example,
                // {"type":"SmallInt","value":7} binds the short 7. A value that cannot convert
                // throws out of Execute or ExecuteBatch.
                switch (type)
                {
                    case OleDbType.Integer: param.Value = value.Value<int>(); break;
                    case OleDbType.SmallInt: param.Value = value.Value<short>(); break;
                    case OleDbType.Double: param.Value = value.Value<double>(); break;
                    case OleDbType.Single: param.Value = value.Value<float>(); break;
                    case OleDbType.Boolean: param.Value = value.Value<bool>(); break;
                    case OleDbType.Date:
                    case OleDbType.DBDate: param.Value = value.Value<DateTime>(); break;
                    // Variant keeps the JSON token's own kind: integers become long, floats become
                    // double, and anything unlisted becomes its string form.
                    case OleDbType.Variant:
                        switch (value.Type)
                        {
                            case JTokenType.Integer: param.Value = value.Value<long>(); break;
                            case JTokenType.Float: param.Value = value.Value<double>(); break;
                            case JTokenType.Boolean: param.Value = value.Value<bool>(); break;
                            case JTokenType.Date: param.Value = value.Value<DateTime>(); break;
                            default: param.Value = value.Value<string>(); break;
                        }
                        break;
                    // VarChar, LongVarChar, WChar and Char are all bound as strings.
                    default: param.Value = value.Value<string>(); break;
                }
            }
        }

        private static OleDbType ParseOleDbType(string type)
        {
            // Names must match exactly, including case; "integer" falls to the VarChar default.
            switch (type)
            {
                case "Integer": return OleDbType.Integer;
                case "SmallInt": return OleDbType.SmallInt;
                case "Double": return OleDbType.Double;
                case "Single": return OleDbType.Single;
                case "Boolean": return OleDbType.Boolean;
                case "Date": return OleDbType.Date;
                case "DBDate": return OleDbType.DBDate;
                case "VarChar": return OleDbType.VarChar;
                case "LongVarChar": return OleDbType.LongVarChar;
                case "WChar": return OleDbType.WChar;
                case "Char": return OleDbType.Char;
                case "Variant": return OleDbType.Variant;
                default: return OleDbType.VarChar;
            }
        }
    }
}
