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
            using (var cmd = Build())
            using (var reader = cmd.ExecuteReader())
            {
                if (!reader.Read()) return null;
                return reader.IsDBNull(0) ? DBNull.Value : JetSql.Read(reader, 0, JetSql.ColumnType(_conn.Inner, _sql, reader, 0));
            }
        }

        internal SqliteCommand Build()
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
        private readonly OleDbConnection _conn;
        private readonly string _sql;

        public OleDbDataAdapter(string sql, OleDbConnection conn)
        {
            _sql = sql;
            _conn = conn;
            _cmd = new OleDbCommand(sql, conn);
        }

        public int Fill(DataTable dt)
        {
            using (var cmd = _cmd.Build())
            using (var reader = cmd.ExecuteReader())
            {
                var types = new Type[reader.FieldCount];
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    types[i] = JetSql.ColumnType(_conn.Inner, _sql, reader, i);
                    // Duplicate result names are made unique, as DbDataAdapter does: ctry, ctry1.
                    string name = reader.GetName(i), unique = name;
                    for (int n = 1; dt.Columns.Contains(unique); n++) unique = name + n;
                    dt.Columns.Add(unique, types[i]);
                }
                int rows = 0;
                while (reader.Read())
                {
                    var values = new object[reader.FieldCount];
                    for (int i = 0; i < values.Length; i++)
                        values[i] = reader.IsDBNull(i) ? DBNull.Value : JetSql.Read(reader, i, types[i]);
                    dt.Rows.Add(values);
                    rows++;
                }
                return rows;
            }
        }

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

        /// <summary>The CLR type of result column i, from its declared Jet type.</summary>
        public static Type ColumnType(SqliteConnection conn, string sql, SqliteDataReader reader, int i)
        {
            string decl = null;
            try { decl = reader.GetDataTypeName(i); } catch { }
            string name = reader.GetName(i);
            var agg = Aggregate.Matches(sql).Cast<Match>().FirstOrDefault(m => m.Groups[3].Value.Equals(name, StringComparison.OrdinalIgnoreCase));
            if (agg != null)
                decl = DeclaredType(conn, agg.Groups[1].Value, agg.Groups[2].Value) ?? decl;
            else if (BoolColumn.Matches(sql).Cast<Match>().Any(m => m.Groups[1].Value.Equals(name, StringComparison.OrdinalIgnoreCase)))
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
            // An expression without a declared type: the type of its value.
            switch (reader.IsDBNull(i) ? "" : reader.GetFieldType(i).Name)
            {
                case "Int64": return typeof(int);
                case "Double": return typeof(double);
                default: return typeof(string);
            }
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

        public static object Read(SqliteDataReader reader, int i, Type type)
        {
            if (type == typeof(DateTime)) return reader.GetDateTime(i);
            if (type == typeof(bool)) return reader.GetInt64(i) != 0;
            if (type == typeof(string)) return reader.GetValue(i) is byte[] b ? Encoding.UTF8.GetString(b) : Convert.ToString(reader.GetValue(i), CultureInfo.InvariantCulture);
            return Convert.ChangeType(reader.GetValue(i), type, CultureInfo.InvariantCulture);
        }
    }
}
