/*
 * Provides two independent static helpers that share no state, so they can be called in any order.
 * MinOffAngle samples longitudes of a circular orbit around gso_long and finds the smallest angle,
 * seen from a ground point, between a fixed arc point and the orbit point. It places each point on
 * a sphere in Cartesian form and compares the directions by dot product. Gain_1428_1 evaluates a
 * piecewise gain envelope in dBi; when no segment matches, it falls back to the peak gain Gm
 * instead of NaN.
 */
namespace EPFD_Static
{
    using System;

    public static class S1714Functions
    {
        /// <summary>
        /// Returns {minimum angle, start_long where it occurred, latitude used}. If no sample
        /// passes the test below, the sentinel {99999, 0, 0} comes back. Angles go straight into
        /// Math.Sin and Math.Cos, so every angle argument must be in radians.
        /// </summary>
        public static double[] MinOffAngle(double ngso_radius, double ngso_lat, int both_flag, double gso_long, double gso_lat, double es_lat, double es_long)
        {
            double[] op = new double[3];
            // Mirrors the arc latitude into the ground point's hemisphere before its position is
            // built, so a southern es_lat uses -gso_lat throughout.
            if (es_lat < 0)
            {
                gso_lat *= -1;
            }

            double es_x = 6378.15 * Math.Cos(es_lat) * Math.Cos(es_long);
            double es_y = 6378.15 * Math.Cos(es_lat) * Math.Sin(es_long);
            double es_z = 6378.15 * Math.Sin(es_lat);

            double arc_x = 42164 * Math.Cos(gso_lat) * Math.Cos(gso_long);
            double arc_y = 42164 * Math.Cos(gso_lat) * Math.Sin(gso_long);
            double arc_z = 42164 * Math.Sin(gso_lat);

            op[0] = 99999; op[1] = 0; op[2] = 0;
            // Steps 0.17 rad from gso_long - π/2 toward gso_long + π/2. Since 18*0.17 = 3.06 < π <
            // 19*0.17, there are 19 samples, and the upper end itself is never evaluated.
            for (double start_long = gso_long - (Math.PI / 2); start_long <= gso_long + (Math.PI / 2); start_long += 0.17)
            {
                double nso_long = start_long;
                double nso_ang_dis = Math.Acos(Math.Sin(es_lat) * Math.Sin(ngso_lat) + Math.Cos(es_lat) * Math.Cos(ngso_lat) * Math.Cos(nso_long - gso_long));
                double nso_df = Math.Pow(Math.Pow(6378.15, 2) + Math.Pow(ngso_radius, 2) - (2 * 6378.15 * ngso_radius * Math.Cos(nso_ang_dis)), 0.5);
                // Math.Acos is above zero only for arguments below 1. An argument above 1 yields
                // NaN, which fails the comparison, so that sample is skipped.
                if (Math.Acos(ngso_radius / nso_df * Math.Sin(nso_ang_dis)) > 0)
                {
                    double nso_x = ngso_radius * Math.Cos(ngso_lat) * Math.Cos(nso_long);
                    double nso_y = ngso_radius * Math.Cos(ngso_lat) * Math.Sin(nso_long);
                    double nso_z = ngso_radius * Math.Sin(ngso_lat);

                    double gso_df = Math.Pow(Math.Pow(arc_x - es_x, 2) + Math.Pow(arc_y - es_y, 2) + Math.Pow(arc_z - es_z, 2), 0.5);
                    double nso_es_df = Math.Pow(Math.Pow(nso_x - es_x, 2) + Math.Pow(nso_y - es_y, 2) + Math.Pow(nso_z - es_z, 2), 0.5);
                    // Angle at the ground point between the vectors to the arc point and to the
                    // orbit point: the dot product divided by the product of their lengths.
                    double off_angle = Math.Acos(((arc_x - es_x) * (nso_x - es_x) + (arc_y - es_y) * (nso_y - es_y) + (arc_z - es_z) * (nso_z - es_z)) / (gso_df * nso_es_df));

                    if (off_angle < op[0])
                    {
                        op[0] = off_angle;
                        op[1] = start_long;
                        op[2] = ngso_lat;
                    }
                }
                // With both_flag 1, each longitude is also tried at the mirrored latitude; the
                // third result element then records which sign gave the minimum.
                if (both_flag == 1)
                {
                    ngso_lat = -1 * ngso_lat;
                    nso_ang_dis = Math.Acos(Math.Sin(es_lat) * Math.Sin(ngso_lat) + Math.Cos(es_lat) * Math.Cos(ngso_lat) * Math.Cos(nso_long - gso_long));
                    nso_df = Math.Pow(Math.Pow(6378.15, 2) + Math.Pow(ngso_radius, 2) - (2 * 6378.15 * ngso_radius * Math.Cos(nso_ang_dis)), 0.5);
                    if (Math.Acos(ngso_radius / nso_df * Math.Sin(nso_ang_dis)) > 0)
                    {
                        double nso_x = ngso_radius * Math.Cos(ngso_lat) * Math.Cos(nso_long);
                        double nso_y = ngso_radius * Math.Cos(ngso_lat) * Math.Sin(nso_long);
                        double nso_z = ngso_radius * Math.Sin(ngso_lat);

                        double gso_df = Math.Pow(Math.Pow(arc_x - es_x, 2) + Math.Pow(arc_y - es_y, 2) + Math.Pow(arc_z - es_z, 2), 0.5);
                        double nso_es_df = Math.Pow(Math.Pow(nso_x - es_x, 2) + Math.Pow(nso_y - es_y, 2) + Math.Pow(nso_z - es_z, 2), 0.5);
                        double off_angle = Math.Acos(((arc_x - es_x) * (nso_x - es_x) + (arc_y - es_y) * (nso_y - es_y) + (arc_z - es_z) * (nso_z - es_z)) / (gso_df * nso_es_df));

                        if (off_angle < op[0])
                        {
                            op[0] = off_angle;
                            op[1] = start_long;
                            op[2] = ngso_lat;
                        }
                    }
                    // Restores the sign so the next longitude starts again from the caller's
                    // ngso_lat.
                    ngso_lat = -1 * ngso_lat;
                }
            }
            return op;
        }

