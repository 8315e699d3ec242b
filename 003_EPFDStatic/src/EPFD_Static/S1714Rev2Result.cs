/*
 * Adds more vector components, magnitudes and conjunction-point values to the base result, and
 * writes a finished result into an Excel workbook through EPPlus. Each of the six write methods
 * copies one named template worksheet (Case 1, 2 or 3, in an AzEl or an AlphaDelta form) to a new
 * sheet named wsName, then fills fixed cells in that copy. The header and inputs go in column D
 * and computed values in column E, at row offsets that must match the template's layout. The
 * methods only read properties, so every value has to be set before a write method is called, and
 * nothing is saved here: the new sheet lives in the caller's package.
 */
using System;
using OfficeOpenXml;
namespace EPFD_Static
{
    public class S1714Rev2Result : S1714Result
    {
        /// <summary>
        /// Res, Rn and r each fill the fourth cell of the Xe/Ye/Ze, Xn/Yn/Zn and X/Y/Z groups in
        /// the AzEl sheets. No AlphaDelta sheet writes them.
        /// </summary>
        public double Res { get; set; }
        public double Rn { get; set; }
        public double r { get; set; }
        /// <summary>
        /// Nx..Nmag, Xx..Xmag and Zx..Zmag are three groups of four that every AzEl sheet writes
        /// together, each with its magnitude last. No AlphaDelta sheet writes them.
        /// </summary>
        public double Nx { get; set; }
        public double Ny { get; set; }
        public double Nz { get; set; }
        public double Nmag { get; set; }
        public double Xx { get; set; }
        public double Xy { get; set; }
        public double Xz { get; set; }
        public double Xmag { get; set; }
        public double Zx { get; set; }
        public double Zy { get; set; }
        public double Zz { get; set; }
        public double Zmag { get; set; }
        /// <summary>
        /// xDelta, yDelta and zDelta appear only in the AzEl sheets, in the three rows just before
        /// az and el.
        /// </summary>
        public double xDelta { get; set; }
        public double yDelta { get; set; }
        public double zDelta { get; set; }
        /// <summary>
        /// AlphaConjuction and the four Conjuction values below are written only by the two Case 2
        /// sheets.
        /// </summary>
        public double AlphaConjuction { get; set; }
        /// <summary>
        /// Only code inside this assembly can set it. The Case 2 sheets write it as the text "CASE
        /// 2" or "CASE 1", not as a boolean.
        /// </summary>
        public bool Case2Applicable { get; internal set; }
        public double GammaAngleEStoNGSOConjuction { get; internal set; }
        public double SSPLatConjuction { get; internal set; }
        public double DLongEStoNGSOConjuction { get; internal set; }
        public double SSPLonConjuction { get; internal set; }

