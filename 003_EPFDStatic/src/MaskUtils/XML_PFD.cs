/*
 * Models the mask XML for XmlSerializer. The root names the satellite, pfd_mask carries the axis
 * names and band data, and the nesting by_a (attribute a), by_b (attribute b) and pfd (attribute
 * c, PFD level as element text) forms the table. The MaskTable fields are filled after reading,
 * from the sorted lists.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MaskUtils {
    // ReSharper disable once InconsistentNaming
    [XmlType(AnonymousType = true)]
    [XmlRoot(IsNullable = false, Namespace = "")]
    public class xml_PFD {
        public              xml_PFD_head pfd_mask;
        [XmlAttribute] public string     sat_name;

        [XmlAttribute] public int ntc_id;
    }

    // ReSharper disable once InconsistentNaming
    [XmlType(AnonymousType = true)]
    public class xml_PFD_head {
        [XmlElement("by_a")] public List<xml_PFD_a> by_a;

        [XmlAttribute] public string c_name;
        /// <summary>
        /// ReadPFDMaskFile maps "alpha", "X" and "azimuth" to MaskFormatType; any other value
        /// leaves the type at its default.
        /// </summary>
        [XmlAttribute] public string b_name;
        [XmlAttribute] public string a_name;

        [XmlAttribute] public string type;
        [XmlAttribute] public double high_freq_mhz;
        [XmlAttribute] public double low_freq_mhz;

        /// <summary>
        /// A missing or zero value makes the reader fall back to 40.
        /// </summary>
        [XmlAttribute] public double refbw_khz;
        [XmlAttribute] public int    mask_id;
        public MaskTable             LatTable;
    }

    // ReSharper disable once InconsistentNaming
    [XmlType(AnonymousType = true)]
    public class xml_PFD_a {
        [XmlElement("by_b")] public List<xml_PFD_a_b> by_b;

        [XmlAttribute]  public double a;
        public              MaskTable AlphaXAzTable;
    }

    // ReSharper disable once InconsistentNaming
    [XmlType(AnonymousType = true)]
    public class xml_PFD_a_b {
        [XmlElement("pfd")] public List<xml_PFD_a_b_c> pfd;

        [XmlAttribute] public double b;
        public         MaskTable DeltaElevTable;
    }

    // ReSharper disable once InconsistentNaming
    [XmlType(AnonymousType = true)]
    public class xml_PFD_a_b_c {
        [XmlAttribute] public double c;
        /// <summary>
        /// The element's text is the PFD level at coordinate c; MaskPFD reads this for
        /// interpolation and for the min/max scans.
        /// </summary>
        [XmlText]      public double Value;
    }
}
