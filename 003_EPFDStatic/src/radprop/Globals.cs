using System;

namespace radprop
{
    public static class Globals
    {   // Generic Constants
        public const int SecondsInDay = 86400;
        public const int SecondsInHour = 3600;
        public const int SecondsInMinute = 60;
        public const double TOLERANCE_ANOMALY_COMPUTATION = 1e-005;
        public const double TWOPI = 2.0 * 3.1415926535897932384626433832795;
        public const double HALFPI = 1.5707963267948966192313216916395;


        // Earth's Environment Constants
        public const double EARTH_YEAR = (365.25) * SecondsInDay;
        public const double EARTH_TILT = 23.50; //  angle between ecliptic plane "J2000" and equatorial plane    
        /// <summary>
        /// (365.25 × 86400) / 365.25 = 86400 seconds.
        /// </summary>
        public const double SECS_PER_DAY = (EARTH_YEAR / 365.25);
        public const double EARTH_MU = 398601.2; // Km^3/sec^2 Gravitational Constant
        public const double Re = 6378.145; // Radius of the Earth - kilometers
        public const double Rgeo = 42164.2; // Distance from center of earth to a satellite in synch. orbit
        /// <summary>
        /// 6378.145 / 42164.2 ≈ 0.15127.
        /// </summary>
        public const double ReToRgeo = (Re / Rgeo);
        public const double EARTH_ROTATION_RATE = 7.292114071065256e-05; // needed for J2 model, rad/sec
        /// <summary>
        /// The same rate as EARTH_ROTATION_RATE in degrees: 7.2921e-05 rad/s × 180/π ≈ 0.0041781
        /// deg/s.
        /// </summary>
        public const double EARTH_ROTATION_RATE_EQUATOR_DEG = 0.0041780745823;
        public const double EARTH_OBLATENESS_J2 = 0.001082636; // Oblateness parameter

        public const double LONGITUDE_CENTER_LINE = 0.0;
    }

    // enum for Projection Type
    public enum coverage_projections
    {
        UNPROJECTED_MASK,
        UNPROJECTED,
        CYLINDRICAL,
        SINUSOIDAL,
        SINUSOIDAL_90,
        SPHERICAL,
        SPHERICAL_90,
        NUM_PROJECTIONS
    };

    // enum for Coverage Type
    public enum coverage_types
    {
        MASK_ELEVATION,
        SATELLITE_CONE
    };

    public enum orbit_models
    {
        J0 = 0,
        J2 = 1
    };
}
