/*
 * Holds one orbit's radius, inclination, circular and HEO flags and cut-off latitude data, with
 * value equality over all six fields so that equal geometries match as dictionary or set keys;
 * IsNearCircular classifies an orbit from its apogee and perigee altitudes.
 */
using System;
using System.Collections.Generic;

namespace EPFD_Static
{
  public class OrbitGeometry : IEquatable<OrbitGeometry>
  {
    public const double HeoApogeeAltitudeKm = 18000;
    public const double CircularEccentricity = 0.10;

    public double Radius;
    public double Inclination;
    public bool IsCircular;
    public bool IsHeo;
    public double CutOffLat;
    public int CutOffFlag;

    /// <summary>
    /// Returns true when (apogee − perigee) / (apogee + perigee + 2·6378.15) is below 0.10; e.g.
    /// 1200 and 800 km give 400 / 14756.3 ≈ 0.027, so true.
    /// </summary>
    public static bool IsNearCircular(double apogeeKm, double perigeeKm)
    {
      return Math.Abs(apogeeKm - perigeeKm) / (apogeeKm + perigeeKm + 2 * 6378.15) < CircularEccentricity;
    }

    public override bool Equals(object obj)
    {
      return Equals(obj as OrbitGeometry);
    }

    /// <summary>
    /// Doubles are compared exactly, so values that differ only by rounding are unequal;
    /// GetHashCode mixes the same six fields, so equal objects always get equal hashes.
    /// </summary>
    public bool Equals(OrbitGeometry other)
    {
      return other != null &&
             Radius == other.Radius &&
             Inclination == other.Inclination &&
             CutOffLat == other.CutOffLat &&
             CutOffFlag == other.CutOffFlag &&
             IsCircular == other.IsCircular &&
             IsHeo == other.IsHeo;
    }

    public override int GetHashCode()
    {
      var hashCode = -1867515186;
      hashCode = hashCode * -1521134295 + Radius.GetHashCode();
      hashCode = hashCode * -1521134295 + Inclination.GetHashCode();
      hashCode = hashCode * -1521134295 + IsCircular.GetHashCode();
      hashCode = hashCode * -1521134295 + IsHeo.GetHashCode();
      hashCode = hashCode * -1521134295 + CutOffLat.GetHashCode();
      hashCode = hashCode * -1521134295 + CutOffFlag.GetHashCode();
      return hashCode;
    }

    public static bool operator ==(OrbitGeometry left, OrbitGeometry right)
    {
      return EqualityComparer<OrbitGeometry>.Default.Equals(left, right);
    }

    public static bool operator !=(OrbitGeometry left, OrbitGeometry right)
    {
      return !(left == right);
    }
  }
}