        /// <summary>
        /// Adds no setup of its own, so the properties declared here start at 0 or false until the
        /// caller sets them.
        /// </summary>
        public S1714Rev2Result()
        {
        }
        /// <summary>
        /// Copies the "Case 1 - AzEl" template and writes into the returned copy, so the template
        /// sheet itself is left unchanged. The template must already be in the package.
        /// </summary>
        public override void WriteAzElCase1(ExcelPackage xl, String wsName)
        {
            // EPPlus cells are 1-based, so col 4 is column D and row 3 is the first header row.
            // Every address below is an offset from these two values, so moving the whole block
            // only means changing them.
            int col = 4;
            int row = 3;
            ExcelWorksheet ws = xl.Workbook.Worksheets.Copy("Case 1 - AzEl", wsName);

            ws.Cells[row, col].Value = IntSatName;
            ws.Cells[row + 1, col].Value = MaskID;
            // Station and Station.AdmOrg are dereferenced directly. A null in either throws after
            // IntSatName and MaskID are already written, which leaves a partly filled sheet.
            ws.Cells[row + 2, col].Value = Station.StnName;
            ws.Cells[row + 3, col].Value = Station.NoticeID;
            ws.Cells[row + 4, col].Value = Station.SatName;
            ws.Cells[row + 5, col].Value = Station.AdmOrg.Name;

            // Input data
            ws.Cells[row + 7, col].Value = NGradius;
            // Case 1 inputs sit at offsets 7–8 and 10–13. Offset 9 is not written, so it keeps
            // whatever the template holds there.
            ws.Cells[row + 8, col].Value = NgInclination;

            ws.Cells[row + 10, col].Value = Station.LongNom;
            ws.Cells[row + 11, col].Value = Station.Inclination;
            ws.Cells[row + 12, col].Value = Station.LatDeg;
            ws.Cells[row + 13, col].Value = Station.LonDeg;

            // Output
            ws.Cells[row + 15, col + 1].Value = GSOLat;
            // Computed values go one column right of the inputs, in column E. Offset 15 is row 18
            // (3 + 15).
            ws.Cells[row + 16, col + 1].Value = DLongEStoGSO;
            ws.Cells[row + 17, col + 1].Value = GammaAngleEStoGSO;
            ws.Cells[row + 18, col + 1].Value = SlantRangeEStoGSO;
            ws.Cells[row + 19, col + 1].Value = ElevEStoGSO;
            ws.Cells[row + 20, col + 1].Value = AzEStoGSO;
            ws.Cells[row + 21, col + 1].Value = GammaAngleEStoNGSO;
            ws.Cells[row + 22, col + 1].Value = SSPLat;
            ws.Cells[row + 23, col + 1].Value = DLongEStoNGSO;
            ws.Cells[row + 24, col + 1].Value = SSPLon;

            // Each coordinate group is three components plus one more value, with one unwritten
            // row between groups. Xe..Res fill offsets 27–30, Xn..Rn 32–35, X..r 37–40, and so on
            // until Zmag at 55.
            ws.Cells[row + 27, col + 1].Value = Xe;
            ws.Cells[row + 28, col + 1].Value = Ye;
            ws.Cells[row + 29, col + 1].Value = Ze;
            ws.Cells[row + 30, col + 1].Value = Res;

            ws.Cells[row + 32, col + 1].Value = Xn;
            ws.Cells[row + 33, col + 1].Value = Yn;
            ws.Cells[row + 34, col + 1].Value = Zn;
            ws.Cells[row + 35, col + 1].Value = Rn;

            ws.Cells[row + 37, col + 1].Value = X;
            ws.Cells[row + 38, col + 1].Value = Y;
            ws.Cells[row + 39, col + 1].Value = Z;
            ws.Cells[row + 40, col + 1].Value = r;

            ws.Cells[row + 42, col + 1].Value = Nx;
            ws.Cells[row + 43, col + 1].Value = Ny;
            ws.Cells[row + 44, col + 1].Value = Nz;
            ws.Cells[row + 45, col + 1].Value = Nmag;

            ws.Cells[row + 47, col + 1].Value = Xx;
            ws.Cells[row + 48, col + 1].Value = Xy;
            ws.Cells[row + 49, col + 1].Value = Xz;
            ws.Cells[row + 50, col + 1].Value = Xmag;

            ws.Cells[row + 52, col + 1].Value = Zx;
            ws.Cells[row + 53, col + 1].Value = Zy;
            ws.Cells[row + 54, col + 1].Value = Zz;
            ws.Cells[row + 55, col + 1].Value = Zmag;

            ws.Cells[row + 57, col + 1].Value = xDelta;
            ws.Cells[row + 58, col + 1].Value = yDelta;
            ws.Cells[row + 59, col + 1].Value = zDelta;

            // az and el come two rows after zDelta, at offsets 61–62 (rows 64–65).
            ws.Cells[row + 61, col + 1].Value = az;
            ws.Cells[row + 62, col + 1].Value = el;

            // The PFD/EPFD block starts at offset 66, so offsets 63–65 keep the template's
            // content. Excess ends at offset 71, which is row 74.
            ws.Cells[row + 66, col + 1].Value = PFD;
            ws.Cells[row + 67, col + 1].Value = MaskBW;
            ws.Cells[row + 68, col + 1].Value = EPFD;
            ws.Cells[row + 69, col + 1].Value = Threshold;
            ws.Cells[row + 70, col + 1].Value = RefBW;
            ws.Cells[row + 71, col + 1].Value = Excess;
        }

