using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.Linq;

namespace MaskUtils
{
    #region Main Api

    /// <summary>
    /// Main Mask reader and Mask types class
    /// </summary>
    public static class MaskUtils
    {
        // One serializer per mask type: a serializer built with a root override makes a new
        // assembly each time, which is never unloaded.
        private static readonly XmlSerializer EsSerializer = new XmlSerializer(typeof(EirpEs), new XmlRootAttribute("satellite_system"));
        private static readonly XmlSerializer SsSerializer = new XmlSerializer(typeof(xml_EIRPSS), new XmlRootAttribute("satellite_system"));
        private static readonly XmlSerializer PfdSerializer = new XmlSerializer(typeof(xml_PFD), new XmlRootAttribute("satellite_system"));

        /// <summary>
        /// Reads EIRP Mask file from Earth station
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public static MaskEIRPEarth ReadEiepEsMaskFile(string file)
        {
            MaskEIRPEarth esMask = new MaskEIRPEarth();
            using (StreamReader streamReader = new StreamReader(file))
            {
                esMask.XML = (EirpEs)EsSerializer.Deserialize(streamReader);
            }

            esMask.maskID = esMask.XML.eirp_mask_es.mask_id;
            esMask.ES_ID = esMask.XML.eirp_mask_es.ES_ID;
            // A refbw_khz of 0, which is also what an absent attribute gives, falls back to 40
            // kHz.
            esMask.refBW = esMask.XML.eirp_mask_es.refbw_khz != 0 ? esMask.XML.eirp_mask_es.refbw_khz : 40d; //default value is 40khz


            // Lookups rely on ascending order. MaskTable scans or steps through the values, and
            // its indexes must match list positions, so both levels are sorted before the tables
            // are built.
            esMask.XML.eirp_mask_es.by_a.Sort(delegate (EirpLat x, EirpLat y) { return x.a.CompareTo(y.a); });
            foreach (var by_a in esMask.XML.eirp_mask_es.by_a)
                by_a.eirp.Sort(delegate (EirpOffAxis x, EirpOffAxis y) { return x.d.CompareTo(y.d); });

            // Built after sorting, so LatTable index i matches by_a[i].
            esMask.XML.eirp_mask_es.LatTable = new MaskTable();
            foreach (var by_a in esMask.XML.eirp_mask_es.by_a)
                esMask.XML.eirp_mask_es.LatTable.AddValue(by_a.a);
            esMask.XML.eirp_mask_es.LatTable.SetProperties();

            foreach (var by_a in esMask.XML.eirp_mask_es.by_a)
            {
                by_a.OffAxisTable = new MaskTable();
                foreach (var D in by_a.eirp)
                    by_a.OffAxisTable.AddValue(D.d);
                by_a.OffAxisTable.SetProperties();
            }


            return esMask;
        }

        /// <summary>
        /// Reads EIRP Mask file from Space station
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public static MaskEIRPSpace ReadEIRPSSMaskFile(string file)
        {
            MaskEIRPSpace ssMask = new MaskEIRPSpace();

            using (StreamReader streamReader = new StreamReader(file))
            {
                ssMask.XML = (xml_EIRPSS)SsSerializer.Deserialize(streamReader);
            }

            ssMask.maskID = ssMask.XML.eirp_mask_ss.mask_id;
            ssMask.refBW = ssMask.XML.eirp_mask_ss.refbw_khz != 0 ? ssMask.XML.eirp_mask_ss.refbw_khz : 40d; //default value is 40khz

            // Rows and angles are sorted ascending so that MaskTable indexes line up with the
            // lists.
            ssMask.XML.eirp_mask_ss.by_a.Sort(delegate (EirpLat x, EirpLat y) { return x.a.CompareTo(y.a); });
            foreach (var by_a in ssMask.XML.eirp_mask_ss.by_a)
                by_a.eirp.Sort(delegate (EirpOffAxis x, EirpOffAxis y) { return x.d.CompareTo(y.d); });

            ssMask.XML.eirp_mask_ss.LatTable = new MaskTable();
            foreach (var by_a in ssMask.XML.eirp_mask_ss.by_a)
                ssMask.XML.eirp_mask_ss.LatTable.AddValue(by_a.a);
            ssMask.XML.eirp_mask_ss.LatTable.SetProperties();

            foreach (var by_a in ssMask.XML.eirp_mask_ss.by_a)
            {
                by_a.OffAxisTable = new MaskTable();
                foreach (var D in by_a.eirp)
                    by_a.OffAxisTable.AddValue(D.d);
                by_a.OffAxisTable.SetProperties();
            }

            return ssMask;
        }

