/*
 * Converts angles between degrees and radians by multiplying by π/180 or 180/π; the float versions
 * compute in double and cast back, so 180f.toRad() gives about 3.14159f.
 */
namespace ExtensionMethods
{
    public static partial class ExtensionMethods
    {
        public static float toRad(this float deg)
        {
            return (float)(deg * 0.01745329252);
        }
        public static float toDeg(this float rad)
        {
            return (float)(rad * 57.2957795129);
        }
        public static double toRad(this double deg)
        {
            return deg * 0.01745329252;
        }
        public static double toDeg(this double rad)
        {
            return rad * 57.2957795129;
        }
    }
}
