/*
 * A plain property bag for a record's group id, beam name, EmiRcp value and decimal frequency
 * bounds.
 */
using System.Windows.Forms;

namespace EPFD_Static
{
    internal class RecordSummary
    {
        internal int GrpID { get; set; }
        internal string BeamName { get; set; }
        internal string EmiRcp { get; set; }
        internal decimal FreqMin { get; set; }
        internal decimal FreqMax { get; set; }
    }
}