        /// <summary>
        /// Reads PFD mask files
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public static MaskPFD ReadPFDMaskFile(string file)
        {
            MaskPFD pfdMask = new MaskPFD();

            using (StreamReader streamReader = new StreamReader(file))
            {
                pfdMask.XML = (xml_PFD)PfdSerializer.Deserialize(streamReader);
            }

            pfdMask.maskID = pfdMask.XML.pfd_mask.mask_id;
            pfdMask.refBW = pfdMask.XML.pfd_mask.refbw_khz != 0 ? pfdMask.XML.pfd_mask.refbw_khz : 40d; //default value is 40khz
            // Any other b_name leaves type at its default, AlphaDelta.
            if (pfdMask.XML.pfd_mask.b_name == "alpha")
                pfdMask.type = MaskFormatType.AlphaDelta;
            else if (pfdMask.XML.pfd_mask.b_name == "X")
                pfdMask.type = MaskFormatType.XDelta;
            else if (pfdMask.XML.pfd_mask.b_name == "azimuth")
                pfdMask.type = MaskFormatType.AzEl;

            // All three levels are sorted ascending before any lookup table is built. Lookups
            // return list indexes directly.
            pfdMask.XML.pfd_mask.by_a.Sort(delegate (xml_PFD_a x, xml_PFD_a y) { return x.a.CompareTo(y.a); });
            foreach (var by_a in pfdMask.XML.pfd_mask.by_a)
            {
                by_a.by_b.Sort(delegate (xml_PFD_a_b x, xml_PFD_a_b y) { return x.b.CompareTo(y.b); });
                foreach (var by_b in by_a.by_b)
                    by_b.pfd.Sort(delegate (xml_PFD_a_b_c x, xml_PFD_a_b_c y) { return x.c.CompareTo(y.c); });
            }

            pfdMask.XML.pfd_mask.LatTable = new MaskTable();
            foreach (var by_a in pfdMask.XML.pfd_mask.by_a)
                pfdMask.XML.pfd_mask.LatTable.AddValue(by_a.a);
            pfdMask.XML.pfd_mask.LatTable.SetProperties();

            foreach (var aByA in pfdMask.XML.pfd_mask.by_a)
            {
                // Each latitude row gets its own b table, because rows may use different b grids.
                aByA.AlphaXAzTable = new MaskTable();
                foreach (var by_b in aByA.by_b)
                    aByA.AlphaXAzTable.AddValue(by_b.b);
                aByA.AlphaXAzTable.SetProperties();
            }

            foreach (var aByA in pfdMask.XML.pfd_mask.by_a)
                foreach (var by_b in aByA.by_b)
                {
                    // Each b row gets its own c table, matching that row's pfd list.
                    by_b.DeltaElevTable = new MaskTable();
                    foreach (var C in by_b.pfd)
                        by_b.DeltaElevTable.AddValue(C.c);
                    by_b.DeltaElevTable.SetProperties();
                }
            

            return pfdMask;
        }
    }

    #endregion

    #region xml stucture

    [XmlTypeAttribute(AnonymousType = true)]
    public class EirpLat
    {

        [XmlElementAttribute("eirp")]
        public List<EirpOffAxis> eirp;

        [XmlAttributeAttribute()]
        public double a;
        [XmlIgnoreAttribute()]
        public MaskTable OffAxisTable; //this will help to map the angle to the list
    }

    [XmlTypeAttribute(AnonymousType = true)]
    public class EirpOffAxis
    {
        [XmlAttributeAttribute()]
        public double d;
        [XmlTextAttribute()]
        public double Value;
    }

    [XmlTypeAttribute(AnonymousType = true)]
    public class EirpEsHead
    {

        [XmlElementAttribute("by_a")]
        public List<EirpLat> by_a;

        [XmlAttributeAttribute()]
        public int mask_id;

        [XmlAttributeAttribute()]
        public double low_freq_mhz;

        [XmlAttributeAttribute()]
        public double high_freq_mhz;

        [XmlAttributeAttribute()]
        public double refbw_khz;

