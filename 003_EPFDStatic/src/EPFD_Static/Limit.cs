using System.Collections.Generic;
using System.Linq;

namespace EPFD_Static
{
    /// <summary>One point of a limit: the EPFD not to be exceeded for more than Perc % of the time.</summary>
    public class LimitPoint
    {
        public double Perc { get; set; }
        public double EPFD { get; set; }
    }

    /// <summary>
    /// One examination limit as it applies to one frequency group of the notice (NGLimits.Read).
    /// Frequencies are in MHz; Freq_min/Freq_max is the part of the regulatory band
    /// (RegFreq_min/RegFreq_max) that the group covers.
    /// </summary>
    public class Limit
    {
        public LimitsExamType Exam { get; set; }
        public LimitsDirectionType Direction { get; set; }
        public int GrpID { get; set; }
        public double Freq_min { get; set; }
        public double Freq_max { get; set; }
        public double RegFreq_min { get; set; }
        public double RegFreq_max { get; set; }
        /// <summary>Reference bandwidth in kHz.</summary>
        public double RefBW { get; set; }
        public string RrRef { get; set; }
        public double Rf_diam { get; set; }
        public List<LimitPoint> Points { get; set; } = new List<LimitPoint>();

        /// <summary>True when both limits are the same rule: everything but group and frequencies.</summary>
        public bool EqualsExceptGrpFreq(Limit other)
        {
            return other != null && Exam == other.Exam && Direction == other.Direction && RrRef == other.RrRef
                && RefBW == other.RefBW && Rf_diam == other.Rf_diam
                && Points.Select(p => (p.Perc, p.EPFD)).SequenceEqual(other.Points.Select(p => (p.Perc, p.EPFD)));
        }
    }
}
