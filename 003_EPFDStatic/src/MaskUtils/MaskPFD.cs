/*
 * Holds one loaded PFD mask as nested rows: latitude rows (by_a), then alpha, X or azimuth rows
 * (by_b), then delta-longitude or elevation entries (pfd). GetPFD picks the nearest latitude row,
 * then interpolates inside it through the MaskTable bracket lookups. FindCutOffLatitude scans the
 * rows in ascending latitude for runs of flat rows, and the other methods inspect the axis tables.
 * All three MaskTable levels must be built before any call, or the lookups dereference null
 * tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MaskUtils {
    public class MaskPFD {
        public int            maskID;
        public MaskFormatType type;
        public double         refBW;
        public xml_PFD        XML;

        /// <summary>Description levels: treat as same horizontal branch (avoid noisy cutoff splits).</summary>
        private const double FlatLatitudeToleranceDb = 0.01;

        /// <summary>Interpolates along alpha/X and delta-lon/elevation at a fixed latitude row.</summary>
        private double InterpolatePfdAtLatIndex(int latIndex, double AlphaXAz, double DeltaLonEl) {
            // latIndex indexes by_a directly, which matches LatTable only because building the
            // table sorts by_a in place; by_b and pfd rely on the same in-place sort.
            var byA = XML.pfd_mask.by_a[latIndex];
            double InterpolateAtB(int bIdx) {
                var by_b = byA.by_b[bIdx];
                by_b.DeltaElevTable.FindBracketingInterval(DeltaLonEl, out var lowerDeltaEl,
                                                           out var upperDeltaEl);
                // At or past the last breakpoint, both bracket ends are the same point, so the two
                // sides of the interpolation coincide.
                return Helper.ClampedLinear(DeltaLonEl, lowerDeltaEl.Value, by_b.pfd[lowerDeltaEl.Index].Value,
                                            upperDeltaEl.Value,             by_b.pfd[upperDeltaEl.Index].Value);
            }

            // Interpolation runs in two steps: first along delta for each of the two bracketing b
            // rows, then along alpha between those two results.
            byA.AlphaXAzTable.FindBracketingInterval(AlphaXAz, out var lowerByB, out var upperByB);
            return Helper.ClampedLinear(AlphaXAz, lowerByB.Value, InterpolateAtB(lowerByB.Index), upperByB.Value,
                                        InterpolateAtB(upperByB.Index));
        }

        public double GetPFD(double lat, double alpha_or_X_or_Azimuth, double deltaLongitude_or_elevation) {
            // Latitude is not interpolated; the nearest row is used. With LatTable [0, 10], lat 5
            // picks index 0 (a tie favors the lower row), and lat 6 picks index 1.
            var effectiveLatIndex = XML.pfd_mask.LatTable.FindNearestIndex(lat);
            return InterpolatePfdAtLatIndex(effectiveLatIndex, alpha_or_X_or_Azimuth, deltaLongitude_or_elevation);
        }

        /// <summary>
        /// Cutoff latitudes when dBW is flat over lat (global constant current cut). Uses
        /// <see cref="FlatLatitudeToleranceDb" /> instead of exact equality. Returns
        /// <c>Item1</c> = from/to pairs, <c>Item2</c> = global minimum pfd.
        /// </summary>
        public (List<Tuple<double, double>> row, double min) FindCutOffLatitude() {
            var minPfd = double.MaxValue;
            var maxPfd = double.MinValue;

            // First pass: the global min and max over every pfd value. With no values, the min
            // stays double.MaxValue.
            foreach (var by_a in XML.pfd_mask.by_a.OrderBy(r => r.a)) {
                foreach (var by_b in by_a.by_b)
                    foreach (var pfd in by_b.pfd) {
                        if (pfd.Value < minPfd) minPfd = pfd.Value;
                        if (pfd.Value > maxPfd) maxPfd = pfd.Value;
                    }
            }

            var retRow             = new List<Tuple<double, double>>();
            var fromLatitude       = -90d;
            var toLatitude         = -90d;
            var tryingToDefineCut = false;

            // Second pass, in ascending latitude. toLatitude always holds the previous row's
            // latitude and starts at -90.
            foreach (var by_a in XML.pfd_mask.by_a.OrderBy(r => r.a)) {
                var minPfdByA = double.MaxValue;
                var maxPfdByA = double.MinValue;
                foreach (var by_b in by_a.by_b)
                    foreach (var pfd in by_b.pfd) {
                        if (pfd.Value < minPfdByA) minPfdByA = pfd.Value;
                        if (pfd.Value > maxPfdByA) maxPfdByA = pfd.Value;
                    }

                // A row counts as flat when its spread is under 0.01 dB and its level is below the
                // global maximum, so a flat row at the peak level never starts a cut.
                var flatInRow = Math.Abs(maxPfdByA - minPfdByA) < FlatLatitudeToleranceDb && maxPfdByA < maxPfd;
                {
                    // A run spans from the last non-flat row before it to the first non-flat row
                    // after it. For rows 0, 10, 20, 30 with only 10 and 20 flat, the run opens at
                    // 10 with from = 0 and is added as (0, 30) at row 30.
                    if (tryingToDefineCut && !flatInRow) {
                        retRow.Add(new Tuple<double, double>(fromLatitude, by_a.a));
                        tryingToDefineCut = false;
                    } else if (!tryingToDefineCut & flatInRow) {
                        fromLatitude      = toLatitude;
                        tryingToDefineCut = true;
                    }

                    toLatitude = by_a.a;
                }
            }

            // A run still open after the last row closes at that row's latitude; a run that starts
            // at the first row keeps from = -90.
            if (tryingToDefineCut)
                retRow.Add(new Tuple<double, double>(fromLatitude, toLatitude));

            return (retRow, minPfd);
        }

        /// <summary>
        /// Returns the smallest positive gap across the latitude axis, every alpha row and every
        /// delta row, skipping zero gaps from duplicates. Lat [0, 5, 5, 15] gives gaps 5, 0 and 10,
        /// so 5. If no axis has two distinct values, it returns double.MaxValue.
        /// </summary>
        public double GetMinStepSize() {
            var min = double.MaxValue;
            void Take(IReadOnlyList<double> axis) {
                for (var i = 1; i < axis.Count; i++) {
                    var current = Math.Abs(axis[i] - axis[i - 1]);
                    if (current > 0 && current < min) min = current;
                }
            }
            Take( XML.pfd_mask.LatTable.table);
            foreach (var rowLat in XML.pfd_mask.by_a) {
                Take(rowLat.AlphaXAzTable.table);
                foreach (var rowAlpha in rowLat.by_b) Take(rowAlpha.DeltaElevTable.table);
            }

            return min;
        }

        public bool IsTableSymmetric(PFDTables table) {
            switch (table) {
                case PFDTables.AlphaXAzTable: return XML.pfd_mask.by_a.All(e => e.AlphaXAzTable.HasSymmetry);
                case PFDTables.LatTable:      return XML.pfd_mask.LatTable.HasSymmetry;
                // Any other enum value checks the delta tables. All returns true on empty lists,
                // so a mask with no rows counts as symmetric.
                default:                      return XML.pfd_mask.by_a.All(e => e.by_b.All(byB => byB.DeltaElevTable.HasSymmetry));
            }
        }
    }
}