        [XmlAttributeAttribute()]
        public string a_name;

        [XmlAttributeAttribute()]
        public string d_name;
        // Stays -1, all Earth stations, when the file has no ES_ID.
        [XmlAttributeAttribute()]
        public int ES_ID = -1;
        [XmlAttributeAttribute()]
        public double min_elev;

        [XmlIgnoreAttribute()]
        public MaskTable LatTable; //this will help to map the lat to the list
    }

    /// <summary>
    /// Defines the EIRP Mask xml format for Earth Stations
    /// </summary>
    [XmlTypeAttribute(AnonymousType = true)]
    [XmlRootAttribute(IsNullable = false, Namespace = "")]
    public class EirpEs
    {

        public EirpEsHead eirp_mask_es;

        [XmlAttributeAttribute()]
        public uint ntc_id;

        [XmlAttributeAttribute()]
        public string sat_name;
    }

    /// <summary>
    /// Class containing data to extract EIRP Mask for Earth Stations
    /// </summary>
    public class MaskEIRPEarth
    {
        /// <summary>
        /// Mask Identification number
        /// </summary>
        public int maskID;

        /// <summary>
        /// Terrestrial Station ID. value -1 represents all the Earth Stations
        /// </summary>
        public int ES_ID;
        /// <summary>
        /// Defines the Bandwidth, in kHz, in which the PFD was measured. Default = 40 kHz
        /// </summary>
        public double refBW;
        /// <summary>
        /// Holds the XML structure
        /// </summary>
        public EirpEs XML;

        /// <summary>
        /// Initialise variables
        /// </summary>
        public MaskEIRPEarth()
        {
            // -1 stands for all Earth stations, unless the file sets ES_ID.
            ES_ID = -1;
            refBW = 40; //kHz
        }
        

        /// <summary>
        /// Extracts the EIRP value from the mask, considering the off axis angle and latitude
        /// </summary>
        /// <param name="lat"></param>
        /// <param name="off_axis"></param>
        /// <returns></returns>
        public double GetEIRP(double lat, double off_axis)
        {
            double lower_lat;
            double upper_lat;
            int lower_index;
            int upper_index;

            //first find the latitude limit group
            XML.eirp_mask_es.LatTable.FindLatInMask(lat, out lower_lat, out upper_lat, out lower_index,
                                                  out upper_index);

            //defines the list to extract the off_axis angle list
            int latMask;

            //check if is necessary to do linear or get lower or upper directly
            if ((upper_lat - lower_lat) / 2 > lat - lower_lat)
                latMask = lower_index;
            else
                latMask = upper_index;


            double lowerValue;
            double upperValue;
            int lower_index_off_axis;
            int upper_index_off_axis;

            // Off-axis lookup is done inside the chosen latitude row. Each row has its own angle
            // grid, so OffAxisTable indexes match that row's eirp list.
            XML.eirp_mask_es.by_a[latMask].OffAxisTable.FindLatInMask(off_axis, out lowerValue, out upperValue, out lower_index_off_axis, out upper_index_off_axis);


            double EIRP_lower = XML.eirp_mask_es.by_a[latMask].eirp[lower_index_off_axis].Value;
            double EIRP_upper = XML.eirp_mask_es.by_a[latMask].eirp[upper_index_off_axis].Value;

            //return value
            return Helper.LinearB(off_axis, lowerValue, EIRP_lower, upperValue, EIRP_upper);
        }
    }

    #endregion

    #region xml structure classes

    /// <summary>
    /// Defines the EIRP Mask xml format for Space Stations
    /// </summary>
    [XmlTypeAttribute(AnonymousType = true)]
    [XmlRootAttribute(IsNullable = false, Namespace = "")]
    public class xml_EIRPSS
    {

        public xml_EIRPSS_head eirp_mask_ss;

        [XmlAttributeAttribute()]
        public uint ntc_id;

        [XmlAttributeAttribute()]
        public string sat_name;
    }

    [XmlTypeAttribute(AnonymousType = true)]
    public class xml_EIRPSS_head
    {

        [XmlElementAttribute("by_a")]
        public List<EirpLat> by_a;

        [XmlAttributeAttribute()]
        public int mask_id;

        [XmlAttributeAttribute()]
        public double low_freq_mhz;

        [XmlAttributeAttribute()]
        public double high_freq_mhz;

