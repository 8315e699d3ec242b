/*
 * Exports one EPFD result to an Excel workbook by cloning one of six template worksheets (AzEl or
 * AlphaDelta layout, cases 1 to 3) into a new sheet named by the caller, then filling fixed cells
 * from this object's properties. The caller picks the writer and sets all properties beforehand;
 * the writers only read them and change only the new copy, and nothing here saves the package.
 * Identification and input values go in column D and computed intermediate and final values in
 * column E, at row offsets fixed per layout. The grid, radius, point-component and delta
 * properties declared here appear only on AzEl sheets, and the conjunction values and
 * Case2Applicable only on Case 2 sheets.
 */
using OfficeOpenXml;
using OfficeOpenXml.Table.PivotTable;
using System.Linq;

namespace EPFD_Static
{
    /// <summary>
    /// Class that holds S1714 results.
    /// </summary>
    public class S1714Rev1Result : S1714Result
    {
        /// <summary>
        /// Gets and sets Res value.
        /// Resolution constant of the PFD calculation STK grid.
        /// </summary>
        public double Res { get; set; }

        /// <summary>
        /// Gets and sets Rn value.
        /// Shortest distance between earth centre and the location of the received earth station.
        /// </summary>
        public double Rn { get; set; }

        /// <summary>
        /// Gets and sets r value.
        /// Shortest distance between earth centre and the location of the STK grid point.
        /// </summary>
        public double r { get; set; }

        /// <summary>
        /// Gets and sets Nx value.
        /// Longitude of the near point.
        /// </summary>
        public double Nx { get; set; }

        /// <summary>
        /// Gets and sets Ny value.
        /// Latitude of the near point.
        /// </summary>
        public double Ny { get; set; }

        /// <summary>
        /// Gets and sets Nz value.
        /// Magnitude of the near point.
        /// </summary>
        public double Nz { get; set; }

        /// <summary>
        /// Gets and sets Nmag value.
        /// Magnitude of the earth centre to station vector.
        /// </summary>
        public double Nmag { get; set; }

        /// <summary>
        /// Gets and sets Xx value.
        /// Longitude of the hot spot grid point.
        /// </summary>
        public double Xx { get; set; }

        /// <summary>
        /// Gets and sets Xy value.
        /// Latitude of the hot spot grid point.
        /// </summary>
        public double Xy { get; set; }

        /// <summary>
        /// Gets and sets Xz value.
        /// Altitude of the hot spot grid point.
        /// </summary>
        public double Xz { get; set; }

        /// <summary>
        /// Gets and sets Xmag value.
        /// Magnitude of the earth centre to hot spot grid point vector.
        /// </summary>
        public double Xmag { get; set; }

        /// <summary>
        /// Gets and sets Zx value.
        /// Longitude of the point of elevation.
        /// </summary>
        public double Zx { get; set; }

        /// <summary>
        /// Gets and sets Zy value.
        /// Latitude of the point of elevation.
        /// </summary>
        public double Zy { get; set; }

        /// <summary>
        /// Gets and sets Zz value.
        /// Altitude of the point of elevation.
        /// </summary>
        public double Zz { get; set; }

        /// <summary>
        /// Gets and sets Zmag value.
        /// Magnitude of the earth centre to point of elevation vector.
        /// </summary>
        public double Zmag { get; set; }

        /// <summary>
        /// Gets and sets xDelta value.
        /// Relative distance from the hot spot to the local horizontal in the local vertical plane.
        /// </summary>
        public double xDelta { get; set; }

        /// <summary>
        /// Gets and sets yDelta value.
        /// Longitude of the point corresponding to the azimuth angle between the hot spot and the local horizontal plane.
        /// </summary>
        public double yDelta { get; set; }

        /// <summary>
        /// Gets and sets zDelta value.
        /// Latitude of the point corresponding to the elevation angle between the STK point and the local horizontal plane.
        /// </summary>
        public double zDelta { get; set; }

        /// <summary>
        /// Gets and sets Alpha Conjuction value.
        /// Angle between the sub-satellite point position and the Geostationary satellite.
        /// </summary>
        public double AlphaConjuction { get; set; }

        /// <summary>
        /// Gets and sets Case2Applicable value.
        /// Is Case 2 applicable or Case 1
        /// </summary>
        public bool Case2Applicable { get; internal set; }

        /// <summary>
        /// Gets and sets the GammaAngleEStoNGSO value.
        /// </summary>
        public double GammaAngleEStoNGSOConjuction { get; internal set; }

        /// <summary>
        /// Gets and sets the SSPLat value.
        /// </summary>
        public double SSPLatConjuction { get; internal set; }

        /// <summary>
        /// Gets and sets the DLongEStoNGSO value.
        /// </summary>
        public double DLongEStoNGSOConjuction { get; internal set; }

        /// <summary>
        /// Gets and sets the SSPLon value.
        /// </summary>
        public double SSPLonConjuction { get; internal set; }

