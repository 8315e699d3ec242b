/*
 * Declares the enums and value types exchanged with the native limits extraction function, with
 * fields in the order the native side lays them out. StEpfdExams pairs one examination record with
 * a counted pointer to its limit rows. EpfdServiceCode wraps a fixed six-byte ANSI buffer so the
 * service code can be passed by value.
 */
using System.Runtime.InteropServices;

namespace EPFD.Bridge
{
    // Structures for the 32-bit native DLLs.
    // Layouts must match the C definitions in the DLL headers.
    public enum LimitsExamType
    {
        /// <summary>
        /// NativeHandler casts the request's plain integers to these enums, so 1 to 3 select these
        /// members.
        /// </summary>
        EPFD_A22 = 1,
        EPFD_97A = 2,
        EPFD_97B = 3
    }

    public enum LimitsDirectionType
    {
        EPFD_DN = 1,
        EPFD_UP = 2,
        EPFD_IS = 3
    }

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
    }

    /// <summary>
    /// NativeHandler reads exactly array_size records starting at epfdLimits.
    /// </summary>
    public struct StEpfdLimitsArray
    {
        public uint array_size;
        public unsafe StEpfdLimits* epfdLimits;
    }

    /// <summary>
    /// Each text field is a fixed zero-terminated byte buffer, read by NativeHandler.GetString.
    /// </summary>
    public unsafe struct StEpfdExamsInfo
    {
        public fixed sbyte ref_rr[51];
        public fixed sbyte rule_type[51];
        public uint valid_from;
        public uint valid_to;
        public uint mask_id;
        public uint mask_argmt;
        public double freq_min;
        public double freq_max;
        public fixed sbyte rr_region[4];
        public fixed sbyte rr_service[6];
        public fixed sbyte link_direction[5];
        public double rf_diam;
        public double rf_band_wdth;
        public fixed sbyte rf_pattern[13];
        public fixed sbyte rf_pattern_rr[51];
    }

    public struct StEpfdExams
    {
        public StEpfdExamsInfo examsInfo;
        public StEpfdLimitsArray limits;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public unsafe struct EpfdServiceCode
    {
        public fixed sbyte service[6];
    }
}
