/*
 * DataTable and DataRow helpers for filtered deletion, re-marking rows as added, and typed reads.
 * The readers return null for a missing column instead of throwing. On DBNull, text gives an empty
 * string while bool and decimal give null.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace ExtensionMethods
{
    public static partial class ExtensionMethods
    {
        public static DataTable Delete(this DataTable table, string filter)
        {
            // Select returns an array snapshot, so deleting its rows does not disturb the loop.
            table.Select(filter).Delete();
            return table;
        }
        public static void Delete(this IEnumerable<DataRow> rows)
        {
            foreach (DataRow row in rows) row.Delete();
        }
        public static void SetAdded(this DataTable dt)
        {
            // SetAdded throws unless a row is Unchanged, so changes are accepted first. Accepting
            // also drops rows already marked Deleted.
            dt.AcceptChanges();
            foreach (DataRow dr in dt.Rows)
            {
                dr.SetAdded();
            }
        }
        public static bool IsPresentNotEmpty(this DataRow dr, string column)
        {
            bool retval = false;
            if (!dr.Table.Columns.Contains(column)) return retval;
            // A DBNull value has type DBNull, not string, so null text falls to the IsNull branch
            // and yields false.
            if (dr[column].GetType() == typeof(string))
                retval = !string.IsNullOrEmpty(dr.GetString(column));
            else
                retval = !dr.IsNull(column);
            return retval;
        }
        public static string GetString(this DataRow dr, string column)
        {
            if (!dr.Table.Columns.Contains(column)) return null;
            if (dr.IsNull(column)) return "";
            return (string)dr[column];
        }
        public static bool? GetBool(this DataRow dr, string column)
        {
            if (!dr.Table.Columns.Contains(column)) return null;
            if (dr.IsNull(column)) return null;
            // Unboxing throws InvalidCastException if the column holds a non-bool value.
            return (bool)dr[column];
        }

        /// <summary>
        /// Null covers both a missing column and DBNull; an integer or decimal value is widened to
        /// decimal.
        /// </summary>
        public static decimal? GetDecimal(this DataRow dr, string column)
        {
            if (!dr.Table.Columns.Contains(column)) return null;
            if (dr.IsNull(column)) return null;
            return Convert.ToDecimal(dr[column]);
        }

        public static string AppendWithSpace(this DataRow dr, string column, string addstr)
        {
            if (!dr.Table.Columns.Contains(column)) return null;
            // With DBNull the result is addstr alone; with "a" and "b" it is "a b".
            if (dr.IsNull(column)) return addstr;
            if (string.IsNullOrEmpty(addstr)) return (string)dr[column];
            return string.Join(" ", (string)dr[column], addstr);
        }
        public static void AddSafe(this DataColumnCollection dr, string column, Type type)
        {
            // An existing column is left as it is, even when its type differs.
            if (!dr.Contains(column)) dr.Add(column, type);
        }
    }
}
