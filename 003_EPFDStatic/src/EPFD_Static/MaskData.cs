using MaskUtils;

namespace EPFD_Static
{
    /// <summary>
    /// One mask read from its XML file by EPFD.GetMaskData: its header, and for a PFD mask the
    /// interpolation tables.
    /// </summary>
    public class MaskData
    {
        public int MaskID { get; set; }
        public MaskType Type { get; set; }
        public LimitsDirectionType Direction { get; set; }
        public MaskFormatType DataType { get; set; }
        /// <summary>Set for PFD masks only.</summary>
        public MaskPFD PFD { get; set; }
        /// <summary>Reference bandwidth in kHz.</summary>
        public double? RefBW { get; set; }
        /// <summary>Frequency range of the mask in MHz.</summary>
        public double LowFreq { get; set; }
        public double HighFreq { get; set; }
    }
}
