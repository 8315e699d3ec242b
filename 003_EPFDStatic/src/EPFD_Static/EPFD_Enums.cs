/*
 * Enumerations for EPFD limit status codes, NGSO exclusion methods and the severity levels that
 * the data readers return.
 */
namespace EPFD_Static
{
    public enum EPFDLimitsStatus
    {
        OK = 0,
        EPFD_WC_UNKNOWN = 1,
        EPFD_EC_UNKNOWN = -1,
        EPFD_EC_STNCLS = -4,
        EPFD_EC_XML = -3,
        EPFD_EC_MASK_XML = -2,
    }

    public enum ExclusionMethod
    {
        EarthBasedAlpha = 0,
        SpaceStationBased = 1,
        None = 2,
    }

    public enum ValidationFlags
    {
        /// <summary>
        /// ValidationFlags values are not ordered by severity: Ok is 3 while Fatal is 1, so compare
        /// members by name rather than by number.
        /// </summary>
        CanContinue = 0,
        Fatal = 1,
        Warning = 2,
        Ok = 3,
    }

}
