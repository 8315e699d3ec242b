/*
 * Reads the common non-geostationary parameters for one notice from a working database. The first
 * non_geo row supplies the exclusion method, exclusion angle, tracked-satellite count, average
 * distance and density. The sat_oper rows become latitude ranges with their operating satellite
 * counts, stored in LatRanges. Read resets LatRanges to a new Nco but sets each other nullable
 * property only when its column is not null, so a second Read on the same instance can keep older
 * values. Query failures, a missing non_geo record, and reversed or overlapping ranges return
 * Fatal. Recoverable problems lower the flag to CanContinue and are joined into result.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;

namespace EPFD_Static
{
    public class NGCommon
    {
        public ExclusionMethod Method { get; set; }
        public float? XZone { get; set; }
        public int? NumTracked { get; set; }
        public Nco LatRanges { get; set; }
        public float? AvgDist { get; set; }
        public double? Density { get; set; }

        public ValidationFlags Read(int ntc_id, string db, out string result)
        {
            var flags = ValidationFlags.Ok;
            LatRanges = new Nco();
            List<string> warnings = new List<string>();

            IEnumerable<DataRow> non_geoTable;
            try
            {
                // Any exception from the query is turned into a Fatal result. Only the query calls
                // sit inside try blocks, so a failing Field cast further down throws out of Read.
                non_geoTable = DB.QueryFile_IENumerable(DB.GetTableForGivenNtcID, db, "non_geo", ntc_id);
            }
            catch
            {
                result = "Error reading non_geo table. Problem with the working database.";
                return ValidationFlags.Fatal;
            }

            // Only the first non_geo row is used; any further rows are ignored.
            if (non_geoTable != null && non_geoTable.Any())
            {
                string methodChar = string.Empty;
                if (!non_geoTable.First().IsNull("f_x_zone"))
                {
                    // The text is upper-cased and trimmed, so " y " is accepted as "Y".
                    methodChar = non_geoTable.First().Field<string>("f_x_zone").ToUpper().Trim();
                }
                if (!non_geoTable.First().IsNull("x_zone"))
                {
                    XZone = non_geoTable.First().Field<float>("x_zone");
                }


                // Any value other than Y or N falls back to method Y with XZone forced to 0,
                // overriding a stored x_zone. Example: a null f_x_zone leaves methodChar empty,
                // which adds a warning showing an empty method, selects EarthBasedAlpha and sets
                // XZone to 0.
                if (!((methodChar.Equals("Y")) || (methodChar.Equals("N"))))
                {
                    warnings.Add($"Invalid method submitted - {methodChar}. Using default method 'Y' at angle 0.");
                    flags = ValidationFlags.CanContinue;

                    methodChar = "Y";
                    XZone = 0.0f;
                }
                // "N" maps to SpaceStationBased; this method never produces ExclusionMethod.None.
                Method = ((methodChar.Equals("Y")) ? ExclusionMethod.EarthBasedAlpha : ExclusionMethod.SpaceStationBased);


                if (!non_geoTable.First().IsNull("nbr_sat_td"))
                {
                    // Field<short> requires the column to hold a short; the value is then widened
                    // into the int? property.
                    NumTracked = non_geoTable.First().Field<short>("nbr_sat_td");
                }

                if (!non_geoTable.First().IsNull("avg_dist"))
                {
                    AvgDist = non_geoTable.First().Field<float>("avg_dist");
                }

                if (!non_geoTable.First().IsNull("density"))
                {
                    Density = non_geoTable.First().Field<double>("density");
                }
            }
            else
            {
                result = "No record present in non_geo table.";
                return ValidationFlags.Fatal;
            }

            IEnumerable<DataRow> latitudeRangePoints;
            try
            {
                latitudeRangePoints = DB.QueryFile_IENumerable(DB.GetTableForGivenNtcID, db, "sat_oper", ntc_id);
            }
            catch
            {
                result = "Error reading sat_oper table. Problem with the working database.";
                return ValidationFlags.Fatal;
            }
            // With no sat_oper rows, Read stops here with CanContinue. LatRanges stays empty, and
            // result still carries any earlier method warning.
            if (latitudeRangePoints == null || !latitudeRangePoints.Any())
            {
                warnings.Add("No operational latitudes are provided. Operational latitude should include whole latitude range.");
                result = string.Join(Environment.NewLine, warnings);
                return ValidationFlags.CanContinue;
            }

            List<Tuple<float, float>> latRanges = new List<Tuple<float, float>>();

            bool criticalReadError = false;
            // Each of the three null checks adds its own warning. If any of them fires,
            // criticalReadError skips all range building, so LatRanges stays empty while Read
            // still returns CanContinue.
            if (latitudeRangePoints.Where(row => row.IsNull("nbr_op_sat")).Any())
            {
                warnings.Add("No number of satellites are given for one or more latitude ranges.");
                flags = ValidationFlags.CanContinue;
                criticalReadError = true;
            }
            if (latitudeRangePoints.Where(row => row.IsNull("lat_fr")).Any())
            {
                warnings.Add("Starting point 'lat_fr' is not given for one or more latitude ranges.");
                flags = ValidationFlags.CanContinue;
                criticalReadError = true;
            }

            if (latitudeRangePoints.Where(row => row.IsNull("lat_to")).Any())
            {
                warnings.Add("End point 'lat_to' is not given for one or more latitude ranges.");
                flags = ValidationFlags.CanContinue;
                criticalReadError = true;
            }

            if (!criticalReadError)

            {
                foreach (var latPoint in latitudeRangePoints)
                {
                    Tuple<float, float> curentLatRange = new Tuple<float, float>(latPoint.Field<float>("lat_fr"), latPoint.Field<float>("lat_to"));
                    // Equal bounds are also fatal; for example, lat_fr 10 with lat_to 10.
                    if (curentLatRange.Item1 >= curentLatRange.Item2)
                    {
                        warnings.Add("Latitude 'lat_to' should be greater than 'lat_fr'.");
                        result = string.Join(Environment.NewLine, warnings);
                        return ValidationFlags.Fatal;
                    }
                    foreach (var r in latRanges)
                    {
                        // The comparisons are strict, so ranges that only share an endpoint pass.
                        // Example: [-90,0] and [0,90] are accepted, while [-90,10] and [0,90]
                        // overlap and return Fatal. Ranges already added to LatRanges stay there
                        // when this returns.
                        if ((r.Item2 > curentLatRange.Item1 && r.Item1 < curentLatRange.Item2) ||
                            (curentLatRange.Item2 > r.Item1 && curentLatRange.Item1 < r.Item2) ||
                            ((curentLatRange.Item1.Equals(r.Item1)) && curentLatRange.Item2.Equals(r.Item2)))
                        {
                            warnings.Add("Overlapping latitude ranges found. Latitude ranges should not overlap.");
                            result = string.Join(Environment.NewLine, warnings);
                            return ValidationFlags.Fatal;
                        }

                    }

                    // The local list is kept only for the gap checks below. LatRanges receives the
                    // bounds and nbr_op_sat, which the earlier null check has already guaranteed.
                    latRanges.Add(curentLatRange);
                    LatRanges.Add(curentLatRange.Item1, curentLatRange.Item2, latPoint.Field<short>("nbr_op_sat"));
                }

                // Sorting by upper bound also orders the ranges by lower bound, because ranges
                // that reach this point do not overlap.
                latRanges.Sort(new Comparison<Tuple<float, float>>((x, y) => x.Item2.CompareTo(y.Item2)));

                // latRanges cannot be empty here, since there was at least one row and every row
                // was either added or caused a return. Example: ranges [-80,0] and [0,90] give a
                // lowest bound of -80, which is above -90, so a warning is added.
                if (latRanges[0].Item1 > -90.0f || latRanges[latRanges.Count() - 1].Item2 < 90.0f)
                {
                    warnings.Add("White spaces found in latitude range -90 to 90. Table should cover whole latitude range.");
                    flags = ValidationFlags.CanContinue;

                }
                // Each gap between sorted neighbours adds the same message again. Example: [-90,0]
                // followed by [5,90] has 0 < 5 and adds a warning.
                for (int i = 0; i < (latRanges.Count() - 1); i++)
                {
                    if (latRanges[i].Item2 < latRanges[i + 1].Item1)
                    {
                        warnings.Add("White spaces found in latitude range -90 to 90. Table should cover whole latitude range.");
                        flags = ValidationFlags.CanContinue;
                    }
                }
            }
            // The success text is used only when no warning was collected, and in that case flags
            // is still Ok.
            result = string.Join(Environment.NewLine, warnings);
            if (string.IsNullOrEmpty(result))
                result = "Common NGSO data is read successfully.";

            return flags;
        }
    }
}
