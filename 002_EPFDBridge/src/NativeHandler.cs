using System.Runtime.InteropServices;

namespace EPFD.Bridge
{
    public class NativeHandler
    {
        /// <summary>
        /// Relative paths; they resolve against the working directory Main sets to the bridge
        /// folder.
        /// </summary>
        private const string MASKS_DLL = @"x86\EpfdMasksApi.dll";
        private const string LIMITS_DLL = @"x86\EpfdLimitsApi.dll";

        [DllImport(MASKS_DLL, CharSet = CharSet.Ansi)]
        private static extern int EPFD_Masks_Extract(uint inNoticeID, uint inMaskID, string inMasksDBPath, string inMasksXMLFilePath);

        [DllImport(LIMITS_DLL, CharSet = CharSet.Ansi)]
        private static extern int EPFD_Limits_OpenConnectionToDb(string LimitsDbPath);

        [DllImport(LIMITS_DLL)]
        private static extern int EPFD_Limits_CloseConnectionToDb();

        /// <summary>
        /// The decorated stdcall name fixes the argument size at 52 bytes; any change to the
        /// parameter list must keep this in step.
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
        /// Each sbyte is cast straight to char, so only ASCII comes through intact; bytes above 127
        /// become negative values and turn into wrong characters.
        /// </summary>
        private static unsafe string GetString(sbyte* ptr)
        {
            string s = "";
            int i = 0;
            // Reads until a zero byte; the buffer must be NUL-terminated or the loop runs past its
            // end.
            while (ptr[i] != 0)
            {
                s += ((char)ptr[i++]).ToString();
            }
            return s;
        }
    }
}
