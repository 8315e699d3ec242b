/*
 * String helpers that join two strings with a space or a given delimiter, skipping empty parts,
 * and replace characters invalid in file names or paths with underscores.
 */
using System.IO;

namespace ExtensionMethods
{
    public static partial class ExtensionMethods
    {
        public static string AppendWithSpace(this string thistr, string addstr)
        {
            // "a" with "" gives "a", and "" with "b" gives "b".
            if (string.IsNullOrEmpty(addstr)) return thistr;
            if (string.IsNullOrEmpty(thistr)) return addstr;
            return string.Join(" ", thistr, addstr);
        }
        public static string AppendWithDelim(this string thistr, string addstr, string c)
        {
            if (string.IsNullOrEmpty(addstr)) return thistr;
            if (string.IsNullOrEmpty(thistr)) return addstr;
            return string.Join(c, thistr, addstr);
        }
        public static string SanitizeFilename(this string fn)
        {
            if (fn == null) return "";
            // The two sets may overlap; replacing a repeated character again does no harm.
            string invalidChars = new string(Path.GetInvalidFileNameChars())+ new string(Path.GetInvalidPathChars());
            for (int i = 0; i < invalidChars.Length; i++)
            {
                // Each pass replaces every occurrence, so "a:b?c" becomes "a_b_c".
                fn = fn.Replace(invalidChars[i].ToString(), "_");
            }
            return fn;
        }
    }
}
