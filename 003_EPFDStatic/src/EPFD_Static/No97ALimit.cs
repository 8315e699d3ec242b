/*
 * Defines a fixed, shared table of three limit rows, each pairing a frequency range with a
 * bandwidth, a minimum gain and a minimum G/T value.
 */
using System.Collections.Generic;

namespace EPFD_Static
{
    public class No97ALimit
    {
        public double FreqMin { get; set; }
        public double FreqMax { get; set; }
        public int Bandwidth { get; set; }
        public float MinGain { get; set; }
        public double MinGT { get; set; }

        /// <summary>
        /// The rows list ascending frequency ranges that neither overlap nor touch, so any
        /// frequency falls within at most one row.
        /// </summary>
        public static List<No97ALimit> No97ALimits = new List<No97ALimit> {
            new No97ALimit{ FreqMin = 10700.0, FreqMax = 12750.0, Bandwidth = 250000, MinGain = 64.0f, MinGT = 44.0 },
            new No97ALimit { FreqMin = 17800.0, FreqMax = 18600.0, Bandwidth = 800000, MinGain = 68f, MinGT = 44.0},
            new No97ALimit { FreqMin = 19700.0, FreqMax = 20200.0, Bandwidth = 800000, MinGain = 68f, MinGT = 44.0} };
    }
}