        /// <summary>
        /// Writes the S1714 results into the interim output file.
        /// </summary>
        /// <param name="xl">The Excel package to which the output is written.</param>
        /// <param name="wsName">The name of the worksheet to create.</param>
        public override void WriteAzElCase1(ExcelPackage xl, string wsName)
        {
            // Every cell below is addressed as an offset from row 3, column 4 (column D), so these
            // two values anchor the whole layout; for example startRow + 66 is row 69.
            int startRow = 3;
            int startCol = 4;
            // Copies the sheet named "Case 1 - AzEl" into a new sheet called wsName, so that
            // template must already be in the package and its layout must match the offsets below;
            // all writes go to the copy, leaving the template free to be copied again for another
            // result.
            ExcelWorksheet outSheet = xl.Workbook.Worksheets.Copy("Case 1 - AzEl", wsName);

            // Identification block, rows 3 to 8 of column D; Station and Station.AdmOrg must be
            // non-null, otherwise a NullReferenceException is thrown here after the copy already
            // exists, leaving a partly filled sheet in the workbook.
            outSheet.Cells[startRow, startCol].Value = this.IntSatName;
            outSheet.Cells[startRow + 1, startCol].Value = this.MaskID;
            outSheet.Cells[startRow + 2, startCol].Value = this.Station.StnName;
            outSheet.Cells[startRow + 3, startCol].Value = this.Station.NoticeID;
            outSheet.Cells[startRow + 4, startCol].Value = this.Station.SatName;
            outSheet.Cells[startRow + 5, startCol].Value = this.Station.AdmOrg.Name;

            // Row 9 is not written, so the template's content there stays; orbit radius goes to
            // D10 and inclination to D11.
            outSheet.Cells[startRow + 7, startCol].Value = this.NGradius;
            outSheet.Cells[startRow + 8, startCol].Value = this.NgInclination;

            // Station position and orbit values fill D13 to D16, with row 12 left as the template
            // has it.
            outSheet.Cells[startRow + 10, startCol].Value = this.Station.LongNom;
            outSheet.Cells[startRow + 11, startCol].Value = this.Station.Inclination;
            outSheet.Cells[startRow + 12, startCol].Value = this.Station.LatDeg;
            outSheet.Cells[startRow + 13, startCol].Value = this.Station.LonDeg;

            // From here on values move one column right to E, starting with the GSO geometry in
            // rows 18 to 23; for example GSOLat lands in E18.
            outSheet.Cells[startRow + 15, startCol + 1].Value = this.GSOLat;
            outSheet.Cells[startRow + 16, startCol + 1].Value = this.DLongEStoGSO;
            outSheet.Cells[startRow + 17, startCol + 1].Value = this.GammaAngleEStoGSO;
            outSheet.Cells[startRow + 18, startCol + 1].Value = this.SlantRangeEStoGSO;
            outSheet.Cells[startRow + 19, startCol + 1].Value = this.ElevEStoGSO;
            outSheet.Cells[startRow + 20, startCol + 1].Value = this.AzEStoGSO;

            // The non-GSO angle and sub-satellite point values follow directly in rows 24 to 27,
            // with no spare row between the two blocks.
            outSheet.Cells[startRow + 21, startCol + 1].Value = this.GammaAngleEStoNGSO;
            outSheet.Cells[startRow + 22, startCol + 1].Value = this.SSPLat;
            outSheet.Cells[startRow + 23, startCol + 1].Value = this.DLongEStoNGSO;
            outSheet.Cells[startRow + 24, startCol + 1].Value = this.SSPLon;

            // Rows 28 and 29 are skipped; the Xe, Ye, Ze components and the grid resolution Res
            // declared in this class fill E30 to E33.
            outSheet.Cells[startRow + 27, startCol + 1].Value = this.Xe;
            outSheet.Cells[startRow + 28, startCol + 1].Value = this.Ye;
            outSheet.Cells[startRow + 29, startCol + 1].Value = this.Ze;
            outSheet.Cells[startRow + 30, startCol + 1].Value = this.Res;

            // Components Xn, Yn, Zn and the radius Rn declared here occupy E35 to E38, each group
            // of four separated from the next by one unwritten row.
            outSheet.Cells[startRow + 32, startCol + 1].Value = this.Xn;
            outSheet.Cells[startRow + 33, startCol + 1].Value = this.Yn;
            outSheet.Cells[startRow + 34, startCol + 1].Value = this.Zn;
            outSheet.Cells[startRow + 35, startCol + 1].Value = this.Rn;

            // The X, Y, Z group and the radius r fill E40 to E43, following the same four-value
            // pattern.
            outSheet.Cells[startRow + 37, startCol + 1].Value = this.X;
            outSheet.Cells[startRow + 38, startCol + 1].Value = this.Y;
            outSheet.Cells[startRow + 39, startCol + 1].Value = this.Z;
            outSheet.Cells[startRow + 40, startCol + 1].Value = this.r;

            // Near-point components and their magnitude go to E45 to E48.
            outSheet.Cells[startRow + 42, startCol + 1].Value = this.Nx;
            outSheet.Cells[startRow + 43, startCol + 1].Value = this.Ny;
            outSheet.Cells[startRow + 44, startCol + 1].Value = this.Nz;
            outSheet.Cells[startRow + 45, startCol + 1].Value = this.Nmag;

            // Hot-spot grid point components and magnitude go to E50 to E53.
            outSheet.Cells[startRow + 47, startCol + 1].Value = this.Xx;
            outSheet.Cells[startRow + 48, startCol + 1].Value = this.Xy;
            outSheet.Cells[startRow + 49, startCol + 1].Value = this.Xz;
            outSheet.Cells[startRow + 50, startCol + 1].Value = this.Xmag;

            // Elevation-point components and magnitude go to E55 to E58.
            outSheet.Cells[startRow + 52, startCol + 1].Value = this.Zx;
            outSheet.Cells[startRow + 53, startCol + 1].Value = this.Zy;
            outSheet.Cells[startRow + 54, startCol + 1].Value = this.Zz;
            outSheet.Cells[startRow + 55, startCol + 1].Value = this.Zmag;

            // The three delta values fill E60 to E62, a group of three rather than four.
            outSheet.Cells[startRow + 57, startCol + 1].Value = this.xDelta;
            outSheet.Cells[startRow + 58, startCol + 1].Value = this.yDelta;
            outSheet.Cells[startRow + 59, startCol + 1].Value = this.zDelta;

            // Azimuth and elevation go to E64 and E65.
            outSheet.Cells[startRow + 61, startCol + 1].Value = this.az;
            outSheet.Cells[startRow + 62, startCol + 1].Value = this.el;

            // Rows 66 to 68 stay as in the template; the final PFD, bandwidth, EPFD, threshold,
            // reference bandwidth and excess fill E69 to E74, so Excess is the last cell this
            // method writes.
            outSheet.Cells[startRow + 66, startCol + 1].Value = this.PFD;
            outSheet.Cells[startRow + 67, startCol + 1].Value = this.MaskBW;
            outSheet.Cells[startRow + 68, startCol + 1].Value = this.EPFD;
            outSheet.Cells[startRow + 69, startCol + 1].Value = this.Threshold;
            outSheet.Cells[startRow + 70, startCol + 1].Value = this.RefBW;
            outSheet.Cells[startRow + 71, startCol + 1].Value = this.Excess;
        }

