/*
 * Adds extra computed quantities to the base S1714 result and writes a result into Excel report
 * sheets. Each writer copies a named template worksheet already held in the package and gives the
 * copy the caller's name. It then fills identification values into column D and computed values
 * into column E, at fixed row offsets from row 3. The offsets must match the template's layout,
 * since nothing here checks which label sits beside a cell. The AzEl writers share one layout
 * pattern, Case 2 shifting it down to make room for extra rows, while the AlphaDelta writer keeps
 * the header block but orders the computed block differently.
 */
using OfficeOpenXml;

namespace EPFD_Static
{
    public class S1714Rev0Result : S1714Result
    {
        /// <summary>
        /// These values are only read here, by the writers, so they must be set before a writer
        /// runs or the cells receive the double default of 0.
        /// </summary>
        public double del { get; set; }
        public double an { get; set; }
        public double arg { get; set; }

        /// <summary>
        /// Cosine and sine pairs for an, inc and arg, written as six consecutive rows in that
        /// order.
        /// </summary>
        public double cos_an { get; set; }
        public double sin_an { get; set; }
        public double cos_inc { get; set; }
        public double sin_inc { get; set; }
        public double cos_arg { get; set; }
        public double sin_arg { get; set; }

        /// <summary>
        /// Written directly above az and el in both AzEl sheets.
        /// </summary>
        public double x_sat { get; set; }
        public double y_sat { get; set; }
        public double z_sat { get; set; }

        /// <summary>
        /// With row 3 and column 4, the first cell filled is D3 (IntSatName), and row + 7 puts
        /// NGradius in D10.
        /// </summary>
        public override void WriteAzElCase1(ExcelPackage xl, string wsName)
        {
            int col = 4;
            int row = 3;

            // The template sheet must already be in the package, and the new sheet is named
            // wsName, so the template stays unchanged for later calls.
            ExcelWorksheet ws = xl.Workbook.Worksheets.Copy("Case 1 - AzEl", wsName);
            ws.Cells[row, col].Value = IntSatName;
            ws.Cells[row + 1, col].Value = MaskID;
            // Station and Station.AdmOrg are dereferenced directly, so a null in either throws
            // NullReferenceException before the sheet is complete.
            ws.Cells[row + 2, col].Value = Station.StnName;
            ws.Cells[row + 3, col].Value = Station.NoticeID;
            ws.Cells[row + 4, col].Value = Station.SatName;
            ws.Cells[row + 5, col].Value = Station.AdmOrg.Name;
            // Offsets row + 6 and row + 9 are skipped, so those template rows keep whatever the
            // template holds.
            ws.Cells[row + 7, col].Value = NGradius;
            ws.Cells[row + 8, col].Value = NgInclination;

            ws.Cells[row + 10, col].Value = Station.LongNom;
            ws.Cells[row + 11, col].Value = Station.Inclination;
            ws.Cells[row + 12, col].Value = Station.LatDeg;
            ws.Cells[row + 13, col].Value = Station.LonDeg;

            // Computed values move to column E (col + 1 = 5); row + 15 places GSOLat in E18.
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

            ws.Cells[row + 27, col + 1].Value = Xe;
            ws.Cells[row + 28, col + 1].Value = Ye;
            ws.Cells[row + 29, col + 1].Value = Ze;

            ws.Cells[row + 31, col + 1].Value = Xn;
            ws.Cells[row + 32, col + 1].Value = Yn;
            ws.Cells[row + 33, col + 1].Value = Zn;

            ws.Cells[row + 35, col + 1].Value = X;
            ws.Cells[row + 36, col + 1].Value = Y;
            ws.Cells[row + 37, col + 1].Value = Z;

            // Offset row + 41 is skipped, so arg lands in E45 rather than directly under an in
            // E43.
            ws.Cells[row + 39, col + 1].Value = del;
            ws.Cells[row + 40, col + 1].Value = an;
            ws.Cells[row + 42, col + 1].Value = arg;

            ws.Cells[row + 44, col + 1].Value = cos_an;
            ws.Cells[row + 45, col + 1].Value = sin_an;
            ws.Cells[row + 46, col + 1].Value = cos_inc;
            ws.Cells[row + 47, col + 1].Value = sin_inc;
            ws.Cells[row + 48, col + 1].Value = cos_arg;
            ws.Cells[row + 49, col + 1].Value = sin_arg;

            ws.Cells[row + 50, col + 1].Value = x_sat;
            ws.Cells[row + 51, col + 1].Value = y_sat;
            ws.Cells[row + 52, col + 1].Value = z_sat;

            ws.Cells[row + 53, col + 1].Value = az;
            ws.Cells[row + 54, col + 1].Value = el;

            // Offsets row + 55 to row + 57 are skipped, so the final block fills E61 to E66.
            ws.Cells[row + 58, col + 1].Value = PFD;
            ws.Cells[row + 59, col + 1].Value = MaskBW;
            ws.Cells[row + 60, col + 1].Value = EPFD;
            ws.Cells[row + 61, col + 1].Value = Threshold;
            ws.Cells[row + 62, col + 1].Value = RefBW;
            ws.Cells[row + 63, col + 1].Value = Excess;
        }

