using System;
using System.IO;
using System.Linq;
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
            res.AddNoOverlap(inc);
            foreach (var les in res.AllLES.Take(3))
                res.AddAffected(inc, 200 + les.NoticeID, les.NoticeID, les.AdmOrg, Outcome97B.Overlap);
            res.AddReqs(inc);
            res.RemoveNoFreqOverlap();

            res.AddS1714(10700, 12750, 201, 1, 3);
            res.AddS1714(10700, 12750, 201, 1, -2);
            res.AddS1714(10700, 12750, 202, 2, 0);
            Assert.Equal((Outcome97B.S1714Exceeded, 3d), (inc.ExiNoticesAffecting[1], inc.ExiNoticesMaxExcess[1]));
            Assert.Equal(Outcome97B.S1714Notexceeded, inc.ExiGroupsAffecting[202]);

            res.FinalReview();

            Assert.Equal(new[] { 1, 2, 3 }, res.AllLES.Select(r => r.NoticeID));
            Assert.Equal(new[] { "1 S1714Exceeded", "3 Overlap" }, res.AffNets.Select(r => $"{r.AffNtcID} {r.Outcome}"));
            Assert.Equal(new[] { "D S1714Exceeded", "H Overlap" }, res.AffAdms.Select(r => $"{r.Adm.Name} {r.Outcome}"));
            Assert.Empty(res.NoOverlapGroups);
        }

        [Theory]
        [InlineData("S1714rev0.xlsx", 0, 66)]
        [InlineData("S1714rev1.xlsx", 1, 74)]
        [InlineData("S1714rev2.xlsx", 2, 74)]
        public void S1714ResultsAreWrittenIntoCopiesOfTheCaseSheets(string template, int rev, int excessRow)
        {
            string book = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
            File.Copy(Path.Combine(AppContext.BaseDirectory, "Resources", template), book);
            S1714Result r = rev == 0 ? new S1714Rev0Result() : rev == 1 ? (S1714Result)new S1714Rev1Result() : new S1714Rev2Result();
            r.IntSatName = "TEST-NGSO";
            r.Station = Station(200000001, "D");
            r.Excess = 3.5;
            using (var xl = new ExcelPackage(new FileInfo(book)))
            {
                r.WriteAzElCase1(xl, "Case 1 200000001-ES-D");
                r.WriteAlphaDeltaCase1(xl, "Case 1 200000001-ES-D (1)");
                xl.Save();
            }
            using (var xl = new ExcelPackage(new FileInfo(book)))
            {
                var ws = xl.Workbook.Worksheets["Case 1 200000001-ES-D"];
                Assert.Equal(("TEST-NGSO", "D", 3.5), (ws.Cells[3, 4].Text, ws.Cells[8, 4].Text, (double)ws.Cells[excessRow, 5].Value));
                Assert.Equal("TEST-NGSO", xl.Workbook.Worksheets["Case 1 200000001-ES-D (1)"].Cells[3, 4].Text);
                Assert.NotNull(xl.Workbook.Worksheets["SummaryMatrix"]);
            }
        }
    }
}