        /// <summary>
        /// Fills the "Case 2 - AzEl" template. Against Case 1 it adds the ExclusionZone and MaxGain
        /// inputs, the gain rows, the conjunction rows and the vector block. That pushes every
        /// shared group 32 rows lower, for example Xe at offset 59 instead of 27 and PFD at 98
        /// instead of 66.
        /// </summary>
        public override void WriteAzElCase2(ExcelPackage xl, String wsName)
        {
            int col = 4;
            int row = 3;
            ExcelWorksheet ws = xl.Workbook.Worksheets.Copy("Case 2 - AzEl", wsName);

            ws.Cells[row, col].Value = IntSatName;
            ws.Cells[row + 1, col].Value = MaskID;
            ws.Cells[row + 2, col].Value = Station.StnName;
            ws.Cells[row + 3, col].Value = Station.NoticeID;
            ws.Cells[row + 4, col].Value = Station.SatName;
            ws.Cells[row + 5, col].Value = Station.AdmOrg.Name;

            // Input data
            ws.Cells[row + 7, col].Value = NGradius;
            ws.Cells[row + 8, col].Value = NgInclination;
            // ExclusionZone takes offset 9, the row Case 1 leaves unwritten. The station inputs
            // therefore move down one row to offsets 11–14, with MaxGain after them at 15.
            ws.Cells[row + 9, col].Value = ExclusionZone;

            ws.Cells[row + 11, col].Value = Station.LongNom;
            ws.Cells[row + 12, col].Value = Station.Inclination;
            ws.Cells[row + 13, col].Value = Station.LatDeg;
            ws.Cells[row + 14, col].Value = Station.LonDeg;
            ws.Cells[row + 15, col].Value = MaxGain;

            // Output
            ws.Cells[row + 17, col + 1].Value = GSOLat;
            ws.Cells[row + 18, col + 1].Value = DLongEStoGSO;
            ws.Cells[row + 19, col + 1].Value = GammaAngleEStoGSO;
            ws.Cells[row + 20, col + 1].Value = SlantRangeEStoGSO;
            ws.Cells[row + 21, col + 1].Value = ElevEStoGSO;
            ws.Cells[row + 22, col + 1].Value = AzEStoGSO;
            // Gamma0 through Gain (offsets 23–28) follow straight after AzEStoGSO.
            // GammaAngleEStoNGSO then continues at 29 with no gap.
            ws.Cells[row + 23, col + 1].Value = Gamma0;
            ws.Cells[row + 24, col + 1].Value = SlantRange0;
            ws.Cells[row + 25, col + 1].Value = Elevation0;
            ws.Cells[row + 26, col + 1].Value = ElevationEdge;
            ws.Cells[row + 27, col + 1].Value = OffBoreAngle;
            ws.Cells[row + 28, col + 1].Value = Gain;

            ws.Cells[row + 29, col + 1].Value = GammaAngleEStoNGSO;
            ws.Cells[row + 30, col + 1].Value = SSPLat;
            ws.Cells[row + 31, col + 1].Value = DLongEStoNGSO;
            ws.Cells[row + 32, col + 1].Value = SSPLon;
            // The four conjunction values repeat the four rows above in the same order, at offsets
            // 33–36.
            ws.Cells[row + 33, col + 1].Value = GammaAngleEStoNGSOConjuction;
            ws.Cells[row + 34, col + 1].Value = SSPLatConjuction;
            ws.Cells[row + 35, col + 1].Value = DLongEStoNGSOConjuction;
            ws.Cells[row + 36, col + 1].Value = SSPLonConjuction;

            // Three coordinate triples without magnitudes fill offsets 40–50, with one unwritten
            // row between triples. Offsets 37–39 keep the template's content.
            ws.Cells[row + 40, col + 1].Value = Xvla;
            ws.Cells[row + 41, col + 1].Value = Yvla;
            ws.Cells[row + 42, col + 1].Value = Zvla;

            ws.Cells[row + 44, col + 1].Value = Xgsoarc;
            ws.Cells[row + 45, col + 1].Value = Ygsoarc;
            ws.Cells[row + 46, col + 1].Value = Zgsoarc;

            ws.Cells[row + 48, col + 1].Value = Xngso;
            ws.Cells[row + 49, col + 1].Value = Yngso;
            ws.Cells[row + 50, col + 1].Value = Zngso;

            // The three vector values, AlphaConjuction and the case label take consecutive offsets
            // 52–56.
            ws.Cells[row + 52, col + 1].Value = vVLAtoGSOarc;
            ws.Cells[row + 53, col + 1].Value = vVLAtoNonGSO;
            ws.Cells[row + 54, col + 1].Value = vGSOArctoNonGSO;
            ws.Cells[row + 55, col + 1].Value = AlphaConjuction;
            // The cell reads "CASE 2" only when Case2Applicable is true, and "CASE 1" for false,
            // including the default.
            ws.Cells[row + 56, col + 1].Value = (Case2Applicable ? "CASE 2" : "CASE 1");

            // From Xe onward the layout repeats Case 1's groups in the same order, 32 rows lower.
            ws.Cells[row + 59, col + 1].Value = Xe;
            ws.Cells[row + 60, col + 1].Value = Ye;
            ws.Cells[row + 61, col + 1].Value = Ze;
            ws.Cells[row + 62, col + 1].Value = Res;

            ws.Cells[row + 64, col + 1].Value = Xn;
            ws.Cells[row + 65, col + 1].Value = Yn;
            ws.Cells[row + 66, col + 1].Value = Zn;
            ws.Cells[row + 67, col + 1].Value = Rn;

            ws.Cells[row + 69, col + 1].Value = X;
            ws.Cells[row + 70, col + 1].Value = Y;
            ws.Cells[row + 71, col + 1].Value = Z;
            ws.Cells[row + 72, col + 1].Value = r;

            ws.Cells[row + 74, col + 1].Value = Nx;
            ws.Cells[row + 75, col + 1].Value = Ny;
            ws.Cells[row + 76, col + 1].Value = Nz;
            ws.Cells[row + 77, col + 1].Value = Nmag;

            ws.Cells[row + 79, col + 1].Value = Xx;
            ws.Cells[row + 80, col + 1].Value = Xy;
            ws.Cells[row + 81, col + 1].Value = Xz;
            ws.Cells[row + 82, col + 1].Value = Xmag;

            ws.Cells[row + 84, col + 1].Value = Zx;
            ws.Cells[row + 85, col + 1].Value = Zy;
            ws.Cells[row + 86, col + 1].Value = Zz;
            ws.Cells[row + 87, col + 1].Value = Zmag;

            ws.Cells[row + 89, col + 1].Value = xDelta;
            ws.Cells[row + 90, col + 1].Value = yDelta;
            ws.Cells[row + 91, col + 1].Value = zDelta;

            ws.Cells[row + 93, col + 1].Value = az;
            ws.Cells[row + 94, col + 1].Value = el;

            ws.Cells[row + 98, col + 1].Value = PFD;
            ws.Cells[row + 99, col + 1].Value = MaskBW;
            ws.Cells[row + 100, col + 1].Value = EPFD;
            ws.Cells[row + 101, col + 1].Value = Threshold;
            ws.Cells[row + 102, col + 1].Value = RefBW;
            ws.Cells[row + 103, col + 1].Value = Excess;
        }