        /// <summary>
        /// Writes the S1714 results into the interim output file.
        /// </summary>
        /// <param name="xl">The Excel package to which the output is written.</param>
        /// <param name="wsName">The name of the worksheet to create.</param>
        public override void WriteAzElCase2(ExcelPackage xl, string wsName)
        {
            // Same origin as the other writers, but the Case 2 layout has extra rows, so every
            // offset further down differs from Case 1.
            int startRow = 3;
            int startCol = 4;
            // The source here is "Case 2 - AzEl"; it must exist in the package, and the copy named
            // wsName is the only sheet changed.
            ExcelWorksheet outSheet = xl.Workbook.Worksheets.Copy("Case 2 - AzEl", wsName);

            // Identification rows 3 to 8 match the Case 1 layout; Station.AdmOrg must be non-null
            // for the sixth line to succeed.
            outSheet.Cells[startRow, startCol].Value = this.IntSatName;
            outSheet.Cells[startRow + 1, startCol].Value = this.MaskID;
            outSheet.Cells[startRow + 2, startCol].Value = this.Station.StnName;
            outSheet.Cells[startRow + 3, startCol].Value = this.Station.NoticeID;
            outSheet.Cells[startRow + 4, startCol].Value = this.Station.SatName;
            outSheet.Cells[startRow + 5, startCol].Value = this.Station.AdmOrg.Name;

            outSheet.Cells[startRow + 7, startCol].Value = this.NGradius;
            outSheet.Cells[startRow + 8, startCol].Value = this.NgInclination;
            // ExclusionZone takes D12, which pushes the station block one row down compared with
            // Case 1, so LongNom lands in D14 instead of D13.
            outSheet.Cells[startRow + 9, startCol].Value = this.ExclusionZone;

            outSheet.Cells[startRow + 11, startCol].Value = this.Station.LongNom;
            outSheet.Cells[startRow + 12, startCol].Value = this.Station.Inclination;
            outSheet.Cells[startRow + 13, startCol].Value = this.Station.LatDeg;
            outSheet.Cells[startRow + 14, startCol].Value = this.Station.LonDeg;
            // MaxGain is written to D18 directly under the station values, still in column D.
            outSheet.Cells[startRow + 15, startCol].Value = this.MaxGain;

            // GSO geometry fills E20 to E25, two rows lower than in Case 1 because of the extra
            // input rows above.
            outSheet.Cells[startRow + 17, startCol + 1].Value = this.GSOLat;
            outSheet.Cells[startRow + 18, startCol + 1].Value = this.DLongEStoGSO;
            outSheet.Cells[startRow + 19, startCol + 1].Value = this.GammaAngleEStoGSO;
            outSheet.Cells[startRow + 20, startCol + 1].Value = this.SlantRangeEStoGSO;
            outSheet.Cells[startRow + 21, startCol + 1].Value = this.ElevEStoGSO;
            outSheet.Cells[startRow + 22, startCol + 1].Value = this.AzEStoGSO;
            // Case 2 adds six values between the GSO and non-GSO blocks, filling E26 to E31 and
            // ending with Gain.
            outSheet.Cells[startRow + 23, startCol + 1].Value = this.Gamma0;
            outSheet.Cells[startRow + 24, startCol + 1].Value = this.SlantRange0;
            outSheet.Cells[startRow + 25, startCol + 1].Value = this.Elevation0;
            outSheet.Cells[startRow + 26, startCol + 1].Value = this.ElevationEdge;
            outSheet.Cells[startRow + 27, startCol + 1].Value = this.OffBoreAngle;
            outSheet.Cells[startRow + 28, startCol + 1].Value = this.Gain;
            // Non-GSO angle and sub-satellite values take E32 to E35, directly after Gain.
            outSheet.Cells[startRow + 29, startCol + 1].Value = this.GammaAngleEStoNGSO;
            outSheet.Cells[startRow + 30, startCol + 1].Value = this.SSPLat;
            outSheet.Cells[startRow + 31, startCol + 1].Value = this.DLongEStoNGSO;
            outSheet.Cells[startRow + 32, startCol + 1].Value = this.SSPLon;
            // The four conjunction values, whose setters are internal, follow in E36 to E39 and
            // appear only on Case 2 sheets.
            outSheet.Cells[startRow + 33, startCol + 1].Value = this.GammaAngleEStoNGSOConjuction;
            outSheet.Cells[startRow + 34, startCol + 1].Value = this.SSPLatConjuction;
            outSheet.Cells[startRow + 35, startCol + 1].Value = this.DLongEStoNGSOConjuction;
            outSheet.Cells[startRow + 36, startCol + 1].Value = this.SSPLonConjuction;

            // Rows 40 to 42 are left unwritten; the three-component groups then start at E43, each
            // separated by one blank row.
            outSheet.Cells[startRow + 40, startCol + 1].Value = this.Xvla;
            outSheet.Cells[startRow + 41, startCol + 1].Value = this.Yvla;
            outSheet.Cells[startRow + 42, startCol + 1].Value = this.Zvla;

            // Components Xgsoarc, Ygsoarc and Zgsoarc go to E47 to E49.
            outSheet.Cells[startRow + 44, startCol + 1].Value = this.Xgsoarc;
            outSheet.Cells[startRow + 45, startCol + 1].Value = this.Ygsoarc;
            outSheet.Cells[startRow + 46, startCol + 1].Value = this.Zgsoarc;
            
            // Components Xngso, Yngso and Zngso go to E51 to E53.
            outSheet.Cells[startRow + 48, startCol + 1].Value = this.Xngso;
            outSheet.Cells[startRow + 49, startCol + 1].Value = this.Yngso;
            outSheet.Cells[startRow + 50, startCol + 1].Value = this.Zngso;

            // The three v values and AlphaConjuction fill E55 to E58.
            outSheet.Cells[startRow + 52, startCol + 1].Value = this.vVLAtoGSOarc;
            outSheet.Cells[startRow + 53, startCol + 1].Value = this.vVLAtoNonGSO;
            outSheet.Cells[startRow + 54, startCol + 1].Value = this.vGSOArctoNonGSO;
            outSheet.Cells[startRow + 55, startCol + 1].Value = this.AlphaConjuction;
            // The flag is written as the text "CASE 2" or "CASE 1" rather than as a boolean, so
            // E59 shows a readable label; it is the only cell on this sheet that holds a derived
            // string.
            outSheet.Cells[startRow + 56, startCol + 1].Value = this.Case2Applicable ? "CASE 2" : "CASE 1";

            // From Xe onward the Case 1 sequence repeats with every row 32 lower; for example Xe
            // goes to E62 instead of E30 and Res to E65 instead of E33.
            outSheet.Cells[startRow + 59, startCol + 1].Value = this.Xe;
            outSheet.Cells[startRow + 60, startCol + 1].Value = this.Ye;
            outSheet.Cells[startRow + 61, startCol + 1].Value = this.Ze;
            outSheet.Cells[startRow + 62, startCol + 1].Value = this.Res;

            // Xn, Yn, Zn and Rn fill E67 to E70, the Case 1 rows plus 32.
            outSheet.Cells[startRow + 64, startCol + 1].Value = this.Xn;
            outSheet.Cells[startRow + 65, startCol + 1].Value = this.Yn;
            outSheet.Cells[startRow + 66, startCol + 1].Value = this.Zn;
            outSheet.Cells[startRow + 67, startCol + 1].Value = this.Rn;

            // X, Y, Z and r fill E72 to E75.
            outSheet.Cells[startRow + 69, startCol + 1].Value = this.X;
            outSheet.Cells[startRow + 70, startCol + 1].Value = this.Y;
            outSheet.Cells[startRow + 71, startCol + 1].Value = this.Z;
            outSheet.Cells[startRow + 72, startCol + 1].Value = this.r;

            // Near-point components and magnitude fill E77 to E80.
            outSheet.Cells[startRow + 74, startCol + 1].Value = this.Nx;
            outSheet.Cells[startRow + 75, startCol + 1].Value = this.Ny;
            outSheet.Cells[startRow + 76, startCol + 1].Value = this.Nz;
            outSheet.Cells[startRow + 77, startCol + 1].Value = this.Nmag;

            // Hot-spot point components and magnitude fill E82 to E85.
            outSheet.Cells[startRow + 79, startCol + 1].Value = this.Xx;
            outSheet.Cells[startRow + 80, startCol + 1].Value = this.Xy;
            outSheet.Cells[startRow + 81, startCol + 1].Value = this.Xz;
            outSheet.Cells[startRow + 82, startCol + 1].Value = this.Xmag;

            // Elevation-point components and magnitude fill E87 to E90.
            outSheet.Cells[startRow + 84, startCol + 1].Value = this.Zx;
            outSheet.Cells[startRow + 85, startCol + 1].Value = this.Zy;
            outSheet.Cells[startRow + 86, startCol + 1].Value = this.Zz;
            outSheet.Cells[startRow + 87, startCol + 1].Value = this.Zmag;

            // The three deltas fill E92 to E94.
            outSheet.Cells[startRow + 89, startCol + 1].Value = this.xDelta;
            outSheet.Cells[startRow + 90, startCol + 1].Value = this.yDelta;
            outSheet.Cells[startRow + 91, startCol + 1].Value = this.zDelta;

            // Azimuth and elevation fill E96 and E97.
            outSheet.Cells[startRow + 93, startCol + 1].Value = this.az;
            outSheet.Cells[startRow + 94, startCol + 1].Value = this.el;

            // Final results fill E101 to E106, again the Case 1 rows plus 32.
            outSheet.Cells[startRow + 98, startCol + 1].Value = this.PFD;
            outSheet.Cells[startRow + 99, startCol + 1].Value = this.MaskBW;
            outSheet.Cells[startRow + 100, startCol + 1].Value = this.EPFD;
            outSheet.Cells[startRow + 101, startCol + 1].Value = this.Threshold;
            outSheet.Cells[startRow + 102, startCol + 1].Value = this.RefBW;
            outSheet.Cells[startRow + 103, startCol + 1].Value = this.Excess;
        }

