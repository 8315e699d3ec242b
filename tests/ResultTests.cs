/*
 * Drives Result97B in the order the program uses: affected stations, requirements, removal of
 * groups without overlap, S.1714 excesses and final review. It then calls private Scenario case
 * and note methods by reflection on objects made without a constructor, and writes S.1714 results
 * into copies of the shipped Excel templates. Station builds an earth station whose names and
 * administration come from one code.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using EPFD_Static;
using OfficeOpenXml;
using Xunit;

namespace EPFD.Tests
{
    /// <summary>The 9.7B outcomes and the S.1714 workbooks, on the templates the program ships.</summary>
    public class ResultTests
    {
        private static LES Station(int id, string adm) => new LES { NoticeID = id, StnName = "ES-" + adm, SatName = "GSO-" + adm, AdmOrg = new AdmOrg(adm, "") };

        [Fact]
        public void Result97BOutcomesFollowOverlapAndS1714()
        {
            var res = new Result97B();
            res.AllLES.AddRange(new[] { Station(1, "D"), Station(2, "G"), Station(3, "H"), Station(4, "I") });
            var inc = new AffFreq { GrpID = 101, FreqMin = 10700, FreqMax = 12750 };
            // The group is first listed as having no overlap; once stations are affected on it,
            // RemoveNoFreqOverlap drops it, so NoOverlapGroups ends empty.
            res.AddNoOverlap(inc);
            foreach (var les in res.AllLES.Take(3))
                res.AddAffected(inc, 200 + les.NoticeID, les.NoticeID, les.AdmOrg, Outcome97B.Overlap);
            res.AddReqs(inc);
            res.RemoveNoFreqOverlap();

            res.AddS1714(10700, 12750, 201, 1, 3);
            // A later, lower excess for the same group and notice keeps the outcome Exceeded and
            // the maximum of 3.
            res.AddS1714(10700, 12750, 201, 1, -2);
            // An excess of 0 counts as not exceeded.
            res.AddS1714(10700, 12750, 202, 2, 0);
            Assert.Equal((Outcome97B.S1714Exceeded, 3d), (inc.ExiNoticesAffecting[1], inc.ExiNoticesMaxExcess[1]));
            Assert.Equal(Outcome97B.S1714Notexceeded, inc.ExiGroupsAffecting[202]);

            // Afterwards AllLES is expected to hold stations 1 to 3, while station 2, whose only
            // group stayed within S.1714, is left out of the affected networks and
            // administrations.
            res.FinalReview();

            Assert.Equal(new[] { 1, 2, 3 }, res.AllLES.Select(r => r.NoticeID));
            Assert.Equal(new[] { "1 S1714Exceeded", "3 Overlap" }, res.AffNets.Select(r => $"{r.AffNtcID} {r.Outcome}"));
            Assert.Equal(new[] { "D S1714Exceeded", "H Overlap" }, res.AffAdms.Select(r => $"{r.Adm.Name} {r.Outcome}"));
            Assert.Empty(res.NoOverlapGroups);
        }

        /// <summary>Calls one of Scenario's S.1714 case methods, as StartS1714 calls it.</summary>
        private static void RunCase(string method, S1714Result r, MaskData m) =>
            typeof(Scenario).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(RuntimeHelpers.GetUninitializedObject(typeof(Scenario)), new object[] { r, m });

        [Fact]
        public void AlphaDeltaCasesTakeA40KHzMaskBandwidthAndCase3ReadsTheMaskAtTheMinimumOffsetAngle()
        {
            string xml = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            // In a copy of the AzEl mask, azimuth is renamed alpha, so the same grid is read as an
            // alpha-delta mask.
            File.WriteAllText(xml, File.ReadAllText("data/pfd_azel.xml").Replace("azimuth", "alpha"));
            // RefBW is null, so each case must pick the mask bandwidth itself.
            var m = new MaskData { PFD = MaskUtils.MaskUtils.ReadPFDMaskFile(xml), RefBW = null };
            foreach (var (method, r) in new (string, S1714Result)[] { ("Case1Rev0AlphaDelta", new S1714Rev0Result()), ("Case1Rev1AlphaDelta", new S1714Rev1Result()), ("Case1Rev2AlphaDelta", new S1714Rev2Result()), ("Case3Rev1AlphaDelta", new S1714Rev1Result()) })
            {
                // All four cases run on the same station and orbit inputs, with a cut-off latitude
                // of 20 and its flag set.
                r.Station = new LES { LongNom = 10, LonDeg = 5, LatDeg = 20, Inclination = 2 };
                (r.NGradius, r.NgInclination, r.IsCircular, r.RefBW, r.CutOffLat, r.CutOffFlag) = (7578.15, 53, true, 40, 20, 1);
                RunCase(method, r, m);
                // Each case sets MaskBW to 40 kHz but leaves the mask's RefBW null.
                Assert.Equal((40d, (double?)null), (r.MaskBW, m.RefBW));
                // With no stated exclusion zone, alpha 0 would give -138.961 dB.
                if (r.Type == "Case 3 - AlphaDelta") Assert.Equal(-141.516, r.PFD, 3);
                // The method name is the message, so a failure shows which case failed.
                Assert.True(double.IsFinite(r.EPFD), method);
            }
        }

        [Fact]
        public void TheRev0NoteForStationsThatOnlyOverlapSaysSo()
        {
            // The view model created below posts its notifications to this context.
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            // The program names its templates BaseDirectory + @"\Resources\...", one file name off Windows.
            File.Copy(Path.Combine(AppContext.BaseDirectory, "Resources", "NoteTemplate.docx"), AppContext.BaseDirectory + @"\Resources\NoteTemplate.docx", true);
            // Made without a constructor; only Res97B is set before the note is written.
            var scenario = (Scenario)RuntimeHelpers.GetUninitializedObject(typeof(Scenario));
            scenario.Res97B = new Result97B();
            scenario.Res97B.AllLES.AddRange(new[] { Station(1, "D"), Station(2, "G") });
            // Both stations only overlap, which selects the overlap-only text under Rev.0.
            scenario.Res97B.AffNets.AddRange(new[] { new AffNet { AffNtcID = 1, Outcome = Outcome97B.Overlap }, new AffNet { AffNtcID = 2, Outcome = Outcome97B.Overlap } });
            string note = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".docx");

            // The note is saved, then opened in Word, which fails here.
            typeof(Scenario).GetMethod("WriteApprovalMeetingDocument", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(scenario, new object[] { note, new MainWindowsViewModel(true) { MethodToUse = "S1714 Rev.0" } });

            // The text of all paragraphs is joined, so the saved note must hold exactly this
            // sentence.
            Assert.Equal("The earth stations examined overlap in frequency only; their coordination requirements are kept.",
                string.Concat(Novacode.DocX.Load(note).Paragraphs.Select(p => p.Text)));
        }

        /// <summary>
        /// Each revision's template holds the excess in its own row: 66 for Rev.0, 74 for Rev.1 and
        /// Rev.2.
        /// </summary>
        [Theory]
        [InlineData("S1714rev0.xlsx", 0, 66)]
        [InlineData("S1714rev1.xlsx", 1, 74)]
        [InlineData("S1714rev2.xlsx", 2, 74)]
        public void S1714ResultsAreWrittenIntoCopiesOfTheCaseSheets(string template, int rev, int excessRow)
        {
            string book = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
            // The test writes into a copy, so the shipped template stays unchanged.
            File.Copy(Path.Combine(AppContext.BaseDirectory, "Resources", template), book);
            S1714Result r = rev == 0 ? new S1714Rev0Result() : rev == 1 ? (S1714Result)new S1714Rev1Result() : new S1714Rev2Result();
            r.IntSatName = "TEST-NGSO";
            r.Station = Station(200000001, "D");
            r.Excess = 3.5;
            using (var xl = new ExcelPackage(new FileInfo(book)))
            {
                // Each write fills a copy of the template's case sheet under the name it is given.
                r.WriteAzElCase1(xl, "Case 1 200000001-ES-D");
                r.WriteAlphaDeltaCase1(xl, "Case 1 200000001-ES-D (1)");
                // Saved and reopened, so the checks read what reached the disk.
                xl.Save();
            }
            using (var xl = new ExcelPackage(new FileInfo(book)))
            {
                var ws = xl.Workbook.Worksheets["Case 1 200000001-ES-D"];
                // EPPlus cells are indexed [row, column] from 1: D3 holds the satellite, D8 the
                // administration and column E the excess.
                Assert.Equal(("TEST-NGSO", "D", 3.5), (ws.Cells[3, 4].Text, ws.Cells[8, 4].Text, (double)ws.Cells[excessRow, 5].Value));
                Assert.Equal("TEST-NGSO", xl.Workbook.Worksheets["Case 1 200000001-ES-D (1)"].Cells[3, 4].Text);
                // The template's summary sheet stays in the workbook.
                Assert.NotNull(xl.Workbook.Worksheets["SummaryMatrix"]);
            }
        }
    }
}