        /// <summary>
        /// Fills the "Case 3 - AzEl" template, which has no GSO-geometry or conjunction rows. After
        /// the inputs and four result rows it repeats Case 1's coordinate groups three rows higher
        /// than Case 1 does, with Xe at offset 24 instead of 27.
        /// </summary>
        public override void WriteAzElCase3(ExcelPackage xl, String wsName)
        {
            int col = 4;
            int row = 3;
            ExcelWorksheet ws = xl.Workbook.Worksheets.Copy("Case 3 - AzEl", wsName);

            ws.Cells[row, col].Value = IntSatName;
            ws.Cells[row + 1, col].Value = MaskID;
            ws.Cells[row + 2, col].Value = Station.StnName;
            ws.Cells[row + 3, col].Value = Station.NoticeID;
            ws.Cells[row + 4, col].Value = Station.SatName;
            ws.Cells[row + 5, col].Value = Station.AdmOrg.Name;

            // Input data
            ws.Cells[row + 8, col].Value = NgInclination;
            // Offset 7 is not written, and NgInclination sits at offset 8 above NGradius, the
            // reverse of Cases 1 and 2. CutOffLat and CutOffFlag follow at offsets 10–11.
            ws.Cells[row + 9, col].Value = NGradius;
            ws.Cells[row + 10, col].Value = CutOffLat;
            ws.Cells[row + 11, col].Value = CutOffFlag;

            // Station inputs follow with no gap at offsets 12–15, and MaxGain comes at 16.
            ws.Cells[row + 12, col].Value = Station.LongNom;
            ws.Cells[row + 13, col].Value = Station.Inclination;
            ws.Cells[row + 14, col].Value = Station.LatDeg;
            ws.Cells[row + 15, col].Value = Station.LonDeg;
            ws.Cells[row + 16, col].Value = MaxGain;

            // OffBoreAngle, SSPLon, SSPLat and Gain go to column E at offsets 18–21.
            ws.Cells[row + 18, col + 1].Value = OffBoreAngle;
            ws.Cells[row + 19, col + 1].Value = SSPLon;
            ws.Cells[row + 20, col + 1].Value = SSPLat;
            ws.Cells[row + 21, col + 1].Value = Gain;

            // The same four values are written again into the same rows of column D, so both
            // columns carry identical numbers.
            ws.Cells[row + 18, col].Value = OffBoreAngle;
            ws.Cells[row + 19, col].Value = SSPLon;
            ws.Cells[row + 20, col].Value = SSPLat;
            ws.Cells[row + 21, col].Value = Gain;

            // Coordinate groups in Case 1's order, starting at offset 24 and ending with Zmag at
            // 52.
            ws.Cells[row + 24, col + 1].Value = Xe;
            ws.Cells[row + 25, col + 1].Value = Ye;
            ws.Cells[row + 26, col + 1].Value = Ze;
            ws.Cells[row + 27, col + 1].Value = Res;

            ws.Cells[row + 29, col + 1].Value = Xn;
            ws.Cells[row + 30, col + 1].Value = Yn;
            ws.Cells[row + 31, col + 1].Value = Zn;
            ws.Cells[row + 32, col + 1].Value = Rn;

            ws.Cells[row + 34, col + 1].Value = X;
            ws.Cells[row + 35, col + 1].Value = Y;
            ws.Cells[row + 36, col + 1].Value = Z;
            ws.Cells[row + 37, col + 1].Value = r;

            ws.Cells[row + 39, col + 1].Value = Nx;
            ws.Cells[row + 40, col + 1].Value = Ny;
            ws.Cells[row + 41, col + 1].Value = Nz;
            ws.Cells[row + 42, col + 1].Value = Nmag;

            ws.Cells[row + 44, col + 1].Value = Xx;
            ws.Cells[row + 45, col + 1].Value = Xy;
            ws.Cells[row + 46, col + 1].Value = Xz;
            ws.Cells[row + 47, col + 1].Value = Xmag;

            ws.Cells[row + 49, col + 1].Value = Zx;
            ws.Cells[row + 50, col + 1].Value = Zy;
            ws.Cells[row + 51, col + 1].Value = Zz;
            ws.Cells[row + 52, col + 1].Value = Zmag;

            ws.Cells[row + 54, col + 1].Value = xDelta;
            ws.Cells[row + 55, col + 1].Value = yDelta;
            ws.Cells[row + 56, col + 1].Value = zDelta;

            ws.Cells[row + 58, col + 1].Value = az;
            ws.Cells[row + 59, col + 1].Value = el;

            // az and el take offsets 58–59, and the PFD/EPFD block follows at offsets 63–68.
            ws.Cells[row + 63, col + 1].Value = PFD;
            ws.Cells[row + 64, col + 1].Value = MaskBW;
            ws.Cells[row + 65, col + 1].Value = EPFD;
            ws.Cells[row + 66, col + 1].Value = Threshold;
            ws.Cells[row + 67, col + 1].Value = RefBW;
            ws.Cells[row + 68, col + 1].Value = Excess;
        }