        /// <summary>
        /// Example: Gm = 57.7 gives h1503 = 10^2.5, about 316, which is above 100. That yields
        /// MaxPattern 58.4 and ShoulderGain 36.5. The main lobe ends near (20/316)*sqrt(21.9),
        /// about 0.30 degrees, and the shoulder runs to 15.85*316^-0.6, about 0.50 degrees.
        /// </summary>
        public static double Gain_1428_1(double Gm, double Phi)
        {
            double offBoreAngle, offBoreAngle2, MaxPattern, ShoulderGain;
            double GainValue = Gm;
            var h1503 = Math.Pow(10, (Gm - 7.7) / 20);

            if (h1503 > 100)
            {
                MaxPattern = (20 * Math.Log10(h1503)) + 8.4;
                ShoulderGain = ((-1) + (15 * Math.Log10(h1503)));
                offBoreAngle = (20 / h1503) * Math.Sqrt(MaxPattern - ShoulderGain);
                offBoreAngle2 = 15.85 * Math.Pow(h1503, (-0.6));
            }
            else
            {
                MaxPattern = (20 * Math.Log10(h1503)) + 7.7;
                ShoulderGain = (29 - (25 * Math.Log10((95 / h1503))));
                offBoreAngle = (20 / h1503) * Math.Sqrt(MaxPattern - ShoulderGain);
                offBoreAngle2 = 95 / h1503;
            }
            // Computed for every tier but used only below offBoreAngle.
            var value1 = Gm - (0.0025 * Math.Pow((h1503 * Phi), 2));
            // A factor below 20 matches no tier, so any Phi then returns Gm. Negative Phi, and Phi
            // above 180, also keep Gm.
            if (h1503 > 100)
            {
                if (Phi > 0)
                {
                    if (Phi < offBoreAngle)
                    {
                        GainValue = value1;
                    }
                    else if (Phi >= offBoreAngle && Phi < offBoreAngle2)
                    {
                        GainValue = ShoulderGain;
                    }
                    else if (Phi >= offBoreAngle2 && Phi < 10)
                    {
                        GainValue = 29 - (25 * Math.Log10(Phi));
                    }
                    else if (Phi >= 10 && Phi < 34.1)
                    {
                        GainValue = 34 - (30 * Math.Log10(Phi));
                    }
                    else if (Phi >= 34.1 && Phi < 80)
                    {
                        GainValue = -12;
                    }
                    else if (Phi >= 80 && Phi < 120)
                    {
                        GainValue = -7;
                    }
                    else if (Phi >= 120 && Phi <= 180)
                    {
                        GainValue = -12;
                    }
                }
            }
            else if (h1503 <= 100 && h1503 > 25)
            {
                if (Phi > 0)
                {
                    if (Phi < offBoreAngle)
                    {
                        GainValue = value1;
                    }
                    else if (Phi >= offBoreAngle && Phi < offBoreAngle2)
                    {
                        GainValue = ShoulderGain;
                    }
                    else if (Phi >= offBoreAngle2 && Phi <= 33.1)
                    {
                        GainValue = 29 - (25 * Math.Log10(Phi));
                    }
                    else if (Phi > 33.1 && Phi <= 80)
                    {
                        GainValue = -9;
                    }
                    else if (Phi > 80 && Phi <= 120)
                    {
                        GainValue = -4;
                    }
                    else if (Phi > 120 && Phi <= 180)
                    {
                        GainValue = -9;
                    }
                }
            }
            else if (h1503 <= 25 && h1503 >= 20 && Phi > 0)
            {
                if (Phi < offBoreAngle)
                {
                    GainValue = value1;
                }
                else if (Phi >= offBoreAngle && Phi < offBoreAngle2)
                {
                    GainValue = ShoulderGain;
                }
                else if (Phi >= offBoreAngle2 && Phi <= 33.1)
                {
                    GainValue = 29 - (25 * Math.Log10(Phi));
                }
                else if (Phi > 33.1 && Phi <= 80)
                {
                    GainValue = -9;
                }
                else if (Phi > 80 && Phi <= 180)
                {
                    GainValue = -5;
                }
            }
            // Applied last, so Phi of exactly zero returns Gm whichever tier matched.
            if (Phi == 0) { GainValue = Gm; }
            return GainValue;
        }
    }
}
