/*
 * Loads every orbit of one notice from the working database into Orbit objects, together with each
 * orbit's phase angles. Both queries run first, and the phase rows are filtered by orb_id for each
 * orbit in turn. Each required field is checked in a fixed order. The first missing or invalid
 * value stops the read with Fatal and a message naming the orbit, and orbits already processed
 * remain in Orbits. When every orbit passes, Orbits holds them in query order, result carries the
 * success message, and the flag is Ok.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;

namespace EPFD_Static
{
    public class NGOrbits
    {
        public List<Orbit> Orbits { get; set; }

        public ValidationFlags Read(int ntc_id, string db, out string result)
        {
            var flags = ValidationFlags.Ok;
            List<string> warnings = new List<string>();

            // Orbits is replaced on every call, so results from a previous Read are discarded.
            Orbits = new List<Orbit>();
            IEnumerable<DataRow> orbitTable;
            try
            {
                orbitTable = DB.QueryFile_IENumerable(DB.GetOrbits, db, ntc_id);
            }
            catch
            {
                result = "Error reading Orbit table. Problem with the working database.";
                return ValidationFlags.Fatal;
            }
            if (orbitTable == null || orbitTable.Count() == 0)
            {
                result = "No records are present in Orbit table.";
                return ValidationFlags.Fatal;
            }

            IEnumerable<DataRow> phaseTable;
            // ToList forces the phase rows to be read once, inside the try block, so the per-orbit
            // filtering below works on this list.
            try { phaseTable = DB.QueryFile_IENumerable(DB.GetAllPhaseAngles, db, ntc_id).ToList(); }
            catch
            {
                result = "Error reading Phase table. Problem with the working database.";
                return ValidationFlags.Fatal;
            }


            foreach (var orbitRow in orbitTable.ToList())
            {
                // orb_id is read without a null check; a null value throws out of Read.
                short orbID = orbitRow.Field<short>("orb_id");

                Orbit orb = new Orbit { OrbitID = orbID };

                //A.4.b.6.b inclination angle
                if (orbitRow.IsNull("inclin_ang"))
                {
                    result = ($"Orbit ID: {orbID} - inclination angle is not given");
                    return ValidationFlags.Fatal;
                }
                orb.Inclination = orbitRow.Field<float>("inclin_ang");

                //A.4.b.6.c apogee         
                if (orbitRow.IsNull("apog") || orbitRow.IsNull("apog_exp"))
                {
                    result = ($"Orbit ID: {orbID} - Apogee is not defined");
                    return ValidationFlags.Fatal;
                }
                // The stored value is a mantissa times a power of ten; for example, apog 1.2 with
                // apog_exp 3 gives 1200.
                orb.Apogee = orbitRow.Field<double>("apog") * Math.Pow(10, orbitRow.Field<short>("apog_exp"));

                //A.4.b.6.d perigee       
                if (orbitRow.IsNull("perig") || orbitRow.IsNull("perig_exp"))
                {
                    result = ($"Orbit ID: {orbID} - Perigee is not defined");
                    return ValidationFlags.Fatal;
                }
                orb.Perigee = orbitRow.Field<double>("perig") * Math.Pow(10, orbitRow.Field<short>("perig_exp"));

                //A.4.b.6.d operating height    
                if (orbitRow.IsNull("op_ht") || orbitRow.IsNull("op_ht_exp"))
                {
                    // If either part of the operating height is missing, the perigee is used as
                    // the minimum operating height.
                    orb.MinOperatingHeight = orb.Perigee;
                }
                else
                {
                    orb.MinOperatingHeight = orbitRow.Field<double>("op_ht") * Math.Pow(10, orbitRow.Field<short>("op_ht_exp"));
                }

                //A.4.b.6.e argument of perigee using default value 0
                orb.PerigeeArgument = orbitRow.IsNull("perig_arg") ? 0.0f : orbitRow.Field<float>("perig_arg");

                //A.4.b.6.f logintude of ascending node
                if (orbitRow.IsNull("long_asc"))
                {
                    result = ($"Orbit ID: {orbID} - Longitude of ascending node is missing");
                    return ValidationFlags.Fatal;
                }
                orb.Lan = orbitRow.Field<float>("long_asc");

                //A.4.b.6.g f_stn_keep - station keeping flag
                if (orbitRow.IsNull("f_stn_keep") || (!(orbitRow.Field<string>("f_stn_keep").ToUpper().Equals("Y")) && (!(orbitRow.Field<string>("f_stn_keep").ToUpper().Equals("N")))))
                {
                    result = ($"Orbit ID: {orbitRow.Field<short>("orb_id")} - f_stn_keep (station keeping flag, A.4.b.6.c) is not given or not equal to Y or N");
                    return ValidationFlags.Fatal;
                }
                orb.StationKeeping = orbitRow.Field<string>("f_stn_keep").ToUpper().Equals("Y");

                if (orb.StationKeeping)
                {
                    // All four period parts must be present when station keeping is on. When it is
                    // off, the parts are not checked and RepeatPeriodInSec keeps the Orbit's
                    // default.
                    if (orbitRow.IsNull("rpt_prd_dd") || orbitRow.IsNull("rpt_prd_hh") || orbitRow.IsNull("rpt_prd_mm") || orbitRow.IsNull("rpt_prd_ss"))
                    {
                        result = ($"Orbit ID: {orbitRow.Field<short>("orb_id")} - Station keeping (A.4.b.6.c) is used but station keep period value is not fully defined.");
                        return ValidationFlags.Fatal;
                    }
                }

                //A.4.b.6.h Station keep period
                if (orb.StationKeeping)
                {
                    // Example: 1 day, 2 h, 3 min and 4 s give 86400 + 7200 + 180 + 4 = 93784
                    // seconds. The arithmetic is done in int, and under default unchecked
                    // arithmetic a day count above 24855 wraps.
                    orb.RepeatPeriodInSec = orbitRow.Field<short>("rpt_prd_dd") * 86400 + orbitRow.Field<short>("rpt_prd_hh") * 3600 +
                        orbitRow.Field<short>("rpt_prd_mm") * 60 + orbitRow.Field<short>("rpt_prd_ss");
                }


                //A.4.b.6.e precession flag
                if (orbitRow.IsNull("f_precess") || (!(orbitRow.Field<string>("f_precess").ToUpper().Equals("Y")) && (!(orbitRow.Field<string>("f_precess").ToUpper().Equals("N")))))
                {
                    result = ($"Orbit ID: {orbitRow.Field<short>("orb_id")} - f_precess (precession flag, A.4.b.6.e) is not given or not equal to Y or N");
                    return ValidationFlags.Fatal;
                }
                orb.Precession = orbitRow.Field<string>("f_precess").ToUpper().Equals("Y");

                // A precession value is required only when the flag is Y; with N, PrecessionRate
                // is left unset.
                if (orb.Precession && orbitRow.IsNull("precession"))
                {
                    result = ($"Orbit ID: {orbitRow.Field<short>("orb_id")} - Precession is used (A.4.b.6.e) but precession value is not defined.");
                    return ValidationFlags.Fatal;
                }

                // Get Precession value   V1.5.5
                if (orb.Precession)
                {
                    orb.PrecessionRate = orbitRow.Field<float>("precession");
                }

                // Get Phase Angle values
                List<DataRow> phaseRowsToOrb = (phaseTable.Where<DataRow>(r => r.Field<short>("orb_id") == orbID).ToList());
                if (phaseRowsToOrb == null || !(phaseRowsToOrb.Any()))
                {
                    result = ($"Orbit ID: {orbID} - Phase angles are missing .");
                    return ValidationFlags.Fatal;
                }
                else
                {
                    foreach (var phaseRow in phaseRowsToOrb)
                    {
                        short phaseAngleSatID = phaseRow.Field<short>("orb_sat_id");
                        if (phaseRow.IsNull("phase_ang"))
                        {
                            result = ($"Orbit ID: {orbID}, Sat ID: {phaseAngleSatID} - Phase angle is missing .");
                            return ValidationFlags.Fatal;
                        }
                        // PhaseAngles is used without being created here, so a new Orbit must
                        // already provide it.
                        orb.PhaseAngles.Add(phaseAngleSatID, phaseRow.Field<float>("phase_ang"));
                    }
                }

                // An orbit is added only after all of its checks and phase angles have succeeded.
                Orbits.Add(orb);

            }            

            result = string.Join(Environment.NewLine, warnings);
            if (string.IsNullOrEmpty(result))
                result = "Orbit data is read succesfully.";
            return flags;
        }
    }
}