        /// <summary>
        /// Fills the "Case 1 - AlphaDelta" template. The header, inputs and GSO outputs at offsets
        /// 15–24 match the Case 1 AzEl sheet row for row. After them come only three triples, with
        /// no magnitudes, then the angle values; there are no az/el rows.
        /// </summary>
        public override void WriteAlphaDeltaCase1(ExcelPackage xl, String wsName)
        {
            int col = 4;
            int row = 3;
            ExcelWorksheet ws = xl.Workbook.Worksheets.Copy("Case 1 - AlphaDelta", wsName);

            ws.Cells[row, col].Value = IntSatName;
            ws.Cells[row + 1, col].Value = MaskID;
            ws.Cells[row + 2, col].Value = Station.StnName;
            ws.Cells[row + 3, col].Value = Station.NoticeID;
            ws.Cells[row + 4, col].Value = Station.SatName;
            ws.Cells[row + 5, col].Value = Station.AdmOrg.Name;

            // Input data
            ws.Cells[row + 7, col].Value = NGradius;
            ws.Cells[row + 8, col].Value = NgInclination;

            ws.Cells[row + 10, col].Value = Station.LongNom;
            ws.Cells[row + 11, col].Value = Station.Inclination;
            ws.Cells[row + 12, col].Value = Station.LatDeg;
            ws.Cells[row + 13, col].Value = Station.LonDeg;

            // Output
            ws.Cells[row + 15, col + 1].Value = GSOLat;
            ws.Cells[row + 16, col + 1].Value = DLongEStoGSO;
            ws.Cells[row + 17, col + 1].Value = GammaAngleEStoGSO;
            ws.Cells[row + 18, col + 1].Value = SlantRangeEStoGSO;
            ws.Cells[row + 19, col + 1].Value = ElevEStoGSO;
            ws.Cells[row + 20, col + 1].Value = AzEStoGSO;
            ws.Cells[row + 21, col + 1].Value = GammaAngleEStoNGSO;
            ws.Cells[row + 22, col + 1].Value = SSPLat;
            ws.Cells[row + 23, col + 1].Value = DLongEStoNGSO;
            ws.Cells[row + 24, col + 1].Value = SSPLon;

            // When OffBoreAngle is NaN this block is skipped, so column D at offsets 22–26 and
            // column E at 25–26 keep the template's content. Any other value, infinities included,
            // fills those cells.
            if (!double.IsNaN(OffBoreAngle))
            {
                // SSPLat, DLongEStoNGSO and SSPLon are copied into column D, beside the column E
                // values already written above. OffBoreAngle and Gain go into both columns.
                ws.Cells[row + 22, col].Value = SSPLat;
                ws.Cells[row + 23, col].Value = DLongEStoNGSO;
                ws.Cells[row + 24, col].Value = SSPLon;
                ws.Cells[row + 25, col].Value = OffBoreAngle;
                ws.Cells[row + 25, col + 1].Value = OffBoreAngle;
                ws.Cells[row + 26, col].Value = Gain;
                ws.Cells[row + 26, col + 1].Value = Gain;
            }
            // GSORefLat sits at offset 29. The Xe, X and Xn triples follow at 31–41, and here X
            // comes before Xn, unlike in the AzEl sheets.
            ws.Cells[row + 29, col + 1].Value = GSORefLat;
            ws.Cells[row + 31, col + 1].Value = Xe;
            ws.Cells[row + 32, col + 1].Value = Ye;
            ws.Cells[row + 33, col + 1].Value = Ze;

            ws.Cells[row + 35, col + 1].Value = X;
            ws.Cells[row + 36, col + 1].Value = Y;
            ws.Cells[row + 37, col + 1].Value = Z;

            ws.Cells[row + 39, col + 1].Value = Xn;
            ws.Cells[row + 40, col + 1].Value = Yn;
            ws.Cells[row + 41, col + 1].Value = Zn;

            // The three vector values are followed by the inherited Alphai and deltaLong, on
            // consecutive offsets 43–47.
            ws.Cells[row + 43, col + 1].Value = vVLAtoGSOarc;
            ws.Cells[row + 44, col + 1].Value = vVLAtoNonGSO;
            ws.Cells[row + 45, col + 1].Value = vGSOArctoNonGSO;
            ws.Cells[row + 46, col + 1].Value = Alphai;
            ws.Cells[row + 47, col + 1].Value = deltaLong;

            // The PFD/EPFD block takes offsets 51–56, so offsets 48–50 keep the template's
            // content.
            ws.Cells[row + 51, col + 1].Value = PFD;
            ws.Cells[row + 52, col + 1].Value = MaskBW;
            ws.Cells[row + 53, col + 1].Value = EPFD;
            ws.Cells[row + 54, col + 1].Value = Threshold;
            ws.Cells[row + 55, col + 1].Value = RefBW;
            ws.Cells[row + 56, col + 1].Value = Excess;
        }