        /// <summary>
        /// Follows the Case 1 AzEl pattern but adds ExclusionZone, MaxGain and six extra computed
        /// rows, so most offsets differ from Case 1 and must be kept in step with the "Case 2 -
        /// AzEl" template.
        /// </summary>
        public override void WriteAzElCase2(ExcelPackage xl, string wsName)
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
            ws.Cells[row + 7, col].Value = NGradius;
            ws.Cells[row + 8, col].Value = NgInclination;
            // ExclusionZone takes D12, which pushes the station block down one row compared with
            // Case 1 (LongNom in D14 instead of D13).
            ws.Cells[row + 9, col].Value = ExclusionZone;

            ws.Cells[row + 11, col].Value = Station.LongNom;
            ws.Cells[row + 12, col].Value = Station.Inclination;
            ws.Cells[row + 13, col].Value = Station.LatDeg;
            ws.Cells[row + 14, col].Value = Station.LonDeg;
            // MaxGain adds a second header row, so the computed section starts two rows later than
            // Case 1: GSOLat goes to E20 instead of E18.
            ws.Cells[row + 15, col].Value = MaxGain;

            ws.Cells[row + 17, col + 1].Value = GSOLat;
            ws.Cells[row + 18, col + 1].Value = DLongEStoGSO;
            ws.Cells[row + 19, col + 1].Value = GammaAngleEStoGSO;
            ws.Cells[row + 20, col + 1].Value = SlantRangeEStoGSO;
            ws.Cells[row + 21, col + 1].Value = ElevEStoGSO;
            ws.Cells[row + 22, col + 1].Value = AzEStoGSO;
            // These six rows sit between AzEStoGSO and GammaAngleEStoNGSO, so everything after
            // them is eight rows lower than in Case 1: Xe goes to E38 (row + 35) instead of E30
            // (row + 27).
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

            ws.Cells[row + 35, col + 1].Value = Xe;
            ws.Cells[row + 36, col + 1].Value = Ye;
            ws.Cells[row + 37, col + 1].Value = Ze;
            ws.Cells[row + 39, col + 1].Value = Xn;
            ws.Cells[row + 40, col + 1].Value = Yn;
            ws.Cells[row + 41, col + 1].Value = Zn;
            ws.Cells[row + 43, col + 1].Value = X;
            ws.Cells[row + 44, col + 1].Value = Y;
            ws.Cells[row + 45, col + 1].Value = Z;
            ws.Cells[row + 47, col + 1].Value = del;
            ws.Cells[row + 48, col + 1].Value = an;

            // As in Case 1, one offset (row + 49) is left empty between an and arg.
            ws.Cells[row + 50, col + 1].Value = arg;
            ws.Cells[row + 52, col + 1].Value = cos_an;
            ws.Cells[row + 53, col + 1].Value = sin_an;
            ws.Cells[row + 54, col + 1].Value = cos_inc;
            ws.Cells[row + 55, col + 1].Value = sin_inc;
            ws.Cells[row + 56, col + 1].Value = cos_arg;
            ws.Cells[row + 57, col + 1].Value = sin_arg;
            ws.Cells[row + 58, col + 1].Value = x_sat;
            ws.Cells[row + 59, col + 1].Value = y_sat;
            ws.Cells[row + 60, col + 1].Value = z_sat;