        /// <summary>
        /// Writes the S1714 results into the interim output file.
        /// </summary>
        /// <param name="xl">The Excel package to which the output is written.</param>
        /// <param name="wsName">The name of the worksheet to create.</param>
        public override void WriteAzElCase3(ExcelPackage xl, string wsName)
        {
            // Same row 3, column D origin; the Case 3 layout has no GSO geometry block, so its
            // offsets are smaller than in Case 1.
            int startRow = 3;
            int startCol = 4;
            // Copies "Case 3 - AzEl"; that template must be present in the package, and only the
            // new copy is written.
            ExcelWorksheet outSheet = xl.Workbook.Worksheets.Copy("Case 3 - AzEl", wsName);

            // Identification rows 3 to 8 follow the same pattern as the other layouts and need a
            // non-null Station.AdmOrg.
            outSheet.Cells[startRow, startCol].Value = this.IntSatName;
            outSheet.Cells[startRow + 1, startCol].Value = this.MaskID;
            outSheet.Cells[startRow + 2, startCol].Value = this.Station.StnName;
            outSheet.Cells[startRow + 3, startCol].Value = this.Station.NoticeID;
            outSheet.Cells[startRow + 4, startCol].Value = this.Station.SatName;
            outSheet.Cells[startRow + 5, startCol].Value = this.Station.AdmOrg.Name;

            // Row 10 is skipped, and inclination comes before radius (D11 then D12), the reverse
            // of the order in the Case 1 and Case 2 layouts.
            outSheet.Cells[startRow + 8, startCol].Value = this.NgInclination;
            outSheet.Cells[startRow + 9, startCol].Value = this.NGradius;
            // The cut-off latitude and flag take D13 and D14; the flag is written as whatever
            // value the property holds.
            outSheet.Cells[startRow + 10, startCol].Value = this.CutOffLat;
            outSheet.Cells[startRow + 11, startCol].Value = this.CutOffFlag;

            // Station values fill D15 to D18 and MaxGain D19, with no gap after the cut-off rows.
            outSheet.Cells[startRow + 12, startCol].Value = this.Station.LongNom;
            outSheet.Cells[startRow + 13, startCol].Value = this.Station.Inclination;
            outSheet.Cells[startRow + 14, startCol].Value = this.Station.LatDeg;
            outSheet.Cells[startRow + 15, startCol].Value = this.Station.LonDeg;
            outSheet.Cells[startRow + 16, startCol].Value = this.MaxGain;

            // Off-boresight angle, sub-satellite longitude and latitude, and gain fill E21 to E24;
            // note that longitude comes before latitude here.
            outSheet.Cells[startRow + 18, startCol + 1].Value = this.OffBoreAngle;
            outSheet.Cells[startRow + 19, startCol + 1].Value = this.SSPLon;
            outSheet.Cells[startRow + 20, startCol + 1].Value = this.SSPLat;
            outSheet.Cells[startRow + 21, startCol + 1].Value = this.Gain;

            // The same four values are also written to D21 to D24, so each appears in both column
            // D and column E of those rows.
            outSheet.Cells[startRow + 18, startCol].Value = this.OffBoreAngle;
            outSheet.Cells[startRow + 19, startCol].Value = this.SSPLon;
            outSheet.Cells[startRow + 20, startCol].Value = this.SSPLat;
            outSheet.Cells[startRow + 21, startCol].Value = this.Gain;

            // From Xe onward the Case 1 sequence repeats three rows higher; for example Xe goes to
            // E27 instead of E30 and Res to E30.
            outSheet.Cells[startRow + 24, startCol + 1].Value = this.Xe;
            outSheet.Cells[startRow + 25, startCol + 1].Value = this.Ye;
            outSheet.Cells[startRow + 26, startCol + 1].Value = this.Ze;
            outSheet.Cells[startRow + 27, startCol + 1].Value = this.Res;

            // Xn, Yn, Zn and Rn fill E32 to E35.
            outSheet.Cells[startRow + 29, startCol + 1].Value = this.Xn;
            outSheet.Cells[startRow + 30, startCol + 1].Value = this.Yn;
            outSheet.Cells[startRow + 31, startCol + 1].Value = this.Zn;
            outSheet.Cells[startRow + 32, startCol + 1].Value = this.Rn;

            // X, Y, Z and r fill E37 to E40.
            outSheet.Cells[startRow + 34, startCol + 1].Value = this.X;
            outSheet.Cells[startRow + 35, startCol + 1].Value = this.Y;
            outSheet.Cells[startRow + 36, startCol + 1].Value = this.Z;
            outSheet.Cells[startRow + 37, startCol + 1].Value = this.r;

            // Near-point components and magnitude fill E42 to E45.
            outSheet.Cells[startRow + 39, startCol + 1].Value = this.Nx;
            outSheet.Cells[startRow + 40, startCol + 1].Value = this.Ny;
            outSheet.Cells[startRow + 41, startCol + 1].Value = this.Nz;
            outSheet.Cells[startRow + 42, startCol + 1].Value = this.Nmag;

            // Hot-spot point components and magnitude fill E47 to E50.
            outSheet.Cells[startRow + 44, startCol + 1].Value = this.Xx;
            outSheet.Cells[startRow + 45, startCol + 1].Value = this.Xy;
            outSheet.Cells[startRow + 46, startCol + 1].Value = this.Xz;
            outSheet.Cells[startRow + 47, startCol + 1].Value = this.Xmag;

            // Elevation-point components and magnitude fill E52 to E55.
            outSheet.Cells[startRow + 49, startCol + 1].Value = this.Zx;
            outSheet.Cells[startRow + 50, startCol + 1].Value = this.Zy;
            outSheet.Cells[startRow + 51, startCol + 1].Value = this.Zz;
            outSheet.Cells[startRow + 52, startCol + 1].Value = this.Zmag;

            // Deltas fill E57 to E59.
            outSheet.Cells[startRow + 54, startCol + 1].Value = this.xDelta;
            outSheet.Cells[startRow + 55, startCol + 1].Value = this.yDelta;
            outSheet.Cells[startRow + 56, startCol + 1].Value = this.zDelta;

            // Azimuth and elevation fill E61 and E62.
            outSheet.Cells[startRow + 58, startCol + 1].Value = this.az;
            outSheet.Cells[startRow + 59, startCol + 1].Value = this.el;

            // Final results fill E66 to E71, the Case 1 rows minus 3.
            outSheet.Cells[startRow + 63, startCol + 1].Value = this.PFD;
            outSheet.Cells[startRow + 64, startCol + 1].Value = this.MaskBW;
            outSheet.Cells[startRow + 65, startCol + 1].Value = this.EPFD;
            outSheet.Cells[startRow + 66, startCol + 1].Value = this.Threshold;
            outSheet.Cells[startRow + 67, startCol + 1].Value = this.RefBW;
            outSheet.Cells[startRow + 68, startCol + 1].Value = this.Excess;
        }

