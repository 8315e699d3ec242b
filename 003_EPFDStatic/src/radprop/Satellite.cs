using System;

namespace radprop
{
    /// <summary>
    /// Two-body (Kepler) propagation helpers on the Globals constants.
    /// </summary>
    public class orbit_utils
    {
        /// <summary>
        /// Eccentric anomaly E of Kepler's equation M = E - e sin E (radians), by Newton's method
        /// to TOLERANCE_ANOMALY_COMPUTATION.
        /// </summary>
        public double eccentric_anomaly(double meanAnomaly, double ecc)
        {
            double M = meanAnomaly % Globals.TWOPI;
            double E = ecc < 0.8 ? M : Math.PI;
            for (int i = 0; i < 50; i++)
            {
                double step = (E - ecc * Math.Sin(E) - M) / (1 - ecc * Math.Cos(E));
                E -= step;
                if (Math.Abs(step) < Globals.TOLERANCE_ANOMALY_COMPUTATION) break;
            }
            return E;
        }
    }

    /// <summary>Classical orbital elements: km, radians, seconds.</summary>
    public class orbital_elements
    {
        public double SemiMajorAxis;
        public double Eccentricity;
        public double Inclination;
        public double Raan;
        public double ArgPerigee;
        public double MeanAnomaly;
        public double Period;
    }

    /// <summary>The sub-satellite point: geocentric latitude in degrees.</summary>
    public class sub_satellite_point
    {
        public double lat;
    }

    /// <summary>
    /// One satellite on a Keplerian orbit. set_sat takes heights above the Earth (km) and angles
    /// in degrees; satellite_compute_position places it t seconds after the epoch.
    /// </summary>
    public class satellite
    {
        public int id;
        public orbital_elements oe = new orbital_elements();
        public sub_satellite_point pl = new sub_satellite_point();
        private double radius;

        public void set_sat(int satId, double apogee, double perigee, double incl, double raan, double argPerigee,
            double meanAnomaly, orbit_utils utils)
        {
            id = satId;
            double ra = Globals.Re + apogee, rp = Globals.Re + perigee;
            oe.SemiMajorAxis = (ra + rp) / 2;
            oe.Eccentricity = (ra - rp) / (ra + rp);
            oe.Inclination = incl * Math.PI / 180;
            oe.Raan = raan * Math.PI / 180;
            oe.ArgPerigee = argPerigee * Math.PI / 180;
            oe.MeanAnomaly = meanAnomaly * Math.PI / 180;
            oe.Period = Globals.TWOPI * Math.Sqrt(Math.Pow(oe.SemiMajorAxis, 3) / Globals.EARTH_MU);
            satellite_compute_position(0, utils);
        }

        public void satellite_compute_position(double t, orbit_utils utils)
        {
            double e = oe.Eccentricity;
            double E = utils.eccentric_anomaly(oe.MeanAnomaly + Globals.TWOPI * t / oe.Period, e);
            double trueAnomaly = 2 * Math.Atan2(Math.Sqrt(1 + e) * Math.Sin(E / 2), Math.Sqrt(1 - e) * Math.Cos(E / 2));
            radius = oe.SemiMajorAxis * (1 - e * Math.Cos(E));
            // The height above the equatorial plane is r sin(u) sin(i), u the argument of latitude.
            double u = oe.ArgPerigee + trueAnomaly;
            pl.lat = Math.Asin(Math.Sin(u) * Math.Sin(oe.Inclination)) * 180 / Math.PI;
        }

        /// <summary>Height above the Earth's surface (km) at the last computed position.</summary>
        public double get_sat_height(orbit_utils utils)
        {
            return radius - Globals.Re;
        }
    }
}