            ws.Cells[row + 61, col + 1].Value = az;
            ws.Cells[row + 62, col + 1].Value = el;

            // The final block fills E69 to E74, eight rows below its Case 1 position.
            ws.Cells[row + 66, col + 1].Value = PFD;
            ws.Cells[row + 67, col + 1].Value = MaskBW;
            ws.Cells[row + 68, col + 1].Value = EPFD;
            ws.Cells[row + 69, col + 1].Value = Threshold;
            ws.Cells[row + 70, col + 1].Value = RefBW;
            ws.Cells[row + 71, col + 1].Value = Excess;
        }

        public override void WriteAzElCase3(ExcelPackage xl, string wsName)
        {
        }

        /// <summary>
        /// Uses the same header and station rows as the Case 1 AzEl sheet, up to SSPLon in E27.
        /// Past that row its layout is its own, so changes here must follow the "Case 1 -
        /// AlphaDelta" template rather than the AzEl ones.
        /// </summary>
        public override void WriteAlphaDeltaCase1(ExcelPackage xl, string wsName)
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
            
            ws.Cells[row + 7, col].Value = NGradius;
            ws.Cells[row + 8, col].Value = NgInclination;
            
            ws.Cells[row + 10, col].Value = Station.LongNom;
            ws.Cells[row + 11, col].Value = Station.Inclination;
            ws.Cells[row + 12, col].Value = Station.LatDeg;
            ws.Cells[row + 13, col].Value = Station.LonDeg;
            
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
            
            // GSORefLat and GSORefLon go to E30 and E31; offsets row + 25 and row + 26 are left to
            // the template.
            ws.Cells[row + 27, col + 1].Value = GSORefLat;
            ws.Cells[row + 28, col + 1].Value = GSORefLon;
            
            ws.Cells[row + 30, col + 1].Value = Xe;
            ws.Cells[row + 31, col + 1].Value = Ye;
            ws.Cells[row + 32, col + 1].Value = Ze;
            
            // X, Y, Z are written before Xn, Yn, Zn here, unlike the AzEl sheets, giving E37 to
            // E39 and then E41 to E43.
            ws.Cells[row + 34, col + 1].Value = X;
            ws.Cells[row + 35, col + 1].Value = Y;
            ws.Cells[row + 36, col + 1].Value = Z;
            
            ws.Cells[row + 38, col + 1].Value = Xn;
            ws.Cells[row + 39, col + 1].Value = Yn;
            ws.Cells[row + 40, col + 1].Value = Zn;
            
            // These five values fill E45 to E49, the only block in this sheet with no counterpart
            // in the AzEl writers.
            ws.Cells[row + 42, col + 1].Value = vVLAtoGSOarc;
            ws.Cells[row + 43, col + 1].Value = vVLAtoNonGSO;
            ws.Cells[row + 44, col + 1].Value = vGSOArctoNonGSO;
            ws.Cells[row + 45, col + 1].Value = Alphai;
            ws.Cells[row + 46, col + 1].Value = deltaLong;
            
            // Offsets row + 47 to row + 49 are skipped, so the final block fills E53 to E58.
            ws.Cells[row + 50, col + 1].Value = PFD;
            ws.Cells[row + 51, col + 1].Value = MaskBW;
            ws.Cells[row + 52, col + 1].Value = EPFD;
            ws.Cells[row + 53, col + 1].Value = Threshold;
            ws.Cells[row + 54, col + 1].Value = RefBW;
            ws.Cells[row + 55, col + 1].Value = Excess;
        }

        public override void WriteAlphaDeltaCase2(ExcelPackage xl, string wsName)
        {
        }

        public override void WriteAlphaDeltaCase3(ExcelPackage xl, string wsName)
        {
        }

    }
}