        /// <summary>
        /// Writes the S1714 results into the interim output file.
        /// </summary>
        /// <param name="xl">The Excel package to which the output is written.</param>
        /// <param name="wsName">The name of the worksheet to create.</param>
        public override void WriteAlphaDeltaCase1(ExcelPackage xl, string wsName)
        {
            // AlphaDelta layouts use the same origin; this one shares its top rows with Case 1
            // AzEl.
            int startRow = 3;
            int startCol = 4;
            // Copies "Case 1 - AlphaDelta"; it must exist in the package, and the copy named
            // wsName receives all writes.
            ExcelWorksheet outSheet = xl.Workbook.Worksheets.Copy("Case 1 - AlphaDelta", wsName);

            // Rows 3 to 16 of column D hold the same identification, orbit and station values at
            // the same cells as in the Case 1 AzEl sheet.
            outSheet.Cells[startRow, startCol].Value = this.IntSatName;
            outSheet.Cells[startRow + 1, startCol].Value = this.MaskID;
            outSheet.Cells[startRow + 2, startCol].Value = this.Station.StnName;
            outSheet.Cells[startRow + 3, startCol].Value = this.Station.NoticeID;
            outSheet.Cells[startRow + 4, startCol].Value = this.Station.SatName;
            outSheet.Cells[startRow + 5, startCol].Value = this.Station.AdmOrg.Name;

            outSheet.Cells[startRow + 7, startCol].Value = this.NGradius;
            outSheet.Cells[startRow + 8, startCol].Value = this.NgInclination;

            outSheet.Cells[startRow + 10, startCol].Value = this.Station.LongNom;
            outSheet.Cells[startRow + 11, startCol].Value = this.Station.Inclination;
            outSheet.Cells[startRow + 12, startCol].Value = this.Station.LatDeg;
            outSheet.Cells[startRow + 13, startCol].Value = this.Station.LonDeg;

            // The GSO and non-GSO blocks also match Case 1 AzEl exactly, rows 18 to 27 of column
            // E.
            outSheet.Cells[startRow + 15, startCol + 1].Value = this.GSOLat;
            outSheet.Cells[startRow + 16, startCol + 1].Value = this.DLongEStoGSO;
            outSheet.Cells[startRow + 17, startCol + 1].Value = this.GammaAngleEStoGSO;
            outSheet.Cells[startRow + 18, startCol + 1].Value = this.SlantRangeEStoGSO;
            outSheet.Cells[startRow + 19, startCol + 1].Value = this.ElevEStoGSO;
            outSheet.Cells[startRow + 20, startCol + 1].Value = this.AzEStoGSO;

            outSheet.Cells[startRow + 21, startCol + 1].Value = this.GammaAngleEStoNGSO;
            outSheet.Cells[startRow + 22, startCol + 1].Value = this.SSPLat;
            outSheet.Cells[startRow + 23, startCol + 1].Value = this.DLongEStoNGSO;
            outSheet.Cells[startRow + 24, startCol + 1].Value = this.SSPLon;

            // Rows 28 and 29 are skipped, and GSORefLat alone takes E30, a cell that holds Xe on
            // the AzEl sheet.
            outSheet.Cells[startRow + 27, startCol + 1].Value = this.GSORefLat;

            // Only Xe, Ye and Ze go to E32 to E34; this layout carries no Res, Rn or r values and
            // none of the grid point groups.
            outSheet.Cells[startRow + 29, startCol + 1].Value = this.Xe;
            outSheet.Cells[startRow + 30, startCol + 1].Value = this.Ye;
            outSheet.Cells[startRow + 31, startCol + 1].Value = this.Ze;

            // The X, Y, Z group (E36 to E38) comes before Xn, Yn, Zn (E40 to E42), the reverse of
            // the AzEl order.
            outSheet.Cells[startRow + 33, startCol + 1].Value = this.X;
            outSheet.Cells[startRow + 34, startCol + 1].Value = this.Y;
            outSheet.Cells[startRow + 35, startCol + 1].Value = this.Z;

            outSheet.Cells[startRow + 37, startCol + 1].Value = this.Xn;
            outSheet.Cells[startRow + 38, startCol + 1].Value = this.Yn;
            outSheet.Cells[startRow + 39, startCol + 1].Value = this.Zn;

            // The three v values, Alphai and deltaLong fill E44 to E48 as one run.
            outSheet.Cells[startRow + 41, startCol + 1].Value = this.vVLAtoGSOarc;
            outSheet.Cells[startRow + 42, startCol + 1].Value = this.vVLAtoNonGSO;
            outSheet.Cells[startRow + 43, startCol + 1].Value = this.vGSOArctoNonGSO;
            outSheet.Cells[startRow + 44, startCol + 1].Value = this.Alphai;
            outSheet.Cells[startRow + 45, startCol + 1].Value = this.deltaLong;

            // Rows 49 to 51 stay as in the template; final results fill E52 to E57.
            outSheet.Cells[startRow + 49, startCol + 1].Value = this.PFD;
            outSheet.Cells[startRow + 50, startCol + 1].Value = this.MaskBW;
            outSheet.Cells[startRow + 51, startCol + 1].Value = this.EPFD;
            outSheet.Cells[startRow + 52, startCol + 1].Value = this.Threshold;
            outSheet.Cells[startRow + 53, startCol + 1].Value = this.RefBW;
            outSheet.Cells[startRow + 54, startCol + 1].Value = this.Excess;
        }

