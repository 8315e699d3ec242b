/*
 * Evaluates an off-axis antenna gain pattern in dBi from an off-boresight angle phi in degrees and
 * a peak gain gmax. A linear factor derived from gmax picks one of three envelope families and
 * fixes the main-lobe and shoulder breakpoints. The branch ladder then returns the gain for the
 * segment that phi falls in. Input that reaches no branch returns NaN; this includes negative phi,
 * phi above 180, and a factor under 20 once phi is past the main lobe.
 */
namespace EPFD_Static
{
    using OfficeOpenXml;
    using System;

    public static class Antennas
    {
        public static double APERR_020V01(double phi, double gmax, double freqGhz)
        {
            // Linear factor, for example gmax = 47.7 gives 10^(0.05*40) = 100, which takes the
            // else branch below (breakpoint 95/100 = 0.95, knee 33.1).
            var X74 = Math.Pow(10, 0.05 * (gmax - 7.7));
            var X75 = 1 / X74;

            double X663 = double.NaN;
            double X664 = double.NaN;

            if (X74 > 100)
            {
                X663 = 15.85 * Math.Pow(X74, -0.6);
                X664 = 34.1;
            }
            else
            {
                X663 = 95 * X75;
                X664 = 33.1;
            }
            // Gain at the shoulder; for the 47.7 example 29 - 25*log10(0.95) is about 29.56, so
            // the main lobe ends near 0.2*sqrt(18.14), about 0.85 degrees.
            var X665 = (29 - (25 * Math.Log10(X663)));
            var X666 = 20 * X75 * Math.Sqrt(gmax - X665);
            double X676 = double.NaN;

            // Exactly zero returns the peak, because the main-lobe test starts strictly above
            // zero.
            if (phi == 0)
            {
                X676 = gmax;
            }
            else if (phi > 0 && phi < X666)
            {
                X676 = gmax - (0.0025 * Math.Pow(X74 * phi, 2));
            }
            else if (phi >= X666 && phi < X663)
            {
                X676 = X665;
            }
            else if (X74 > 100)
            {
                if (phi >= X663 && phi < 10)
                {
                    X676 = 29 - (25 * Math.Log10(phi));
                }
                else if (phi >= 10 && phi < X664)
                {
                    X676 = 34 - (30 * Math.Log10(phi));
                }
                else if (phi >= X664 && phi < 80)
                {
                    X676 = -12;
                }
                else if (phi >= 80 && phi < 120)
                {
                    X676 = -7;
                }
                else if (phi >= 120 && phi <= 180)
                {
                    X676 = -12;
                }
            }
            else if (X74 > 25 && X74 <= 100)
            {
                if (phi >= X663 && phi <= X664)
                {
                    X676 = 29 - (25 * Math.Log10(phi));
                }
                else if (phi > X664 && phi <= 80)
                {
                    X676 = -9;
                }
                else if (phi > 80 && phi <= 120)
                {
                    X676 = -4;
                }
                else if (phi > 120 && phi <= 180)
                {
                    X676 = -9;
                }
            }
            else if (X74 >= 20 && X74 <= 25)
            {
                if (phi >= X663 && phi < X664)
                {
                    X676 = 29 - (25 * Math.Log10(phi));
                }
                else if (phi >= X664 && phi <= 80)
                {
                    X676 = -9;
                }
                else if (phi > 80 && phi <= 180)
                {
                    X676 = -5;
                }
            }

            return X676;
        }
    }
}
