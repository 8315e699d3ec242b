/*
 * Reads the hand-made mask XML files in tests/data through the MaskUtils library, reached under
 * the extern alias lib, and checks the parsed fields, interpolated PFD and EIRP values, cut-off
 * latitudes, table symmetry and the error on a malformed file. AzEl parses the azimuth-elevation
 * PFD mask again for each test that calls it, so the tests share no parsed state.
 */
extern alias lib;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using Lib = lib::MaskUtils;

namespace EPFD.Tests
{
    /// <summary>The MaskUtils library (001) on hand-made masks in tests/data.</summary>
    public class MaskUtilsTests
    {
        /// <summary>
        /// The path is relative, so it resolves against the working directory, which must hold the
        /// data folder.
        /// </summary>
        private static Lib.MaskPFD AzEl() => Lib.MaskUtils.ReadPFDMaskFile("data/pfd_azel.xml");

        [Fact]
        public void PfdMaskIsSortedAndInterpolatedBilinearlyAndClampedOutsideTheGrid()
        {
            var mask = AzEl();
            Assert.Equal(Lib.MaskFormatType.AzEl, mask.type);
            Assert.Equal(40d, mask.refBW);
            // The latitude table is expected in ascending order once the file is read.
            Assert.Equal(new[] { -60d, 0, 60 }, mask.XML.pfd_mask.LatTable.table);
            Assert.Equal(-130d, mask.GetPFD(0, 90, 45), 6);
            // Both angles lie past the grid, so the value is clamped to the table's edge rather
            // than extrapolated.
            Assert.Equal(-120d, mask.GetPFD(0, 400, 200), 6);
            // Latitude 89 lies past the last table entry of 60, so it reads the edge row; the
            // result is the lowest level, -170, which the cut-off test also finds.
            Assert.Equal(-170d, mask.GetPFD(89, 0, -5), 6);
        }

        [Fact]
        public void EirpMasksAreSortedAndInterpolated()
        {
            var es = Lib.MaskUtils.ReadEiepEsMaskFile("data/eirp_es.xml");
            Assert.Equal((3, 12, 4000d), (es.maskID, es.ES_ID, es.refBW));
            Assert.Equal(new[] { 0d, 20 }, es.XML.eirp_mask_es.by_a[0].OffAxisTable.table);
            Assert.Equal(40d, es.GetEIRP(0, 10), 6);
            // A unique temp copy of the ES file with its ES_ID attribute removed shows that a
            // missing station id reads as -1.
            string allStations = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            File.WriteAllText(allStations, File.ReadAllText("data/eirp_es.xml").Replace(" ES_ID=\"12\"", ""));
            Assert.Equal(-1, Lib.MaskUtils.ReadEiepEsMaskFile(allStations).ES_ID);

            var ss = Lib.MaskUtils.ReadEIRPSSMaskFile("data/eirp_ss.xml");
            Assert.Equal((4, 40d), (ss.maskID, ss.refBW));
            Assert.Equal(new[] { -45d, 45 }, ss.XML.eirp_mask_ss.LatTable.table);
            // Latitude -45 sits exactly on the first table entry.
            Assert.Equal(-5d, ss.GetEIRP(-45, 2.5), 6);
        }

        [Fact]
        public void CutOffLatitudesAreTheRangesReachingTheLowestLevel()
        {
            var (ranges, lowest) = AzEl().FindCutOffLatitude();
            Assert.Equal(-170d, lowest);
            // Each range is a pair of latitudes over which the mask reaches its lowest level of
            // -170.
            Assert.Equal(new[] { Tuple.Create(-90d, 0d), Tuple.Create(0d, 60d) }, ranges);
        }

        [Fact]
        public void SymmetryComparesMirroredAbsoluteValues()
        {
            var mask = AzEl();
            Assert.True(mask.IsTableSymmetric(Lib.PFDTables.LatTable));
            Assert.False(mask.IsTableSymmetric(Lib.PFDTables.AlphaXAzTable));
            Assert.False(mask.IsTableSymmetric(Lib.PFDTables.DeltaLonElTable));
            // A list is checked as given: -10 mirrors 10 and 0 mirrors itself, while -10 and 5
            // differ in absolute value.
            Assert.True(mask.IsTableSymmetric(new List<double> { -10, 0, 10 }));
            Assert.False(mask.IsTableSymmetric(new List<double> { -10, 5 }));
        }

        [Fact]
        public void MalformedMaskFileThrowsFromTheSerializer()
        {
            // XmlSerializer reports parse failures as InvalidOperationException, and the reader
            // lets it pass.
            Assert.Throws<InvalidOperationException>(() => Lib.MaskUtils.ReadPFDMaskFile("data/bad_mask.xml"));
        }
    }
}