        [XmlAttributeAttribute()]
        public double refbw_khz;

        [XmlAttributeAttribute()]
        public string a_name;

        [XmlAttributeAttribute()]
        public string b_name;

        public MaskTable LatTable; //this will help to map the lat to the list
    }


    /// <summary>
    /// Class containing data to extract EIRP Mask for Space Stations
    /// </summary>
    public class MaskEIRPSpace
    {
        /// <summary>
        /// Mask Identification number
        /// </summary>
        public int maskID;
        /// <summary>
        /// Defines the Bandwidth, in kHz, in which the PFD was measured. Default = 40 kHz
        /// </summary>
        public double refBW;
        /// <summary>
        /// Holds the xml structure
        /// </summary>
        public xml_EIRPSS XML;


        /// <summary>
        /// Initialise variables
        /// </summary>
        public MaskEIRPSpace()
        {
            refBW = 40; //kHz
        }

        /// <summary>
        /// Gets the maximun value of eirp, taking into account the off axis angle and latitude of the earth station
        /// </summary>
        /// <param name="lat"></param>
        /// <param name="off_axis"></param>
        /// <returns></returns>
        public double GetEIRP(double lat, double off_axis)
        {
            double lower_lat;
            double upper_lat;
            int lower_index;
            int upper_index;

            //first find the latitude limit group
            XML.eirp_mask_ss.LatTable.FindLatInMask(lat, out lower_lat, out upper_lat, out lower_index, out upper_index);

            //defines the list to extract the off_axis angle list
            int latMask;

            //check if is necessary to do linear or get lower or upper directly
            if ((upper_lat - lower_lat) / 2 > lat - lower_lat)
                latMask = lower_index;
            else
                latMask = upper_index;


            double lowerValue;
            double upperValue;
            int lower_index_off_axis;
            int upper_index_off_axis;

            XML.eirp_mask_ss.by_a[latMask].OffAxisTable.FindLatInMask(off_axis, out lowerValue, out upperValue,out lower_index_off_axis, out upper_index_off_axis);

            double EIRP_lower = XML.eirp_mask_ss.by_a[latMask].eirp[lower_index_off_axis].Value;
            double EIRP_upper = XML.eirp_mask_ss.by_a[latMask].eirp[upper_index_off_axis].Value;

            //return value
            return Helper.LinearB(off_axis, lowerValue, EIRP_lower, upperValue, EIRP_upper);

        }
    }
    #endregion

    /// <summary>
    /// Helper class with some static functions
    /// </summary>
    public static class Helper
    {
        public static double Linear2(double x, double x0, double y0, double x1, double y1)
        {
            if (x < x0)
                return y0;
            if (x > x1)
                return y1;
            // Clamps outside [x0, x1]. A zero-width interval returns y0 to avoid dividing by zero.
            return (x1 - x0) == 0 ? y0 : y0 + ((x - x0) * (y1 - y0)) / (x1 - x0);
        }

        public static double Linear(double x, double x1, double y1, double x2, double y2)
        {
            // Extrapolates outside the interval. Equal x values return y1.
            if (x1 - x2 == 0)
                return y1;
            else
            {
                var a = (y1 - y2) / (x1 - x2);
                var b = (x1 * y2 - x2 * y1) / (x1 - x2);
                return a * x + b;
            }
        }

        /// <summary>
        /// Linear interpolation
        /// </summary>
        /// <param name="x">x value to interpolate</param>
        /// <param name="x1">x value on the left</param>
        /// <param name="f1">y value on the left</param>
        /// <param name="x2">x value on the right</param>
        /// <param name="f2">y value on the right</param>
        /// <returns></returns>
        public static double LinearB(double x, double x1, double f1, double x2, double f2)
        {
            // Clamps to the end values outside [x1, x2]. Otherwise it uses the straight line
            // through both points. For x=2 between (0,10) and (4,20), the result is 15.
            if (x < x1)
                return f1;
            if (x > x2)
                return f2;
            if (x1 - x2 == 0)
                return f1;
            else
            {
                var a = (f1 - f2) / (x1 - x2);
                var b = (x1 * f2 - x2 * f1) / (x1 - x2);
                return a * x + b;
            }
        }
    }

    #region Lat and Off Axis mapper

