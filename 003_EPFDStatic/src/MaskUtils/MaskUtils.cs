using System.IO;
using System.Xml.Serialization;

namespace MaskUtils {
    public static class MaskUtils {
        // Built once: a serializer with a root override makes a new assembly each time, which is
        // never unloaded.
        private static readonly XmlSerializer Serializer =
            new XmlSerializer(typeof(xml_PFD), new XmlRootAttribute("satellite_system"));

        /// <summary>
        /// Reads a mask XML. XML lists are sorted into <see cref="MaskTable" />s for interpolation.
        /// </summary>
        public static MaskPFD ReadPFDMaskFile(string file) {
            var pfd = new MaskPFD();
            using (var reader = new StreamReader(file)) {
                pfd.XML = (xml_PFD) Serializer.Deserialize(reader);
            }

            pfd.maskID = pfd.XML.pfd_mask.mask_id;
            // A missing refbw_khz attribute deserializes as 0, so 0 falls back to 40.
            pfd.refBW = pfd.XML.pfd_mask.refbw_khz != 0 ? pfd.XML.pfd_mask.refbw_khz : 40;

            // Any other b_name leaves type at its default value.
            switch (pfd.XML.pfd_mask.b_name) {
                case "alpha":
                    pfd.type = MaskFormatType.AlphaDelta;
                    break;
                case "X":
                    pfd.type = MaskFormatType.XDelta;
                    break;
                case "azimuth":
                    pfd.type = MaskFormatType.AzEl;
                    break;
            }

            // Each Build call reorders its XML list, keeping list positions aligned with table
            // indices. GetPFD and GetMinStepSize need these tables.
            pfd.XML.pfd_mask.LatTable = MaskTable.Build(pfd.XML.pfd_mask.by_a, x => x.a);
            foreach (var by_a in pfd.XML.pfd_mask.by_a) {
                by_a.AlphaXAzTable       = MaskTable.Build(by_a.by_b, x => x.b);
                foreach (var by_b in by_a.by_b) by_b.DeltaElevTable = MaskTable.Build(by_b.pfd, x => x.c);
            }

            return pfd;
        }
    }
}