        /// <summary>
        /// Fills the "Case 2 - AlphaDelta" template. Offsets 0–56 are written exactly as in
        /// WriteAzElCase2, so the two methods share that part of the layout. After the case label
        /// this method writes only deltaLong and the PFD/EPFD block, with no Xe/Xn/X or N/X/Z
        /// magnitude groups.
        /// </summary>
        public override void WriteAlphaDeltaCase2(ExcelPackage xl, String wsName)
        {
            int col = 4;
            int row = 3;
            ExcelWorksheet ws = xl.Workbook.Worksheets.Copy("Case 2 - AlphaDelta", wsName);

            ws.Cells[row, col].Value = IntSatName;
            ws.Cells[row + 1, col].Value = MaskID;
            ws.Cells[row + 2, col].Value = Station.StnName;
            ws.Cells[row + 3, col].Value = Station.NoticeID;
            ws.Cells[row + 4, col].Value = Station.SatName;
            ws.Cells[row + 5, col].Value = Station.AdmOrg.Name;

            // Input data
            ws.Cells[row + 7, col].Value = NGradius;
            ws.Cells[row + 8, col].Value = NgInclination;
            ws.Cells[row + 9, col].Value = ExclusionZone;

            ws.Cells[row + 11, col].Value = Station.LongNom;
            ws.Cells[row + 12, col].Value = Station.Inclination;
            ws.Cells[row + 13, col].Value = Station.LatDeg;
            ws.Cells[row + 14, col].Value = Station.LonDeg;
            ws.Cells[row + 15, col].Value = MaxGain;

            // Output
            ws.Cells[row + 17, col + 1].Value = GSOLat;
            ws.Cells[row + 18, col + 1].Value = DLongEStoGSO;
            ws.Cells[row + 19, col + 1].Value = GammaAngleEStoGSO;
            ws.Cells[row + 20, col + 1].Value = SlantRangeEStoGSO;
            ws.Cells[row + 21, col + 1].Value = ElevEStoGSO;
            ws.Cells[row + 22, col + 1].Value = AzEStoGSO;
            ws.Cells[row + 23, col + 1].Value = Gamma0;
            ws.Cells[row + 24, col + 1].Value = SlantRange0;
            ws.Cells[row + 25, col + 1].Value = Elevation0;
            ws.Cells[row + 26, col + 1].Value = ElevationEdge;
            ws.Cells[row + 27, col + 1].Value = OffBoreAngle;
            ws.Cells[row + 28, col + 1].Value = Gain;

            ws.Cells[row + 29, col + 1].Value = GammaAngleEStoNGSO;
            ws.Cells[row + 30, col + 1].Value = SSPLat;
            ws.Cells[row + 31, col + 1].Value = DLongEStoNGSO;
            ws.Cells[row + 32, col + 1].Value = SSPLon;
            ws.Cells[row + 33, col + 1].Value = GammaAngleEStoNGSOConjuction;
            ws.Cells[row + 34, col + 1].Value = SSPLatConjuction;
            ws.Cells[row + 35, col + 1].Value = DLongEStoNGSOConjuction;
            ws.Cells[row + 36, col + 1].Value = SSPLonConjuction;

            ws.Cells[row + 40, col + 1].Value = Xvla;
            ws.Cells[row + 41, col + 1].Value = Yvla;
            ws.Cells[row + 42, col + 1].Value = Zvla;

            ws.Cells[row + 44, col + 1].Value = Xgsoarc;
            ws.Cells[row + 45, col + 1].Value = Ygsoarc;
            ws.Cells[row + 46, col + 1].Value = Zgsoarc;

            ws.Cells[row + 48, col + 1].Value = Xngso;
            ws.Cells[row + 49, col + 1].Value = Yngso;
            ws.Cells[row + 50, col + 1].Value = Zngso;

            ws.Cells[row + 52, col + 1].Value = vVLAtoGSOarc;
            ws.Cells[row + 53, col + 1].Value = vVLAtoNonGSO;
            ws.Cells[row + 54, col + 1].Value = vGSOArctoNonGSO;
            ws.Cells[row + 55, col + 1].Value = AlphaConjuction;
            ws.Cells[row + 56, col + 1].Value = (Case2Applicable ? "CASE 2" : "CASE 1");

            // deltaLong takes offset 58, two rows below the case label. The PFD/EPFD block begins
            // three rows later, at 61, and ends at 66.
            ws.Cells[row + 58, col + 1].Value = deltaLong;

            ws.Cells[row + 61, col + 1].Value = PFD;
            ws.Cells[row + 62, col + 1].Value = MaskBW;
            ws.Cells[row + 63, col + 1].Value = EPFD;
            ws.Cells[row + 64, col + 1].Value = Threshold;
            ws.Cells[row + 65, col + 1].Value = RefBW;
            ws.Cells[row + 66, col + 1].Value = Excess;
        }