    /// <summary>
    /// Helper class to return the value that is being seek to return. helps to make the code cleaner
    /// </summary>
    public class MaskTable
    {
        /// <summary>
        /// table of values given by the xml
        /// </summary>
        public List<double> table;
        /// <summary>
        /// indicates if the table is symmetric
        /// </summary>
        public bool isSymetric;
        private bool isIncrementConstant;
        private double increment;

        /// <summary>
        /// Initialise variables
        /// </summary>
        public MaskTable()
        {
            table = new List<double>();
            isSymetric = false;
            isIncrementConstant = false;
            increment = 0;
        }

        /// <summary>
        /// Add one value at the time
        /// </summary>
        /// <param name="value"></param>
        public void AddValue(double value)
        {
            table.Add(value);
        }

        /// <summary>
        /// Find the index for nonlinear table
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private int FindIndexNonLineaire(double value)
        {
            // Linear scan over an ascending table. It returns the exact match, or the index of the
            // last entry below the value. A value below every entry gives 0, and a value above
            // every entry gives table.Count, which FindLatInMask clamps to the last index.
            int count;
            for (count = 0; count < table.Count; count++)
            {
                if (value == table[count])
                {
                    break;
                }
                if (value < table[count])
                {
                    if (count > 0)
                        count--;
                    break;
                }
            }
            return count;
        }

        /// <summary>
        /// Find the index for linear  table
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private int FindIndexLinear(double value)
        {
            // Assumes a sorted table with a constant step. For table {0,5,10}, step 5, value 7
            // gives (7-0)/5 = 1.4, truncated to 1, so the lower point is 5. Values below table[0]
            // give a negative index, and truncation moves it toward zero: -2/5 gives 0.
            return (int)((value - table[0]) / increment);
        }

        /// <summary>
        /// Find index according to parameter
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int FindIndex(double value)
        {
            return isIncrementConstant ? FindIndexLinear(value) : FindIndexNonLineaire(value);
        }

        /// <summary>
        /// Find the table value of the wanted "lat" value
        /// </summary>
        /// <param name="value"></param>
        /// <param name="lowerValue"></param>
        /// <param name="upperValue"></param>
        /// <param name="lowerIndex"></param>
        /// <param name="upperIndex"></param>
        public void FindLatInMask(double value, out double lowerValue, out double upperValue, out int lowerIndex, out int upperIndex)
        {
            // The index may be out of range: negative from the linear path, or equal to Count from
            // the scan. It is clamped before it is used. An empty table still throws at
            // table[index].
            var index = FindIndex(value);

            if (index < 0)
                index = 0;
            else if (index >= table.Count)
                index = table.Count - 1;

            //get the closest set of points
            lowerValue = table[index];
            lowerIndex = index;

            // At the last entry the upper point is the same as the lower point. LinearB then
            // returns the value clamped, without extrapolating.
            var nextIndex = index + 1;
            if (nextIndex >= table.Count)
                nextIndex = table.Count - 1;

            upperValue = table[nextIndex];
            upperIndex = nextIndex;

        }

        /// <summary>
        /// Find if table is symmetric and increment constant
        /// </summary>
        public void SetProperties()
        {
            // The step is the gap between neighbours, rounded to 3 decimals, so small float noise
            // still counts as constant. For {0, 0.5, 1.0001} the gaps round to 0.5 and 0.5. With
            // fewer than 2 entries the step stays at double.MaxValue while the table counts as
            // constant. FindIndexLinear then gives 0.
            isIncrementConstant = true;
            var firstStep = double.MaxValue;
            for (int i = 0; i < table.Count; i++)
            {
                // At i == 0 the entry is compared with itself, so the gap is 0. Only i >= 1 sets
                // or checks the step.
                var step = Math.Round(Math.Abs(table[i] - table[i == 0 ? i : i - 1]), 3, MidpointRounding.AwayFromZero);
                if (i == 1)
                    firstStep = step;
                else if (isIncrementConstant && i > 1)
                {
                    isIncrementConstant &= firstStep == step;
                }
            }

            this.increment = firstStep;
            isSymetric = IsSymmetric();
        }