        /// <summary>
        /// Writes the S1714 results into the interim output file.
        /// </summary>
        /// <param name="xl">The Excel package to which the output is written.</param>
        /// <param name="wsName">The name of the worksheet to create.</param>
        public override void WriteAlphaDeltaCase2(ExcelPackage xl, string wsName)
        {
            // Same origin; this layout matches Case 2 AzEl down to the case label.
            int startRow = 3;
            int startCol = 4;
            // Copies "Case 2 - AlphaDelta"; it must be present, and only the new copy is written.
            ExcelWorksheet outSheet = xl.Workbook.Worksheets.Copy("Case 2 - AlphaDelta", wsName);

            // Rows 3 to 59 are written exactly as in the Case 2 AzEl writer, so a change to one of
            // these two layouts usually needs the same change in the other.
            outSheet.Cells[startRow, startCol].Value = this.IntSatName;
            outSheet.Cells[startRow + 1, startCol].Value = this.MaskID;
            outSheet.Cells[startRow + 2, startCol].Value = this.Station.StnName;
            outSheet.Cells[startRow + 3, startCol].Value = this.Station.NoticeID;
            outSheet.Cells[startRow + 4, startCol].Value = this.Station.SatName;
            outSheet.Cells[startRow + 5, startCol].Value = this.Station.AdmOrg.Name;

            outSheet.Cells[startRow + 7, startCol].Value = this.NGradius;
            outSheet.Cells[startRow + 8, startCol].Value = this.NgInclination;
            outSheet.Cells[startRow + 9, startCol].Value = this.ExclusionZone;

            outSheet.Cells[startRow + 11, startCol].Value = this.Station.LongNom;
            outSheet.Cells[startRow + 12, startCol].Value = this.Station.Inclination;
            outSheet.Cells[startRow + 13, startCol].Value = this.Station.LatDeg;
            outSheet.Cells[startRow + 14, startCol].Value = this.Station.LonDeg;
            outSheet.Cells[startRow + 15, startCol].Value = this.MaxGain;

            // GSO geometry, the six extra Case 2 values, non-GSO values and conjunction values
            // fill E20 to E39 in one unbroken run, as on the AzEl sheet.
            outSheet.Cells[startRow + 17, startCol + 1].Value = this.GSOLat;
            outSheet.Cells[startRow + 18, startCol + 1].Value = this.DLongEStoGSO;
            outSheet.Cells[startRow + 19, startCol + 1].Value = this.GammaAngleEStoGSO;
            outSheet.Cells[startRow + 20, startCol + 1].Value = this.SlantRangeEStoGSO;
            outSheet.Cells[startRow + 21, startCol + 1].Value = this.ElevEStoGSO;
            outSheet.Cells[startRow + 22, startCol + 1].Value = this.AzEStoGSO;
            outSheet.Cells[startRow + 23, startCol + 1].Value = this.Gamma0;
            outSheet.Cells[startRow + 24, startCol + 1].Value = this.SlantRange0;
            outSheet.Cells[startRow + 25, startCol + 1].Value = this.Elevation0;
            outSheet.Cells[startRow + 26, startCol + 1].Value = this.ElevationEdge;
            outSheet.Cells[startRow + 27, startCol + 1].Value = this.OffBoreAngle;
            outSheet.Cells[startRow + 28, startCol + 1].Value = this.Gain;
            outSheet.Cells[startRow + 29, startCol + 1].Value = this.GammaAngleEStoNGSO;
            outSheet.Cells[startRow + 30, startCol + 1].Value = this.SSPLat;
            outSheet.Cells[startRow + 31, startCol + 1].Value = this.DLongEStoNGSO;
            outSheet.Cells[startRow + 32, startCol + 1].Value = this.SSPLon;
            outSheet.Cells[startRow + 33, startCol + 1].Value = this.GammaAngleEStoNGSOConjuction;
            outSheet.Cells[startRow + 34, startCol + 1].Value = this.SSPLatConjuction;
            outSheet.Cells[startRow + 35, startCol + 1].Value = this.DLongEStoNGSOConjuction;
            outSheet.Cells[startRow + 36, startCol + 1].Value = this.SSPLonConjuction;

            // The three component groups start at E43, separated by single unwritten rows,
            // matching the Case 2 AzEl sheet.
            outSheet.Cells[startRow + 40, startCol + 1].Value = this.Xvla;
            outSheet.Cells[startRow + 41, startCol + 1].Value = this.Yvla;
            outSheet.Cells[startRow + 42, startCol + 1].Value = this.Zvla;

            outSheet.Cells[startRow + 44, startCol + 1].Value = this.Xgsoarc;
            outSheet.Cells[startRow + 45, startCol + 1].Value = this.Ygsoarc;
            outSheet.Cells[startRow + 46, startCol + 1].Value = this.Zgsoarc;

            outSheet.Cells[startRow + 48, startCol + 1].Value = this.Xngso;
            outSheet.Cells[startRow + 49, startCol + 1].Value = this.Yngso;
            outSheet.Cells[startRow + 50, startCol + 1].Value = this.Zngso;

            // The v values and AlphaConjuction take E55 to E58.
            outSheet.Cells[startRow + 52, startCol + 1].Value = this.vVLAtoGSOarc;
            outSheet.Cells[startRow + 53, startCol + 1].Value = this.vVLAtoNonGSO;
            outSheet.Cells[startRow + 54, startCol + 1].Value = this.vGSOArctoNonGSO;
            outSheet.Cells[startRow + 55, startCol + 1].Value = this.AlphaConjuction;
            // The case label is written as text, "CASE 2" when Case2Applicable is true and "CASE
            // 1" otherwise.
            outSheet.Cells[startRow + 56, startCol + 1].Value = this.Case2Applicable ? "CASE 2" : "CASE 1";

            // After one unwritten row, deltaLong alone goes to E61; none of the Xe-onward groups
            // from the AzEl sheet are written here.
            outSheet.Cells[startRow + 58, startCol + 1].Value = this.deltaLong;

            // Final results fill E64 to E69.
            outSheet.Cells[startRow + 61, startCol + 1].Value = this.PFD;
            outSheet.Cells[startRow + 62, startCol + 1].Value = this.MaskBW;
            outSheet.Cells[startRow + 63, startCol + 1].Value = this.EPFD;
            outSheet.Cells[startRow + 64, startCol + 1].Value = this.Threshold;
            outSheet.Cells[startRow + 65, startCol + 1].Value = this.RefBW;
            outSheet.Cells[startRow + 66, startCol + 1].Value = this.Excess;
        }

