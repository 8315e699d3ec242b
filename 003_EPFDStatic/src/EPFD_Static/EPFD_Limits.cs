/*
 * Declares enumerations for geometry cases, limit directions, exam types, mask types and 97B
 * outcomes, plus fixed-layout structs for EPFD exam data. StEpfdExams pairs the descriptive exam
 * record StEpfdExamsInfo with a StEpfdLimitsArray. That array is a count and an unmanaged pointer
 * to a run of StEpfdLimits rows, one row per set of limit values. The structs hold only blittable
 * fields, fixed buffers and pointers, so their memory layout is fixed.
 */
using MaskUtils;
using radprop;

namespace EPFD_Static
{
    public enum GeometryCase
    {

        Case1 = 0,
        Case2 = 1,
        Case3 = 2
    }

    public enum LimitsDirectionType
    {
        EPFD_DN = 1,
        EPFD_UP = 2,
        EPFD_IS = 3,
        // Directions of the EIRP masks (earth station and space station); no limit link uses them.
        EPFD_UP_SS = 4,
        EPFD_UP_ES = 5
    }


    public enum LimitsExamType
    {

        EPFD_A22 = 1,
        EPFD_97A = 2,
        EPFD_97B = 3
    }

    public enum MaskType
    {
        PFD = 0,
        EIRP_ES = 1,
        EIRP_SS = 2,
        NULL = 3
    }

    // EPFDfromLimitFile.h 966
    public struct StEpfdExamsInfo
    {
        /// <summary>
        /// Each fixed sbyte buffer is declared as its width plus one byte, which is the layout of a
        /// zero-terminated C string of that width. Reading or writing these fields needs an unsafe
        /// context.
        /// </summary>
        public unsafe fixed sbyte ref_rr[50 + 1];
        public unsafe fixed sbyte rule_type[50 + 1];
        public uint valid_from;
        public uint valid_to;
        public uint mask_id;
        public uint mask_argmt;
        public double freq_min;
        public double freq_max;
        public unsafe fixed sbyte rr_region[3 + 1];
        public unsafe fixed sbyte rr_service[5 + 1];
        public unsafe fixed sbyte link_direction[4 + 1];
        public double rf_diam;
        public double rf_band_wdth;
        public unsafe fixed sbyte rf_pattern[12 + 1];
        public unsafe fixed sbyte rf_pattern_rr[50 + 1];
    }

    public struct EpfdStnCls
    {
        public unsafe fixed sbyte stn_cls[2 + 1];
    }
    public struct EpfdServiceCode
    {
        public unsafe fixed sbyte service[5 + 1];
    }

    public enum Outcome97B
    {
        Overlap = 0,      // Arc and mask overlap
        /// <summary>
        /// The members after Overlap take the implicit values 1 and 2, in declaration order.
        /// </summary>
        S1714Exceeded,  // No overlap and S1714 limit exceeded
        S1714Notexceeded  // No overlap and S1714 limit not exceeded
    }

    // EPFDinterface.h 74
    public struct StEpfdLimits
    {
        public double epfd;
        public double time_percent;
        public double adjust_fact;
        public double rf_beam_wdth;
        public double rf_diam;
        public double es_long_min;
        public double es_long_max;
        public double es_lat_min;
        public double es_lat_max;
        public double es_min_gain;
        public double es_min_elev;
        public double gso_bss_long;
        public double gso_max_inclin;
        public double ngso_min_alt;
        public double ngso_max_alt;
        public double es_G2T_min;
        public double es_emi_bdwidth_min;
    };

    public unsafe struct StEpfdLimitsArray
    {
        public uint array_size;
        /// <summary>
        /// array_size gives how many StEpfdLimits elements are expected at epfdLimits. The garbage
        /// collector does not track this pointer. Whoever fills it must keep the target memory
        /// alive and in place for as long as the struct is used.
        /// </summary>
        public StEpfdLimits* epfdLimits;

    }

    // EPFDinterface.h 320
    public unsafe struct StEpfdExams
    {
        public StEpfdExamsInfo examsInfo;
        public StEpfdLimitsArray limits;

    }
}