        /// <summary>
        /// Check if table is symmetric
        /// </summary>
        /// <returns></returns>
        private bool IsSymmetric()
        {
            bool symmetric = true;

            if (symmetric && table.Count > 1)
            {
                for (int i = 0; i < table.Count / 2; i++)
                {
                    // Checks only absolute values mirrored from both ends, so {-10,0,10} counts as
                    // symmetric. The middle entry of an odd-length table is never checked. Empty
                    // and one-entry tables count as symmetric.
                    symmetric = (Math.Abs(table[i]) == Math.Abs(table[table.Count - 1 - i]));
                    if (!symmetric)
                        break;
                }
            }
            return symmetric;
        }
    }

    #endregion


    #region PFD Reader

    /// <summary>
    /// Reader for PFD masks
    /// </summary>
    public class MaskPFD
    {
        /// <summary>
        /// Mask Identification number
        /// </summary>
        public int maskID;

        /// <summary>
        /// Type of the alpha delta table
        /// </summary>
        public MaskFormatType type;

        /// <summary>
        /// Defines the Bandwidth, in kHz, in which the PFD was measured. Default = 40 kHz
        /// </summary>
        public double refBW;

        /// <summary>
        /// Holds the XML structure
        /// </summary>
        public xml_PFD XML;

        #region Functions
        /// <summary>
        /// Find the closest mask Latitude
        /// </summary>
        /// <param name="lat"></param>
        /// <param name="lowerLat"></param>
        /// <param name="upperLat"></param>
        /// <param name="indexLower"></param>
        /// <param name="indexUpper"></param>
        private void FindLatTable(double lat, out double lowerLat, out double upperLat, out int indexLower, out int indexUpper)
        {
            XML.pfd_mask.LatTable.FindLatInMask(lat, out lowerLat, out upperLat, out indexLower, out indexUpper);
        }


        /// <summary>
        /// Finds the values in mask closest to the value and interpolates then
        /// </summary>
        /// <param name="latIndex"></param>
        /// <param name="AlphaXAz"></param>
        /// <param name="DeltaLonEl"></param>
        /// <returns></returns>
        private double interpolateAtGivenLatitudeTable(int latIndex, double AlphaXAz, double DeltaLonEl)
        {
            double LowerAlphaXAzValue;
            double UpperAlphaXAzValue;
            int LowerAlphaXAzIndex;
            int UpperAlphaXAzIndex;

            //find by delta long or lat
            XML.pfd_mask.by_a[latIndex].AlphaXAzTable.FindLatInMask(AlphaXAz, out LowerAlphaXAzValue, out UpperAlphaXAzValue, out LowerAlphaXAzIndex, out UpperAlphaXAzIndex);


            double LowerDeltaLonElValue;
            double UpperDeltaLonElValue;
            int LowerDeltaLonElIndex;
            int UpperDeltaLonElIndex;

            //find lower delta long or lat
            XML.pfd_mask.by_a[latIndex].by_b[LowerAlphaXAzIndex].DeltaElevTable.FindLatInMask(DeltaLonEl, out LowerDeltaLonElValue, out UpperDeltaLonElValue, out LowerDeltaLonElIndex, out UpperDeltaLonElIndex);
            var tempPfd_a_b_alphaLower = XML.pfd_mask.by_a[latIndex].by_b[LowerAlphaXAzIndex].pfd[LowerDeltaLonElIndex].Value;
            var tempPfd_a_b_alphaLower2 = XML.pfd_mask.by_a[latIndex].by_b[LowerAlphaXAzIndex].pfd[UpperDeltaLonElIndex].Value;

            var pfdAtLowerB = Helper.LinearB(DeltaLonEl, LowerDeltaLonElValue, tempPfd_a_b_alphaLower,
                                     UpperDeltaLonElValue, tempPfd_a_b_alphaLower2);


            //find upper delta long or lat
            XML.pfd_mask.by_a[latIndex].by_b[UpperAlphaXAzIndex].DeltaElevTable.FindLatInMask(DeltaLonEl, out LowerDeltaLonElValue, out UpperDeltaLonElValue, out LowerDeltaLonElIndex, out UpperDeltaLonElIndex);
            var tempPfd_a_b_alphaUpper = XML.pfd_mask.by_a[latIndex].by_b[UpperAlphaXAzIndex].pfd[LowerDeltaLonElIndex].Value;
            var tempPfd_a_b_alphaUpper2 = XML.pfd_mask.by_a[latIndex].by_b[UpperAlphaXAzIndex].pfd[UpperDeltaLonElIndex].Value;

            var pfdAtUpperB = Helper.LinearB(DeltaLonEl, LowerDeltaLonElValue, tempPfd_a_b_alphaUpper,
                                       UpperDeltaLonElValue, tempPfd_a_b_alphaUpper2);

            // Bilinear result: first along c in each b row, then along b between the two row
            // results. Values outside a grid are clamped to its edge.
            return Helper.LinearB(AlphaXAz, LowerAlphaXAzValue, pfdAtLowerB, UpperAlphaXAzValue, pfdAtUpperB);
        }

