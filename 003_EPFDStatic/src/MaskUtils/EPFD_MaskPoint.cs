/*
 * Small mask helper types: a value paired with an index, and enums naming PFD tables and mask
 * coordinate formats.
 */
namespace MaskUtils
{
    public struct MaskPoint
    {
        public double Value;
        public int Index;
    }

    public enum PFDTables
    {
        AlphaXAzTable = 0,
        DeltaLonElTable = 1,
        LatTable = 2
    }

    public enum MaskFormatType
    {
        AlphaDelta = 0,
        XDelta = 1,
        AzEl = 2,
        OffAxis = 3
    }
}
