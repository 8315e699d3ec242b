namespace EPFD_Static
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class NcoLatRange : IEquatable<NcoLatRange>, IComparable<NcoLatRange>
    {
        public float LatFr;
        public float LatTo;
        public int Nco;

        /// <summary>
        /// Orders by lower latitude only, so ranges sharing LatFr keep no defined relative order
        /// after Sort.
        /// </summary>
        public int CompareTo(NcoLatRange other)
        {
            if (other == null)
                return 1;

            return this.LatFr.CompareTo(other.LatFr);
        }

        public bool Equals(NcoLatRange other)
        {
            if (other == null)
                return false;

            return this.LatFr == other.LatFr && this.LatTo == other.LatTo && this.Nco == other.Nco;
        }
    }

    /// <summary>
    /// Per-latitude co-frequency counts looked up from inclusive latitude bands.
    /// </summary>
    public class Nco
    {
        private List<NcoLatRange> ranges;
        private float minLat = 90;
        private float maxLat = -90;

        private NcoLatRange last = null;

        public Nco()
        {
            ranges = new List<NcoLatRange>();
        }

        public void Add(float min, float max, int nco)
        {
            ranges.Add(new NcoLatRange { LatFr = min, LatTo = max, Nco = nco });

            //Do not add the NCO=0 since this causes a problem with split ranges
            if (nco > 0 && minLat > min)
                minLat = min;

            if (nco > 0 && maxLat < max)
                maxLat = max;

            //sort ranges to start with minimum
            ranges.Sort();
        }

        /// <summary>
        /// Bands are inclusive at both ends, so a latitude on a shared boundary returns the band
        /// first in sorted order.
        /// </summary>
        public int Value(float lat)
        {
            //We'll use the last coordinate set almost everytime; a latitude on its lower boundary
            //may belong to an earlier band, so that one is looked up
            if (last != null && last.LatFr < lat && last.LatTo >= lat)
                return last.Nco;

            // Linear scan over the sorted list; the cached band avoids it for runs of nearby
            // latitudes.
            var exists = ranges.FirstOrDefault(r => r.LatFr <= lat && r.LatTo >= lat);

            if (exists != null)
            {
                last = exists;
                return last.Nco;
            }

            //0 means between LAT limits
            return 0;
        }
    }

    public class Ngso
    {
        public bool Select { get; set; }
        public int NoticeID { get; set; }
        public string SatName { get; set; }
        public DateTime? NoticeDRcv { get; set; }
        public string NtfRsn { get; set; }
        /// <summary>
        /// Throws if AdmOrg has not been set.
        /// </summary>
        public string Adm
        {
            get { return this.AdmOrg.Name; }
        }

        internal AdmOrg AdmOrg { get; set; }

        internal List<Freq> Freqs { get; set; }

        public string StAff { get; set; }

        internal DateTime? DProtInc { get; set; }

        public Ngso()
        {
            Freqs = new List<Freq>();
        }
    }
}
