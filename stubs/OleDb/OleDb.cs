// Stand-in for System.Data.OleDb (the Jet 4.0 / ACE 12.0 OLE DB providers), used where no
// OLE DB provider exists. Only the members that EPFD.Bridge's DbHandler calls are here. It hands
// on to Microsoft.Data.Sqlite: an "Access database file" is an SQLite file. Where DbHandler and
// its callers rely on Jet's behaviour, it behaves as Jet does: column types follow the declared
// Jet type (Max/Min keep the column's type), parameters are positional, STR() and string
// concatenation with + work, duplicate result names are made unique and Open fails on a missing
// file.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.OleDb
{
    public enum OleDbType { SmallInt, Integer, Single, Double, Boolean, Date, DBDate, VarChar, LongVarChar, WChar, Char, Variant }

    public class OleDbEnumerator
    {
        /// <summary>Lists the one provider this stand-in implements.</summary>
        public DataTable GetElements()
        {
            var dt = new DataTable();
            dt.Columns.Add("SOURCES_NAME");
            dt.Columns.Add("SOURCES_CLSID");
            dt.Columns.Add("SOURCES_DESCRIPTION");
            dt.Rows.Add("Microsoft.Jet.OLEDB.4.0", "{dee35070-506b-11cf-b1aa-00aa00b8de95}", "Jet stand-in on SQLite");
            return dt;
        }
    }

    public class OleDbConnection : IDisposable
    {
        private readonly string _file;
        internal SqliteConnection Inner;

        public OleDbConnection(string connectionString)
        {
            var source = connectionString.Split(';').Select(p => p.Split(new[] { '=' }, 2))
                .FirstOrDefault(kv => kv.Length == 2 && kv[0].Trim().Equals("Data Source", StringComparison.OrdinalIgnoreCase));
            _file = source?[1].Trim();
        }

        public void Open()
        {
            if (!File.Exists(_file))
                throw new InvalidOperationException($"Could not find file '{_file}'.");
            Inner = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = _file, Pooling = false }.ToString());
            Inner.Open();
            // Jet's STR(): the number's text with a leading space for the sign when not negative.
            Inner.CreateFunction("STR", (object v) => v == null ? null
                : (Convert.ToDouble(v, CultureInfo.InvariantCulture) < 0 ? "" : " ") + Convert.ToString(v, CultureInfo.InvariantCulture));
        }

        public OleDbTransaction BeginTransaction() => new OleDbTransaction(Inner.BeginTransaction());

        public void Close() => Inner?.Close();

        public void Dispose()
        {
            Inner?.Dispose();
            Inner = null;
        }
    }

    public class OleDbTransaction : IDisposable
    {
        internal readonly SqliteTransaction Inner;
        internal OleDbTransaction(SqliteTransaction inner) { Inner = inner; }
        public void Commit() => Inner.Commit();
        public void Rollback() => Inner.Rollback();
        public void Dispose() => Inner.Dispose();
    }

    public class OleDbParameter
    {
        public OleDbType OleDbType { get; set; }
        public object Value { get; set; }
    }

    public class OleDbParameterCollection
    {
        internal readonly List<OleDbParameter> Items = new List<OleDbParameter>();
        public OleDbParameter Add(OleDbParameter p) { Items.Add(p); return p; }
        public void Clear() => Items.Clear();
    }

    public class OleDbCommand : IDisposable
    {
        private readonly string _sql;
        private readonly OleDbConnection _conn;
        private readonly OleDbTransaction _tx;
        public OleDbParameterCollection Parameters { get; } = new OleDbParameterCollection();

        public OleDbCommand(string sql, OleDbConnection conn) : this(sql, conn, null) { }

        public OleDbCommand(string sql, OleDbConnection conn, OleDbTransaction tx)
        {
            _sql = sql;
            _conn = conn;
            _tx = tx;
        }

        public int ExecuteNonQuery()
        {
            using (var cmd = Build()) return cmd.ExecuteNonQuery();
        }

        public object ExecuteScalar()
        {
            var table = new DataTable();
            Fill(table);
            return table.Rows.Count == 0 ? null : table.Rows[0][0];
        }

        internal int Fill(DataTable dt) => JetSql.Fill(_conn.Inner, _sql, Build(), dt);

        private SqliteCommand Build()
        {
            var cmd = _conn.Inner.CreateCommand();
            cmd.Transaction = _tx?.Inner;
            cmd.CommandText = JetSql.Translate(_sql, out int count);
            // OLE DB parameters are positional: the n-th marker takes the n-th parameter.
            for (int i = 0; i < count; i++)
            {
                object v = i < Parameters.Items.Count ? Parameters.Items[i].Value : null;
                cmd.Parameters.AddWithValue("@p" + i, v ?? DBNull.Value);
            }
            return cmd;
        }

        public void Dispose() { }
    }

    public class OleDbDataAdapter : IDisposable
    {
        private readonly OleDbCommand _cmd;

        public OleDbDataAdapter(string sql, OleDbConnection conn)
        {
            _cmd = new OleDbCommand(sql, conn);
        }

        public int Fill(DataTable dt) => _cmd.Fill(dt);

        public void Dispose() { }
    }

    /// <summary>Jet SQL on SQLite: the translation of the text and the Jet column types.</summary>
    internal static class JetSql
    {
        private static readonly Regex Literal = new Regex(@"'(?:[^']|'')*'");
        private static readonly Regex Marker = new Regex(@"\?|@\w+");
        private static readonly Regex Aggregate = new Regex(@"\b(?:Max|Min)\(\s*(?:(\w+)\.)?(\w+)\s*\)\s+AS\s+\[?(\w+)\]?", RegexOptions.IgnoreCase);
        private static readonly Regex BoolColumn = new Regex(@"\b(?:True|False)\s+AS\s+\[?(\w+)\]?", RegexOptions.IgnoreCase);

        /// <summary>
        /// Numbers the parameter markers (? and @name) @p0, @p1... in order, and turns a +
        /// beside a string literal into ||, outside the literals.
        /// </summary>
        public static string Translate(string sql, out int count)
        {
            var sb = new StringBuilder();
            int n = 0, at = 0;
            foreach (Match lit in Literal.Matches(sql).Cast<Match>().Concat(new[] { Match.Empty }))
            {
                int end = lit == Match.Empty ? sql.Length : lit.Index;
                string code = Marker.Replace(sql.Substring(at, end - at), m => "@p" + n++);
                if (lit != Match.Empty)
                {
                    code = Regex.Replace(code, @"\+\s*$", "|| ");
                    sb.Append(code).Append(lit.Value);
                    at = lit.Index + lit.Length;
                    // A + that follows the literal also concatenates.
                    var rest = Regex.Match(sql.Substring(at), @"^\s*\+");
                    if (rest.Success) { sb.Append(" ||"); at += rest.Length; }
                }
                else sb.Append(code);
            }
            count = n;
            return sb.ToString();
        }

        /// <summary>
        /// Runs the command and fills the table. The column types follow the declared Jet types;
        /// an expression takes the type of its column for Max/Min, Boolean for True/False, else
        /// the type of its first value.
        /// </summary>
        public static int Fill(SqliteConnection conn, string sql, SqliteCommand cmd, DataTable dt)
        {
            using (cmd)
            using (var reader = cmd.ExecuteReader())
            {
                var schema = reader.GetSchemaTable();
                var rows = new List<object[]>();
                while (reader.Read())
                {
                    var values = new object[reader.FieldCount];
                    reader.GetValues(values);
                    rows.Add(values);
                }
                var types = new Type[reader.FieldCount];
                for (int i = 0; i < types.Length; i++)
                {
                    string name = reader.GetName(i);
                    bool isColumn = !string.IsNullOrEmpty(schema.Rows[i]["BaseTableName"] as string);
                    types[i] = ColumnType(conn, sql, name, isColumn ? reader.GetDataTypeName(i) : null,
                        rows.Select(r => r[i]).FirstOrDefault(v => v != DBNull.Value));
                    // Duplicate result names are made unique, as DbDataAdapter does: ctry, ctry1.
                    string unique = name;
                    for (int n = 1; dt.Columns.Contains(unique); n++) unique = name + n;
                    dt.Columns.Add(unique, types[i]);
                }
                foreach (var values in rows)
                    dt.Rows.Add(values.Select((v, i) => v == DBNull.Value ? v : Convert(v, types[i])).ToArray());
                return rows.Count;
            }
        }

        private static Type ColumnType(SqliteConnection conn, string sql, string name, string decl, object first)
        {
            var agg = Aggregate.Matches(sql).Cast<Match>().FirstOrDefault(m => m.Groups[3].Value.Equals(name, StringComparison.OrdinalIgnoreCase));
            if (agg != null)
                decl = DeclaredType(conn, agg.Groups[1].Value, agg.Groups[2].Value);
            else if (decl == null && BoolColumn.Matches(sql).Cast<Match>().Any(m => m.Groups[1].Value.Equals(name, StringComparison.OrdinalIgnoreCase)))
                return typeof(bool);
            switch ((decl ?? "").ToUpperInvariant().Split('(')[0].Trim())
            {
                case "SHORT": case "SMALLINT": case "INTEGER2": return typeof(short);
                case "LONG": case "INT": case "INTEGER": case "COUNTER": case "AUTOINCREMENT": case "INTEGER4": return typeof(int);
                case "SINGLE": case "REAL": case "FLOAT4": return typeof(float);
                case "DOUBLE": case "FLOAT": case "NUMBER": return typeof(double);
                case "CURRENCY": case "MONEY": case "DECIMAL": case "NUMERIC": return typeof(decimal);
                case "DATETIME": case "DATE": case "TIME": return typeof(DateTime);
                case "BIT": case "YESNO": case "LOGICAL": case "BOOLEAN": return typeof(bool);
                case "BYTE": return typeof(byte);
                case "TEXT": case "CHAR": case "VARCHAR": case "MEMO": case "LONGTEXT": case "STRING": return typeof(string);
            }
            // An expression: the type of its value. Jet counts and sums of integers are Long.
            if (first is long) return typeof(int);
            if (first is double) return typeof(double);
            return typeof(string);
        }

        private static string DeclaredType(SqliteConnection conn, string table, string column)
        {
            var tables = new List<string>();
            if (table.Length > 0) tables.Add(table);
            else
                using (var cmd = new SqliteCommand("SELECT name FROM sqlite_master WHERE type='table'", conn))
                using (var r = cmd.ExecuteReader())
                    while (r.Read()) tables.Add(r.GetString(0));
            foreach (var t in tables)
                using (var cmd = new SqliteCommand($"SELECT type FROM pragma_table_info('{t.Replace("'", "''")}') WHERE name = @c", conn))
                {
                    cmd.Parameters.AddWithValue("@c", column);
                    if (cmd.ExecuteScalar() is string type) return type;
                }
            return null;
        }

        private static object Convert(object v, Type type)
        {
            if (type == typeof(DateTime)) return v is string text ? DateTime.Parse(text, CultureInfo.InvariantCulture) : System.Convert.ToDateTime(v, CultureInfo.InvariantCulture);
            if (type == typeof(bool)) return System.Convert.ToInt64(v, CultureInfo.InvariantCulture) != 0;
            if (type == typeof(string)) return v is byte[] b ? Encoding.UTF8.GetString(b) : System.Convert.ToString(v, CultureInfo.InvariantCulture);
            return System.Convert.ChangeType(v, type, CultureInfo.InvariantCulture);
        }
    }
}