        /// <summary>
        /// Gets the pfd value from the mask taking into account Latitude and "alpha", "azimuth" or "X" and "DeltaLonEl" or "DeltaLonEl"
        /// </summary>
        /// <param name="lat"></param>
        /// <param name="alpha_or_X_or_Azimuth"></param>
        /// <param name="deltaLongitude_or_elevation"></param>
        /// <returns></returns>
        public double GetPFD(double lat, double alpha_or_X_or_Azimuth, double deltaLongitude_or_elevation)
        {

            double lower_lat;
            double upper_lat;
            int lower_index;
            int upper_index;

            //first find the latitude limit group
            this.FindLatTable(lat, out lower_lat, out upper_lat, out lower_index,
                                                  out upper_index);

            //defines the list to extract the off_axis angle list
            int latMask;

            //check if is necessary to do linear or get lower or upper directly
            if ((upper_lat - lower_lat) / 2 > lat - lower_lat)
                latMask = lower_index;
            else
                latMask = upper_index;

            return this.interpolateAtGivenLatitudeTable(latMask, alpha_or_X_or_Azimuth, deltaLongitude_or_elevation);




        }

        /// <summary>
        /// find the cut off latitude. Where the mask starts to repeat its lowest value
        /// </summary>
        public (List<Tuple<double, double>>,double) FindCutOffLatitude()
        {
            //get the lowest value of the mask
            double lowestValue = double.MaxValue;
            // OrderBy is deferred, so each foreach below sorts again. Both passes see the rows in
            // ascending latitude even if by_a was reordered later.
            var rowsByLat = this.XML.pfd_mask.by_a.OrderBy(r => r.a);
            foreach (var by_a in rowsByLat)
                foreach (var by_b in by_a.by_b)
                {
                    foreach (var by_b_c in by_b.pfd)
                    {
                        if (by_b_c.Value < lowestValue)
                            lowestValue = by_b_c.Value;
                    }
                }

            //find where the lowest value repeats
            var cutoffLats = new List<Tuple<double, double>>();

            var lower = -90d;
            var upper = -90d;
            var repeatFlag = false;

            foreach (var by_a in rowsByLat)
            {
                var rowLowest = double.MaxValue;
                foreach (var by_b in by_a.by_b)
                {
                    foreach (var by_b_c in by_b.pfd)
                    {
                        if (by_b_c.Value < rowLowest)
                            rowLowest = by_b_c.Value;
                    }
                }

                //check if value is repeated
                if (repeatFlag && rowLowest > lowestValue)
                {
                    cutoffLats.Add(new Tuple<double, double>(lower,by_a.a)); //range of latitude where is low level
                    repeatFlag = false;
                }
                else if (!repeatFlag && rowLowest == lowestValue)
                {
                    // The range starts at the previous row's latitude, or at -90 if the first row
                    // already holds the minimum. So it spans from the last row above the level.
                    lower = upper;
                    repeatFlag = true;
                }

                upper = by_a.a;

            }

            // A run still open after the last row is closed at the highest latitude.
            if (repeatFlag)
                cutoffLats.Add(new Tuple<double, double>(lower, upper));

            // Returns the latitude ranges whose rows reach the mask's lowest value, together with
            // that value.
            return (cutoffLats, lowestValue);
        }

        
        /// <summary>
        /// check if table is symmetric
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        public bool IsTableSymmetric(List<double> table)
        {
            bool symmetric = true;

            if (symmetric && table.Count > 1)
            {
                for (int i = 0; i < table.Count / 2; i++)
                {
                    symmetric = (Math.Abs(table[i]) == Math.Abs(table[table.Count - 1 - i]));
                    if (!symmetric)
                        break;
                }
            }

            return symmetric;
        }
        /// <summary>
        /// Check if a specific mask table is symmetric
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        public bool IsTableSymmetric(PFDTables table)
        {
            bool flag = true;

            // Any value other than AlphaXAzTable or LatTable, including DeltaLonElTable, checks
            // every c table. The result is true only if all of them are symmetric.
            switch (table)
            {
                case PFDTables.AlphaXAzTable:
                    foreach (var by_a in this.XML.pfd_mask.by_a)
                        flag &= by_a.AlphaXAzTable.isSymetric;
                    break;
                case PFDTables.LatTable:

                    flag = this.XML.pfd_mask.LatTable.isSymetric;
                    break;

                default:
                    foreach (var by_a in this.XML.pfd_mask.by_a)
                    {
                        foreach (var by_b in by_a.by_b)
                            flag &= by_b.DeltaElevTable.isSymetric;
                    }
                    break;
            }


            return flag;
        }

