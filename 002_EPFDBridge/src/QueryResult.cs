/*
 * Converts a filled DataTable into three parallel arrays: column names, their .NET type names, and
 * rows of cell values in column order. DBNull is replaced by null so the JSON serializer writes
 * null. For example, a table with an int column and a text column gives Types ["Int32","String"].
 */
using System.Data;

namespace EPFD.Bridge
{
    /// <summary>A tabular result, serialized by Newtonsoft as-is (rows are object arrays).</summary>
    public class QueryResult
    {
        public string[] Columns;
        public string[] Types;
        public object[][] Rows;

        public static QueryResult From(DataTable dt)
        {
            var result = new QueryResult
            {
                Columns = new string[dt.Columns.Count],
                Types = new string[dt.Columns.Count],
                Rows = new object[dt.Rows.Count][]
            };
            for (int c = 0; c < dt.Columns.Count; c++)
            {
                result.Columns[c] = dt.Columns[c].ColumnName;
                result.Types[c] = dt.Columns[c].DataType.Name;
            }
            for (int r = 0; r < dt.Rows.Count; r++)
            {
                result.Rows[r] = new object[dt.Columns.Count];
                for (int c = 0; c < dt.Columns.Count; c++)
                {
                    object v = dt.Rows[r][c];
                    // The DBNull replacement is done per cell; all other values are stored as they
                    // are.
                    result.Rows[r][c] = v == System.DBNull.Value ? null : v;
                }
            }
            return result;
        }
    }
}