        /// <summary>
        /// Fills the "Case 3 - AlphaDelta" template. Its inputs and the four result rows at offsets
        /// 18–21, written to both columns, match WriteAzElCase3 exactly. After that it writes only
        /// deltaLong and the PFD/EPFD block.
        /// </summary>
        public override void WriteAlphaDeltaCase3(ExcelPackage xl, string wsName)
        {
            int col = 4;
            int row = 3;
            ExcelWorksheet ws = xl.Workbook.Worksheets.Copy("Case 3 - AlphaDelta", wsName);

            ws.Cells[row, col].Value = IntSatName;
            ws.Cells[row + 1, col].Value = MaskID;
            ws.Cells[row + 2, col].Value = Station.StnName;
            ws.Cells[row + 3, col].Value = Station.NoticeID;
            ws.Cells[row + 4, col].Value = Station.SatName;
            ws.Cells[row + 5, col].Value = Station.AdmOrg.Name;

            // Input data
            ws.Cells[row + 8, col].Value = NgInclination;
            ws.Cells[row + 9, col].Value = NGradius;
            ws.Cells[row + 10, col].Value = CutOffLat;
            ws.Cells[row + 11, col].Value = CutOffFlag;

            ws.Cells[row + 12, col].Value = Station.LongNom;
            ws.Cells[row + 13, col].Value = Station.Inclination;
            ws.Cells[row + 14, col].Value = Station.LatDeg;
            ws.Cells[row + 15, col].Value = Station.LonDeg;
            ws.Cells[row + 16, col].Value = MaxGain;

            ws.Cells[row + 18, col + 1].Value = OffBoreAngle;
            ws.Cells[row + 19, col + 1].Value = SSPLon;
            ws.Cells[row + 20, col + 1].Value = SSPLat;
            ws.Cells[row + 21, col + 1].Value = Gain;

            // As in WriteAzElCase3, the four values are repeated into column D on the same rows.
            ws.Cells[row + 18, col].Value = OffBoreAngle;
            ws.Cells[row + 19, col].Value = SSPLon;
            ws.Cells[row + 20, col].Value = SSPLat;
            ws.Cells[row + 21, col].Value = Gain;

            // deltaLong sits at offset 23. The PFD/EPFD block follows at 26–31, ending at row 34.
            ws.Cells[row + 23, col + 1].Value = deltaLong;

            ws.Cells[row + 26, col + 1].Value = PFD;
            ws.Cells[row + 27, col + 1].Value = MaskBW;
            ws.Cells[row + 28, col + 1].Value = EPFD;
            ws.Cells[row + 29, col + 1].Value = Threshold;
            ws.Cells[row + 30, col + 1].Value = RefBW;
            ws.Cells[row + 31, col + 1].Value = Excess;
        }
    }
}