        #endregion
      
    }

    #region pfd structures


    /// <summary>
    /// Defines the PFD Mask xml format
    /// </summary>
    [XmlTypeAttribute(AnonymousType = true)]
    [XmlRootAttribute(IsNullable = false, Namespace = "")]
    public class xml_PFD
    {

        public xml_PFD_head pfd_mask;

        [XmlAttributeAttribute()]
        public string sat_name;

        [XmlAttributeAttribute()]
        public int ntc_id;

    }

    /// <summary>
    /// pfd_mask Xml Header
    /// </summary>
    [XmlTypeAttribute(AnonymousType = true)]
    public class xml_PFD_head
    {
        #region Attributes

        [XmlElementAttribute("by_a")]
        public List<xml_PFD_a> by_a;

        [XmlAttributeAttribute()]
        public string c_name;

        [XmlAttributeAttribute()]
        public string b_name;

        [XmlAttributeAttribute()]
        public string a_name;

        [XmlAttributeAttribute()]
        public string type;
        /// <summary>
        /// frequency of table
        /// </summary>
        [XmlAttributeAttribute()]
        public double high_freq_mhz;
        /// <summary>
        /// frequency of table
        /// </summary>
        [XmlAttributeAttribute()]
        public double low_freq_mhz;
        /// <summary>
        /// Defines the Bandwidth, in kHz, in which the PFD was measured. Default = 40 kHz
        /// </summary>
        [XmlAttributeAttribute()]
        public double refbw_khz;
        /// <summary>
        /// Mask identification number
        /// </summary>
        [XmlAttributeAttribute()]
        public int mask_id;

        public MaskTable LatTable; //this will help to map the lat to the list

        #endregion
    }

    /// <summary>
    /// helps to help calculate o get pfd value
    /// </summary>
    [XmlTypeAttribute(AnonymousType = true)]
    public class xml_PFD_a
    {
        [XmlElementAttribute("by_b")]
        public List<xml_PFD_a_b> by_b;

        [XmlAttributeAttribute()]
        public double a;
        public MaskTable AlphaXAzTable; //this will help to map the lat to the list
    }

    /// <summary>
    ///  helps to help calculate o get pfd value
    /// </summary>
    [XmlTypeAttribute(AnonymousType = true)]
    public class xml_PFD_a_b
    {
        [XmlElementAttribute("pfd")]
        public List<xml_PFD_a_b_c> pfd;
        [XmlAttributeAttribute()]
        public double b;
        public MaskTable DeltaElevTable; //this will help to map the lat to the list
    }

    /// <summary>
    ///  helps to help calculate o get pfd value
    /// </summary>
    [XmlTypeAttribute(AnonymousType = true)]
    public class xml_PFD_a_b_c
    {
        [XmlAttributeAttribute()]
        public double c;
        [XmlTextAttribute()]
        public double Value;
    }


    #endregion

    #endregion

    #region enums

    /// <summary>
    /// Types of PFD Mask table formats. Alpha delta, X delta or delta AzEl
    /// </summary>
    public enum MaskFormatType
    {
        /// Alpha delta format
        AlphaDelta,
        /// X Delta format
        XDelta,
        /// AzEl format
        AzEl,
        /// OffAxis format
        OffAxis
    }


    /// <summary>
    /// Types of table available in the PFD table format
    /// </summary>
    public enum PFDTables
    {
        /// AlphaX Table
        AlphaXAzTable,
        /// DeltaLonEl table
        DeltaLonElTable,
        ///latitude table
        LatTable
    }
    #endregion
}