        /// <summary>
        /// Writes the S1714 results into the interim output file.
        /// </summary>
        /// <param name="xl">The Excel package to which the output is written.</param>
        /// <param name="wsName">The name of the worksheet to create.</param>
        public override void WriteAlphaDeltaCase3(ExcelPackage xl, string wsName)
        {
            // Same origin; this layout shares its top rows with Case 3 AzEl.
            int startRow = 3;
            int startCol = 4;
            // Copies "Case 3 - AlphaDelta"; it must exist in the package.
            ExcelWorksheet outSheet = xl.Workbook.Worksheets.Copy("Case 3 - AlphaDelta", wsName);

            // Identification rows 3 to 8, needing a non-null Station.AdmOrg like the other
            // writers.
            outSheet.Cells[startRow, startCol].Value = this.IntSatName;
            outSheet.Cells[startRow + 1, startCol].Value = this.MaskID;
            outSheet.Cells[startRow + 2, startCol].Value = this.Station.StnName;
            outSheet.Cells[startRow + 3, startCol].Value = this.Station.NoticeID;
            outSheet.Cells[startRow + 4, startCol].Value = this.Station.SatName;
            outSheet.Cells[startRow + 5, startCol].Value = this.Station.AdmOrg.Name;

            // Inclination, radius and cut-off values fill D11 to D14 in the same reversed order as
            // on the Case 3 AzEl sheet.
            outSheet.Cells[startRow + 8, startCol].Value = this.NgInclination;
            outSheet.Cells[startRow + 9, startCol].Value = this.NGradius;
            outSheet.Cells[startRow + 10, startCol].Value = this.CutOffLat;
            outSheet.Cells[startRow + 11, startCol].Value = this.CutOffFlag;

            // Station values fill D15 to D18 and MaxGain D19.
            outSheet.Cells[startRow + 12, startCol].Value = this.Station.LongNom;
            outSheet.Cells[startRow + 13, startCol].Value = this.Station.Inclination;
            outSheet.Cells[startRow + 14, startCol].Value = this.Station.LatDeg;
            outSheet.Cells[startRow + 15, startCol].Value = this.Station.LonDeg;
            outSheet.Cells[startRow + 16, startCol].Value = this.MaxGain;

            // The four off-boresight and sub-satellite values fill E21 to E24.
            outSheet.Cells[startRow + 18, startCol + 1].Value = this.OffBoreAngle;
            outSheet.Cells[startRow + 19, startCol + 1].Value = this.SSPLon;
            outSheet.Cells[startRow + 20, startCol + 1].Value = this.SSPLat;
            outSheet.Cells[startRow + 21, startCol + 1].Value = this.Gain;

            // The same four values are repeated in D21 to D24, as on the Case 3 AzEl sheet.
            outSheet.Cells[startRow + 18, startCol].Value = this.OffBoreAngle;
            outSheet.Cells[startRow + 19, startCol].Value = this.SSPLon;
            outSheet.Cells[startRow + 20, startCol].Value = this.SSPLat;
            outSheet.Cells[startRow + 21, startCol].Value = this.Gain;

            // Row 25 is skipped; deltaLong alone goes to E26.
            outSheet.Cells[startRow + 23, startCol + 1].Value = this.deltaLong;

            // Final results fill E29 to E34, the shortest of the six layouts.
            outSheet.Cells[startRow + 26, startCol + 1].Value = this.PFD;
            outSheet.Cells[startRow + 27, startCol + 1].Value = this.MaskBW;
            outSheet.Cells[startRow + 28, startCol + 1].Value = this.EPFD;
            outSheet.Cells[startRow + 29, startCol + 1].Value = this.Threshold;
            outSheet.Cells[startRow + 30, startCol + 1].Value = this.RefBW;
            outSheet.Cells[startRow + 31, startCol + 1].Value = this.Excess;
        }
    }
}
