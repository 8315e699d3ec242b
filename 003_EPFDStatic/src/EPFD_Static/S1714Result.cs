/*
 * Declares an abstract base that holds a flat set of numeric and descriptive properties for one
 * computed result. It also declares six abstract methods that write the result into an Excel
 * workbook through EPPlus. Derived classes fill the properties and decide each worksheet's layout.
 */
namespace EPFD_Static
{
    using System;
    using System.Windows;
    using OfficeOpenXml;
    using System.Data.SqlTypes;

    /// <summary>
    /// Never instantiated directly; each concrete result must implement all six writers.
    /// </summary>
    public abstract class S1714Result
    {
        public string Type { get; set; }

        public string IntSatName { get; set; }
        public int MaskID { get; set; }

        public LES Station { get; set; }
        public double NGradius { get; set; }
        public double NgInclination { get; set; }
        public bool IsCircular { get; set; }
        public double DLongEStoGSO { get; set; }
        public double GammaAngleEStoGSO { get; set; }
        public double SlantRangeEStoGSO { get; set; }
        public double ElevEStoGSO { get; set; }

        public double AzEStoGSO { get; set; }

        public double GammaAngleEStoNGSO { get; set; }
        public double SSPLat { get; set; }
        public double SSPLon { get; set; }
        public double DLongEStoNGSO { get; set; }
        public double Xvla { get; set; }
        public double Yvla { get; set; }
        public double Zvla { get; set; }
        public double Xgsoarc { get; set; }
        public double Ygsoarc { get; set; }
        public double Zgsoarc { get; set; }
        public double Xngso { get; set; }
        public double Yngso { get; set; }
        public double Zngso { get; set; }
        public double Xe { get; set; }
        public double Ye { get; set; }
        public double Ze { get; set; }
        public double Xn { get; set; }
        public double Yn { get; set; }
        public double Zn { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public double vVLAtoGSOarc { get; set; }
        public double vVLAtoNonGSO { get; set; }
        public double vGSOArctoNonGSO { get; set; }
        public double Alphai { get; set; }
        public double deltaLong { get; set; }
        public double az { get; set; }
        public double el { get; set; }
        public double PFD { get; set; }
        public double EPFD { get; set; }
        public double Threshold { get; set; }
        public double Excess { get; set; }
        public double RefBW { get; set; }
        /// <summary>
        /// GSOLat, MaskBW, GSORefLat and GSORefLon have internal setters, so only code in this
        /// assembly can assign them, while outside callers can only read them.
        /// </summary>
        public double GSOLat { get; internal set; }
        public double MaskBW { get; internal set; }
        public double GSORefLat { get; internal set; }
        public double GSORefLon { get; internal set; }
        public double Gamma0 { get; set; }
        public double SlantRange0 { get; set; }
        public double Elevation0 { get; set; }
        public float ExclusionZone { get; set; }
        public double ElevationEdge { get; set; }
        public double OffBoreAngle { get; set; }
        public double Gain { get; set; }
        public double FreqGhz { get; set; }
        public float MaxGain { get; set; }
        /// <summary>
        /// Internal setter as well, so the method is fixed inside this assembly and exposed
        /// read-only elsewhere.
        /// </summary>
        public ExclusionMethod ExclusionZoneMethod { get; internal set; }
        public int CutOffFlag { get; set; }
        public double CutOffLat { get; set; }
        /// <summary>
        /// Every writer receives the package to write into and a sheet name; nothing here creates,
        /// saves or disposes the package. The Case1 to Case3 suffixes pair each AzEl writer with
        /// the AlphaDelta writer of the same number.
        /// </summary>
        public abstract void WriteAzElCase1(ExcelPackage xl, string wsName);
        public abstract void WriteAzElCase2(ExcelPackage xl, string wsName);
        public abstract void WriteAzElCase3(ExcelPackage xl, string wsName);
        public abstract void WriteAlphaDeltaCase1(ExcelPackage xl, string wsName);
        public abstract void WriteAlphaDeltaCase2(ExcelPackage xl, string wsName);
        public abstract void WriteAlphaDeltaCase3(ExcelPackage xl, string wsName);
    }
}
