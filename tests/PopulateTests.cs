/*
 * Runs the EPFD Static input readers on the test filing: databases built by TestDb from SQL
 * scripts, masks extracted through the bridge into XML files and parsed by GetMaskData, then the
 * common data, orbits, frequencies, limits, mask links and exams. The readers build on one another
 * in order: limits take the frequencies and orbits, the mask reader takes the frequencies, the
 * extracted masks and the orbits, and the exam builder takes all four results. Each Read returns a
 * ValidationFlags value (Ok, CanContinue for a warning, Fatal) and hands its message back through
 * an out string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using EPFD_Static;
using MaskUtils;
using Xunit;

namespace EPFD.Tests
{
    /// <summary>
    /// The input checks and the Populate step of EPFD Static on the test filing (data/srs.sql,
    /// data/masks.sql), through the program's own readers and the real bridge.
    /// </summary>
    public class PopulateTests
    {
        /// <summary>
        /// Notice id of the test filing; it is the ntc_id of the single non-GEO row in srs.sql.
        /// </summary>
        private const int Ntc = 100000001;
        /// <summary>
        /// Static, so each script becomes a database once per test class, shared by the tests that
        /// only read it; tests that change data make a further database first.
        /// </summary>
        private static readonly string Srs = TestDb.Make("srs.sql");
        private static readonly string MasksDb = TestDb.Make("masks.sql");
        private static readonly string LimitsDb = TestDb.Make("EPFD_limits_RES85.sql");

        /// <summary>The bridge runs, as DB.Init starts it when the program opens.</summary>
        public PopulateTests()
        {
            // Each test fails at construction if the bridge is not available, before any database
            // call.
            Assert.NotNull(TestDb.Bridge);
        }

        /// <summary>
        /// Extracts each mask of the filing into an XML file beside the mask database, named by
        /// notice and mask id, reads it back and keys it by the MaskID found in the file; a
        /// repeated id would make Add throw.
        /// </summary>
        private static Dictionary<int, MaskData> ExtractMasks()
        {
            var masks = new Dictionary<int, MaskData>();
            // GetAllMasks returns the masks of every notice in the file, so the rows are filtered
            // to Ntc here.
            foreach (var row in DB.QueryFile_IENumerable(DB.GetAllMasks, MasksDb).Where(r => r.Field<int>("ntc_id") == Ntc))
            {
                uint maskId = (uint)row.Field<int>("mask_id");
                string xml = Path.Combine(Path.GetDirectoryName(MasksDb), $"mask ntc_id {Ntc} mask_id {maskId}.xml");
                // The bridge returns 0 when the extraction succeeds.
                Assert.Equal(0, TestDb.Bridge.MasksExtract(Ntc, maskId, MasksDb, xml));
                string fatal = "";
                var data = EPFD_Static.EPFD.GetMaskData(xml, ref fatal);
                // A successful read sets fatal to null, replacing the empty string passed in.
                Assert.Null(fatal);
                masks.Add(data.MaskID, data);
            }
            return masks;
        }

        [Fact]
        public void InputChecksQueryTheMaskAndSrsDatabases()
        {
            Assert.Equal(3, DB.QueryFile_IENumerable(DB.GetAllMasks, MasksDb).Count());
            // The mask query is expected to throw on the SRS database rather than return no rows.
            Assert.ThrowsAny<Exception>(() => DB.QueryFile_IENumerable(DB.GetAllMasks, Srs));
            var nonGeo = DB.QueryFile_IENumerable(DB.GetNonGEO, Srs).Single();
            // The Description column keeps its leading space.
            Assert.Equal((Ntc, " 100000001 TEST-NGSO"), (nonGeo.Field<int>("ntc_id"), nonGeo.Field<string>("Description")));
            Assert.Equal((short)10, DB.QueryFile_IENumerable(DB.GetVersion, Srs).First().Field<short>("version_no"));
            // The notice id is passed as a string parameter; an id outside the filing, 123, gives
            // no rows.
            Assert.True(DB.QueryFile_IENumerable(DB.GetNoticeFromNonGeo, Srs, Ntc.ToString()).Any());
            Assert.False(DB.QueryFile_IENumerable(DB.GetNoticeFromNonGeo, Srs, "123").Any());
        }

        [Fact]
        public void MasksAreExtractedAndReadForEveryType()
        {
            var masks = ExtractMasks();
            // Sorted by mask id, masks 1, 2 and 3 have the AlphaDelta, AzEl and XDelta formats.
            Assert.Equal(new[] { MaskFormatType.AlphaDelta, MaskFormatType.AzEl, MaskFormatType.XDelta }, masks.OrderBy(m => m.Key).Select(m => m.Value.DataType));
            Assert.All(masks.Values, m => Assert.Equal((MaskType.PFD, LimitsDirectionType.EPFD_DN, 10700d, 40d), (m.Type, m.Direction, m.LowFreq, m.RefBW.Value)));

            string fatal = "";
            // EIRP masks are read straight from the data folder, not extracted, and give the
            // uplink directions with their own ids, bandwidths and frequencies.
            var es = EPFD_Static.EPFD.GetMaskData(Path.Combine(AppContext.BaseDirectory, "data", "eirp_es.xml"), ref fatal);
            Assert.Equal((MaskType.EIRP_ES, LimitsDirectionType.EPFD_UP_ES, MaskFormatType.OffAxis, 3, 4000d, 14000d), (es.Type, es.Direction, es.DataType, es.MaskID, es.RefBW.Value, es.LowFreq));
            var ss = EPFD_Static.EPFD.GetMaskData(Path.Combine(AppContext.BaseDirectory, "data", "eirp_ss.xml"), ref fatal);
            Assert.Equal((MaskType.EIRP_SS, LimitsDirectionType.EPFD_UP_SS, 40d), (ss.Type, ss.Direction, ss.RefBW.Value));
            // A file that holds no mask returns null and sets fatal; the same string is reused, so
            // its earlier value is overwritten.
            Assert.Null(EPFD_Static.EPFD.GetMaskData(Path.Combine(AppContext.BaseDirectory, "data", "bridge.sql"), ref fatal));
            Assert.StartsWith("No accepted type of mask", fatal);
        }

        [Fact]
        public void CommonDataIsReadWithItsFatalAndWarningBranches()
        {
            var common = new NGCommon();
            Assert.Equal(ValidationFlags.Ok, common.Read(Ntc, Srs, out _));
            Assert.Equal((ExclusionMethod.EarthBasedAlpha, 10f, (short?)2), (common.Method, common.XZone.Value, (short?)common.NumTracked));
            Assert.Equal(ValidationFlags.Fatal, new NGCommon().Read(999, Srs, out string fatal));
            Assert.Equal("No record present in non_geo table.", fatal);
            // Ending the latitude range that starts at -90 at -10 leaves a gap, which is a warning
            // rather than fatal; the change goes to a further database made from srs.sql.
            string gap = TestDb.Exec(TestDb.Make("srs.sql"), "UPDATE sat_oper SET lat_to = -10 WHERE lat_fr = -90");
            Assert.Equal(ValidationFlags.CanContinue, new NGCommon().Read(Ntc, gap, out string warning));
            Assert.StartsWith("White spaces found", warning);
        }

        [Fact]
        public void OrbitsAndFrequenciesAreRead()
        {
            var orbits = new NGOrbits();
            Assert.Equal(ValidationFlags.Ok, orbits.Read(Ntc, Srs, out _));
            var orbit = orbits.Orbits.Single();
            // The single orbit has its apogee equal to its minimum operating height, 1200, and
            // carries two phase angles.
            Assert.Equal((1200d, 1200d, 53d, 2), (orbit.Apogee, orbit.MinOperatingHeight, orbit.Inclination, orbit.PhaseAngles.Count));
            // Setting f_stn_keep to null on the orbit rows makes the read fatal, and the message
            // names orbit 1.
            string noKeep = TestDb.Exec(TestDb.Make("srs.sql"), "UPDATE orbit SET f_stn_keep = NULL");
            Assert.Equal(ValidationFlags.Fatal, new NGOrbits().Read(Ntc, noKeep, out string fatal));
            Assert.StartsWith("Orbit ID: 1 - f_stn_keep", fatal);

            var freqs = new NGFreqs();
            Assert.Equal(ValidationFlags.Ok, freqs.Read(Ntc, Srs, out _));
            // Each group prints as id, emission flag, frequency range, bandwidth and receive date.
            Assert.Equal(new[] { "101 E 10700-12750 2050000 2021-03-01", "102 E 17800-18600 800000 2021-03-01" },
                freqs.Freqs.Select(f => $"{f.GrpID} {f.EmiRcp} {f.FreqMin}-{f.FreqMax} {f.Bdwdth} {f.DateRcv:yyyy-MM-dd}"));
            Assert.Equal(ValidationFlags.Fatal, new NGFreqs().Read(999, Srs, out fatal));
            Assert.Equal("No records found in group table.", fatal);
        }

        [Fact]
        public void LimitsMasksAndExamsAreReadForTheFiling()
        {
            var orbits = new NGOrbits();
            orbits.Read(Ntc, Srs, out _);
            var freqs = new NGFreqs();
            freqs.Read(Ntc, Srs, out _);

            var limits = new NGLimits();
            // Limits are matched to the groups' frequency ranges: each group gets one EPFD_97B
            // limit with its reference bandwidth and the EPFD at the 0 percent point.
            Assert.Equal(ValidationFlags.Ok, limits.Read(Ntc, LimitsDb, freqs.Freqs, orbits, out _));
            Assert.Equal(new[] { "101 EPFD_97B 10700-12750 40 -174.5", "102 EPFD_97B 17800-18600 1000 -157" },
                limits.Limits.Select(l => $"{l.GrpID} {l.Exam} {l.Freq_min}-{l.Freq_max} {l.RefBW} {l.Points.First(p => p.Perc == 0).EPFD}"));
            // A limits database that cannot be opened is fatal.
            Assert.Equal(ValidationFlags.Fatal, new NGLimits().Read(Ntc, "/nonexistent.mdb", freqs.Freqs, orbits, out _));
            // A group whose 3400-4200 range falls under no limit band is only a warning.
            var outOfBand = new List<Freq> { new Freq { GrpID = 9, EmiRcp = "E", FreqMin = 3400, FreqMax = 4200, DateRcv = new DateTime(2021, 1, 1) } };
            Assert.Equal(ValidationFlags.CanContinue, new NGLimits().Read(Ntc, LimitsDb, outOfBand, orbits, out string none));
            Assert.StartsWith("No EPFD limit applies", none);

            var maskFiles = ExtractMasks();
            var masks = new NGMasks();
            Assert.Equal(ValidationFlags.Ok, masks.Read(Ntc, Srs, freqs, maskFiles, orbits, out _));
            // Each mask prints as mask id, linked group ids and linked orbit ids; all three masks
            // link group 101 and orbit 1.
            Assert.Equal(new[] { "1:101:1", "2:101:1", "3:101:1" }, masks.Masks.Select(m => $"{m.MaskID}:{string.Join(",", m.GrpIDs)}:{string.Join(",", m.OrbitIDs)}"));
            // Without mask 3 among the extracted files, its mask_lnk2 link has nothing to point
            // to, which is fatal.
            maskFiles.Remove(3);
            Assert.Equal(ValidationFlags.Fatal, new NGMasks().Read(Ntc, Srs, freqs, maskFiles, orbits, out string fatal));
            Assert.Equal("mask_lnk2 table contains record(s) for mask_id=3 which are not present in the mask database.", fatal);

            var exams = new NgExams();
            // Group 102 (17800-18600) has no mask, so the exam read continues with a warning and
            // builds a single exam for group 101 over all three masks.
            Assert.Equal(ValidationFlags.CanContinue, exams.Read(freqs, masks, orbits, limits, out string result));
            var exam = exams.Exams.Single();
            Assert.Equal((LimitsExamType.EPFD_97B, "1,2,3", "101"), (exam.Type, string.Join(",", exam.MaskIDs), string.Join(",", exam.GrpIDs)));
            Assert.StartsWith("No mask found for freq. range 17800 - 18600", result);
        }
    }
}
