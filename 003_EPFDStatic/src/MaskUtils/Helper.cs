namespace MaskUtils {
    public static class Helper {
        /// <summary>
        /// Linear interpolation between (x1, f1) and (x2, f2), clamped to the end values outside
        /// [x1, x2]; equal x values give f1.
        /// </summary>
        public static double ClampedLinear(double x, double x1, double f1, double x2, double f2) {
            if (x < x1) return f1;
            if (x > x2) return f2;
            if (x1 - x2 == 0) return f1;
            return f1 + (x - x1) * (f2 - f1) / (x2 - x1);
        }
    }
}
