using System;
using System.Collections.Generic;

namespace MaskUtils {
    /// <summary>
    /// Axis breakpoints: ascending X abscissae. Position along list = index for PFD mappings.
    /// </summary>
    public class MaskTable {
        /// <summary>
        /// Symmetric about zero: T[i] == -T[n-1-i] (same count, same magnitudes).
        /// </summary>
        public bool HasSymmetry {
            // Walks inward from both ends. An empty table counts as symmetric, and with an odd
            // count the middle value must be zero. Example: {-2,0,2} is symmetric; {-2,1,2} is
            // not.
            get {
                var lo = 0;
                var hi = table.Count - 1;
                while (lo <= hi) {
                    if (table[lo] != -table[hi])
                        return false;
                    lo++;
                    hi--;
                }

                return true;
            }
        }

        /// <summary>Largest index i with table[i] &lt;= value (binary search).</summary>
        private int FindLowerIndex(double value) {
            // An empty table returns 0, which the callers then index. A value below table[0] also
            // returns 0, so queries clamp to the first breakpoint.
            var left = 0;
            var right = table.Count - 1;
            while (left < right) {
                // The +1 rounds mid up. Because the loop sets left = mid, rounding down would loop
                // forever once right == left + 1.
                var mid = (left + right + 1) / 2;
                if (table[mid] <= value)
                    left = mid;
                else
                    right = mid - 1;
            }

            return left;
        }

        /// <summary>Segment for linear interpolation/clamp: left..left+1 (hi clamped to last index).</summary>
        public void FindBracketingInterval(double value, out MaskPoint lowerAdjacent,
                                           out MaskPoint upperAdjacent) {
            var left = FindLowerIndex(value);
            // At or past the last breakpoint, left == right, so both outputs are the same point.
            var right = Math.Min(left + 1, table.Count - 1);
            lowerAdjacent = new MaskPoint { Value = table[left], Index = left };
            upperAdjacent = new MaskPoint { Value = table[right], Index = right };
        }

        /// <summary>Nearest index by distance to x; ties favor lower index.</summary>
        public int FindNearestIndex(double value) {
            FindBracketingInterval(value, out var lowerAdjacent, out var upperAdjacent);
            // Half the segment width. Example: breakpoints {0,10} and value 5 give mid 5 >= dx 5,
            // so the lower index wins the tie.
            var mid = (upperAdjacent.Value - lowerAdjacent.Value) * 0.5;
            var dx = value - lowerAdjacent.Value;
            return mid >= dx ? lowerAdjacent.Index : upperAdjacent.Index;
        }

        public double MinStep {
            get {
                // Fewer than two entries returns double.MaxValue. Duplicate breakpoints give 0
                // here, unlike GetMinStepSize.
                var min = double.MaxValue;
                for (var i = 1; i < table.Count; i++) {
                    var current = Math.Abs(table[i] - table[i - 1]);
                    if (current < min) min = current;
                }

                return min;
            }
        }

        public static MaskTable Build<T>(List<T> items, Func<T, double> getValue) {
            // Sorts the caller's list in place, so table index i matches items[i]. MaskPFD relies
            // on this when it reads pfd[Index] and by_b[Index]. List.Sort is unstable for equal
            // keys.
            items.Sort((x, y) => getValue(x).CompareTo(getValue(y)));
            var m = new MaskTable();
            foreach (var i in items) m.table.Add(getValue(i));

            return m;
        }

        public List<double> table = new List<double>();
    }
}
