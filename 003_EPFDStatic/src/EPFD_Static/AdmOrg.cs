/*
 * Pairs an administration code with an optional organisation code and gives the combined display
 * name used by the station lists. The constructor stores an empty Org when the organisation is
 * empty or equal to the administration. Equality treats every instance with an empty Adm as one
 * value, and hashing matches that. Ordering looks at Adm only.
 */
using System;
using System.Collections.Generic;

namespace EPFD_Static
{
    public class AdmOrg : IEquatable<AdmOrg>, IComparable<AdmOrg>
    {
        public string Adm { get; set; }
        public string Org { get; set; }
        /// <summary>
        /// For example ("F", "ABC") gives "F/ABC", while ("F", "") or ("F", "F") gives "F".
        /// </summary>
        public string Name => string.IsNullOrEmpty(Org) ? Adm : Adm + "/" + Org;

        public AdmOrg(string adm, string org)
        {
            Adm = adm;
            // The org == adm test runs before trimming, so ("F", "F") stores an empty Org and then
            // equals ("F", "").
            if (!string.IsNullOrEmpty(org) && adm != org)
                Org = org.Trim();
            else
                Org = string.Empty;
        }
        /// <summary>
        /// True for a null or empty Adm whatever Org holds.
        /// </summary>
        public bool IsNull => string.IsNullOrEmpty(Adm);

        public override bool Equals(object obj)
        {
            // Any two instances with empty Adm count as equal even if Org differs, and share one
            // hash code.
            if (obj != null && string.IsNullOrEmpty(Adm) && string.IsNullOrEmpty((obj as AdmOrg).Adm))
                return true;
            return Equals(obj as AdmOrg);
        }

        public bool Equals(AdmOrg other)
        {
            if (other != null && string.IsNullOrEmpty(Adm) && string.IsNullOrEmpty(other.Adm))
                return true;
            return other != null &&
                   Adm == other.Adm &&
                   Org == other.Org;
        }

        public override int GetHashCode()
        {
            var hashCode = -1832387488;
            // Every empty-Adm instance gets this same seed, which keeps the hash consistent with
            // Equals treating them as equal.
            if (IsNull) return hashCode;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Adm);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Org);
            return hashCode;
        }

        /// <summary>
        /// Compares Adm alone, so two instances with the same Adm and different Org compare as 0
        /// but are not equal.
        /// </summary>
        public int CompareTo(AdmOrg other) => string.Compare(Adm, other.Adm);

        /// <summary>
        /// EqualityComparer.Default handles null on either side before calling Equals(AdmOrg).
        /// </summary>
        public static bool operator ==(AdmOrg left, AdmOrg right) => EqualityComparer<AdmOrg>.Default.Equals(left, right);

        public static bool operator !=(AdmOrg left, AdmOrg right) => !(left == right);
    }
}
