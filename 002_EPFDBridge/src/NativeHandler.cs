/*
 * Wraps two native libraries loaded from an x86 subfolder: one extracts masks into an XML file,
 * and the other opens a limits database and extracts the examinations for an assignment. Every
 * wrapper returns the native integer status unchanged. LimitsExtract also copies the returned
 * array of examination structures, and each one's limit rows, into JSON. Program sets the working
 * directory to the bridge folder so the relative library paths resolve there.
 */
using System.Runtime.InteropServices;
using Newtonsoft.Json.Linq;

namespace EPFD.Bridge
{
    public class NativeHandler
    {
        private const string MASKS_DLL = @"x86\EpfdMasksApi.dll";
        private const string LIMITS_DLL = @"x86\EpfdLimitsApi.dll";

        [DllImport(MASKS_DLL, CharSet = CharSet.Ansi)]
        private static extern int EPFD_Masks_Extract(uint inNoticeID, uint inMaskID, string inMasksDBPath, string inMasksXMLFilePath);

        [DllImport(LIMITS_DLL, CharSet = CharSet.Ansi)]
        private static extern int EPFD_Limits_OpenConnectionToDb(string LimitsDbPath);

        [DllImport(LIMITS_DLL)]
        private static extern int EPFD_Limits_CloseConnectionToDb();

        /// <summary>
        /// Bound by its decorated stdcall name. The argument bytes add up to 52: two 4-byte enums,
        /// the 6-byte code padded to 8, three 8-byte doubles, a 4-byte uint and two 4-byte
        /// pointers.
        /// </summary>
        [DllImport(LIMITS_DLL, EntryPoint = "_EPFD_Limits_Extract_By_Examination@52")]
        private static unsafe extern int EPFD_Limits_Extract_By_Examination(
            LimitsExamType ExaminationCode,
            LimitsDirectionType LinkDirectType,
            EpfdServiceCode ServCode,
            double FreqAssgn,
            double FreqBandwdth,
            double OperatingHeight,
            uint DateOfReceipt,
            StEpfdExams** outArray,
            int* outCount);

        public int MasksExtract(uint ntcId, uint maskId, string dbPath, string xmlPath)
        {
            // The strings are marshalled as ANSI, and the status is returned without
            // interpretation.
            return EPFD_Masks_Extract(ntcId, maskId, dbPath, xmlPath);
        }

        public int LimitsOpen(string dbPath)
        {
            return EPFD_Limits_OpenConnectionToDb(dbPath);
        }

        public int LimitsClose()
        {
            return EPFD_Limits_CloseConnectionToDb();
        }

        /// <summary>
        /// Extracts the examinations that apply to one assignment. Each one becomes
        /// { "ref_rr", "rule_type", "valid_from", "valid_to", "mask_id", "mask_argmt", "freq_min",
        ///   "freq_max", "rr_region", "rr_service", "link_direction", "rf_diam", "rf_band_wdth",
        ///   "rf_pattern", "rf_pattern_rr", "limits": [ { "epfd", "time_percent", "adjust_fact",
        ///   "rf_beam_wdth", "rf_diam", "es_long_min", "es_long_max", "es_lat_min", "es_lat_max",
        ///   "es_min_gain", "es_min_elev", "gso_bss_long", "gso_max_inclin", "ngso_min_alt",
        ///   "ngso_max_alt", "es_G2T_min", "es_emi_bdwidth_min" }, ... ] }:
        /// every StEpfdExamsInfo and StEpfdLimits field under its own name.
        /// </summary>
        public unsafe int LimitsExtract(int exam, int link, string service, double freqAssgn, double freqBdwdth,
            double opHeight, uint dateOfReceipt, out JArray exams)
        {
            // The struct starts zeroed, so a null or short service leaves the remaining bytes
            // zero; "FSS" fills three bytes. Each char keeps only its low 8 bits when cast.
            EpfdServiceCode code = new EpfdServiceCode();
            // Five characters at most, the sixth byte stays the terminating zero.
            for (int i = 0; i < 5 && service != null && i < service.Length; i++)
                code.service[i] = (sbyte)service[i];

            // Starts as null and zero, so if the native call sets neither, the loops below add
            // nothing.
            StEpfdExams* array = null;
            int count = 0;
            // The status is only passed back. The exams array is built from whatever array and
            // count now hold, even when the status is nonzero.
            int status = EPFD_Limits_Extract_By_Examination((LimitsExamType)exam, (LimitsDirectionType)link, code,
                freqAssgn, freqBdwdth, opHeight, dateOfReceipt, &array, &count);

            exams = new JArray();
            for (int e = 0; e < count && array != null; e++)
            {
                // Points into the native array itself, without a copy, so the string fields are
                // read straight from native memory.
                StEpfdExamsInfo* info = &array[e].examsInfo;
                JArray limits = new JArray();
                // Walks each examination's own limit array, using the count the native side
                // reported.
                for (uint l = 0; l < array[e].limits.array_size; l++)
                {
                    // Copies one limit record by value before its doubles are placed into JSON.
                    StEpfdLimits p = array[e].limits.epfdLimits[l];
                    limits.Add(new JObject
                    {
                        ["epfd"] = p.epfd, ["time_percent"] = p.time_percent, ["adjust_fact"] = p.adjust_fact,
                        ["rf_beam_wdth"] = p.rf_beam_wdth, ["rf_diam"] = p.rf_diam,
                        ["es_long_min"] = p.es_long_min, ["es_long_max"] = p.es_long_max,
                        ["es_lat_min"] = p.es_lat_min, ["es_lat_max"] = p.es_lat_max,
                        ["es_min_gain"] = p.es_min_gain, ["es_min_elev"] = p.es_min_elev,
                        ["gso_bss_long"] = p.gso_bss_long, ["gso_max_inclin"] = p.gso_max_inclin,
                        ["ngso_min_alt"] = p.ngso_min_alt, ["ngso_max_alt"] = p.ngso_max_alt,
                        ["es_G2T_min"] = p.es_G2T_min, ["es_emi_bdwidth_min"] = p.es_emi_bdwidth_min
                    });
                }
                // Text fields go through GetString, and numeric fields are stored as JSON numbers.
                exams.Add(new JObject
                {
                    ["ref_rr"] = GetString(info->ref_rr), ["rule_type"] = GetString(info->rule_type),
                    ["valid_from"] = info->valid_from, ["valid_to"] = info->valid_to,
                    ["mask_id"] = info->mask_id, ["mask_argmt"] = info->mask_argmt,
                    ["freq_min"] = info->freq_min, ["freq_max"] = info->freq_max,
                    ["rr_region"] = GetString(info->rr_region), ["rr_service"] = GetString(info->rr_service),
                    ["link_direction"] = GetString(info->link_direction),
                    ["rf_diam"] = info->rf_diam, ["rf_band_wdth"] = info->rf_band_wdth,
                    ["rf_pattern"] = GetString(info->rf_pattern), ["rf_pattern_rr"] = GetString(info->rf_pattern_rr),
                    ["limits"] = limits
                });
            }
            return status;
        }

        /// <summary>
        /// Builds the string byte by byte up to the first zero, so the buffer must contain a
        /// terminator within its bounds.
        /// </summary>
        private static unsafe string GetString(sbyte* ptr)
        {
            string s = "";
            int i = 0;
            while (ptr[i] != 0)
            {
                s += ((char)ptr[i++]).ToString();
            }
            return s;
        }
    }
}
