/*
 * Runs EPFD examinations for one incoming network against existing stations and networks, and
 * writes the findings to an Access database, an Excel workbook and Word documents. Start97A reads
 * the incoming groups from the SRS database and matches them against a fixed 9.7A limit table and
 * the explicit non-GSO assignments in the overlapping bands. Start97B needs Populate first,
 * because Populate fills the private common, orbit, frequency, limit, mask and exam fields that
 * FreqOverlap and StartS1714 read. StartS1714 then runs one S.1714 geometry case per station,
 * frequency, exam, mask and orbit geometry. Each case method fills a result object in radians and
 * converts angles to degrees only at its end, before the mask lookup. Res97A and Res97B carry the
 * outcomes to the table, sheet and document writers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using ExtensionMethods;
using MaskUtils;
using Microsoft.Win32;
using Novacode;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using radprop;
using ExcZoneMethod = EPFD_Static.ExclusionMethod;
using Border = Novacode.Border;

namespace EPFD_Static
{
    public class Scenario
    {
        /// <summary>
        ///     List of source mask files taken from EXAM.mdb
        /// </summary>
        public Dictionary<int, MaskData> MaskFiles;

        /// <summary>
        /// Result of Start97A: the existing non-GSO notices found, their affected groups and
        /// administrations. Start97A replaces it with a new object on each run, and the 97A table
        /// writers read it.
        /// </summary>
        public Result97A Res97A;

        /// <summary>
        ///     Results
        /// </summary>
        public Result97B Res97B;

        /// <summary>
        /// Set by Start97B. When true, the coordination tables use provision code 9.41 instead of
        /// 9.7B, WriteProvn adds no rows for groups without overlap, and GenerateDocuments picks
        /// the CR/E document.
        /// </summary>
        private bool _is941;
        /// <summary>
        /// Publication references of the incoming groups, each kept once. FreqOverlap builds the
        /// list and WriteCREDocument joins it into the [SS] cell, one reference per line.
        /// </summary>
        private List<string> _ssList;
        /// <summary>
        /// Worksheet names handed out by GetWsName during one StartS1714 run. ClearWorkSheetNames
        /// resets the list, so names only need to be unique within one workbook.
        /// </summary>
        private List<string> worksheetNames;
        /// <summary>
        ///     Form reference
        /// </summary>
        private MainWindow main;

        /// <summary>
        ///     EXAM.mdb NGSO data
        /// </summary>
        private NGCommon common;

        /// <summary>
        /// Orbits read in ReadNGSOData. Cut-off latitudes (MinLatNh, MinLatSh) are added to them
        /// there, and StartS1714 builds orbit geometries from them.
        /// </summary>
        private NGOrbits orbits;
        /// <summary>
        /// Frequency data read in ReadNGSOData and passed on to the limit, mask and exam readers
        /// that follow it.
        /// </summary>
        private NGFreqs freqs;
        /// <summary>
        /// Masks read in ReadNGSOData. CheckPfdMasks inspects their formats, and StartS1714 looks
        /// them up by MaskID.
        /// </summary>
        private NGMasks masks;
        /// <summary>
        /// Limits read from LimitsDb. FreqOverlap takes the band edges of the EPFD_97B entries as
        /// the bands that an incoming group must overlap.
        /// </summary>
        private NGLimits limits;
        /// <summary>
        /// Exams that pair limits with mask IDs. StartS1714 evaluates only the EPFD_97B ones.
        /// </summary>
        private NgExams exams;

        /// <summary>
        /// Case 1 with an alpha/delta-longitude mask. The non-GSO satellite is placed where the
        /// station's line of sight to the GSO satellite reaches radius NGradius, and the mask is
        /// read at that sub-satellite latitude, the angle alpha at the station and the delta
        /// longitude. All angles stay in radians until the toDeg block near the end, and every
        /// intermediate value is stored on r.
        /// </summary>
        private void Case1Rev0AlphaDelta(S1714Rev0Result r, MaskData m)
        {
            r.Type = "Case 1 - AlphaDelta";
            // Radii in km: Earth radius here, GSO orbit radius below. NGradius must use the same
            // unit; StartS1714 builds it by adding this same Earth radius to the orbit's minimum
            // operating height.
            var EarthRad = 6378.15;
            var gsoRad = 42164d;
            var longnom = r.Station.LongNom.toRad();
            var longsatt = r.Station.LonDeg.toRad();
            var latsatt = r.Station.LatDeg.toRad();
            // The GSO inclination serves as the latitude of the GSO point and takes the station's
            // hemisphere. For example, a station at -30° with a 2° inclination uses -2°.
            var is1 = r.Station.Inclination.toRad();
            if (latsatt < 0)
                is1 *= -1;
            var is1NG = r.NgInclination.toRad();

            // Positive when the GSO nominal longitude lies east of the station. For example,
            // nominal 10° and station 5° give +5° (held in radians here). Its sign later fixes the
            // sign of DLongEStoNGSO.
            r.DLongEStoGSO = (longnom - longsatt);
            // Central angle between the station and the GSO point at latitude is1, from the
            // spherical law of cosines. A station on the equator under a zero-inclination
            // satellite gives cos = 1, so the angle is 0.
            r.GammaAngleEStoGSO = Math.Acos(Math.Sin(latsatt) * Math.Sin(is1) +
                                Math.Cos(latsatt) * Math.Cos(is1) * Math.Cos(r.DLongEStoGSO));
            // Slant range from the plane triangle Earth centre, station and satellite. With a
            // central angle of 0 it is 42164 - 6378.15 = 35785.85 km.
            r.SlantRangeEStoGSO = Math.Sqrt(EarthRad * EarthRad + gsoRad * gsoRad - 2 * EarthRad * gsoRad * Math.Cos(r.GammaAngleEStoGSO));
            // Elevation from the same triangle. With a central angle of 0, sin is 0, and acos(0)
            // gives 90°: the satellite is overhead.
            r.ElevEStoGSO = Math.Acos((gsoRad / r.SlantRangeEStoGSO) * Math.Sin(r.GammaAngleEStoGSO));

            // First azimuth from the spherical sine rule; both branches below overwrite it. With a
            // central angle of 0 the quotient is 0/0 and the azimuth is NaN.
            r.AzEStoGSO = (Math.Asin(Math.Cos(is1) *
                               Math.Sin(r.DLongEStoGSO) /
                               Math.Sin(r.GammaAngleEStoGSO)));

            // Only a southern station with a nonzero longitude difference keeps the plain asin
            // value. A southern station at exactly zero difference falls to the else branch, and
            // so do all northern stations.
            if (r.DLongEStoGSO > 0 && latsatt < 0 ||
                r.DLongEStoGSO < 0 && latsatt < 0)
            {
                // Case B
                r.AzEStoGSO = (Math.Asin(Math.Cos(is1) *
                                      Math.Sin(r.DLongEStoGSO) /
                                      Math.Sin(r.GammaAngleEStoGSO)));
            }
            else
            {
                // pi minus asin gives the azimuth for northern stations. For example, a station
                // with the satellite on its meridian has asin(0) = 0, so the azimuth is pi, i.e.
                // 180°, due south.
                r.AzEStoGSO = ((Math.PI - Math.Asin(Math.Cos(is1) *
                                 Math.Sin(r.DLongEStoGSO) /
                                 Math.Sin(r.GammaAngleEStoGSO))));
            }

            // Central angle from the station to the point where its line of sight at elevation
            // ElevEStoGSO reaches radius NGradius. At 90° elevation the cosine is 0 and acos(0) is
            // 90°, so the angle is 0 and the point lies straight above the station.
            r.GammaAngleEStoNGSO = (Math.Acos((EarthRad / r.NGradius) *
                                 Math.Cos(r.ElevEStoGSO))) - r.ElevEStoGSO;

            // VLA lat NG Orbit
            if (latsatt > 0)
            {
                // Latitude reached by moving the central angle from the station along azimuth
                // AzEStoGSO. The spherical law of cosines gives the colatitude, and pi/2 minus it
                // gives latitude.
                r.SSPLat = ((Math.PI / 2) - Math.Acos(Math.Cos((Math.PI / 2) - latsatt) *
                                                    Math.Cos(r.GammaAngleEStoNGSO) +
                                                    Math.Sin((Math.PI / 2) - latsatt) *
                                                    Math.Sin(r.GammaAngleEStoNGSO) *
                                                    Math.Cos(r.AzEStoGSO)));
            }
            else
            {
                // Southern mirror of the formula. Colatitude is measured from the south pole, pi
                // minus the azimuth is used, and the result is negated to give a southern
                // latitude.
                r.SSPLat = (-1) * ((Math.PI / 2) -
                          Math.Acos(Math.Cos((Math.PI / 2) + latsatt) *
                                    Math.Cos(r.GammaAngleEStoNGSO) +
                                    Math.Sin((Math.PI / 2) + latsatt) *
                                    Math.Sin(r.GammaAngleEStoNGSO) *
                                    Math.Cos(Math.PI - r.AzEStoGSO)));
            }

            // Longitude difference from the station to the sub-satellite point, from the spherical
            // law of cosines solved for the longitude angle. Acos returns 0 to pi, so the sign is
            // supplied next.
            r.DLongEStoNGSO = (Math.Acos((Math.Cos(r.GammaAngleEStoNGSO) - Math.Sin(latsatt) *
                                      Math.Sin(r.SSPLat)) /
                                     (Math.Cos(latsatt) *
                                      Math.Cos(r.SSPLat))));

            // Puts the non-GSO point on the same side as the GSO satellite: a negative
            // station-to-GSO difference makes this difference negative too.
            if (r.DLongEStoGSO < 0)
                r.DLongEStoNGSO = -1 * r.DLongEStoNGSO;

            // Sub-satellite longitude in radians. deltaLong below is measured from the GSO nominal
            // longitude to this value.
            r.SSPLon = longsatt + r.DLongEStoNGSO;
            // GSO reference point fixed at latitude and longitude 0. These values are in degrees
            // and pass through toRad where they are used.
            r.GSORefLat = 0;
            r.GSORefLon = 0;
            r.Xe = EarthRad * Math.Cos(latsatt) * Math.Cos((r.GSORefLon).toRad());
            r.Ye = EarthRad * Math.Cos(latsatt) * Math.Sin((r.GSORefLon).toRad());
            r.Ze = EarthRad * Math.Sin(latsatt);
            // GSO reference point in Earth-centred Cartesian coordinates at the 42164 km radius.
            r.X = gsoRad * Math.Cos((r.GSORefLat).toRad()) * Math.Cos((r.GSORefLon).toRad());
            r.Y = gsoRad * Math.Cos((r.GSORefLat).toRad()) * Math.Sin((r.GSORefLon).toRad());
            r.Z = gsoRad * Math.Sin((r.GSORefLat).toRad());

            // Non-GSO point at radius NGradius and latitude SSPLat, in the same Cartesian frame as
            // the two points above.
            r.Xn = r.NGradius * Math.Cos(r.SSPLat) * Math.Cos((r.GSORefLon).toRad());
            r.Yn = r.NGradius * Math.Cos(r.SSPLat) * Math.Sin((r.GSORefLon).toRad());
            r.Zn = r.NGradius * Math.Sin(r.SSPLat);
            // Three straight-line distances follow: station to GSO point, station to non-GSO
            // point, and GSO point to non-GSO point. They are the sides of the triangle from which
            // Alphai is taken.
            r.vVLAtoGSOarc =
                Math.Sqrt((r.X - r.Xe) * (r.X - r.Xe) +
                          (r.Y - r.Ye) * (r.Y - r.Ye) +
                          (r.Z - r.Ze) * (r.Z - r.Ze));
            r.vVLAtoNonGSO =
                Math.Sqrt((r.Xn - r.Xe) * (r.Xn - r.Xe) +
                          (r.Yn - r.Ye) * (r.Yn - r.Ye) +
                          (r.Zn - r.Ze) * (r.Zn - r.Ze));
            r.vGSOArctoNonGSO =
                Math.Sqrt((r.Xn - r.X) * (r.Xn - r.X) +
                          (r.Yn - r.Y) * (r.Yn - r.Y) +
                          (r.Zn - r.Z) * (r.Zn - r.Z));

            // Angle at the station between the GSO and non-GSO points, from the law of cosines
            // acos((a²+b²-c²)/(2ab)). For example, a = b = c = 1 gives acos(0.5) = 60°. Acos keeps
            // the result within 0–180°.
            r.Alphai = (Math.Acos((r.vVLAtoGSOarc * r.vVLAtoGSOarc +
                                r.vVLAtoNonGSO * r.vVLAtoNonGSO -
                                r.vGSOArctoNonGSO * r.vGSOArctoNonGSO) /
                               (2 *
                                r.vVLAtoGSOarc * r.vVLAtoNonGSO))).toDeg();

            // Delta longitude in degrees: GSO nominal longitude minus sub-satellite longitude,
            // both still in radians before the conversion. For example, 10° and 12° give -2°.
            r.deltaLong = ((longnom - r.SSPLon).toDeg());

            // From here on, the stored angles switch to degrees. Every trigonometric use of them
            // comes before this block, so moving a conversion earlier would corrupt the later
            // formulas.
            r.SSPLat = r.SSPLat.toDeg();
            r.SSPLon = r.SSPLon.toDeg();
            r.DLongEStoGSO = r.DLongEStoGSO.toDeg();
            r.DLongEStoNGSO = r.DLongEStoNGSO.toDeg();
            r.GammaAngleEStoGSO = r.GammaAngleEStoGSO.toDeg();
            r.GammaAngleEStoNGSO = r.GammaAngleEStoNGSO.toDeg();

            r.AzEStoGSO = r.AzEStoGSO.toDeg();
            r.ElevEStoGSO = r.ElevEStoGSO.toDeg();
            // GSOLat holds the hemisphere-signed inclination in degrees, not the latitude of the
            // satellite itself.
            r.GSOLat = is1.toDeg();

            // Mask lookup with latitude, alpha and delta longitude, all in degrees, in the order
            // this mask format takes them.
            r.PFD = m.PFD.GetPFD(r.SSPLat, r.Alphai, r.deltaLong);

            // When the mask gives no reference bandwidth, the mask bandwidth is taken as 40 kHz.
            if (m.RefBW == null)
            {
                // With no reference bandwidth on the mask, 40 is used, which makes the correction
                // below 10·log10(RefBW/40).
                r.MaskBW = 40;
            }
            else r.MaskBW = m.RefBW.Value;

            // Bandwidth correction in dB from the mask bandwidth to the limit's reference
            // bandwidth. For example, RefBW 1000 and MaskBW 40 add 10·log10(25) ≈ 13.98 dB; equal
            // bandwidths add 0.
            r.EPFD = r.PFD + 10 * Math.Log10(r.RefBW / r.MaskBW);
            // Positive when the EPFD is above the threshold. StartS1714 records this value per
            // station and group, and worst-case output orders by it.
            r.Excess = r.EPFD - r.Threshold;
        }

        /// <summary>
        /// Case 2 with an azimuth/elevation mask. The station points at the edge of the exclusion
        /// zone above the GSO arc, and the non-GSO satellite is placed on that pointing line at
        /// NGradius. The PFD is read at the azimuth and elevation of the station as seen in the
        /// satellite's orbit frame. The EPFD then gets the antenna's relative gain at the offset
        /// between the edge and the true GSO direction.
        /// </summary>
        private void Case2Rev0AzEl(S1714Rev0Result r, MaskData m)
        {
            r.Type = "Case 2 - AzEl";
            var EarthRad = 6378.15;
            var gsoRad = 42164d;
            var longnom = r.Station.LongNom.toRad();
            var longsatt = r.Station.LonDeg.toRad();
            var latsatt = r.Station.LatDeg.toRad();
            // Same hemisphere sign rule for the GSO inclination as in Case1Rev0AlphaDelta.
            var is1 = r.Station.Inclination.toRad();
            if (latsatt < 0)
                is1 *= -1;
            // Non-GSO inclination, used only by the orbit-frame rotation further down.
            var is1NG = r.NgInclination.toRad();

            // Station-to-GSO longitude difference; its sign decides the azimuth branch and the
            // sign of the non-GSO longitude step.
            r.DLongEStoGSO = (longnom - longsatt);
            r.GammaAngleEStoGSO = Math.Acos(Math.Sin(latsatt) * Math.Sin(is1) +
                                    Math.Cos(latsatt) * Math.Cos(is1) * Math.Cos(r.DLongEStoGSO));

            r.SlantRangeEStoGSO = Math.Sqrt(EarthRad * EarthRad + gsoRad * gsoRad - 2 * EarthRad * gsoRad * Math.Cos(r.GammaAngleEStoGSO));
            r.ElevEStoGSO = Math.Acos((gsoRad / r.SlantRangeEStoGSO) * Math.Sin(r.GammaAngleEStoGSO));

            // Central angle to the GSO arc point on the equator, ignoring inclination: cos γ0 =
            // cos(lat)·cos(dlong). For example, a station at 40° latitude with a longitude
            // difference of 0 gives γ0 = 40°.
            r.Gamma0 = Math.Acos(Math.Cos(latsatt) * Math.Cos(r.DLongEStoGSO));
            // Slant range to that equatorial arc point, from the same triangle as the slant range
            // to the GSO satellite.
            r.SlantRange0 = Math.Sqrt(EarthRad * EarthRad + gsoRad * gsoRad - 2 * EarthRad * gsoRad * Math.Cos(r.Gamma0));
            // Elevation of the equatorial arc point, which is the base for the edge of the
            // exclusion zone.
            r.Elevation0 = Math.Acos((gsoRad / r.SlantRange0) * Math.Sin(r.Gamma0));

            // Edge elevation: arc elevation raised by the exclusion zone, which is given in
            // degrees. For example, 30° plus a 10° zone gives 40°.
            r.ElevationEdge = (r.Elevation0 + r.ExclusionZone.toRad());

            // Off-boresight angle in degrees between the edge direction and the actual GSO
            // elevation, measured in elevation only. For example, an edge at 40° with the GSO at
            // 31° gives 9°.
            r.OffBoreAngle = Math.Abs(r.ElevationEdge - r.ElevEStoGSO).toDeg();

            // Antenna gain at that off-axis angle, from the maximum gain and the frequency stored
            // by StartS1714. It enters the EPFD only as Gain minus MaxGain.
            r.Gain = Antennas.APERR_020V01(Math.Abs(r.OffBoreAngle), r.MaxGain, r.FreqGhz);

            // First azimuth from the sine rule; both branches below overwrite it.
            r.AzEStoGSO = (Math.Asin(Math.Cos(is1) *
                               Math.Sin(r.DLongEStoGSO) /
                               Math.Sin(r.GammaAngleEStoGSO)));

            // Same azimuth rule as the other cases: asin for a southern station with a nonzero
            // longitude difference, pi minus asin otherwise.
            if (r.DLongEStoGSO > 0 && latsatt < 0 ||
                r.DLongEStoGSO < 0 && latsatt < 0)
            {
                // Case B
                r.AzEStoGSO = (Math.Asin(Math.Cos(is1) *
                                      Math.Sin(r.DLongEStoGSO) /
                                      Math.Sin(r.GammaAngleEStoGSO)));
            }
            else
            {
                r.AzEStoGSO = (Math.PI - Math.Asin(Math.Cos(is1) *
                               Math.Sin(r.DLongEStoGSO) /
                               Math.Sin(r.GammaAngleEStoGSO)));
            }

            // Central angle to the non-GSO point along the edge-pointing direction (elevation
            // ElevationEdge), not along the line to the GSO satellite.
            r.GammaAngleEStoNGSO = (Math.Acos((EarthRad / r.NGradius) *
                                 Math.Cos(r.ElevationEdge))) - r.ElevationEdge;

            // VLA lat NG Orbit
            if (latsatt > 0)
            {
                // Northern latitude of the non-GSO point reached along azimuth AzEStoGSO over that
                // central angle.
                r.SSPLat = ((Math.PI / 2) - Math.Acos(Math.Cos((Math.PI / 2) - latsatt) *
                                                    Math.Cos(r.GammaAngleEStoNGSO) +
                                                    Math.Sin((Math.PI / 2) - latsatt) *
                                                    Math.Sin(r.GammaAngleEStoNGSO) *
                                                    Math.Cos(r.AzEStoGSO)));
            }
            else
            {
                // Southern mirror of the latitude formula, negated at the end.
                r.SSPLat = (-1) * ((Math.PI / 2) -
                          Math.Acos(Math.Cos((Math.PI / 2) + latsatt) *
                                    Math.Cos(r.GammaAngleEStoNGSO) +
                                    Math.Sin((Math.PI / 2) + latsatt) *
                                    Math.Sin(r.GammaAngleEStoNGSO) *
                                    Math.Cos(Math.PI - r.AzEStoGSO)));
            }

            // Longitude step to the non-GSO point; acos gives 0 to pi, and the sign is copied from
            // DLongEStoGSO next.
            r.DLongEStoNGSO = (Math.Acos((Math.Cos(r.GammaAngleEStoNGSO) - Math.Sin(latsatt) *
                                      Math.Sin(r.SSPLat)) /
                                     (Math.Cos(latsatt) *
                                      Math.Cos(r.SSPLat))));

            if (r.DLongEStoGSO < 0)
                r.DLongEStoNGSO = -1 * r.DLongEStoNGSO;

            // Sub-satellite longitude of the edge-pointing non-GSO point, in radians.
            r.SSPLon = longsatt + r.DLongEStoNGSO;

            // OFFSET angle
            r.Xe = EarthRad * Math.Cos(latsatt) * Math.Cos(longsatt);
            // Xe, Ye and Ze place the station in Earth-centred Cartesian km at its own latitude
            // and longitude.
            r.Ye = EarthRad * Math.Cos(latsatt) * Math.Sin(longsatt);
            r.Ze = EarthRad * Math.Sin(latsatt);
            // Non-GSO point at radius NGradius over the sub-satellite latitude and longitude.
            r.Xn = r.NGradius * Math.Cos(r.SSPLat) * Math.Cos(r.SSPLon);
            r.Yn = r.NGradius * Math.Cos(r.SSPLat) * Math.Sin(r.SSPLon);
            r.Zn = r.NGradius * Math.Sin(r.SSPLat);
            // Vector from the non-GSO satellite to the station. Its direction in the satellite's
            // orbit frame gives the mask azimuth and elevation.
            r.X = r.Xe - r.Xn;
            r.Y = r.Ye - r.Yn;
            r.Z = r.Ze - r.Zn;

            // For an orbit of inclination is1NG, the sub-satellite latitude fixes the longitude
            // offset from the ascending node (del) and the argument of latitude (arg). For
            // example, latitude 30° at 60° inclination gives tan30/tan60 = 1/3, so del ≈ 19.47°,
            // and sin30/sin60 ≈ 0.577, so arg ≈ 35.26°. A latitude beyond the inclination pushes
            // the asin argument past 1, and Math.Asin returns NaN.
            r.del = Math.Asin(Math.Tan(r.SSPLat) / Math.Tan(is1NG));
            // Longitude of the ascending node implied by the sub-satellite point and del.
            r.an = r.SSPLon - r.del;
            r.arg = Math.Asin(Math.Sin(r.SSPLat) / Math.Sin(is1NG));

            // Sines and cosines of node, inclination and argument of latitude, computed once for
            // the rotation below.
            r.cos_an = Math.Cos(r.an);
            r.sin_an = Math.Sin(r.an);
            r.cos_inc = Math.Cos(is1NG);
            r.sin_inc = Math.Sin(is1NG);
            r.cos_arg = Math.Cos(r.arg);
            r.sin_arg = Math.Sin(r.arg);
            // The three rows project the satellite-to-station vector on the orbit frame. x uses
            // the along-track direction, y the direction to the Earth's centre (minus the radial
            // unit vector), and z the orbit normal.
            r.x_sat = r.X *
                             (-r.cos_an * r.sin_arg - r.sin_an *
                              r.cos_inc * r.cos_arg) +
                             r.Y *
                             (r.cos_an * r.cos_inc * r.cos_arg -
                              r.sin_an * r.sin_arg) + r.Z * (r.sin_inc * r.cos_arg);
            r.y_sat = r.X *
                             (-r.cos_an * r.cos_arg + r.sin_an *
                              r.cos_inc * r.sin_arg) -
                             r.Y * (r.sin_an * r.cos_arg +
                                    r.cos_an * r.cos_inc * r.sin_arg) -
                             r.Z * (r.sin_inc * r.sin_arg);
            r.z_sat = r.X * (r.sin_an * r.sin_inc) +
                             r.Y * (-r.cos_an * r.sin_inc) + r.Z * r.cos_inc;

            // Azimuth is atan2(along-track, nadir), measured from nadir toward the direction of
            // motion, in -180° to 180°. Elevation is the angle toward the orbit normal; a station
            // straight below gives az 0 and el 0.
            r.az = (Math.Atan2(r.x_sat, r.y_sat).toDeg());
            r.el = Math.Atan2(r.z_sat,
                              Math.Sqrt(r.x_sat * r.x_sat + r.y_sat * r.y_sat)).toDeg();

            // Conversion to degrees comes last, after every trigonometric use of these values.
            r.SSPLat = r.SSPLat.toDeg();
            r.SSPLon = r.SSPLon.toDeg();
            r.arg = r.arg.toDeg();
            r.an = r.an.toDeg();
            r.del = r.del.toDeg();
            r.DLongEStoGSO = r.DLongEStoGSO.toDeg();
            r.DLongEStoNGSO = r.DLongEStoNGSO.toDeg();
            r.GammaAngleEStoGSO = r.GammaAngleEStoGSO.toDeg();
            r.GammaAngleEStoNGSO = r.GammaAngleEStoNGSO.toDeg();

            r.AzEStoGSO = r.AzEStoGSO.toDeg();
            r.ElevEStoGSO = r.ElevEStoGSO.toDeg();
            r.Gamma0 = r.Gamma0.toDeg();
            r.Elevation0 = r.Elevation0.toDeg();
            r.ElevationEdge = r.ElevationEdge.toDeg();
            r.GSOLat = is1.toDeg();
            // Mask lookup by latitude, azimuth and elevation for AzEl masks.
            r.PFD = m.PFD.GetPFD(r.SSPLat, r.az, r.el);
            if (!m.RefBW.HasValue)
            {
                // Same 40 bandwidth default when the mask has no reference bandwidth.
                r.MaskBW = 40;
            }
            else r.MaskBW = m.RefBW.Value;
            // The relative gain Gain - MaxGain lowers the EPFD. For example, Gain 20 dB with
            // MaxGain 40 dB subtracts 20 dB on top of the bandwidth correction.
            r.EPFD = r.PFD + r.Gain - r.MaxGain + 10 * Math.Log10(r.RefBW / r.MaskBW);
            r.Excess = r.EPFD - r.Threshold;
        }

        /// <summary>
        /// Case 1 with an azimuth/elevation mask. The non-GSO point lies on the station's line of
        /// sight to the GSO satellite at radius NGradius, and the mask is read at the azimuth and
        /// elevation of the station in the satellite's orbit frame. No gain term enters the EPFD.
        /// </summary>
        private void Case1Rev0AzEl(S1714Rev0Result r, MaskData m)
        {
            r.Type = "Case 1 - AzEl";

            var EarthRad = 6378.15;
            var gsoRad = 42164d;
            var longnom = r.Station.LongNom.toRad();
            var longsatt = r.Station.LonDeg.toRad();
            var latsatt = r.Station.LatDeg.toRad();
            // Same hemisphere sign rule for the GSO inclination as in the other cases.
            var is1 = r.Station.Inclination.toRad();
            if (latsatt < 0)
                is1 *= -1;
            // Non-GSO inclination, used by the orbit-frame rotation only.
            var is1NG = r.NgInclination.toRad();

            r.DLongEStoGSO = (longnom - longsatt);
            r.GammaAngleEStoGSO = Math.Acos(Math.Sin(latsatt) * Math.Sin(is1) +
                                Math.Cos(latsatt) * Math.Cos(is1) * Math.Cos(r.DLongEStoGSO));

            r.SlantRangeEStoGSO = Math.Sqrt(EarthRad * EarthRad + gsoRad * gsoRad - 2 * EarthRad * gsoRad * Math.Cos(r.GammaAngleEStoGSO));
            r.ElevEStoGSO = Math.Acos((gsoRad / r.SlantRangeEStoGSO) * Math.Sin(r.GammaAngleEStoGSO));
            // First asin azimuth; both branches below overwrite it.
            r.AzEStoGSO =
                (Math.Asin(Math.Cos(is1) * Math.Sin(r.DLongEStoGSO) / Math.Sin(r.GammaAngleEStoGSO)));

            // Southern stations with a nonzero longitude difference keep asin; the rest take pi
            // minus asin.
            if (r.DLongEStoGSO > 0 && latsatt < 0 ||
                r.DLongEStoGSO < 0 && latsatt < 0)
            {
                // Case B
                r.AzEStoGSO = (Math.Asin(Math.Cos(is1) *
                                       Math.Sin(r.DLongEStoGSO) /
                                       Math.Sin(r.GammaAngleEStoGSO)));
            }
            else
            {
                r.AzEStoGSO = (Math.PI - Math.Asin(Math.Cos(is1) *
                                  Math.Sin(r.DLongEStoGSO) /
                                  Math.Sin(r.GammaAngleEStoGSO)));
            }

            // Non-GSO point along the actual line of sight to the GSO satellite, at elevation
            // ElevEStoGSO.
            r.GammaAngleEStoNGSO = (Math.Acos((EarthRad / r.NGradius) *
                                 Math.Cos(r.ElevEStoGSO))) - r.ElevEStoGSO;

            // VLA lat NG Orbit
            if (latsatt > 0)
            {
                // Northern sub-satellite latitude along azimuth AzEStoGSO.
                r.SSPLat = ((Math.PI / 2) - Math.Acos(Math.Cos((Math.PI / 2) - latsatt) *
                                                    Math.Cos(r.GammaAngleEStoNGSO) +
                                                    Math.Sin((Math.PI / 2) - latsatt) *
                                                    Math.Sin(r.GammaAngleEStoNGSO) *
                                                    Math.Cos(r.AzEStoGSO)));
            }
            else
            {
                // Southern mirror, negated at the end.
                r.SSPLat = (-1) * ((Math.PI / 2) -
                          Math.Acos(Math.Cos((Math.PI / 2) + latsatt) *
                                    Math.Cos(r.GammaAngleEStoNGSO) +
                                    Math.Sin((Math.PI / 2) + latsatt) *
                                    Math.Sin(r.GammaAngleEStoNGSO) *
                                    Math.Cos(Math.PI - r.AzEStoGSO)));
            }

            // Longitude step to the sub-satellite point; acos gives no sign, so it is copied from
            // DLongEStoGSO below.
            r.DLongEStoNGSO = (Math.Acos((Math.Cos(r.GammaAngleEStoNGSO) - Math.Sin(latsatt) *
                                      Math.Sin(r.SSPLat)) /
                                     (Math.Cos(latsatt) *
                                      Math.Cos(r.SSPLat))));

            if (r.DLongEStoGSO < 0)
                r.DLongEStoNGSO = -1 * r.DLongEStoNGSO;

            // Sub-satellite longitude in radians, used both for the Cartesian position and for the
            // node derivation.
            r.SSPLon = longsatt + r.DLongEStoNGSO;

            // OFFSET angle
            r.Xe = EarthRad * Math.Cos(latsatt) * Math.Cos(longsatt);
            // Xe, Ye and Ze hold the station position in Earth-centred Cartesian km.
            r.Ye = EarthRad * Math.Cos(latsatt) * Math.Sin(longsatt);
            r.Ze = EarthRad * Math.Sin(latsatt);
            // Non-GSO satellite position at radius NGradius.
            r.Xn = r.NGradius * Math.Cos(r.SSPLat) * Math.Cos(r.SSPLon);
            r.Yn = r.NGradius * Math.Cos(r.SSPLat) * Math.Sin(r.SSPLon);
            r.Zn = r.NGradius * Math.Sin(r.SSPLat);
            // Vector from the satellite to the station, resolved below into the orbit frame.
            r.X = r.Xe - r.Xn;
            r.Y = r.Ye - r.Yn;
            r.Z = r.Ze - r.Zn;

            // Node offset and argument of latitude for inclination is1NG, as in Case2Rev0AzEl.
            // Both become NaN when |SSPLat| exceeds that inclination.
            r.del = Math.Asin(Math.Tan(r.SSPLat) / Math.Tan(is1NG));
            r.an = r.SSPLon - r.del;
            r.arg = Math.Asin(Math.Sin(r.SSPLat) / Math.Sin(is1NG));

            // Sines and cosines of node, inclination and argument of latitude for the projection
            // below.
            r.cos_an = Math.Cos(r.an);
            r.sin_an = Math.Sin(r.an);
            r.cos_inc = Math.Cos(is1NG);
            r.sin_inc = Math.Sin(is1NG);
            r.cos_arg = Math.Cos(r.arg);
            r.sin_arg = Math.Sin(r.arg);
            // Projections on the orbit frame: along-track (x), toward the Earth's centre (y) and
            // the orbit normal (z).
            r.x_sat = (r.X * (-r.cos_an * r.sin_arg - r.sin_an * r.cos_inc * r.cos_arg)
                             + r.Y * (r.cos_an * r.cos_inc * r.cos_arg - r.sin_an * r.sin_arg) +
                             r.Z * (r.sin_inc * r.cos_arg));
            r.y_sat = (r.X * (-r.cos_an * r.cos_arg + r.sin_an * r.cos_inc * r.sin_arg) -
                             r.Y * (r.sin_an * r.cos_arg + r.cos_an * r.cos_inc * r.sin_arg) -
                             r.Z * (r.sin_inc * r.sin_arg));
            r.z_sat = (r.X * (r.sin_an * r.sin_inc) + r.Y * (-r.cos_an * r.sin_inc) +
                             r.Z * r.cos_inc);

            // Azimuth from nadir toward the direction of motion, and elevation toward the orbit
            // normal, both in degrees.
            r.az = ((Math.Atan2(r.x_sat, r.y_sat).toDeg()));
            r.el = ((Math.Atan2(r.z_sat,
                              Math.Sqrt(r.x_sat * r.x_sat + r.y_sat * r.y_sat)))
                .toDeg());

            // Degrees from here on; no later line uses these values in trigonometry.
            r.SSPLat = r.SSPLat.toDeg();
            r.SSPLon = r.SSPLon.toDeg();
            r.arg = r.arg.toDeg();
            r.an = r.an.toDeg();
            r.del = r.del.toDeg();
            r.DLongEStoGSO = r.DLongEStoGSO.toDeg();
            r.DLongEStoNGSO = r.DLongEStoNGSO.toDeg();
            r.GammaAngleEStoGSO = r.GammaAngleEStoGSO.toDeg();
            r.GammaAngleEStoNGSO = r.GammaAngleEStoNGSO.toDeg();

            r.AzEStoGSO = r.AzEStoGSO.toDeg();
            r.ElevEStoGSO = r.ElevEStoGSO.toDeg();
            r.GSOLat = is1.toDeg();
            // PFD read at latitude, azimuth and elevation. Without a gain term, the EPFD is the
            // PFD plus the bandwidth correction.
            r.PFD = m.PFD.GetPFD(r.SSPLat, r.az, r.el);
            if (!m.RefBW.HasValue)
            {
                r.MaskBW = 40;
            }
            else r.MaskBW = m.RefBW.Value;
            r.EPFD = r.PFD + 10 * Math.Log10(r.RefBW / r.MaskBW);
            r.Excess = r.EPFD - r.Threshold;
        }

        /// <summary>
        /// Rev.1 form of Case 1 for alpha/delta masks. The path to the sub-satellite point matches
        /// Case1Rev0AlphaDelta. The alpha triangle places the station at its real longitude, the
        /// GSO point on the equator at the nominal longitude, and the non-GSO point at its own
        /// latitude and longitude.
        /// </summary>
        private void Case1Rev1AlphaDelta(S1714Rev1Result r, MaskData m)
        {
            r.Type = "Case 1 - AlphaDelta";

            var EarthRad = 6378.15;
            var gsoRad = 42164d;
            var longnom = r.Station.LongNom.toRad();
            var longsatt = r.Station.LonDeg.toRad();
            var latsatt = r.Station.LatDeg.toRad();
            // GSO inclination signed by the station's hemisphere.
            var is1 = r.Station.Inclination.toRad();
            if (latsatt < 0)
                is1 *= -1;
            var is1NG = r.NgInclination.toRad();

            // Positive when the nominal GSO longitude lies east of the station.
            r.DLongEStoGSO = (longnom - longsatt);
            r.GammaAngleEStoGSO = Math.Acos(Math.Sin(latsatt) * Math.Sin(is1) +
                                Math.Cos(latsatt) * Math.Cos(is1) * Math.Cos(r.DLongEStoGSO));

            // Slant range and elevation to the GSO satellite from the Earth-centre triangle.
            r.SlantRangeEStoGSO = Math.Sqrt(EarthRad * EarthRad + gsoRad * gsoRad - 2 * EarthRad * gsoRad * Math.Cos(r.GammaAngleEStoGSO));
            r.ElevEStoGSO = Math.Acos((gsoRad / r.SlantRangeEStoGSO) * Math.Sin(r.GammaAngleEStoGSO));
            r.AzEStoGSO = ((Math.Asin(Math.Cos(is1) *
                                   Math.Sin(r.DLongEStoGSO) /
                                   Math.Sin(r.GammaAngleEStoGSO))));

            // Southern stations with a nonzero longitude difference keep asin; the else branch
            // takes pi minus asin.
            if (r.DLongEStoGSO > 0 && latsatt < 0 ||
                r.DLongEStoGSO < 0 && latsatt < 0)
            {
                // Case B
                r.AzEStoGSO = ((Math.Asin(Math.Cos(is1) *
                                       Math.Sin(r.DLongEStoGSO) /
                                       Math.Sin(r.GammaAngleEStoGSO))));
            }
            else
            {
                r.AzEStoGSO = ((Math.PI - Math.Asin(Math.Cos(is1) *
                                Math.Sin(r.DLongEStoGSO) /
                                Math.Sin(r.GammaAngleEStoGSO))));
            }

            // Central angle to the point where the GSO line of sight reaches radius NGradius.
            r.GammaAngleEStoNGSO = ((Math.Acos((EarthRad / r.NGradius) *
                                   Math.Cos(r.ElevEStoGSO))) - r.ElevEStoGSO);

            // VLA lat NG Orbit
            if (latsatt > 0)
            {
                // Northern latitude of that point along the GSO azimuth.
                r.SSPLat = (((Math.PI / 2) - Math.Acos(Math.Cos((Math.PI / 2) - latsatt) *
                                                    Math.Cos(r.GammaAngleEStoNGSO) +
                                                    Math.Sin((Math.PI / 2) - latsatt) *
                                                    Math.Sin(r.GammaAngleEStoNGSO) *
                                                    Math.Cos(r.AzEStoGSO))));
            }
            else
            {
                // Southern mirror of the latitude formula, negated.
                r.SSPLat = ((-1) * ((Math.PI / 2) -
                          Math.Acos(Math.Cos((Math.PI / 2) + latsatt) *
                                    Math.Cos(r.GammaAngleEStoNGSO) +
                                    Math.Sin((Math.PI / 2) + latsatt) *
                                    Math.Sin(r.GammaAngleEStoNGSO) *
                                    Math.Cos(Math.PI - r.AzEStoGSO))));
            }

            // Unsigned longitude step to the sub-satellite point, signed next from DLongEStoGSO.
            r.DLongEStoNGSO = ((Math.Acos((Math.Cos(r.GammaAngleEStoNGSO) -
                                     Math.Sin(latsatt) * Math.Sin(r.SSPLat)) /
                                    (Math.Cos(latsatt) * Math.Cos(r.SSPLat)))));
            if (r.DLongEStoGSO < 0)
                r.DLongEStoNGSO = (-1 * r.DLongEStoNGSO);

            // Sub-satellite longitude in radians.
            r.SSPLon = (longsatt + r.DLongEStoNGSO);

            // OFFSET angle

            r.GSORefLat = 0;
            // Station in Earth-centred coordinates at its own latitude and longitude.
            r.Xe = EarthRad * Math.Cos(latsatt) * Math.Cos(longsatt);
            r.Ye = EarthRad * Math.Cos(latsatt) * Math.Sin(longsatt);
            r.Ze = EarthRad * Math.Sin(latsatt);
            // GSO arc point on the equator (GSORefLat 0) at the nominal longitude, radius 42164
            // km.
            r.X = (gsoRad * Math.Cos((r.GSORefLat).toRad()) * Math.Cos(longnom));
            r.Y = (gsoRad * Math.Cos((r.GSORefLat).toRad()) * Math.Sin(longnom));
            r.Z = (gsoRad * Math.Sin((r.GSORefLat).toRad()));

            // Non-GSO point at its sub-satellite latitude and longitude, radius NGradius.
            r.Xn = r.NGradius * Math.Cos(r.SSPLat) * Math.Cos(r.SSPLon);
            r.Yn = r.NGradius * Math.Cos(r.SSPLat) * Math.Sin(r.SSPLon);
            r.Zn = r.NGradius * Math.Sin(r.SSPLat);
            // Triangle sides: station to arc point, station to non-GSO point, and arc point to
            // non-GSO point.
            r.vVLAtoGSOarc =
                (Math.Sqrt((r.X - r.Xe) * (r.X - r.Xe) +
                          (r.Y - r.Ye) * (r.Y - r.Ye) +
                          (r.Z - r.Ze) * (r.Z - r.Ze)));
            r.vVLAtoNonGSO =
                (Math.Sqrt((r.Xn - r.Xe) * (r.Xn - r.Xe) +
                          (r.Yn - r.Ye) * (r.Yn - r.Ye) +
                          (r.Zn - r.Ze) * (r.Zn - r.Ze)));
            r.vGSOArctoNonGSO =
                (Math.Sqrt((r.Xn - r.X) * (r.Xn - r.X) +
                          (r.Yn - r.Y) * (r.Yn - r.Y) +
                          (r.Zn - r.Z) * (r.Zn - r.Z)));

            // Alpha is the angle at the station between the GSO arc point and the non-GSO point,
            // from the law of cosines, in 0–180°.
            r.Alphai = (Math.Acos((r.vVLAtoGSOarc * r.vVLAtoGSOarc +
                                r.vVLAtoNonGSO * r.vVLAtoNonGSO -
                                r.vGSOArctoNonGSO * r.vGSOArctoNonGSO) /
                               (2 *
                                r.vVLAtoGSOarc * r.vVLAtoNonGSO))).toDeg();

            // Delta longitude in degrees: for example, nominal 10° and sub-satellite 12° give -2°.
            r.deltaLong = ((longnom - r.SSPLon).toDeg());

            // Stored angles are converted to degrees only now, after all trigonometry.
            r.SSPLat = r.SSPLat.toDeg();
            r.SSPLon = r.SSPLon.toDeg();
            r.DLongEStoGSO = r.DLongEStoGSO.toDeg();
            r.DLongEStoNGSO = r.DLongEStoNGSO.toDeg();
            r.GammaAngleEStoGSO = r.GammaAngleEStoGSO.toDeg();
            r.GammaAngleEStoNGSO = r.GammaAngleEStoNGSO.toDeg();

            r.AzEStoGSO = r.AzEStoGSO.toDeg();
            r.ElevEStoGSO = r.ElevEStoGSO.toDeg();
            r.GSOLat = is1.toDeg();

            // Alpha/delta lookup with latitude, alpha and delta longitude in degrees.
            r.PFD = m.PFD.GetPFD(r.SSPLat, r.Alphai, r.deltaLong);

            // As in Rev.0 AlphaDelta, a missing RefBW gives a mask bandwidth of 40 kHz.
            if (m.RefBW == null)
            {
                // Missing mask bandwidth defaults to 40.
                r.MaskBW = 40;
            }
            else r.MaskBW = m.RefBW.Value;
            // EPFD is PFD plus the bandwidth correction; no gain term in Case 1.
            r.EPFD = r.PFD + 10 * Math.Log10(r.RefBW / r.MaskBW);
            r.Excess = r.EPFD - r.Threshold;
        }

        /// <summary>
        /// Rev.1 Case 1 for AzEl masks. The non-GSO point is on the line of sight to the GSO
        /// satellite, as in the other Case 1 methods. The station's direction is then resolved in a
        /// local frame at the satellite (east, toward the Earth's centre, north), not in the orbit
        /// frame of the Rev.0 AzEl cases.
        /// </summary>
        private void Case1Rev1AzEl(S1714Rev1Result r, MaskData m)
        {
            r.Type = "Case 1 - AzEl";

            var EarthRad = 6378.15;
            var gsoRad = 42164d;
            var longnom = r.Station.LongNom.toRad();
            var longsatt = r.Station.LonDeg.toRad();
            var latsatt = r.Station.LatDeg.toRad();
            // GSO inclination signed by hemisphere.
            var is1 = r.Station.Inclination.toRad();
            if (latsatt < 0)
                is1 *= -1;
            var is1NG = r.NgInclination.toRad();

            // Longitude difference whose sign picks the azimuth branch and the sign of the non-GSO
            // step.
            r.DLongEStoGSO = (longnom - longsatt);
            r.GammaAngleEStoGSO = Math.Acos(Math.Sin(latsatt) * Math.Sin(is1) +
                                Math.Cos(latsatt) * Math.Cos(is1) * Math.Cos(r.DLongEStoGSO));

            r.SlantRangeEStoGSO = Math.Sqrt(EarthRad * EarthRad + gsoRad * gsoRad - 2 * EarthRad * gsoRad * Math.Cos(r.GammaAngleEStoGSO));
            r.ElevEStoGSO = Math.Acos((gsoRad / r.SlantRangeEStoGSO) * Math.Sin(r.GammaAngleEStoGSO));
            r.AzEStoGSO = ((Math.Asin(Math.Cos(is1) *
                                   Math.Sin(r.DLongEStoGSO) /
                                   Math.Sin(r.GammaAngleEStoGSO))));

            // Azimuth branch: asin for southern stations with a nonzero difference, pi minus asin
            // otherwise.
            if (r.DLongEStoGSO > 0 && latsatt < 0 ||
                r.DLongEStoGSO < 0 && latsatt < 0)
            {
                // Case B
                r.AzEStoGSO = ((Math.Asin(Math.Cos(is1) *
                                       Math.Sin(r.DLongEStoGSO) /
                                       Math.Sin(r.GammaAngleEStoGSO))));
            }
            else
            {
                r.AzEStoGSO = ((Math.PI - Math.Asin(Math.Cos(is1) *
                                Math.Sin(r.DLongEStoGSO) /
                                Math.Sin(r.GammaAngleEStoGSO))));
            }

            // Central angle along the GSO line of sight to radius NGradius.
            r.GammaAngleEStoNGSO = ((Math.Acos((EarthRad / r.NGradius) *
                                   Math.Cos(r.ElevEStoGSO))) - r.ElevEStoGSO);

            // VLA lat NG Orbit
            if (latsatt > 0)
            {
                // Northern sub-satellite latitude.
                r.SSPLat = (((Math.PI / 2) - Math.Acos(Math.Cos((Math.PI / 2) - latsatt) *
                                                    Math.Cos(r.GammaAngleEStoNGSO) +
                                                    Math.Sin((Math.PI / 2) - latsatt) *
                                                    Math.Sin(r.GammaAngleEStoNGSO) *
                                                    Math.Cos(r.AzEStoGSO))));
            }
            else
            {
                // Southern mirror, negated.
                r.SSPLat = ((-1) * ((Math.PI / 2) -
                          Math.Acos(Math.Cos((Math.PI / 2) + latsatt) *
                                    Math.Cos(r.GammaAngleEStoNGSO) +
                                    Math.Sin((Math.PI / 2) + latsatt) *
                                    Math.Sin(r.GammaAngleEStoNGSO) *
                                    Math.Cos(Math.PI - r.AzEStoGSO))));
            }

            // Unsigned longitude step, signed below from DLongEStoGSO.
            r.DLongEStoNGSO = ((Math.Acos((Math.Cos(r.GammaAngleEStoNGSO) -
                                     Math.Sin(latsatt) * Math.Sin(r.SSPLat)) /
                                    (Math.Cos(latsatt) * Math.Cos(r.SSPLat)))));
            if (r.DLongEStoGSO < 0)
                r.DLongEStoNGSO = (-1 * r.DLongEStoNGSO);

            r.SSPLon = (longsatt + r.DLongEStoNGSO);

            // OFFSET angle
            r.Xe = EarthRad * Math.Cos(latsatt) * Math.Cos(longsatt);
            // Xe, Ye and Ze are the station in Earth-centred Cartesian km.
            r.Ye = (EarthRad * Math.Cos(latsatt) * Math.Sin(longsatt));
            r.Ze = (EarthRad * Math.Sin(latsatt));
            // Res, Rn and r are the lengths of the station, satellite and satellite-to-station
            // vectors. Rn and r are divisors further down.
            r.Res = Math.Sqrt(r.Xe * r.Xe + r.Ye * r.Ye + r.Ze * r.Ze);
            r.Xn = r.NGradius * Math.Cos(r.SSPLat) * Math.Cos(r.SSPLon);
            r.Yn = r.NGradius * Math.Cos(r.SSPLat) * Math.Sin(r.SSPLon);
            r.Zn = (r.NGradius * Math.Sin(r.SSPLat));
            r.Rn = Math.Sqrt(r.Xn * r.Xn + r.Yn * r.Yn + r.Zn * r.Zn);
            r.X = (r.Xe - r.Xn);
            r.Y = (r.Ye - r.Yn);
            r.Z = (r.Ze - r.Zn);
            r.r = Math.Sqrt((r.X * r.X + r.Y * r.Y + r.Z * r.Z));
            // N is the Earth's polar axis (0, 0, 1), of unit length.
            r.Nx = 0;
            r.Ny = 0;
            r.Nz = 1;
            r.Nmag = 1;

            // X = N × Rn = (-Yn, Xn, 0) is horizontal and points east at the satellite. Over a
            // pole Xn and Yn are 0, X has zero length, and the divisions by Xmag give NaN.
            r.Xx = ((-r.Yn) * r.Nz + r.Zn * r.Ny);
            r.Xy = ((-r.Zn) * r.Nx + r.Xn * r.Nz);
            r.Xz = ((-r.Xn) * r.Ny + r.Yn * r.Nx);
            r.Xmag = Math.Sqrt((r.Xx * r.Xx + r.Xy * r.Xy + r.Xz * r.Xz));
            // Third axis from the cross product with X. Its z component, Xn² + Yn², cannot be
            // negative, so the axis points north along the local meridian.
            r.Zx = ((-r.Zn) * r.Xy + r.Yn * r.Xz);
            r.Zy = ((-r.Xn) * r.Xz + r.Zn * r.Xx);
            r.Zz = ((-r.Yn) * r.Xx + r.Xn * r.Xy);
            r.Zmag = Math.Sqrt((r.Zx * r.Zx + r.Zy * r.Zy + r.Zz * r.Zz));
            // xDelta is the east component of the satellite-to-station vector.
            r.xDelta = (r.X * r.Xx / r.Xmag + r.Y * r.Xy / r.Xmag +
                              r.Z * r.Xz / r.Xmag);
            // yDelta is the component toward the Earth's centre (minus the unit position vector).
            // A station straight below the satellite gives yDelta = r.
            r.yDelta = ((-r.Xn) * r.X / r.Rn - r.Yn * r.Y / r.Rn -
                              r.Zn * r.Z / r.Rn);
            // zDelta is the north component.
            r.zDelta = (r.Zx * r.X / r.Zmag + r.Zy * r.Y / r.Zmag +
                              r.Zz * r.Z / r.Zmag);

            // Azimuth runs from the nadir direction toward east, and elevation from the nadir–east
            // plane toward north. For example, a station straight below gives az 0 and el 0, and
            // one lying east of nadir gives az 90°.
            r.az = ((Math.Atan2(r.xDelta, r.yDelta)).toDeg());
            r.el = ((Math.Asin(r.zDelta / r.r)).toDeg());

            // Degrees from here on; the frame values above stay as computed.
            r.SSPLat = r.SSPLat.toDeg();
            r.SSPLon = r.SSPLon.toDeg();
            r.DLongEStoGSO = r.DLongEStoGSO.toDeg();
            r.DLongEStoNGSO = r.DLongEStoNGSO.toDeg();
            r.GammaAngleEStoGSO = r.GammaAngleEStoGSO.toDeg();
            r.GammaAngleEStoNGSO = r.GammaAngleEStoNGSO.toDeg();

            r.AzEStoGSO = r.AzEStoGSO.toDeg();
            r.ElevEStoGSO = r.ElevEStoGSO.toDeg();
            r.GSOLat = is1.toDeg();

            // PFD read at latitude, azimuth and elevation; the EPFD adds only the bandwidth
            // correction.
            r.PFD = m.PFD.GetPFD(r.SSPLat, r.az, r.el);
            if (m.RefBW == null)
            {
                r.MaskBW = 40;
            }
            else r.MaskBW = m.RefBW.Value;
            r.EPFD = r.PFD + 10 * Math.Log10(r.RefBW / r.MaskBW);
            r.Excess = r.EPFD - r.Threshold;
        }

        /* Case 2: exclusion zone approaching, or entering, a GSO station.  Non-GSO coordinates are fixed. GSO coordinates are fixed.  Exclusion zone is stated.
         */
        private void Case2Rev1AlphaDelta(S1714Rev1Result r, MaskData m)
        {
            // Rev.1 Case 2 for alpha/delta masks. The non-GSO point lies on the line that points
            // at the edge of the exclusion zone, the mask is read with alpha equal to the
            // exclusion zone, and a relative gain term applies. A second point on the true line of
            // sight to the GSO satellite, the conjunction, is used only to set Case2Applicable.
            r.Type = "Case 2 - AlphaDelta";

            var EarthRad = 6378.15;
            var gsoRad = 42164d;
            var longnom = r.Station.LongNom.toRad();
            var longsatt = r.Station.LonDeg.toRad();
            var latsatt = r.Station.LatDeg.toRad();
            // GSO inclination signed by the station's hemisphere.
            var is1 = r.Station.Inclination.toRad();
            if (latsatt < 0)
                is1 *= -1;
            var is1NG = r.NgInclination.toRad();

            // Positive when the nominal GSO longitude is east of the station.
            r.DLongEStoGSO = (longnom - longsatt);
            r.GammaAngleEStoGSO = Math.Acos(Math.Sin(latsatt) * Math.Sin(is1) +
                                Math.Cos(latsatt) * Math.Cos(is1) * Math.Cos(r.DLongEStoGSO));

            r.SlantRangeEStoGSO = Math.Sqrt(EarthRad * EarthRad + gsoRad * gsoRad - 2 * EarthRad * gsoRad * Math.Cos(r.GammaAngleEStoGSO));
            r.ElevEStoGSO = Math.Acos((gsoRad / r.SlantRangeEStoGSO) * Math.Sin(r.GammaAngleEStoGSO));

            // Same azimuth rule as the other cases, in one expression: asin for southern stations
            // with a nonzero longitude difference, pi minus asin otherwise.
            r.AzEStoGSO = (r.DLongEStoGSO > 0 && latsatt < 0 ||
                          r.DLongEStoGSO < 0 && latsatt < 0)
                ? Math.Asin(Math.Cos(is1) * // Case B
                            Math.Sin(r.DLongEStoGSO) /
                            Math.Sin(r.GammaAngleEStoGSO))
                : (Math.PI //Case B-D
                   - Math.Asin(Math.Cos(is1) *
                               Math.Sin(r.DLongEStoGSO) /
                               Math.Sin(r.GammaAngleEStoGSO)));

            // Central angle, slant range and elevation to the equatorial arc point at the
            // station's longitude difference.
            r.Gamma0 = Math.Acos(Math.Cos(latsatt) * Math.Cos(r.DLongEStoGSO));
            r.SlantRange0 = Math.Sqrt(EarthRad * EarthRad + gsoRad * gsoRad - 2 * EarthRad * gsoRad * Math.Cos(r.Gamma0));
            r.Elevation0 = Math.Acos((gsoRad / r.SlantRange0) * Math.Sin(r.Gamma0));

            // Edge elevation in radians: arc elevation plus the zone. For example, 30° plus a 10°
            // zone gives 40°.
            r.ElevationEdge = (r.Elevation0 + r.ExclusionZone.toRad());

            // Off-axis angle, kept in radians here and converted to degrees with the other outputs
            // below.
            r.OffBoreAngle = Math.Abs(r.ElevationEdge - r.ElevEStoGSO);

            // Gain at the off-axis angle in degrees, from MaxGain alone; frequency is not passed
            // here.
            r.Gain = S1714Functions.Gain_1428_1(r.MaxGain, r.OffBoreAngle.toDeg());

            // Central angle along the edge-pointing direction to radius NGradius; this point is
            // the one the PFD is read for.
            r.GammaAngleEStoNGSO = (Math.Acos((EarthRad / r.NGradius) * Math.Cos(r.ElevationEdge))) - r.ElevationEdge;

            // VLA lat NG Orbit
            if (latsatt > 0)
            {
                // Northern latitude of the edge-pointing non-GSO point.
                r.SSPLat = ((Math.PI / 2) - Math.Acos(Math.Cos((Math.PI / 2) - latsatt)
                                                      * Math.Cos(r.GammaAngleEStoNGSO) +
                                                      Math.Sin((Math.PI / 2) - latsatt) *
                                                      Math.Sin(r.GammaAngleEStoNGSO) * Math.Cos(r.AzEStoGSO)));
            }
            else
            {
                // Southern mirror of the latitude formula, negated.
                r.SSPLat = (-1) * ((Math.PI / 2) -
                          Math.Acos(Math.Cos((Math.PI / 2) + latsatt)
                                    * Math.Cos(r.GammaAngleEStoNGSO) +
                                    Math.Sin((Math.PI / 2) + latsatt) *
                                    Math.Sin(r.GammaAngleEStoNGSO)
                                    * Math.Cos(Math.PI - r.AzEStoGSO)));
            }

            // Unsigned longitude step to that point, signed next from DLongEStoGSO.
            r.DLongEStoNGSO = (Math.Acos((Math.Cos(r.GammaAngleEStoNGSO) - Math.Sin(latsatt) * Math.Sin(r.SSPLat)) /
                                     (Math.Cos(latsatt) * Math.Cos(r.SSPLat))));

            if (r.DLongEStoGSO < 0)
                r.DLongEStoNGSO = r.DLongEStoNGSO * -1;

            // Longitude of the edge-pointing non-GSO point, in radians.
            r.SSPLon = longsatt + r.DLongEStoNGSO;

            // Offset angle
            r.GammaAngleEStoNGSOConjuction = (Math.Acos((EarthRad / r.NGradius) * Math.Cos(r.ElevEStoGSO))) - r.ElevEStoGSO;

            // Conjunction point: the non-GSO point on the actual line of sight to the GSO
            // satellite. It is computed with the northern formula first and replaced below for
            // southern stations.
            r.SSPLatConjuction = (Math.PI / 2) - Math.Acos(Math.Cos((Math.PI / 2) - latsatt)
                                                           * Math.Cos(r.GammaAngleEStoNGSOConjuction) +
                                                           Math.Sin((Math.PI / 2) - latsatt) *
                                                           Math.Sin(r.GammaAngleEStoNGSOConjuction) *
                                                           Math.Cos(r.AzEStoGSO));
            // Southern stations overwrite the northern value with a mirrored, negated formula.
            if (latsatt < 0) // Southern hemisphere
            {
                r.SSPLatConjuction = (-1) * ((Math.PI / 2) - Math.Acos(Math.Cos((Math.PI / 2) + latsatt)
                                                                       * Math.Cos(r.GammaAngleEStoNGSOConjuction) +
                                                                       Math.Sin((Math.PI / 2) - latsatt)
                                                                       * Math.Sin(r.GammaAngleEStoNGSOConjuction) *
                                                                       Math.Cos(r.AzEStoGSO + Math.PI)));
            }

            // Longitude step to the conjunction point, signed like DLongEStoGSO.
            r.DLongEStoNGSOConjuction = (Math.Acos((Math.Cos(r.GammaAngleEStoNGSOConjuction) - Math.Sin(latsatt) *
                                                    Math.Sin(r.SSPLatConjuction)) /
                                                   (Math.Cos(latsatt) * Math.Cos(r.SSPLatConjuction))));
            if (r.DLongEStoGSO < 0)
                r.DLongEStoNGSOConjuction = r.DLongEStoNGSOConjuction * -1;

            // Conjunction longitude in radians.
            r.SSPLonConjuction = longsatt + r.DLongEStoNGSOConjuction;

            // GSO latitude 0, so the arc point lies on the equator at the nominal longitude.
            var latGSO = 0.0d.toRad();
            // Station (named vla here) in Earth-centred Cartesian km.
            r.Xvla = EarthRad * Math.Cos(latsatt) * Math.Cos(longsatt);
            r.Yvla = EarthRad * Math.Cos(latsatt) * Math.Sin(longsatt);
            r.Zvla = EarthRad * Math.Sin(latsatt);

            // GSO arc point at radius 42164 km.
            r.Xgsoarc = (gsoRad * Math.Cos(latGSO) * Math.Cos(longnom));
            r.Ygsoarc = (gsoRad * Math.Cos(latGSO) * Math.Sin(longnom));
            r.Zgsoarc = (gsoRad * Math.Sin(latGSO));

            // Conjunction point at radius NGradius.
            r.Xngso = r.NGradius * Math.Cos(r.SSPLatConjuction) * Math.Cos(r.SSPLonConjuction);
            r.Yngso = r.NGradius * Math.Cos(r.SSPLatConjuction) * Math.Sin(r.SSPLonConjuction);
            r.Zngso = r.NGradius * Math.Sin(r.SSPLatConjuction);

            // Three sides for the conjunction angle, here written with Math.Pow.
            r.vVLAtoGSOarc = (Math.Sqrt(Math.Pow(r.Xgsoarc - r.Xvla, 2) + Math.Pow(r.Ygsoarc - r.Yvla, 2) + Math.Pow(r.Zgsoarc - r.Zvla, 2)));
            r.vVLAtoNonGSO = (Math.Sqrt(Math.Pow(r.Xngso - r.Xvla, 2) + Math.Pow(r.Yngso - r.Yvla, 2) + Math.Pow(r.Zngso - r.Zvla, 2)));
            r.vGSOArctoNonGSO =
                (Math.Sqrt(Math.Pow(r.Xngso - r.Xgsoarc, 2) + Math.Pow(r.Yngso - r.Ygsoarc, 2) +
                          Math.Pow(r.Zngso - r.Zgsoarc, 2)));
            // Angle at the station between the GSO arc point and the conjunction point, in
            // radians.
            r.AlphaConjuction = (Math.Acos((r.vVLAtoGSOarc * r.vVLAtoGSOarc + r.vVLAtoNonGSO * r.vVLAtoNonGSO
                                           - r.vGSOArctoNonGSO * r.vGSOArctoNonGSO) / (2 * r.vVLAtoGSOarc * r.vVLAtoNonGSO)));
            // True when that angle lies within the exclusion zone, both in radians. For example, a
            // 10° zone and an 8° angle give true. The flag is only stored; the EPFD below is
            // computed either way.
            r.Case2Applicable = (r.AlphaConjuction <= r.ExclusionZone.toRad());

            // Delta longitude to the edge-pointing point, still in radians.
            r.deltaLong = (longnom - r.SSPLon);

            // Every stored angle is converted to degrees only after all geometry is done.
            r.SSPLat = r.SSPLat.toDeg();
            r.SSPLon = r.SSPLon.toDeg();
            r.DLongEStoGSO = r.DLongEStoGSO.toDeg();
            r.DLongEStoNGSO = r.DLongEStoNGSO.toDeg();
            r.GammaAngleEStoGSO = r.GammaAngleEStoGSO.toDeg();
            r.GammaAngleEStoNGSO = r.GammaAngleEStoNGSO.toDeg();

            r.AzEStoGSO = r.AzEStoGSO.toDeg();
            r.ElevEStoGSO = r.ElevEStoGSO.toDeg();
            r.GSOLat = is1.toDeg();
            r.Gamma0 = r.Gamma0.toDeg();
            r.Elevation0 = r.Elevation0.toDeg();
            r.ElevationEdge = r.ElevationEdge.toDeg();
            r.OffBoreAngle = r.OffBoreAngle.toDeg();

            r.GammaAngleEStoNGSOConjuction = r.GammaAngleEStoNGSOConjuction.toDeg();
            r.SSPLatConjuction = r.SSPLatConjuction.toDeg();
            r.DLongEStoNGSOConjuction = r.DLongEStoNGSOConjuction.toDeg();
            r.SSPLonConjuction = r.SSPLonConjuction.toDeg();
            r.AlphaConjuction = r.AlphaConjuction.toDeg();
            r.deltaLong = r.deltaLong.toDeg();

            // The alpha argument is the exclusion zone itself, in degrees, rather than a computed
            // angle.
            r.PFD = m.PFD.GetPFD(r.SSPLat, r.ExclusionZone, r.deltaLong);
            if (!m.RefBW.HasValue)
            {
                // Missing mask bandwidth defaults to 40.
                r.MaskBW = 40;
            }
            else r.MaskBW = m.RefBW.Value;

            // EPFD with bandwidth correction and relative gain. For example, PFD -160 dB,
            // correction 0, MaxGain 40 and Gain 25 give -175 dB.
            r.EPFD = r.PFD + 10 * Math.Log10(r.RefBW / r.MaskBW) - r.MaxGain + r.Gain;
            r.Excess = r.EPFD - r.Threshold;
        }

        /* Case 3: exclusion zone passes over a GSO station.  Non-GSO coordinates are fixed. GSO coordinates are fixed.  Exclusion zone is not stated. Minimum offset angle is computed.
         */
        private void Case3Rev1AlphaDelta(S1714Rev1Result r, MaskData m)
        {
            // Rev.1 Case 3 for alpha/delta masks. No line-of-sight geometry is built here:
            // S1714Functions.MinOffAngle gives the smallest off-axis angle and the sub-satellite
            // point where it occurs, and the mask is read with that angle as alpha.
            r.Type = "Case 3 - AlphaDelta";

            var longnom = r.Station.LongNom.toRad();
            var longsatt = r.Station.LonDeg.toRad();
            var latsatt = r.Station.LatDeg.toRad();
            // GSO inclination signed by the station's hemisphere, passed to MinOffAngle.
            var is1 = r.Station.Inclination.toRad();
            if (latsatt < 0)
                is1 *= -1;
            var is1NG = r.NgInclination.toRad();

            // For a near-circular orbit the cut-off latitude is capped at the inclination. For
            // example, cut-off 60° with inclination 53° gives 53°. Other orbits keep their
            // cut-off.
            var cutOff = r.IsCircular ? Math.Min(r.CutOffLat.toRad(), is1NG) : r.CutOffLat.toRad();
            // Result array in radians: [0] off-axis angle, [1] sub-satellite longitude, [2]
            // sub-satellite latitude, as the conversions below use them.
            var res = S1714Functions.MinOffAngle(r.NGradius, cutOff, r.CutOffFlag, longnom, is1, latsatt, longsatt);
            // CutOffLat is written back in degrees after the cap, so results show the value
            // actually used.
            r.CutOffLat = cutOff.toDeg();
            r.OffBoreAngle = res[0].toDeg();
            r.SSPLon = res[1];
            r.SSPLat = res[2];
            // Gain from the minimum off-axis angle in degrees.
            r.Gain = S1714Functions.Gain_1428_1(r.MaxGain, res[0].toDeg());
            // Delta longitude in radians, converted below.
            r.deltaLong = longnom - r.SSPLon;

            r.SSPLat = r.SSPLat.toDeg();
            r.SSPLon = r.SSPLon.toDeg();
            r.GSOLat = is1.toDeg();
            r.deltaLong = r.deltaLong.toDeg();
            // Alpha is the computed minimum offset angle, as no exclusion zone is stated.
            r.PFD = m.PFD.GetPFD(r.SSPLat, r.OffBoreAngle, r.deltaLong);
            if (!m.RefBW.HasValue)
            {
                // Missing mask bandwidth defaults to 40.
                r.MaskBW = 40;
            }
            else r.MaskBW = m.RefBW.Value;
            // EPFD with bandwidth correction and relative gain.
            r.EPFD = r.PFD + 10 * Math.Log10(r.RefBW / r.MaskBW) - r.MaxGain + r.Gain;
            r.Excess = r.EPFD - r.Threshold;
        }

        /// <summary>
        /// Rev.1 Case 3 for AzEl masks. The sub-satellite point and off-axis angle come from
        /// MinOffAngle, as in Case3Rev1AlphaDelta. The station's azimuth and elevation seen from
        /// that point are then found in the same east/nadir/north frame as Case1Rev1AzEl.
        /// </summary>
        private void Case3Rev1AzEl(S1714Rev1Result r, MaskData m)
        {
            r.Type = "Case 3 - AzEl";
            var EarthRad = 6378.15;
            var longnom = r.Station.LongNom.toRad();
            var longsatt = r.Station.LonDeg.toRad();
            var latsatt = r.Station.LatDeg.toRad();
            var is1 = r.Station.Inclination.toRad();
            if (latsatt < 0)
                is1 *= -1;
            var is1NG = r.NgInclination.toRad();

            // Cut-off capped at the inclination for near-circular orbits only.
            var cutOff = r.IsCircular ? Math.Min(r.CutOffLat.toRad(), is1NG) : r.CutOffLat.toRad();
            // Off-axis angle, longitude and latitude in radians, in that order.
            var res = S1714Functions.MinOffAngle(r.NGradius, cutOff, r.CutOffFlag, longnom, is1, latsatt, longsatt);
            r.CutOffLat = cutOff.toDeg();
            r.OffBoreAngle = res[0].toDeg();
            r.SSPLon = res[1];
            r.SSPLat = res[2];
            // Gain from the minimum off-axis angle in degrees.
            r.Gain = S1714Functions.Gain_1428_1(r.MaxGain, res[0].toDeg());

            // OFFSET angle
            r.Xe = (EarthRad * Math.Cos(latsatt) * Math.Cos(longsatt));
            // Station in Earth-centred Cartesian km.
            r.Ye = (EarthRad * Math.Cos(latsatt) * Math.Sin(longsatt));
            r.Ze = (EarthRad * Math.Sin(latsatt));
            // Lengths of the station and satellite vectors, and below of the satellite-to-station
            // vector.
            r.Res = (Math.Sqrt(r.Xe * r.Xe + r.Ye * r.Ye + r.Ze * r.Ze));
            // Non-GSO point at the minimum-offset sub-satellite point.
            r.Xn = r.NGradius * Math.Cos(r.SSPLat) * Math.Cos(r.SSPLon);
            r.Yn = r.NGradius * Math.Cos(r.SSPLat) * Math.Sin(r.SSPLon);
            r.Zn = (r.NGradius * Math.Sin(r.SSPLat));

            r.Rn = Math.Sqrt(r.Xn * r.Xn + r.Yn * r.Yn + r.Zn * r.Zn);
            // Vector from satellite to station.
            r.X = (r.Xe - r.Xn);
            r.Y = (r.Ye - r.Yn);
            r.Z = (r.Ze - r.Zn);
            r.r = Math.Sqrt((r.X * r.X + r.Y * r.Y + r.Z * r.Z));
            // Polar axis as N = (0, 0, 1).
            r.Nx = 0;
            r.Ny = 0;
            r.Nz = 1;
            r.Nmag = 1;

            // East axis N × Rn at the satellite; its length is zero over a pole, where the east
            // and north components turn NaN.
            r.Xx = ((-r.Yn) * r.Nz + r.Zn * r.Ny);
            r.Xy = ((-r.Zn) * r.Nx + r.Xn * r.Nz);
            r.Xz = ((-r.Xn) * r.Ny + r.Yn * r.Nx);
            r.Xmag = Math.Sqrt((r.Xx * r.Xx + r.Xy * r.Xy + r.Xz * r.Xz));
            // North axis, with a non-negative z component.
            r.Zx = ((-r.Zn) * r.Xy + r.Yn * r.Xz);
            r.Zy = ((-r.Xn) * r.Xz + r.Zn * r.Xx);
            r.Zz = ((-r.Yn) * r.Xx + r.Xn * r.Xy);
            r.Zmag = (Math.Sqrt((r.Zx * r.Zx + r.Zy * r.Zy + r.Zz * r.Zz)));
            // East, nadir and north components of the satellite-to-station vector.
            r.xDelta = ((r.X * r.Xx / r.Xmag + r.Y * r.Xy / r.Xmag +
                              r.Z * r.Xz / r.Xmag));
            r.yDelta = (((-r.Xn) * r.X / r.Rn - r.Yn * r.Y / r.Rn -
                              r.Zn * r.Z / r.Rn));
            r.zDelta = ((r.Zx * r.X / r.Zmag + r.Zy * r.Y / r.Zmag +
                              r.Zz * r.Z / r.Zmag));

            // Azimuth from nadir toward east and elevation toward north, in degrees.
            r.az = ((Math.Atan2(r.xDelta, r.yDelta)).toDeg());
            r.el = ((Math.Asin(r.zDelta / r.r)).toDeg());

            r.SSPLat = r.SSPLat.toDeg();
            r.SSPLon = r.SSPLon.toDeg();
            r.GSOLat = is1.toDeg();
            // PFD at latitude, azimuth and elevation.
            r.PFD = m.PFD.GetPFD(r.SSPLat, r.az, r.el);
            if (!m.RefBW.HasValue)
            {
                r.MaskBW = 40;
            }
            else r.MaskBW = m.RefBW.Value;
            // EPFD with bandwidth correction and relative gain.
            r.EPFD = r.PFD + 10 * Math.Log10(r.RefBW / r.MaskBW) - r.MaxGain + r.Gain;
            r.Excess = r.EPFD - r.Threshold;
        }

        /// <summary>
        /// Rev.1 Case 2 for AzEl masks. It combines the edge-pointing geometry and conjunction test
        /// of Case2Rev1AlphaDelta with the east/nadir/north frame, built at the edge-pointing
        /// non-GSO point.
        /// </summary>
        private void Case2Rev1AzEl(S1714Rev1Result r, MaskData m)
        {
            r.Type = "Case 2 - AzEl";
            var EarthRad = 6378.15;
            var gsoRad = 42164d;
            var longnom = r.Station.LongNom.toRad();
            var longsatt = r.Station.LonDeg.toRad();
            var latsatt = r.Station.LatDeg.toRad();
            // GSO inclination signed by the station's hemisphere.
            var is1 = r.Station.Inclination.toRad();
            if (latsatt < 0)
                is1 *= -1;
            var is1NG = r.NgInclination.toRad();

            // Longitude difference; its sign decides the azimuth branch and the non-GSO step
            // signs.
            r.DLongEStoGSO = longnom - longsatt;
            r.GammaAngleEStoGSO = Math.Acos(Math.Sin(latsatt) * Math.Sin(is1) +
                                Math.Cos(latsatt) * Math.Cos(is1) * Math.Cos(r.DLongEStoGSO));

            r.SlantRangeEStoGSO = Math.Sqrt(EarthRad * EarthRad + gsoRad * gsoRad - 2 * EarthRad * gsoRad * Math.Cos(r.GammaAngleEStoGSO));
            r.ElevEStoGSO = Math.Acos((gsoRad / r.SlantRangeEStoGSO) * Math.Sin(r.GammaAngleEStoGSO));

            // Azimuth: asin for southern stations with a nonzero longitude difference, pi minus
            // asin otherwise.
            r.AzEStoGSO = (r.DLongEStoGSO > 0 && latsatt < 0 ||
                          r.DLongEStoGSO < 0 && latsatt < 0)
                ? Math.Asin(Math.Cos(is1) * // Case B
                            Math.Sin(r.DLongEStoGSO) /
                            Math.Sin(r.GammaAngleEStoGSO))
                : (Math.PI //Case B-D
                   - Math.Asin(Math.Cos(is1) *
                               Math.Sin(r.DLongEStoGSO) /
                               Math.Sin(r.GammaAngleEStoGSO)));

            // Equatorial arc point: central angle, slant range and elevation ignoring inclination.
            r.Gamma0 = Math.Acos(Math.Cos(latsatt) * Math.Cos(r.DLongEStoGSO));
            r.SlantRange0 = Math.Sqrt(EarthRad * EarthRad + gsoRad * gsoRad - 2 * EarthRad * gsoRad * Math.Cos(r.Gamma0));
            r.Elevation0 = Math.Acos(gsoRad / r.SlantRange0 * Math.Sin(r.Gamma0));

            // Edge elevation in radians, raised by the exclusion zone.
            r.ElevationEdge = (r.Elevation0 + r.ExclusionZone.toRad());

            // Here the off-axis angle is converted to degrees at once and passed to the gain in
            // degrees.
            r.OffBoreAngle = Math.Abs(r.ElevationEdge - r.ElevEStoGSO).toDeg();

            r.Gain = S1714Functions.Gain_1428_1(r.MaxGain, r.OffBoreAngle);

            // Central angle along the edge-pointing direction to radius NGradius.
            r.GammaAngleEStoNGSO = (Math.Acos((EarthRad / r.NGradius) *
                                 Math.Cos(r.ElevationEdge))) - r.ElevationEdge;

            // VLA lat NG Orbit
            if (latsatt > 0)
            {
                // Northern latitude of the edge-pointing point.
                r.SSPLat = ((Math.PI / 2) - Math.Acos(Math.Cos((Math.PI / 2) - latsatt) *
                                                    Math.Cos(r.GammaAngleEStoNGSO) +
                                                    Math.Sin((Math.PI / 2) - latsatt) *
                                                    Math.Sin(r.GammaAngleEStoNGSO) *
                                                    Math.Cos(r.AzEStoGSO)));
            }
            else
            {
                // Southern mirror, negated.
                r.SSPLat = (-1) * ((Math.PI / 2) -
                          Math.Acos(Math.Cos((Math.PI / 2) + latsatt) *
                                    Math.Cos(r.GammaAngleEStoNGSO) +
                                    Math.Sin((Math.PI / 2) + latsatt) *
                                    Math.Sin(r.GammaAngleEStoNGSO) *
                                    Math.Cos(Math.PI - r.AzEStoGSO)));
            }

            // Unsigned longitude step, signed next.
            r.DLongEStoNGSO = (Math.Acos((Math.Cos(r.GammaAngleEStoNGSO) - Math.Sin(latsatt) *
                                      Math.Sin(r.SSPLat)) /
                                     (Math.Cos(latsatt) *
                                      Math.Cos(r.SSPLat))));

            if (r.DLongEStoGSO < 0)
                r.DLongEStoNGSO = -1 * r.DLongEStoNGSO;

            // Edge-pointing sub-satellite longitude in radians.
            r.SSPLon = longsatt + r.DLongEStoNGSO;

            // OFFSET angle
            r.GammaAngleEStoNGSOConjuction = (Math.Acos((EarthRad / r.NGradius) * Math.Cos(r.ElevEStoGSO))) - r.ElevEStoGSO;

            // Conjunction point along the true GSO line of sight, with the northern formula first.
            r.SSPLatConjuction = ((Math.PI / 2) - Math.Acos(Math.Cos((Math.PI / 2) - latsatt) *
                                                            Math.Cos(r.GammaAngleEStoNGSOConjuction) +
                                                            Math.Sin((Math.PI / 2) - latsatt) *
                                                            Math.Sin(r.GammaAngleEStoNGSOConjuction) *
                                                            Math.Cos(r.AzEStoGSO)));
            // Southern stations replace it with the mirrored, negated formula.
            if (latsatt < 0)
            {
                r.SSPLatConjuction = (-1) * ((Math.PI / 2) -
                                          Math.Acos(Math.Cos((Math.PI / 2) + latsatt) *
                                                    Math.Cos(r.GammaAngleEStoNGSOConjuction) +
                                                    Math.Sin((Math.PI / 2) - latsatt) *
                                                    Math.Sin(r.GammaAngleEStoNGSOConjuction) *
                                                    Math.Cos(r.AzEStoGSO + Math.PI)));
            }

            // Conjunction longitude step, signed like DLongEStoGSO.
            r.DLongEStoNGSOConjuction = (Math.Acos((Math.Cos(r.GammaAngleEStoNGSOConjuction) -
                                                Math.Sin(latsatt) * Math.Sin(r.SSPLatConjuction)) /
                                               (Math.Cos(latsatt) *
                                                Math.Cos(r.SSPLatConjuction))));
            if (r.DLongEStoGSO < 0)
                r.DLongEStoNGSOConjuction = r.DLongEStoNGSOConjuction * -1;

            r.SSPLonConjuction = longsatt + r.DLongEStoNGSOConjuction;

            // Arc point on the equator at the nominal longitude.
            var latGSO = 0.0d.toRad();
            // Station position for the conjunction triangle.
            r.Xvla = (EarthRad * Math.Cos(latsatt) * Math.Cos(longsatt));
            r.Yvla = (EarthRad * Math.Cos(latsatt) * Math.Sin(longsatt));
            r.Zvla = (EarthRad * Math.Sin(latsatt));

            r.Xgsoarc = (gsoRad * Math.Cos(latGSO) * Math.Cos(longnom));
            r.Ygsoarc = (gsoRad * Math.Cos(latGSO) * Math.Sin(longnom));
            r.Zgsoarc = (gsoRad * Math.Sin(latGSO));

            // Conjunction point at radius NGradius.
            r.Xngso = r.NGradius * Math.Cos(r.SSPLatConjuction) * Math.Cos(r.SSPLonConjuction);
            r.Yngso = r.NGradius * Math.Cos(r.SSPLatConjuction) * Math.Sin(r.SSPLonConjuction);
            r.Zngso = r.NGradius * Math.Sin(r.SSPLatConjuction);

            // Triangle sides for the conjunction angle.
            r.vVLAtoGSOarc = (Math.Sqrt(Math.Pow(r.Xgsoarc - r.Xvla, 2) + Math.Pow(r.Ygsoarc - r.Yvla, 2) + Math.Pow(r.Zgsoarc - r.Zvla, 2)));
            r.vVLAtoNonGSO = (Math.Sqrt(Math.Pow(r.Xngso - r.Xvla, 2) + Math.Pow(r.Yngso - r.Yvla, 2) + Math.Pow(r.Zngso - r.Zvla, 2)));
            r.vGSOArctoNonGSO =
                (Math.Sqrt(Math.Pow(r.Xngso - r.Xgsoarc, 2) + Math.Pow(r.Yngso - r.Ygsoarc, 2) +
                          Math.Pow(r.Zngso - r.Zgsoarc, 2)));
            // Angle at the station between the arc point and the conjunction point, in radians.
            r.AlphaConjuction = (Math.Acos((r.vVLAtoGSOarc * r.vVLAtoGSOarc + r.vVLAtoNonGSO * r.vVLAtoNonGSO
                               - r.vGSOArctoNonGSO * r.vGSOArctoNonGSO) / (2 * r.vVLAtoGSOarc * r.vVLAtoNonGSO)));
            // Case2Applicable holds whether that angle is within the exclusion zone; it does not
            // change the EPFD below.
            r.Case2Applicable = (r.AlphaConjuction <= r.ExclusionZone.toRad());
            // OFFSET angle

            r.Xe = (EarthRad * Math.Cos(latsatt) * Math.Cos(longsatt));
            // Station in Earth-centred coordinates again for the local frame.
            r.Ye = (EarthRad * Math.Cos(latsatt) * Math.Sin(longsatt));
            r.Ze = (EarthRad * Math.Sin(latsatt));
            r.Res = (Math.Sqrt(r.Xe * r.Xe + r.Ye * r.Ye + r.Ze * r.Ze));
            // The frame is built at the edge-pointing point (SSPLat, SSPLon), not at the
            // conjunction point.
            r.Xn = r.NGradius * Math.Cos(r.SSPLat) * Math.Cos(r.SSPLon);
            r.Yn = r.NGradius * Math.Cos(r.SSPLat) * Math.Sin(r.SSPLon);
            r.Zn = (r.NGradius * Math.Sin(r.SSPLat));

            // Satellite length, satellite-to-station vector and its length.
            r.Rn = Math.Sqrt(r.Xn * r.Xn + r.Yn * r.Yn + r.Zn * r.Zn);
            r.X = (r.Xe - r.Xn);
            r.Y = (r.Ye - r.Yn);
            r.Z = (r.Ze - r.Zn);
            r.r = Math.Sqrt((r.X * r.X + r.Y * r.Y + r.Z * r.Z));
            // Polar axis N = (0, 0, 1).
            r.Nx = 0;
            r.Ny = 0;
            r.Nz = 1;
            r.Nmag = 1;

            // East axis at the satellite; zero length over a pole.
            r.Xx = ((-r.Yn) * r.Nz + r.Zn * r.Ny);
            r.Xy = ((-r.Zn) * r.Nx + r.Xn * r.Nz);
            r.Xz = ((-r.Xn) * r.Ny + r.Yn * r.Nx);
            r.Xmag = Math.Sqrt((r.Xx * r.Xx + r.Xy * r.Xy + r.Xz * r.Xz));
            // North axis, with a non-negative z component.
            r.Zx = ((-r.Zn) * r.Xy + r.Yn * r.Xz);
            r.Zy = ((-r.Xn) * r.Xz + r.Zn * r.Xx);
            r.Zz = ((-r.Yn) * r.Xx + r.Xn * r.Xy);
            r.Zmag = (Math.Sqrt((r.Zx * r.Zx + r.Zy * r.Zy + r.Zz * r.Zz)));
            // East, nadir and north components.
            r.xDelta = ((r.X * r.Xx / r.Xmag + r.Y * r.Xy / r.Xmag +
                        r.Z * r.Xz / r.Xmag));
            r.yDelta = (((-r.Xn) * r.X / r.Rn - r.Yn * r.Y / r.Rn -
                        r.Zn * r.Z / r.Rn));
            r.zDelta = ((r.Zx * r.X / r.Zmag + r.Zy * r.Y / r.Zmag +
                              r.Zz * r.Z / r.Zmag));

            // Azimuth from nadir toward east and elevation toward north, in degrees.
            r.az = ((Math.Atan2(r.xDelta, r.yDelta)).toDeg());
            r.el = ((Math.Asin(r.zDelta / r.r)).toDeg());

            // Degrees from here on, after every trigonometric use.
            r.SSPLat = r.SSPLat.toDeg();
            r.SSPLon = r.SSPLon.toDeg();
            r.DLongEStoGSO = r.DLongEStoGSO.toDeg();
            r.DLongEStoNGSO = r.DLongEStoNGSO.toDeg();
            r.GammaAngleEStoGSO = r.GammaAngleEStoGSO.toDeg();
            r.GammaAngleEStoNGSO = r.GammaAngleEStoNGSO.toDeg();

            r.AzEStoGSO = r.AzEStoGSO.toDeg();
            r.ElevEStoGSO = r.ElevEStoGSO.toDeg();
            r.GSOLat = is1.toDeg();
            r.Gamma0 = r.Gamma0.toDeg();
            r.Elevation0 = r.Elevation0.toDeg();
            r.ElevationEdge = r.ElevationEdge.toDeg();

            r.GammaAngleEStoNGSOConjuction = r.GammaAngleEStoNGSOConjuction.toDeg();
            r.SSPLatConjuction = r.SSPLatConjuction.toDeg();
            r.DLongEStoNGSOConjuction = r.DLongEStoNGSOConjuction.toDeg();
            r.SSPLonConjuction = r.SSPLonConjuction.toDeg();
            r.AlphaConjuction = r.AlphaConjuction.toDeg();
            // PFD at latitude, azimuth and elevation for the edge-pointing point.
            r.PFD = m.PFD.GetPFD(r.SSPLat, r.az, r.el);
            if (!m.RefBW.HasValue)
            {
                r.MaskBW = 40;
            }
            else r.MaskBW = m.RefBW.Value;
            // EPFD with bandwidth correction and relative gain at the edge offset.
            r.EPFD = r.PFD + 10 * Math.Log10(r.RefBW / r.MaskBW) - r.MaxGain + r.Gain;
            r.Excess = r.EPFD - r.Threshold;
        }

        /// <summary>
        /// Case 1: GSO location is known, non-GSO coordinates are fixed.
        /// </summary>
        private void Case1Rev2AlphaDelta(S1714Rev2Result r, MaskData m)
        {
            // Rev.Exp Case 1 for alpha/delta masks. It follows Case1Rev1AlphaDelta, but when the
            // line-of-sight point lies at a latitude the orbit never reaches, that point is
            // replaced by the MinOffAngle point and the EPFD gets a relative gain. OffBoreAngle
            // doubles as the marker of that replacement.
            r.Type = "Case 1 - AlphaDelta";

            var EarthRad = 6378.15;
            var gsoRad = 42164d;
            var longnom = r.Station.LongNom.toRad();
            var longsatt = r.Station.LonDeg.toRad();
            var latsatt = r.Station.LatDeg.toRad();
            // GSO inclination signed by the station's hemisphere.
            var is1 = r.Station.Inclination.toRad();
            if (latsatt < 0)
                is1 *= -1;
            var is1NG = r.NgInclination.toRad();

            // Positive when the GSO nominal longitude lies east of the station.
            r.DLongEStoGSO = (longnom - longsatt);
            r.GammaAngleEStoGSO = Math.Acos(Math.Sin(latsatt) * Math.Sin(is1) +
                                    Math.Cos(latsatt) * Math.Cos(is1) * Math.Cos(r.DLongEStoGSO));

            // Slant range and elevation to the GSO satellite.
            r.SlantRangeEStoGSO = Math.Sqrt(EarthRad * EarthRad + gsoRad * gsoRad - 2 * EarthRad * gsoRad * Math.Cos(r.GammaAngleEStoGSO));
            r.ElevEStoGSO = Math.Acos((gsoRad / r.SlantRangeEStoGSO) * Math.Sin(r.GammaAngleEStoGSO));
            r.AzEStoGSO = ((Math.Asin(Math.Cos(is1) * Math.Sin(r.DLongEStoGSO) / Math.Sin(r.GammaAngleEStoGSO))));

            // Southern stations with a nonzero difference keep asin; the rest take pi minus asin.
            if (r.DLongEStoGSO > 0 && latsatt < 0 || r.DLongEStoGSO < 0 && latsatt < 0)
            {
                // Case B
                r.AzEStoGSO = ((Math.Asin(Math.Cos(is1) * Math.Sin(r.DLongEStoGSO) / Math.Sin(r.GammaAngleEStoGSO))));
            }
            else
            {
                r.AzEStoGSO = ((Math.PI - Math.Asin(Math.Cos(is1) * Math.Sin(r.DLongEStoGSO) / Math.Sin(r.GammaAngleEStoGSO))));
            }

            // Central angle along the GSO line of sight to radius NGradius.
            r.GammaAngleEStoNGSO = ((Math.Acos((EarthRad / r.NGradius) * Math.Cos(r.ElevEStoGSO))) - r.ElevEStoGSO);

            // VLA lat NG Orbit
            if (latsatt > 0)
            {
                // Northern sub-satellite latitude.
                r.SSPLat = ((Math.PI / 2) - Math.Acos(Math.Cos((Math.PI / 2) - latsatt) *
                                                    Math.Cos(r.GammaAngleEStoNGSO) +
                                                    Math.Sin((Math.PI / 2) - latsatt) *
                                                    Math.Sin(r.GammaAngleEStoNGSO) *
                                                    Math.Cos(r.AzEStoGSO)));
            }
            else
            {
                // Southern mirror, negated.
                r.SSPLat = (-1) * ((Math.PI / 2) -
                          Math.Acos(Math.Cos((Math.PI / 2) + latsatt) *
                                    Math.Cos(r.GammaAngleEStoNGSO) +
                                    Math.Sin((Math.PI / 2) + latsatt) *
                                    Math.Sin(r.GammaAngleEStoNGSO) *
                                    Math.Cos(Math.PI - r.AzEStoGSO)));
            }

            // Unsigned longitude step, signed next from DLongEStoGSO.
            r.DLongEStoNGSO = (Math.Acos((Math.Cos(r.GammaAngleEStoNGSO) - Math.Sin(latsatt) *
                                      Math.Sin(r.SSPLat)) /
                                     (Math.Cos(latsatt) *
                                      Math.Cos(r.SSPLat))));

            if (r.DLongEStoGSO < 0)
                r.DLongEStoNGSO = -1 * r.DLongEStoNGSO;

            r.SSPLon = longsatt + r.DLongEStoNGSO;

            // NaN means no replacement. The value is checked again before the final EPFD.
            r.OffBoreAngle = Double.NaN;
            // The point is replaced when its latitude is beyond the non-GSO inclination, both in
            // radians. For example, SSPLat 60° with inclination 53° triggers it.
            if (Math.Abs(r.SSPLat) > is1NG)
            {
                // The cut-off is the inclination itself with flag 1. The call returns angle,
                // longitude and latitude in radians.
                var res = S1714Functions.MinOffAngle(r.NGradius, is1NG, 1, longnom, is1, latsatt, longsatt);
                r.OffBoreAngle = res[0].toDeg();
                r.SSPLon = res[1];
                r.SSPLat = res[2];
                // Longitude step recomputed from the nominal longitude and given the sign of
                // DLongEStoGSO.
                r.DLongEStoNGSO = (longnom - r.SSPLon);
                if (r.DLongEStoGSO < 0) r.DLongEStoNGSO = -1 * r.DLongEStoNGSO;
                // Gain is set only in this branch; it is used only when the replacement happened.
                r.Gain = S1714Functions.Gain_1428_1(r.MaxGain, res[0].toDeg());
            }

            // GSO arc point on the equator at the nominal longitude.
            r.GSORefLat = 0;
            // Station in Earth-centred Cartesian km at its own longitude.
            r.Xe = EarthRad * Math.Cos(latsatt) * Math.Cos(longsatt);
            r.Ye = EarthRad * Math.Cos(latsatt) * Math.Sin(longsatt);
            r.Ze = EarthRad * Math.Sin(latsatt);
            r.X = (gsoRad * Math.Cos((r.GSORefLat).toRad()) * Math.Cos(longnom));
            r.Y = (gsoRad * Math.Cos((r.GSORefLat).toRad()) * Math.Sin(longnom));
            r.Z = (gsoRad * Math.Sin((r.GSORefLat).toRad()));

            // Non-GSO point, original or replaced, at radius NGradius.
            r.Xn = r.NGradius * Math.Cos(r.SSPLat) * Math.Cos(r.SSPLon);
            r.Yn = r.NGradius * Math.Cos(r.SSPLat) * Math.Sin(r.SSPLon);
            r.Zn = r.NGradius * Math.Sin(r.SSPLat);
            // Triangle sides: station to arc point, station to non-GSO point, and arc point to
            // non-GSO point.
            r.vVLAtoGSOarc = (Math.Sqrt((r.X - r.Xe) * (r.X - r.Xe) +
                                      (r.Y - r.Ye) * (r.Y - r.Ye) +
                                      (r.Z - r.Ze) * (r.Z - r.Ze)));
            r.vVLAtoNonGSO = (Math.Sqrt((r.Xn - r.Xe) * (r.Xn - r.Xe) +
                                      (r.Yn - r.Ye) * (r.Yn - r.Ye) +
                                      (r.Zn - r.Ze) * (r.Zn - r.Ze)));
            r.vGSOArctoNonGSO =
                (Math.Sqrt((r.Xn - r.X) * (r.Xn - r.X) +
                          (r.Yn - r.Y) * (r.Yn - r.Y) +
                          (r.Zn - r.Z) * (r.Zn - r.Z)));

            // Alpha at the station from the law of cosines, in degrees.
            r.Alphai = (Math.Acos((r.vVLAtoGSOarc * r.vVLAtoGSOarc +
                                r.vVLAtoNonGSO * r.vVLAtoNonGSO -
                                r.vGSOArctoNonGSO * r.vGSOArctoNonGSO) /
                               (2 *
                                r.vVLAtoGSOarc * r.vVLAtoNonGSO))).toDeg();
            // Delta longitude in degrees, from the nominal longitude to the sub-satellite
            // longitude.
            r.deltaLong = ((longnom - r.SSPLon).toDeg());

            // Degrees from here on.
            r.SSPLat = r.SSPLat.toDeg();
            r.SSPLon = r.SSPLon.toDeg();
            r.DLongEStoGSO = r.DLongEStoGSO.toDeg();
            r.DLongEStoNGSO = r.DLongEStoNGSO.toDeg();
            r.GammaAngleEStoGSO = r.GammaAngleEStoGSO.toDeg();
            r.GammaAngleEStoNGSO = r.GammaAngleEStoNGSO.toDeg();

            r.AzEStoGSO = r.AzEStoGSO.toDeg();
            r.ElevEStoGSO = r.ElevEStoGSO.toDeg();
            r.GSOLat = is1.toDeg();

            // Mask lookup with latitude, alpha and delta longitude.
            r.PFD = m.PFD.GetPFD(r.SSPLat, r.Alphai, r.deltaLong);

            if (m.RefBW == null)
            {
                // Missing mask bandwidth defaults to 40.
                r.MaskBW = 40;
            }
            else r.MaskBW = m.RefBW.Value;
            // Plain EPFD for the unreplaced point.
            r.EPFD = r.PFD + 10 * Math.Log10(r.RefBW / r.MaskBW);

            // After a replacement the relative gain is added; otherwise the plain EPFD above
            // stands.
            if (!double.IsNaN(r.OffBoreAngle))
            {
                r.EPFD = r.PFD + 10 * Math.Log10(r.RefBW / r.MaskBW) - r.MaxGain + r.Gain;
            }
            r.Excess = r.EPFD - r.Threshold;
        }

        /// <summary>
        /// Start for Result 97A
        /// </summary>
        public void Start97A(CancellationToken ct, MainWindowsViewModel vm)
        {
            // Each run starts from an empty result. Flow: resolve the SRS database, read the
            // incoming groups, match each one against the 9.7A limit table and the explicit
            // non-GSO assignments in the overlapping band, then write the coordination database.
            Res97A = new Result97A();
            if (!vm.DoNotUseSrs)
            {
                // CheckSrs can leave SrsDb empty when its file dialog is cancelled; the next test
                // then falls back to the exam file.
                CheckSrs();
            }

            if (string.IsNullOrEmpty(SrsDb))
            {
                SrsDb = ExamFileSrs;
            }

            // Groups of the incoming notice. With none found the run stops after a message.
            var incGroups = DB.QueryFile_IENumerable(DB.GetAllLESGroups, SrsDb, NoticeIdInSrs);
            if (incGroups == null || !incGroups.Any())
            {
                vm.Update($"No incoming groups are found. Check notice ID.");
                return;
            }

            // Administration and organisation of the incoming notice come from its first group
            // row. Existing networks with the same pair are skipped below.
            var incAdmOrg = new AdmOrg(incGroups.First().Field<string>("adm"), incGroups.First().Field<string>("ntwk_org"));
            foreach (var inc in incGroups)
            {
                // Fields of one incoming group, gathered into an AffFreq for matching.
                var inc_bw = inc.Field<int>("bdwdth");
                var incGrp = inc.Field<int>("grp_id");
                // Protection date: d_prot_eff when present, else d_rcv.
                var incRcv = inc.Field<DateTime?>("d_prot_eff") ?? inc.Field<DateTime>("d_rcv");
                var incFreqMin = inc.Field<double>("freq_min");
                var incFreqMax = inc.Field<double>("freq_max");
                var incGain = inc.Field<float>("gain");
                // G/T in dB from gain and noise temperature. For example, gain 30 with 500 K gives
                // 30 - 26.99 = 3.01.
                var incGT = inc.Field<float>("gain") - 10 * Math.Log10(inc.Field<int>("noise_t"));

                var aff = new AffFreq
                {
                    Bdwdth = inc_bw,
                    GrpID = incGrp,
                    DateRcv = incRcv,
                    FreqMin = incFreqMin,
                    FreqMax = incFreqMax,
                    Gain = incGain,
                    GT = incGT
                };
                // Each incoming group is checked against every entry of the 9.7A limit table.
                foreach (var limit in No97ALimit.No97ALimits)
                {
                    // Progress text only.
                    vm.Status = $"Processing group {aff.GrpID} and limit in {limit.FreqMin} - {limit.FreqMax}";
                    //6.1
                    if (aff.FreqMin < limit.FreqMax && aff.FreqMax > limit.FreqMin)
                    {
                        // Inside an overlapping band, the group must meet the limit's bandwidth,
                        // minimum gain and minimum G/T. The band test above uses strict
                        // inequalities, so ranges that only touch at an edge do not count.
                        if (aff.Bdwdth >= (decimal)limit.Bandwidth && aff.Gain >= limit.MinGain && aff.GT >= limit.MinGT)
                        {
                            //6.2
                            var dataFs = DB.QueryFile_IENumerable(DB.GetAllNgsoExplicitFss, SrsDb,
                                Math.Max(aff.FreqMin, limit.FreqMin), Math.Min(limit.FreqMax, aff.FreqMax));

                            // A row with the same grp_id as the previous row is skipped, so only
                            // consecutive duplicates are caught.
                            var old = -1;
                            foreach (var row in dataFs)
                            {
                                // grp_id of the existing assignment, recorded with the affected
                                // entry below.
                                var grp = row.Field<int>("grp_id");
                                if (grp == old)
                                {
                                    continue;
                                }
                                old = grp;

                                // Rows whose fdg_reg is N- are skipped.
                                if(!row.IsNull("fdg_reg") && row.Field<string>("fdg_reg").Equals("N-")) continue;

                                // Rows whose st_cur is 52 or 19 are skipped.
                                if (row.Field<string>("st_cur").Equals("52") || row.Field<string>("st_cur").Equals("19"))
                                    continue;

                                // Make notice
                                var ngso = new Ngso
                                {
                                    NoticeID = row.Field<int>("ntc_id"),
                                    NtfRsn = row.Field<string>("ntf_rsn"),
                                    SatName = row.Field<string>("sat_name"),
                                };
                                // NoticeDRcv is set only when ntc_d_rcv is present; it is the last
                                // fallback for the date test below.
                                if (!row.IsNull("ntc_d_rcv"))
                                {
                                    ngso.NoticeDRcv = row.Field<DateTime>("ntc_d_rcv");
                                }

                                // Administration pair of the existing network, compared with the
                                // incoming one next.
                                ngso.AdmOrg = new AdmOrg(row.Field<string>("adm"), row.Field<string>("ntwk_org"));
                                ngso.StAff = row.Field<string>("st_cur");
                                // The incoming group's date becomes the protection date written to
                                // tr_aff_ntw.
                                ngso.DProtInc = aff.DateRcv;

                                //Rec6.1b
                                if (incAdmOrg == ngso.AdmOrg) continue;

                                //Rec6.1c
                                var ngDate = row.IsNull("d_prot_eff")
                                    ? (!row.IsNull("d_rcv") ? row.Field<DateTime>("d_rcv") : ngso.NoticeDRcv.Value)
                                    : row.Field<DateTime>("d_prot_eff");
                                // Only existing networks whose date is not later than the incoming
                                // group's date are kept; an equal date passes.
                                if (ngDate > aff.DateRcv) continue;

                                // A notice is added to AllNgso once, but every matching group row
                                // is recorded in the affected list.
                                if (Res97A.AllNgso.All(r => r.NoticeID != ngso.NoticeID))
                                {
                                    Res97A.AllNgso.Add(ngso);
                                }
                                // Records the pair as Overlap for this incoming group, existing
                                // group, notice and administration.
                                Res97A.AddAffected(aff, grp, ngso.NoticeID, ngso.AdmOrg, Outcome97B.Overlap);
                            }

                            // Requirements are added only for incoming groups that collected at
                            // least one affecting existing group.
                            if (aff.ExiGroupsAffecting.Any())
                            {
                                Res97A.AddReqs(aff);
                            }
                        }
                    }
                }
            }

            // Count of distinct existing notices found; an empty list ends the run before any file
            // is written.
            vm.Update($"{Res97A.AllNgso.Count} networks are identified.");
            if (!Res97A.AllNgso.Any())
            {
                vm.Update($"No existing networks are identified.");
                return;
            }

            // FinalReview runs after all groups and before the tables are written from the
            // results.
            Res97A.FinalReview();

            var setOutputFolder = string.Empty;
            if (string.IsNullOrEmpty(UserOutputFolder))
            {
                // With no user folder, output goes to a fixed folder named after the notice. A
                // failure to create it is ignored here; the template copy then fails and the write
                // step reports an error.
                setOutputFolder = $@"c:\BATCHRESULTS\TODO\{NoticeIdInSrs}\";
                try
                {
                    Directory.CreateDirectory(setOutputFolder);
                }
                catch (Exception)
                {
                    // ignored
                }
            }
            else
            {
                // A user-set folder is used as given, without being created.
                setOutputFolder = UserOutputFolder;
            }

            // Database name: the notice ID with _97A, plus the sanitised tag when one is set.
            var provDb = string.IsNullOrEmpty(Tag)
                ? Path.Combine(setOutputFolder, $"{NoticeIdInSrs}_97A.mdb")
                : Path.Combine(setOutputFolder, $"{NoticeIdInSrs}_97A_{Tag.SanitizeFilename()}.mdb");
            vm.Update("Writing provn/tr_aff_ntw tables into " + provDb);
            // A false result ends the run with an error message.
            if (!WriteCoordRequirements97A(provDb, vm))
            {
                vm.Update("Error writing coordination requirements database. Aborting.");
                return;
            }
            vm.Update("Finished.");
        }

        /// <summary>
        /// Copies the empty reference database to provDb, overwriting any file there, and fills
        /// three tables over one named connection. It returns false when the copy fails or a step
        /// inside the write block throws; a failed connection throws instead of returning.
        /// </summary>
        private bool WriteCoordRequirements97A(string provDb, MainWindowsViewModel vm)
        {
            try
            {
                File.Copy(AppDomain.CurrentDomain.BaseDirectory + @"\Resources\sns_ref.mdb", provDb, true);
            }
            catch
            {
                return false;
            }

            try
            {
                // The connection name ties the three writers and the close calls together.
                DB.Bridge.OpenConnection(provDb, "97a_out");
            }
            catch
            {
                throw new Exception("Error connecting to Results DB database.\nCannot continue.");
            }

            try
            {
                vm.Update($"\tWriting provision table...");
                // Order: provisions, affected networks, then group-to-record links. Each writer
                // catches its own errors and shows them in a message box, so a failed insert still
                // ends with true here.
                WriteProvn97A("97a_out");

                vm.Update($"\tWriting affected network table...");
                WriteTrAffNtw97A("97a_out");

                vm.Update($"\tWriting affected network table for each group...");
                WriteGrpAffNtw97A("97a_out");

                // Closed on success and, in the catch below, on failure.
                DB.Bridge.CloseConnection("97a_out");
            }
            catch (Exception)
            {
                DB.Bridge.CloseConnection("97a_out");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes one all_aff_ntw row per existing notice with Overlap records, and links each
        /// affecting incoming group to that row in grp_aff_rec. rec numbers the rows from 1 across
        /// the table; tmpAffNet collects, per incoming group, the row numbers it links to.
        /// </summary>
        private void WriteGrpAffNtw97A(string connId)
        {
            // Incoming group ID mapped to the all_aff_ntw row numbers it links to.
            var tmpAffNet = new Dictionary<int, List<int>>();
            var service = "9.7A";
            var stnClass = "";
            var rec = 1;
            try
            {
                var ssql2 = @"INSERT INTO all_aff_ntw
                              (aff_rec_id, aff_ntc_id, coord_prov, agree_st, adm, ntwk_org, sat_name, long_nom, ntf_rsn, st_aff)
                               VALUES (@P1, @P2, @P3, @P4, @P5, @P6, @P7, @P8, @P9, @P10)";
                var input = new List<IList<BridgeParam>>();


                foreach (var row in Res97A.AllNgso)
                {
                    // Distinct incoming groups that affect this notice; notices with none write
                    // nothing.
                    var affGrps = Res97A.AffNets.Where(r => r.AffNtcID == row.NoticeID).Select(r => r.GrpID).Distinct().ToList();
                    if (!affGrps.Any()) continue;

                    // Only the Overlap outcome is written for 9.7A.
                    foreach (Outcome97B outcome in new[] { Outcome97B.Overlap })
                    {
                        var used = false;
                        foreach (var grp_id in affGrps)
                        {
                            // Groups with no record for this notice and outcome are skipped.
                            if (!Res97A.AffNets.Any(r => r.GrpID == grp_id && r.AffNtcID == row.NoticeID && r.Outcome == outcome)) continue;
                            if (!tmpAffNet.ContainsKey(grp_id))
                            {
                                // The current row number is recorded for the group before the row
                                // is built. The row is added only if some group used the number,
                                // so every linked number has a row.
                                tmpAffNet.Add(grp_id, new List<int> { rec });
                            }
                            else tmpAffNet[grp_id].Add(rec);
                            used = true;
                        }

                        // No group used this outcome, so no row and no number are consumed.
                        if (!used) continue;

                        // Overlap rows get agreement status F; stnClass[0] below takes its first
                        // character.
                        if (outcome == Outcome97B.Overlap) stnClass = "F";

                        // Row values: record number, affected notice, provision, status letter,
                        // administration, organisation or null, satellite name, null longitude,
                        // first letter of the notification reason, and station status.
                        input.Add(new List<BridgeParam>()
                        {
                            BridgeParam.Int(rec++),
                            BridgeParam.Int(row.NoticeID),
                            BridgeParam.WChar(service),
                            BridgeParam.Char(stnClass[0]),
                            BridgeParam.Variant(row.AdmOrg.Adm),
                            BridgeParam.Variant(string.IsNullOrEmpty(row.AdmOrg.Org) ? DBNull.Value : (object)row.AdmOrg.Org),
                            BridgeParam.WChar(row.SatName),
                            BridgeParam.Sgl(DBNull.Value),
                            BridgeParam.Char(row.NtfRsn[0]),
                            BridgeParam.WChar(row.StAff),
                        });
                    }
                }

                // All notice rows go in one batch before the links that refer to them.
                DB.Bridge.ExecuteBatch(connId, ssql2, input);

                // Link rows: one per group and row number collected in tmpAffNet.
                var ssql3 = @"INSERT INTO grp_aff_rec
                              (grp_id, aff_rec_id) VALUES (@P1, @P2)";
                {
                    var input2 = new List<IList<BridgeParam>>();
                    foreach (var kvp in tmpAffNet)
                    {
                        foreach (var affrec in kvp.Value)
                        {
                            input2.Add(new List<BridgeParam>
                            {
                                BridgeParam.Int(kvp.Key),
                                BridgeParam.Int(affrec),
                            });
                        }
                    }

                    DB.Bridge.ExecuteBatch(connId, ssql3, input2);
                }
            }
            catch (Exception e)
            {
                // Errors are shown in a message box and not passed on.
                MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// Writes tr_aff_ntw rows that link the incoming notice to each affected existing network,
        /// one row per outcome that network has records for.
        /// </summary>
        private void WriteTrAffNtw97A(string connId)
        {
            try
            {
                var ssql2 = @"INSERT INTO tr_aff_ntw
                              (ntc_id, aff_ntc_id, coord_prov, agree_st, adm, ntwk_org, sat_name, long_nom, ntf_rsn, st_aff, f_cause, d_prot_inc, wic_no)
                               VALUES (@P1, @P2, @P3, @P4, @P5, @P6, @P7, @P8, @P9, @P10, @P11, @P12, @P13)";
                var service = "9.7A";
                var stnClass = "";
                var input = new List<IList<BridgeParam>>();

                foreach (var row in Res97A.AllNgso)
                {
                    foreach (Outcome97B outcome in new[] { Outcome97B.Overlap, Outcome97B.S1714Exceeded })
                    {
                        // Outcomes with no record for this network write nothing.
                        if (!Res97A.AffNets.Any(r => r.AffNtcID == row.NoticeID && r.Outcome == outcome)) continue;
                        if (outcome == Outcome97B.Overlap) stnClass = "F";

                        // Row values include f_cause C, the protection date or null, and wic_no
                        // 9999.
                        input.Add(new List<BridgeParam>()
                        {
                            BridgeParam.Int(NoticeIdInSrs),
                            BridgeParam.Int(row.NoticeID),
                            BridgeParam.WChar(service),
                            BridgeParam.Char(stnClass[0]),
                            BridgeParam.Variant(row.AdmOrg.Adm),
                            BridgeParam.Variant(string.IsNullOrEmpty(row.AdmOrg.Org) ? DBNull.Value : (object)row.AdmOrg.Org),
                            BridgeParam.WChar(row.SatName),
                            BridgeParam.Sgl(DBNull.Value),
                            BridgeParam.Char(row.NtfRsn[0]),
                            BridgeParam.WChar(row.StAff),
                            BridgeParam.WChar("C"),
                            BridgeParam.DbDate(row.DProtInc.HasValue ? (object)row.DProtInc : DBNull.Value),
                            BridgeParam.Int(9999),
                        });
                    }
                }

                // One batch for all rows; errors go to a message box.
                DB.Bridge.ExecuteBatch(connId, ssql2, input);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// Writes the provn table: for each incoming group, one row per affected administration
        /// with an Overlap outcome, numbered by seq_no from 1 in administration order.
        /// </summary>
        private void WriteProvn97A(string connId)
        {
            try
            {
                var ssql = @"INSERT INTO provn (grp_id, coord_prov, agree_st, seq_no, adm, ntwk_org)
                               VALUES (@P1, @P2, @P3, @P4,@P5, @P6)";

                var input = new List<IList<BridgeParam>>();
                // Distinct incoming groups that have affected administrations.
                foreach (var grp in Res97A.AffAdms.Select(r => r.GrpID).Distinct().ToList())
                {
                    // seq_no restarts at 1 for every group.
                    var rec = 1;
                    var service = "9.7A";
                    var stnClass = "";
                    // Records of the group ordered by administration, which fixes the seq_no
                    // order.
                    foreach (var record in Res97A.AffAdms.Where(r => r.GrpID == grp).ToList().OrderBy(r => r.Adm))
                    {
                        // Only Overlap records produce provision rows.
                        if (record.Outcome != Outcome97B.Overlap) continue;
                        stnClass = "F";

                        {
                            // An administration stored as the text NULL is written as database
                            // null for both adm and org; an empty org is also written as null.
                            var adm = record.Adm.Adm.Equals("NULL") ? DBNull.Value : (object)record.Adm.Adm;
                            var org = record.Adm.Adm.Equals("NULL")
                                ? DBNull.Value
                                : (string.IsNullOrEmpty(record.Adm.Org) ? DBNull.Value : (object)record.Adm.Org);
                            input.Add(new List<BridgeParam>()
                            {
                                BridgeParam.Int(grp),
                                BridgeParam.Variant(service),
                                BridgeParam.Variant(stnClass),
                                BridgeParam.Int(rec),
                                BridgeParam.Variant(adm),
                                BridgeParam.Variant(org),
                            });
                            // seq_no advances only for written rows.
                            rec++;
                        }
                    }
                }

                // One batch for all groups; errors go to a message box.
                DB.Bridge.ExecuteBatch(connId, ssql, input);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// Summary matrix sheet for Result 97B
        /// </summary>
        private void WriteSummarySheet(ExcelPackage xl)
        {
            // Fills the template's SummaryMatrix sheet: one row per incoming group, one column per
            // station, each cell listing the outcomes. The lookup gives null if the template has
            // no sheet of that name.
            var wsNew = xl.Workbook.Worksheets.SingleOrDefault(x => x.Name == "SummaryMatrix");
            // Existing content is cleared, then a common style is set for the whole sheet.
            wsNew.Cells.Clear();
            wsNew.Cells.Style.WrapText = true;
            wsNew.Cells.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            wsNew.Cells.Style.VerticalAlignment = ExcelVerticalAlignment.Center;
            wsNew.Cells.Style.Border.BorderAround(ExcelBorderStyle.Thin);
            wsNew.Cells.Style.Font.SetFromFont(new System.Drawing.Font("Arial", 8));
            wsNew.Cells.Style.Font.Bold = false;
            wsNew.Cells.Style.Font.Color.SetColor(System.Drawing.Color.Black);
            // Title cell, merged across columns 1 to 4 below.
            wsNew.Cells[1, 1].Value = $"Summary Matrix";
            wsNew.Cells[1, 1].Style.Font.Size = 12;
            wsNew.Cells[1, 1].Style.Font.Bold = true;
            wsNew.Cells[1, 1].Style.Font.UnderLine = false;
            wsNew.Cells[1, 1, 1, 4].Merge = true;
            var rowOff = 2;
            var colOff = 1;
            // Five header cells in row 2; colOff ends at 6, where the station columns begin.
            foreach (var item in new[]
            {
                "GroupID",
                "BeamName",
                "EmiRcp",
                "FreqMin",
                "FreqMax"
            })
            {
                wsNew.Cells[rowOff, colOff].Value = item;
                colOff++;
            }

            // One summary per group: beam name and direction from its first requirement, and
            // frequency span from the lowest FreqMin to the highest FreqMax across its
            // requirements.
            var grps = Res97B.FOReqs.Select(r => r.GrpID).Distinct().ToList();
            var incs = new List<RecordSummary>();
            foreach (var grp in grps)
            {
                incs.Add(new RecordSummary
                {
                    GrpID = grp,
                    BeamName = Res97B.FOReqs.First(r => r.GrpID == grp).BeamName,
                    EmiRcp = Res97B.FOReqs.First(r => r.GrpID == grp).EmiRcp,
                    FreqMin = (decimal)Res97B.FOReqs.Where(r => r.GrpID == grp).Min(r => r.FreqMin),
                    FreqMax = (decimal)Res97B.FOReqs.Where(r => r.GrpID == grp).Max(r => r.FreqMax)
                });
            }

            // Row order: beam name, then lower and upper frequency, then group ID.
            incs = incs.OrderBy(r => r.BeamName).ThenBy(r => r.FreqMin).ThenBy(r => r.FreqMax).ThenBy(r => r.GrpID)
                .ToList();
            // Group rows start right under the header row.
            var newRowOff = rowOff + 1;
            foreach (var inc in incs)
            {
                wsNew.Cells[newRowOff, 1].Value = inc.GrpID;
                wsNew.Cells[newRowOff, 2].Value = inc.BeamName;
                wsNew.Cells[newRowOff, 3].Value = inc.EmiRcp;
                wsNew.Cells[newRowOff, 4].Value = inc.FreqMin;
                wsNew.Cells[newRowOff, 5].Value = inc.FreqMax;
                newRowOff++;
            }

            // Stations ordered by administration, name and notification reason. Each gets a
            // rotated header cell and one column of results.
            foreach (var age in Res97B.AllLES.OrderBy(r => r.AdmOrg).ThenBy(r => r.StnName).ThenBy(r => r.NtfRsn))
            {
                // Rows restart under the header for every station column.
                newRowOff = rowOff + 1;
                wsNew.Cells[rowOff, colOff].Value =
                    $"({age.AdmOrg.Name}) {age.NoticeID} {age.StnName}";
                wsNew.Cells[rowOff, colOff].Style.TextRotation = 90;
                foreach (var inc in incs)
                {
                    // Outcome letters for this group and station, each added once: X for exceeded,
                    // O for overlap, V for not exceeded. Letters appear in the order the outcomes
                    // are met.
                    var outText = "";
                    var excess = double.NaN;
                    foreach (var fo in Res97B.FOReqs.Where(r => r.GrpID == inc.GrpID))
                    {
                        foreach (var kvp in fo.ExiNoticesAffecting.Where(r => r.Key == age.NoticeID))
                        {
                            if (kvp.Value == Outcome97B.S1714Exceeded && !outText.Contains("X"))
                                outText += "X";
                            else if (kvp.Value == Outcome97B.Overlap && !outText.Contains("O"))
                                outText += "O";
                            else if (kvp.Value == Outcome97B.S1714Notexceeded && !outText.Contains("V"))
                                outText += "V";
                            // Keeps the highest excess over the group's requirements for exceeded
                            // outcomes; NaN until the first value.
                            if (kvp.Value == Outcome97B.S1714Exceeded &&
                                fo.ExiNoticesMaxExcess.TryGetValue(age.NoticeID, out var ex))
                            {
                                if (double.IsNaN(excess) || ex > excess)
                                {
                                    excess = ex;
                                }
                            }
                        }
                    }

                    // The X is labelled with the worst excess to one decimal. For example,
                    // excesses 3.2 and 5.7 give "X (5.7 dB)".
                    if (outText.Contains("X") && !double.IsNaN(excess)) outText = outText.Replace("X", $"X ({excess:0.0} dB)");
                    wsNew.Cells[newRowOff, colOff].Value = outText;
                    newRowOff++;
                }

                // The next station goes one column to the right.
                colOff++;
            }

            // Border from header row 2 to the last group row and the last station column.
            SetBorder(wsNew, 2, 1, newRowOff-1, colOff - 1);

            // Legend below the matrix, one merged line per symbol.
            wsNew.Cells[newRowOff, 1].Value = $"Legend";
            wsNew.Cells[newRowOff, 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
            wsNew.Cells[newRowOff, 1].Style.Font.Size = 12;
            wsNew.Cells[newRowOff, 1].Style.Font.Bold = true;
            wsNew.Cells[newRowOff, 1].Style.Font.UnderLine = false;
            wsNew.Cells[newRowOff, 1, newRowOff, 4].Merge = true;
            newRowOff++;

            wsNew.Cells[newRowOff, 1].Value = $"X (n dB) - EPFD Threshold is exceeded (by n dB, worst case)";
            wsNew.Cells[newRowOff, 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
            wsNew.Cells[newRowOff, 1].Style.Font.Size = 10;
            wsNew.Cells[newRowOff, 1, newRowOff, 4].Merge = true;
            newRowOff++;

            wsNew.Cells[newRowOff, 1].Value = $"V - EPFD Threshold is not exceeded";
            wsNew.Cells[newRowOff, 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
            wsNew.Cells[newRowOff, 1].Style.Font.Size = 10;
            wsNew.Cells[newRowOff, 1, newRowOff, 4].Merge = true;
            newRowOff++;

            wsNew.Cells[newRowOff, 1].Value = $"O - There is overlap. However, EPFD data doesnot cover overlapping frequency band. Check if another scenario is covering such band.";
            wsNew.Cells[newRowOff, 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
            wsNew.Cells[newRowOff, 1].Style.Font.Size = 10;
            // The last legend line is merged across all used columns, not only the first four.
            wsNew.Cells[newRowOff, 1, newRowOff, colOff - 1].Merge = true;
        }

        /// <summary>
        /// Sets thin borders on all four sides of every cell in the range and centres the text both
        /// ways.
        /// </summary>
        private static void SetBorder(ExcelWorksheet worksheet, int fromRow, int fromCol, int toRow, int toCol)
        {
            worksheet.Cells[fromRow, fromCol, toRow, toCol].Style.Border.Top.Style = ExcelBorderStyle.Thin;
            worksheet.Cells[fromRow, fromCol, toRow, toCol].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
            worksheet.Cells[fromRow, fromCol, toRow, toCol].Style.Border.Left.Style = ExcelBorderStyle.Thin;
            worksheet.Cells[fromRow, fromCol, toRow, toCol].Style.Border.Right.Style = ExcelBorderStyle.Thin;
            worksheet.Cells[fromRow, fromCol, toRow, toCol].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            worksheet.Cells[fromRow, fromCol, toRow, toCol].Style.VerticalAlignment = ExcelVerticalAlignment.Center;
        }

        /// <summary>
        /// Builds the CR/E document from its template. It fills the placeholders in table 2 and the
        /// date; when any station has an exceeded outcome, it lists those stations in table 4 and
        /// their administrations in table 3. It then saves and opens the file, returning false when
        /// the copy or any later step fails.
        /// </summary>
        private bool WriteCREDocument(string noteDoc, MainWindowsViewModel vm)
        {
            try
            {
                // The template is copied over noteDoc, replacing any existing file.
                File.Copy(AppDomain.CurrentDomain.BaseDirectory + @"\Resources\941-CRE.docx", noteDoc, true);
            }
            catch
            {
                return false;
            }

            // 9 pt text for table cells; the bold variant is used for the administrations list.
            var frmt = new Formatting
            {
                Size = 9, Bold = false, Italic = false
            };

            var boldFmt = new Formatting
            {
                Size = 9, Bold = true, Italic = false
            };

            var bo = new Border
            {
                Size = BorderSize.none,
                Color = System.Drawing.Color.Black
            };

            var bo1 = new Border
            {
                Size = BorderSize.none,
                Color = System.Drawing.Color.White
            };

            // The copy is edited in place and saved below.
            var document = DocX.Load(noteDoc);

            var externalList = new List<LES>();
            var velviewList = new List<LES>();

            var toCheck = new List<LES>();

            try
            {
                // Stations with at least one S1714Exceeded record are the ones listed.
                foreach (var les in Res97B.AllLES)
                {
                    if (Res97B.AffNets.Any(r => r.AffNtcID == les.NoticeID && r.Outcome == Outcome97B.S1714Exceeded))
                    {
                        toCheck.Add(les);
                    }
                }

                // Table 2

                document.Tables[2].Rows[0].Cells[1].Paragraphs[0]
                    .ReplaceText($"[SATNAME]", IncSatName, false,
                        RegexOptions.None,
                        null, null, MatchFormattingOptions.SubsetMatch, true);
                // Placeholders [SATNAME], [ADM], [NETID] and [SS] are replaced each in one fixed
                // cell of table 2, so these table, row and cell indices follow the template
                // layout.
                document.Tables[2].Rows[1].Cells[1].Paragraphs[0]
                    .ReplaceText($"[ADM]", IncAdmOrg.Name, false,
                        RegexOptions.None,
                        null, null, MatchFormattingOptions.SubsetMatch, true);
                document.Tables[2].Rows[1].Cells[3].Paragraphs[0]
                    .ReplaceText($"[NETID]", NoticeIdInSrs.ToString(), false,
                        RegexOptions.None,
                        null, null, MatchFormattingOptions.SubsetMatch, true);
                // Publication references from FreqOverlap, one per line.
                document.Tables[2].Rows[2].Cells[1].Paragraphs[0]
                    .ReplaceText($"[SS]", string.Join("\r\n", _ssList), false,
                        RegexOptions.None,
                        null, null, MatchFormattingOptions.SubsetMatch, true);

                // Doc text

                document.ReplaceText("[DOCDATE]",
                    $"{DateTime.Now.Day}.{DateTime.Now.Month}.{DateTime.Now.Year}", false,
                    RegexOptions.None,
                    null, null, MatchFormattingOptions.SubsetMatch, true);

                // Without exceeded stations, the appendix header and table stay as in the
                // template.
                if (toCheck.Count > 0)
                {
                    // Appendix 6 header
                    var externalAdmins = string.Join(" ",
                        toCheck.Select(r => r.AdmOrg).Select(r => r.Name).Distinct().OrderBy(r => r).ToList());
                    // Distinct administration names, sorted and space-separated, go in bold into a
                    // fixed cell of table 3.
                    document.Tables[3].Rows[3].Cells[2].Paragraphs[0].InsertText(externalAdmins, false, boldFmt);
                    document.Tables[3].Rows[3].Cells[2].Paragraphs[0].Alignment = Alignment.left;

                    // Appendix 6 table

                    var rowOff = 1;
                    // Station rows ordered by administration code, then name.
                    foreach (var row in toCheck.OrderBy(r => r.AdmOrg.Adm).ThenBy(r => r.StnName))
                    {
                        // InsertRow appends a row at the end while the loop fills row rowOff,
                        // starting under the header. After the loop, one unused row remains at
                        // rowOff and is removed.
                        document.Tables[4].InsertRow();
                        document.Tables[4].Rows[rowOff].Cells[0].Paragraphs[0].InsertText(row.NoticeID.ToString(),
                            false, frmt);
                        document.Tables[4].Rows[rowOff].Cells[0].Paragraphs[0].Alignment = Alignment.center;

                        document.Tables[4].Rows[rowOff].Cells[1].Paragraphs[0].InsertText(row.AdmOrg.Name,
                            false, frmt);
                        document.Tables[4].Rows[rowOff].Cells[1].Paragraphs[0].Alignment = Alignment.center;

                        document.Tables[4].Rows[rowOff].Cells[2].Paragraphs[0].InsertText(row.StnName, false, frmt);
                        document.Tables[4].Rows[rowOff].Cells[2].Paragraphs[0].Alignment = Alignment.center;

                        document.Tables[4].Rows[rowOff].Cells[3].Paragraphs[0].InsertText(row.LongNom.ToString(),
                            false, frmt);
                        document.Tables[4].Rows[rowOff].Cells[3].Paragraphs[0].Alignment = Alignment.center;

                        document.Tables[4].Rows[rowOff].Cells[4].Paragraphs[0].InsertText(row.NtfRsn, false, frmt);
                        document.Tables[4].Rows[rowOff].Cells[4].Paragraphs[0].Alignment = Alignment.center;

                        rowOff++;
                    }

                    // Drops the spare row left at the end of the table.
                    document.Tables[4].Rows[rowOff].Remove();
                }

                // Saved, then opened through the shell with the program associated with the file.
                document.Save();
                document = null;
                new Process
                {
                    StartInfo =
                    {
                        FileName = noteDoc,
                        Arguments = ""
                    }
                }.Start();
            }
            catch (Exception e)
            {
                // Any failure is reported through the view model and gives false.
                vm.Update("Error generating Note for approval meeting document: " + e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds the external note from its template. Only stations with neither Overlap nor
        /// S1714Exceeded records are listed, in table 0.
        /// </summary>
        private bool WriteNoteExternal(string noteDoc, MainWindowsViewModel vm)
        {
            try
            {
                // The template is copied over noteDoc, replacing any existing file.
                File.Copy(AppDomain.CurrentDomain.BaseDirectory + @"\Resources\NoteTemplateExt.docx", noteDoc, true);
            }
            catch
            {
                return false;
            }

            var frmt = new Formatting
            {
                Size = 9, Bold = false, Italic = false
            };

            var bo = new Border
            {
                Size = BorderSize.none,
                Color = System.Drawing.Color.Black
            };

            var bo1 = new Border
            {
                Size = BorderSize.none,
                Color = System.Drawing.Color.White
            };

            var document = DocX.Load(noteDoc);

            var externalList = new List<LES>();
            var toCheck = new List<LES>();
            var velviewList = new List<LES>();

            try
            {
                // Three-way split of stations: no coordination need (externalList), any exceedance
                // (velviewList), overlap only (toCheck). The first matching test wins.
                foreach (var les in Res97B.AllLES)
                {
                    if (!Res97B.AffNets.Any(r => r.AffNtcID == les.NoticeID && (r.Outcome == Outcome97B.Overlap ||
                                                                               r.Outcome == Outcome97B.S1714Exceeded)))
                    {
                        externalList.Add(les);
                    }
                    else if (Res97B.AffNets.Any(r => r.AffNtcID == les.NoticeID && (r.Outcome == Outcome97B.S1714Exceeded)))
                    {
                        velviewList.Add(les);
                    }
                    else if (Res97B.AffNets.Any(r => r.AffNtcID == les.NoticeID && (r.Outcome == Outcome97B.Overlap)))
                    {
                        toCheck.Add(les);
                    }
                }

                // Appendix 6 table

                if (externalList.Count > 0)
                {
                    // Rows are filled from index 1, under the header row.
                    var rowOff = 1;

                    // Station rows ordered by administration code, then name.
                    foreach (var row in externalList.OrderBy(r => r.AdmOrg.Adm).ThenBy(r => r.StnName))
                    {
                        // A row is appended each pass while row rowOff is filled, leaving one
                        // spare row at the end.
                        document.Tables[0].InsertRow();
                        document.Tables[0].Rows[rowOff].Cells[0].Paragraphs[0].InsertText(row.NoticeID.ToString(),
                            false, frmt);
                        document.Tables[0].Rows[rowOff].Cells[0].Paragraphs[0].Alignment = Alignment.center;

                        document.Tables[0].Rows[rowOff].Cells[1].Paragraphs[0].InsertText(row.AdmOrg.Name,
                            false, frmt);
                        document.Tables[0].Rows[rowOff].Cells[1].Paragraphs[0].Alignment = Alignment.center;

                        document.Tables[0].Rows[rowOff].Cells[2].Paragraphs[0].InsertText(row.StnName, false, frmt);
                        document.Tables[0].Rows[rowOff].Cells[2].Paragraphs[0].Alignment = Alignment.center;

                        document.Tables[0].Rows[rowOff].Cells[3].Paragraphs[0].InsertText(row.LongNom.ToString(),
                            false, frmt);
                        document.Tables[0].Rows[rowOff].Cells[3].Paragraphs[0].Alignment = Alignment.center;

                        document.Tables[0].Rows[rowOff].Cells[4].Paragraphs[0].InsertText(row.NtfRsn, false, frmt);
                        document.Tables[0].Rows[rowOff].Cells[4].Paragraphs[0].Alignment = Alignment.center;

                        rowOff++;
                    }

                    // Removes the spare row left after the loop.
                    document.Tables[0].Rows[rowOff].Remove();
                }

                // Saved, then opened through the shell.
                document.Save();
                document = null;
                new Process
                {
                    StartInfo =
                    {
                        FileName = noteDoc,
                        Arguments = ""
                    }
                }.Start();
            }
            catch (Exception e)
            {
                vm.Update("Error generating Note document: " + e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// RoF part of approval meeting document
        /// </summary>
        private bool WriteApprovalMeetingDocument(string noteDoc, MainWindowsViewModel vm)
        {
            // Builds the approval meeting note. By method and station split, it keeps one of
            // template paragraphs 0–4, with or without the table, then lists the stations with no
            // requirements.
            try
            {
                // The template is copied over noteDoc, replacing any existing file.
                File.Copy(AppDomain.CurrentDomain.BaseDirectory + @"\Resources\NoteTemplate.docx", noteDoc, true);
            }
            catch
            {
                return false;
            }

            var frmt = new Formatting
            {
                Size = 9, Bold = false, Italic = false
            };

            var bo = new Border
            {
                Size = BorderSize.none,
                Color = System.Drawing.Color.Black
            };

            var bo1 = new Border
            {
                Size = BorderSize.none,
                Color = System.Drawing.Color.White
            };

            var document = DocX.Load(noteDoc);

            var externalList = new List<LES>();
            var velviewList = new List<LES>();
            var toCheck = new List<LES>();

            try
            {
                // Same three-way split as the external note: no requirements, any exceedance,
                // overlap only.
                foreach (var les in Res97B.AllLES)
                {
                    if (!Res97B.AffNets.Any(r => r.AffNtcID == les.NoticeID && (r.Outcome == Outcome97B.Overlap ||
                                                                                r.Outcome == Outcome97B.S1714Exceeded)))
                    {
                        externalList.Add(les);
                    }
                    else if (Res97B.AffNets.Any(r => r.AffNtcID == les.NoticeID && (r.Outcome == Outcome97B.S1714Exceeded)))
                    {
                        velviewList.Add(les);
                    }
                    else if (Res97B.AffNets.Any(r => r.AffNtcID == les.NoticeID && (r.Outcome == Outcome97B.Overlap)))
                    {
                        toCheck.Add(les);
                    }
                }

                // Doc text

                var haveTable = false;

                // Rev.0 layout. The first branch covers every station exceeded, or no free station
                // with at least one station exceeded; the table and paragraphs 1–4 are removed,
                // keeping paragraph 0.
                if (vm.MethodToUse.Equals("S1714 Rev.0"))
                {
                    // When every LES was exceeded, or none is free of requirements and not all of
                    // them only overlap, the table and all paragraphs other than paragraph 0 are
                    // removed.
                    if (Res97B.AllLES.Count == velviewList.Count ||
                        externalList.Count == 0 && toCheck.Count < Res97B.AllLES.Count)
                    {
                        // Paragraphs are removed from the highest index down, so the lower indices
                        // still name the same paragraphs.
                        document.Tables[0].Remove();
                        document.Paragraphs[4].Remove(false);
                        document.Paragraphs[3].Remove(false);
                        document.Paragraphs[2].Remove(false);
                        document.Paragraphs[1].Remove(false);
                    }
                    else if (Res97B.AllLES.Count == toCheck.Count)
                    {
                        // Every station only overlaps: paragraph 1 stays, without the table.
                        document.Tables[0].Remove();
                        document.Paragraphs[4].Remove(false);
                        document.Paragraphs[3].Remove(false);
                        document.Paragraphs[2].Remove(false);
                        document.Paragraphs[0].Remove(false);
                    }
                    else if (externalList.Count > 0)
                    {
                        // Some stations free of requirements: paragraph 2 and the table stay, and
                        // the table is filled below.
                        document.Paragraphs[4].Remove(false);
                        document.Paragraphs[3].Remove(false);
                        document.Paragraphs[1].Remove(false);
                        document.Paragraphs[0].Remove(false);
                        haveTable = true;
                    }
                }
                else if (vm.MethodToUse.Equals("S1714 Rev.1"))
                {
                    // Rev.1: when every station is exceeded or none is free, only paragraph 3
                    // stays, without the table.
                    if (Res97B.AllLES.Count == velviewList.Count || externalList.Count==0)
                    {
                        document.Tables[0].Remove();
                        document.Paragraphs[4].Remove(false);
                        document.Paragraphs[2].Remove(false);
                        document.Paragraphs[1].Remove(false);
                        document.Paragraphs[0].Remove(false);
                    }
                    else if (externalList.Count > 0)
                    {
                        // Otherwise paragraph 4 and the table stay.
                        document.Paragraphs[3].Remove(false);
                        document.Paragraphs[2].Remove(false);
                        document.Paragraphs[1].Remove(false);
                        document.Paragraphs[0].Remove(false);
                        haveTable = true;
                    }
                }

                // Appendix 6 header
                if (haveTable)
                {
                        // Administrations of the free stations, distinct, sorted and
                        // comma-separated, replace ADMREPLACE in what is now paragraph 0.
                        var externalAdmins = string.Join(", ",
                        externalList.Select(r => r.AdmOrg).Select(r => r.Name).Distinct().OrderBy(r => r).ToList());
                    document.Paragraphs[0].ReplaceText("ADMREPLACE", externalAdmins, false, RegexOptions.None,
                        null, null, MatchFormattingOptions.SubsetMatch, true);

                    // Appendix 6 table

                    var rowOff = 1;
                    // Station rows ordered by administration code, then name, with the same
                    // append-and-fill pattern as the other documents.
                    foreach (var row in externalList.OrderBy(r => r.AdmOrg.Adm).ThenBy(r => r.StnName))
                    {
                        document.Tables[0].InsertRow();
                        document.Tables[0].Rows[rowOff].Cells[0].Paragraphs[0].InsertText(row.NoticeID.ToString(),
                            false, frmt);
                        document.Tables[0].Rows[rowOff].Cells[0].Paragraphs[0].Alignment = Alignment.center;

                        document.Tables[0].Rows[rowOff].Cells[1].Paragraphs[0].InsertText(row.AdmOrg.Name,
                            false, frmt);
                        document.Tables[0].Rows[rowOff].Cells[1].Paragraphs[0].Alignment = Alignment.center;

                        document.Tables[0].Rows[rowOff].Cells[2].Paragraphs[0].InsertText(row.StnName, false, frmt);
                        document.Tables[0].Rows[rowOff].Cells[2].Paragraphs[0].Alignment = Alignment.center;

                        document.Tables[0].Rows[rowOff].Cells[3].Paragraphs[0].InsertText(row.LongNom.ToString(),
                            false, frmt);
                        document.Tables[0].Rows[rowOff].Cells[3].Paragraphs[0].Alignment = Alignment.center;

                        document.Tables[0].Rows[rowOff].Cells[4].Paragraphs[0].InsertText(row.NtfRsn, false, frmt);
                        document.Tables[0].Rows[rowOff].Cells[4].Paragraphs[0].Alignment = Alignment.center;

                        rowOff++;
                    }

                    // Removes the spare row left after the loop.
                    document.Tables[0].Rows[rowOff].Remove();
                }

                // Saved, then opened through the shell.
                document.Save();
                document = null;
                new Process
                {
                    StartInfo =
                    {
                        FileName = noteDoc,
                        Arguments = ""
                    }
                }.Start();
            }
            catch (Exception e)
            {
                vm.Update("Error generating Note for approval meeting document: " + e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Administration of the incoming notice, set by FreqOverlap from its first group. It is
        /// used to skip the notice's own stations and in the CR/E document.
        /// </summary>
        public AdmOrg IncAdmOrg { get; private set; }
        /// <summary>
        /// Satellite name of the incoming notice from the same row; used in results and in document
        /// file names.
        /// </summary>
        public string IncSatName { get; private set; }

        /// <summary>
        ///     Start evaluation of Result 97B
        /// </summary>
        public void Start97B(CancellationToken ct, bool is941, bool isRun97A, MainWindowsViewModel vm)
        {
            // Fresh results on each run. Order: SRS database, station list, optional preselection,
            // frequency overlap, mask check, S.1714 analysis, final review, coordination database,
            // then documents.
            Res97B = new Result97B();
            _is941 = is941;
            if (!vm.DoNotUseSrs)
            {
                CheckSrs();
            }

            // A notice ID in SRS of 0 or -1 falls back to NoticeId.
            if (NoticeIdInSrs == 0 || NoticeIdInSrs == -1)
            {
                NoticeIdInSrs = NoticeId;
            }

            // The default output folder is the folder of the exam file.
            var setOutputFolder = string.IsNullOrEmpty(UserOutputFolder)
                ? Path.GetDirectoryName(Path.GetFullPath(ExamFileSrs))
                : UserOutputFolder;
            if (!string.IsNullOrEmpty(SrsDb) && !vm.DoNotUseSrs)
            {
                vm.Update("Using source SRS Data " + SrsDb);
            }

            // Stations come from the SRS database, or from the exam file when SRS is not used. An
            // empty result falls back to the bundled station list.
            LoadLESData(vm);
            if (!Res97B.AllLES.Any())
            {
                LoadDefaultLESData();
            }

            // The preselection dialog opens only when this run is not combined with 97A.
            if (vm.PreselectVLES && !isRun97A)
            {
                PreselectVLES(vm);
            }

            vm.Update($"{Res97B.AllLES.Count} stations taken for analysis");

            try
            {
                // An exception here is shown, and the run stops.
                if (!FreqOverlap(isRun97A, vm.DoNotUseSrs, ExamFileSrs))
                {
                    vm.Update($"No incoming groups are found for Notice ID {NoticeIdInSrs} in SRS_ALL database. Aborting.");
                    return;
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("Problem running overlap analysis " + e.Message);
                return;
            }

            // When every PFD mask is in X/delta-longitude form, the S.1714 step is skipped and
            // only the overlap results are written.
            var pfdNotAllowed = CheckPfdMasks(vm);

            vm.Update($"{Res97B.AllLES.Count} stations remain after the frequency overlap");

            // -1 marks a skipped analysis, so the document step below still runs; 0 means the
            // analysis ran but evaluated nothing.
            var numLESCalculated = -1;
            if (!pfdNotAllowed)
            {
                numLESCalculated = PerformS1714Analysis(vm, setOutputFolder);
            }

            // FinalReview runs before the tables are written, with or without the S.1714 step.
            Res97B.FinalReview();

            // Database name: the notice ID with _97B, plus the sanitised tag when one is set.
            var provDb = string.IsNullOrEmpty(Tag)
                ? Path.Combine(setOutputFolder, $"{NoticeIdInSrs}_97B.mdb")
                : Path.Combine(setOutputFolder, $"{NoticeIdInSrs}_97B_{Tag.SanitizeFilename()}.mdb");

            vm.Update("Writing provn/tr_aff_ntw tables into " + provDb);
            if (!WriteCoordRequirements(provDb, vm))
            {
                vm.Update("Error writing coordination requirements database. Aborting.");
                return;
            }

            // Documents are written only for internal use and when the analysis did not end with
            // zero evaluations.
            if (numLESCalculated != 0 && vm.IsInternal) GenerateDocuments(vm, setOutputFolder, is941);

            vm.Update("Finished.");
        }

        /// <summary>
        /// Adds each station row to AllLES through LES.AddToList. It reads the exam file when SRS
        /// is not used and SrsDb otherwise.
        /// </summary>
        private void LoadLESData(MainWindowsViewModel vm)
        {
            // Load LES - always from Exam file
            if (vm.DoNotUseSrs)
            {
                foreach (var les in DB.QueryFile_IENumerable(DB.GetAllLES, ExamFileSrs))
                {
                    LES.AddToList(les, Res97B.AllLES);
                }
            }
            else
            {
                foreach (var les in DB.QueryFile_IENumerable(DB.GetAllLES, SrsDb))
                {
                    LES.AddToList(les, Res97B.AllLES);
                }
            }
        }
        /// <summary>
        /// Fallback station list from the allles table of the database shipped in Resources.
        /// </summary>
        private void LoadDefaultLESData()
        {
            //load from allles.mdb by default
            foreach (var les in DB.QueryFile_IENumerable(DB.GetTable,
                AppDomain.CurrentDomain.BaseDirectory + @"\Resources\allles.mdb", "allles"))
            {
                LES.AddToList(les, Res97B.AllLES);
            }
        }

        /// <summary>
        /// Shows the station selection dialog on the UI thread and waits for it. A non-empty
        /// selection replaces AllLES. With no station flagged Select a message is shown, and
        /// Start97B goes on regardless.
        /// </summary>
        private void PreselectVLES(MainWindowsViewModel vm)
        {
            main.Dispatcher.Invoke(() =>
            {
                var window = new VLESSelection(Res97B.AllLES);
                window.ShowDialog();
                if (window.SelectedStations != null && window.SelectedStations.Any())
                    Res97B.AllLES = new List<LES>(window.SelectedStations);
            }, DispatcherPriority.ContextIdle);

            if (!Res97B.AllLES.Any(r => r.Select))
            {
                MessageBox.Show("No orbits have been selected!");
                return;
            }
        }

        /// <summary>
        /// Returns true only when there is at least one PFD mask and every one is in XDelta format.
        /// No PFD masks give false.
        /// </summary>
        private bool CheckPfdMasks(MainWindowsViewModel vm)
        {
            var pfdNotAllowed = false;

            var pfds = masks.Masks.Where(r => r.MaskData.Type == MaskType.PFD).Select(r => r.MaskData.PFD).ToList();
            if (pfds.Any())
            {
                if (pfds.Count == pfds.Count(r => r.type == MaskFormatType.XDelta))
                {
                    pfdNotAllowed = true;
                    MessageBox.Show(
                        "All the PFD masks are in X deltaLongitude format. Only frequency overlap will be applied.",
                        "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }

            return pfdNotAllowed;
        }

        /// <summary>
        /// Workbook name from the notice ID, with the sanitised tag when set, in the output folder.
        /// </summary>
        private int PerformS1714Analysis(MainWindowsViewModel vm, string setOutputFolder)
        {
            var examSheet = string.IsNullOrEmpty(Tag)
                ? Path.Combine(setOutputFolder, $"{NoticeIdInSrs}_97B(Calc).xlsx")
                : Path.Combine(setOutputFolder, $"{NoticeIdInSrs}_97B(Calc)_{Tag.SanitizeFilename()}.xlsx");

            vm.Update("Doing Rec. S.1714 analysis.");
            // numLESCalculated counts mask evaluations inside StartS1714; 0 brings a warning
            // instead of the result path.
            StartS1714(vm, examSheet, out var numLESCalculated);
            if (numLESCalculated == 0)
            {
                MessageBox.Show(
                    "No LES were calculated.\r\n\r\nThis may indicate that input SRS examination data does not have overlapping assignments with VLES",
                    "Check the data", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            else
            {
                vm.Update("Analysis is done - results are written to " + examSheet);
            }

            return numLESCalculated;
        }

        /// <summary>
        /// Picks the document: CR/E for 9.41, otherwise the approval meeting note when internal or
        /// the external note. File names use the incoming satellite name and the tag.
        /// </summary>
        private void GenerateDocuments(MainWindowsViewModel vm, string setOutputFolder, bool is941)
        {
            if (is941)
            {
                var noteDoc = string.IsNullOrEmpty(Tag)
                    ? Path.Combine(setOutputFolder, $"{IncSatName}-CRE.docx")
                    : Path.Combine(setOutputFolder, IncSatName + "-CRE_" + Tag.SanitizeFilename() + ".docx");
                vm.Update("Generating CR/E for Approval Meeting Document " + noteDoc);
                if (!WriteCREDocument(noteDoc, vm))
                {
                    vm.Update("Error writing CR/E document.");
                    return;
                }
            }
            else
            {
                var noteDoc = string.IsNullOrEmpty(Tag)
                    ? Path.Combine(setOutputFolder, $"{IncSatName}_Note.docx")
                    : Path.Combine(setOutputFolder, IncSatName + "_Note_" + Tag.SanitizeFilename() + ".docx");

                vm.Update("Generating Note for Approval Meeting Document " + noteDoc);
                if (vm.IsInternal)
                {
                    if (!WriteApprovalMeetingDocument(noteDoc, vm))
                    {
                        vm.Update("Error writing note for Approval Meeting document.");
                        return;
                    }
                }
                else
                {
                    if (!WriteNoteExternal(noteDoc, vm))
                        vm.Update("Error writing note.");
                }
            }
        }

        /// <summary>
        ///     NGSO optimal mdb output. Show results for 97B analysis
        /// </summary>
        /// <param name="provDB"></param>
        /// <param name="vm"></param>
        private bool WriteCoordRequirements(string provDB, MainWindowsViewModel vm)
        {
            // Same sequence as the 97A writer, on connection 97b_out. The template copy overwrites
            // provDB, and a failed connection throws.
            try
            {
                File.Copy(AppDomain.CurrentDomain.BaseDirectory + @"\Resources\sns_ref.mdb", provDB, true);
            }
            catch
            {
                return false;
            }

            try
            {
                DB.Bridge.OpenConnection(provDB, "97b_out");
            }
            catch
            {
                throw new Exception("Error connecting to Results DB database.\nCannot continue.");
            }

            try
            {
                vm.Update($"\tWriting provision table...");
                WriteProvn("97b_out");

                vm.Update($"\tWriting affected network table...");
                // Counts of stations written with F and with Q; only the Q count is reported.
                WriteTrAffNtw("97b_out", out var NumAffectedF, out var NumAffectedQ);

                vm.Update($"\tWriting affected network table for each group...");
                WriteGrpAffNtw("97b_out");

                DB.Bridge.CloseConnection("97b_out");
                // Logged after a successful close.
                vm.Update($"Remaining affected VLES using S.1714  -  {NumAffectedQ}");
            }
            catch (Exception)
            {
                DB.Bridge.CloseConnection("97b_out");
                return false;
            }

            return true;
        }

        /// <summary>
        ///     Coordination rec 6.1
        ///     Filter out incoming networks by 'real' GSO assignments.
        /// </summary>
        private bool FreqOverlap(bool isRun97A, bool doNotUseSrs, string examSrs)
        {
            // Filters the incoming notice's groups and records every overlap with station
            // assignments in Res97B. It returns false when no groups are found or no orbit is
            // chosen, and true otherwise, even if nothing overlaps.
            _ssList = new List<string>();
            // The SRS database, or the exam file when SRS is not used.
            var _localSrs = SrsDb;
            if (doNotUseSrs)
            {
                _localSrs = examSrs;
            }

            var orbs = new List<Orbit>();
            // Databases with a version below 10 use the v9 query for orbit links.
            var linkOrb = DB.GetVersionDB(_localSrs) < 10
                ? DB.QueryFile_IENumerable(DB.GetAllLinkedOrbits_v9, _localSrs, NoticeIdInSrs)
                : DB.QueryFile_IENumerable(DB.GetAllLinkedOrbits, _localSrs, NoticeIdInSrs);

            var anyOrbLinkedDb = linkOrb != null && linkOrb.Any();
            var orbList = new List<int>();
            // With linked orbits, the user picks orbits in a dialog on the UI thread.
            if (anyOrbLinkedDb)
            {
                orbs = new List<Orbit>();
                main.Dispatcher.Invoke(() =>
                {
                    orbs = new List<Orbit>();
                    var window = new OrbitSelection(NoticeIdInSrs, _localSrs);
                    window.ShowDialog();
                    if (window.SelectedOrbits != null && window.SelectedOrbits.Any())
                        orbs = new List<Orbit>(window.SelectedOrbits);
                }, DispatcherPriority.ContextIdle);
                // No included orbit ends the overlap step with false.
                if (!orbs.Any(r => r.Included))
                {
                    MessageBox.Show("No orbits have been selected!");
                    return false;
                }

                orbList = orbs.Where(r => r.Included).Select(r => r.OrbitID).ToList();
                // When every orbit is included, the linkage test is dropped and all groups pass
                // it.
                if (orbs.Count(r => r.Included) == orbs.Count) anyOrbLinkedDb = false;
            }

            // Notice IDs above 200000000 turn on the f_fdg_reqd filter below when SRS is used.
            var doPreProvFiltering = NoticeIdInSrs > 200000000;

            var incGroups = DB.QueryFile_IENumerable(DB.GetGrpIdsFromNoticeExtAll, _localSrs, NoticeIdInSrs);
            if (!(incGroups != null && incGroups.Any())) return false;

            // Incoming administration and satellite name from the first group row.
            IncAdmOrg = new AdmOrg(incGroups.First().Field<string>("adm"), incGroups.First().Field<string>("ntwk_org"));
            IncSatName = incGroups.First().Field<string>("sat_name");

            // Distinct band edges of the EPFD_97B limits; a group must overlap at least one of
            // them.
            var nm = limits.Limits.Where(r => r.Exam == LimitsExamType.EPFD_97B).Select(r =>
                new {freq_min = r.RegFreq_min, freq_max = r.RegFreq_max}).Distinct().ToList();

            foreach (var inc in incGroups)
            {
                // Receiving groups are skipped.
                if (inc.Field<string>("emi_rcp").Equals("R")) continue;

                // publication reference with IFIC number and date
                if (!inc.IsNull("pub_no") && !inc.IsNull("wic_no") && !inc.IsNull("d_wic"))
                {
                    // Reference text CR/C/pub (IFIC wic/date), with the revision inserted after
                    // the publication number when present. Each text is kept once.
                    var text = $"CR/C/{inc.Field<short>("pub_no")} (IFIC {inc.Field<short>("wic_no")}/{inc.Field<DateTime>("d_wic").ToShortDateString()})";
                    if (!inc.IsNull("ssn_rev") && !inc.IsNull("ssn_rev_no"))
                    {
                        text = $"CR/C/{inc.Field<short>("pub_no")} {inc.Field<string>("ssn_rev")}{inc.Field<short>("ssn_rev_no")} (IFIC {inc.Field<short>("wic_no")}/{inc.Field<DateTime>("d_wic").ToShortDateString()})";
                    }
                    if (!_ssList.Contains(text)) _ssList.Add(text);
                }

                //extract station classes of the group emissions
                var emis = DB.QueryFile_IENumerable(DB.GetClasses, _localSrs, inc.Field<int>("grp_id"));
                // Class flags: EC; ED, ER and EK count as EMP; anything else counts as other.
                var EC = false;
                var EMP = false;
                var other = false;
                foreach (var emi in emis)
                {
                    if (emi.Field<string>("stn_cls").Equals("EC"))
                    {
                        EC = true;
                    }
                    else if (emi.Field<string>("stn_cls").Equals("ED"))
                    {
                        EMP = true;
                    }
                    else if (emi.Field<string>("stn_cls").Equals("ER"))
                    {
                        EMP = true;
                    }
                    else if (emi.Field<string>("stn_cls").Equals("EK"))
                    {
                        EMP = true;
                    }
                    else
                    {
                        other = true;
                    }
                }
                // A group is kept if it has EC, or has only EMP classes. A group with EMP mixed
                // with another class and no EC is skipped, and so is one with neither.
                if (!EMP && !EC) continue;
                if (other && !EC) continue;

                // Linkage filter: the group must be linked to at least one chosen orbit.
                if (anyOrbLinkedDb && !linkOrb
                    .Where(r => r.Field<int>("grp_id") == inc.Field<int>("grp_id"))
                    .Select(r => (int)r.Field<short>("orb_id")).ToList().Intersect(orbList).Any()) continue; //filter by orbit linkages
                // With the filter on, groups whose f_fdg_reqd is null are skipped.
                if (doPreProvFiltering && !doNotUseSrs && inc.IsNull("f_fdg_reqd")) continue; //filter only finished pre-provisional filtering

                // The incoming group for matching; DateRcv is d_prot_eff when present, else d_rcv.
                var incFreq = new AffFreq
                {
                    Bdwdth = inc.GetDecimal("bdwdth").Value,
                    BeamName = inc.Field<string>("beam_name"),
                    EmiRcp = inc.Field<string>("emi_rcp"),
                    GrpID = inc.Field<int>("grp_id"),
                    DateRcv = inc.IsNull("d_prot_eff") ? inc.Field<DateTime>("d_rcv") : inc.Field<DateTime>("d_prot_eff"),
                    FreqMin = inc.Field<double>("freq_min"),
                    FreqMax = inc.Field<double>("freq_max"),
                };

                // Frequency check
                if (!nm.Any(r => r.freq_min < incFreq.FreqMax && r.freq_max > incFreq.FreqMin)) continue;

                // Every overlapping frequency of a station of another administration is recorded
                // as Overlap. For 97B, station assignments received after the group are skipped;
                // when run with 97A, earlier ones are skipped instead.
                foreach (var exi in Res97B.AllLES)
                {
                    if (IncAdmOrg.Equals(exi.AdmOrg)) continue;
                    foreach (var freq in exi.Freqs)
                    {
                        if (!isRun97A && freq.DateRcv > incFreq.DateRcv) continue;
                        if (isRun97A && freq.DateRcv < incFreq.DateRcv) continue;
                        if (freq.FreqMin < incFreq.FreqMax && freq.FreqMax > incFreq.FreqMin)
                        {
                            // DProtInc keeps the earliest incoming date that hit the station.
                            if (!exi.DProtInc.HasValue || incFreq.DateRcv < exi.DProtInc.Value)
                            {
                                exi.DProtInc = incFreq.DateRcv;
                            }
                            Res97B.AddAffected(incFreq, freq.GrpID, exi.NoticeID, exi.AdmOrg, Outcome97B.Overlap);
                        }
                    }
                }

                // Groups with hits become requirements; the rest go to the no-overlap list that
                // WriteProvn reads.
                if (incFreq.ExiGroupsAffecting.Any()) Res97B.AddReqs(incFreq);
                else Res97B.AddNoOverlap(incFreq); //for optimization
            }

            // Drops entries without frequency overlap before returning.
            Res97B.RemoveNoFreqOverlap();
            return true;
        }

        /// <summary>
        ///     Coordination requirements section
        ///     Table all_aff_ntw
        /// </summary>
        /// <param name="connId"></param>
        private void WriteGrpAffNtw(string connId)
        {
            // Like the 97A version but over stations and both outcomes. A station with both
            // Overlap and exceeded records gets two all_aff_ntw rows, F and Q, each with its own
            // number.
            var tmpAffNet = new Dictionary<int, List<int>>();
            // Provision code 9.41 or 9.7B by the run type.
            var service = _is941 ? "9.41" : "9.7B";
            var stnClass = "";
            var rec = 1;
            try
            {
                var ssql2 = @"INSERT INTO all_aff_ntw
                              (aff_rec_id, aff_ntc_id, coord_prov, agree_st, adm, ntwk_org, sat_name, long_nom, ntf_rsn, st_aff)
                               VALUES (@P1, @P2, @P3, @P4, @P5, @P6, @P7, @P8, @P9, @P10)";
                var input = new List<IList<BridgeParam>>();


                foreach (var row in Res97B.AllLES)
                {
                    // Distinct incoming groups that affect this station.
                    var affGrps = Res97B.AffNets.Where(r => r.AffNtcID == row.NoticeID).Select(r => r.GrpID).Distinct()
                        .ToList();
                    if (!affGrps.Any()) continue;

                    foreach (Outcome97B outcome in new[] { Outcome97B.Overlap, Outcome97B.S1714Exceeded })
                    {
                        var used = false;
                        foreach (var grp_id in affGrps)
                        {
                            // Groups without a record for this station and outcome are skipped.
                            if (!Res97B.AffNets.Any(r => r.GrpID == grp_id && r.AffNtcID == row.NoticeID && r.Outcome == outcome)
                            ) continue;
                            if (!tmpAffNet.ContainsKey(grp_id))
                            {
                                tmpAffNet.Add(grp_id, new List<int> {rec});
                            }
                            else tmpAffNet[grp_id].Add(rec);

                            used = true;
                        }

                        // No group used this outcome, so no row and no number are consumed.
                        if (!used) continue;

                        // Q for exceeded and F for overlap.
                        if (outcome == Outcome97B.S1714Exceeded) stnClass = "Q";
                        if (outcome == Outcome97B.Overlap) stnClass = "F";

                        // Row: number, station notice, provision, status letter, administration,
                        // null organisation, station name, nominal longitude, first letter of the
                        // notification reason, and status.
                        input.Add(new List<BridgeParam>()
                        {
                            BridgeParam.Int(rec++),
                            BridgeParam.Int(row.NoticeID),
                            BridgeParam.WChar(service),
                            BridgeParam.Char(stnClass[0]),
                            BridgeParam.Variant(row.AdmOrg.Adm),
                            BridgeParam.Variant(DBNull.Value),
                            BridgeParam.WChar(row.StnName),
                            BridgeParam.Sgl(row.LongNom),
                            BridgeParam.Char(row.NtfRsn[0]),
                            BridgeParam.WChar(row.StAff),
                        });
                    }
                }

                // Station rows are written before the links that refer to their numbers.
                DB.Bridge.ExecuteBatch(connId, ssql2, input);

                var ssql3 = @"INSERT INTO grp_aff_rec
                              (grp_id, aff_rec_id) VALUES (@P1, @P2)";
                {
                    // One link row per group and collected row number.
                    var input2 = new List<IList<BridgeParam>>();
                    foreach (var kvp in tmpAffNet)
                    {
                        foreach (var affrec in kvp.Value)
                        {
                            input2.Add(new List<BridgeParam>
                            {
                                BridgeParam.Int(kvp.Key),
                                BridgeParam.Int(affrec),
                            });
                        }
                    }

                    DB.Bridge.ExecuteBatch(connId, ssql3, input2);
                }

            }
            catch (Exception e)
            {
                // Errors are shown in a message box and not passed on.
                MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        ///     Coordination requirements section
        ///     Table tr_aff_ntw
        /// </summary>
        /// <param name="connId"></param>
        /// <param name="NumAffectedF"></param>
        /// <param name="NumAffectedQ"></param>
        private void WriteTrAffNtw(string connId, out int NumAffectedF, out int NumAffectedQ)
        {
            // Writes one tr_aff_ntw row per station and outcome. NumAffectedF counts the Overlap
            // rows and NumAffectedQ the exceeded rows.
            NumAffectedF = 0;
            NumAffectedQ = 0;
            try
            {
                var ssql2 = @"INSERT INTO tr_aff_ntw
                              (ntc_id, aff_ntc_id, coord_prov, agree_st, adm, ntwk_org, sat_name, long_nom, ntf_rsn, st_aff, f_rec, d_prot_inc, wic_no)
                               VALUES (@P1, @P2, @P3, @P4, @P5, @P6, @P7, @P8, @P9, @P10, @P11, @P12, @P13)";
                // Provision code by run type.
                var service = _is941 ? "9.41" : "9.7B";
                var stnClass = "";
                var input = new List<IList<BridgeParam>>();

                foreach (var row in Res97B.AllLES)
                {
                    foreach (Outcome97B outcome in new[] { Outcome97B.Overlap, Outcome97B.S1714Exceeded })
                    {
                        // Outcomes with no record for this station write nothing.
                        if (!Res97B.AffNets.Any(r => r.AffNtcID == row.NoticeID && r.Outcome == outcome))
                            continue;

                        if (outcome == Outcome97B.S1714Exceeded)
                        {
                            stnClass = "Q";
                            NumAffectedQ++;
                        }
                        if (outcome == Outcome97B.Overlap)
                        {
                            stnClass = "F";
                            NumAffectedF++;
                        }

                        // ntc_id takes NoticeId here; f_rec is R and wic_no 9999.
                        input.Add(new List<BridgeParam>()
                        {
                            BridgeParam.Int(NoticeId),
                            BridgeParam.Int(row.NoticeID),
                            BridgeParam.WChar(service),
                            BridgeParam.Char(stnClass[0]),
                            BridgeParam.Variant(row.AdmOrg.Adm),
                            BridgeParam.Variant(DBNull.Value),
                            BridgeParam.WChar(row.StnName),
                            BridgeParam.Sgl(row.LongNom),
                            BridgeParam.Char(row.NtfRsn[0]),
                            BridgeParam.WChar(row.StAff),
                            BridgeParam.WChar("R"),
                            BridgeParam.DbDate(row.DProtInc.HasValue ? (object)row.DProtInc : DBNull.Value),
                            BridgeParam.Int(9999),
                        });
                    }
                }

                // One batch; errors go to a message box.
                DB.Bridge.ExecuteBatch(connId, ssql2, input);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        ///     Coordination requirements section
        ///     Table provn
        /// </summary>
        /// <param name="connId"></param>
        private void WriteProvn(string connId)
        {
            // For each affected group, writes one provn row per administration with Overlap (F) or
            // exceeded (Q) records, with seq_no from 1 in administration order.
            try
            {
                var ssql = @"INSERT INTO provn (grp_id, coord_prov, agree_st, seq_no, adm, ctry)
                               VALUES (@P1, @P2, @P3, @P4,@P5, @P6)";

                // Groups without overlap; those that gain a provn row are taken out below.
                var beamsWithNoOverlap = Res97B.NoOverlapGroups?.Distinct()?.ToList();

                var input = new List<IList<BridgeParam>>();
                foreach (var grp in Res97B.AffAdms.Select(r => r.GrpID).Distinct().ToList())
                {
                    // seq_no restarts at 1 for each group.
                    var rec = 1;
                    var service = _is941 ? "9.41" : "9.7B";
                    foreach (var record in Res97B.AffAdms.Where(r => r.GrpID == grp).ToList()
                        .OrderBy(r => r.Adm))
                    {
                        // Other outcomes produce no row.
                        var stnClass = "";
                        if (record.Outcome == Outcome97B.Overlap) stnClass = "F";
                        else if (record.Outcome == Outcome97B.S1714Exceeded) stnClass = "Q";
                        else continue;

                        // The administration text NULL is always written with class Q and null adm
                        // and org.
                        if (record.Adm.Adm.Equals("NULL"))
                            stnClass = "Q";

                        {
                            var adm = record.Adm.Adm.Equals("NULL") ? DBNull.Value : (object)record.Adm.Adm;
                            var org = record.Adm.Adm.Equals("NULL")
                                ? DBNull.Value
                                : (string.IsNullOrEmpty(record.Adm.Org) ? DBNull.Value : (object)record.Adm.Org);
                            input.Add(new List<BridgeParam>()
                            {
                                BridgeParam.Int(grp),
                                BridgeParam.Variant(service),
                                BridgeParam.Variant(stnClass),
                                BridgeParam.Int(rec),
                                BridgeParam.Variant(adm),
                                BridgeParam.Variant(org),
                            });
                            // seq_no advances only for written rows.
                            rec++;
                            // A group that received a row here is no longer written as a
                            // no-overlap group.
                            if (beamsWithNoOverlap != null && beamsWithNoOverlap.Contains(grp))
                            {
                                beamsWithNoOverlap.Remove(grp);
                            }
                        }
                    }
                }

                // Write beams with no OVERLAP, Legacy Dump
                if (!_is941 && beamsWithNoOverlap != null)
                {
                    // Each remaining no-overlap group gets one Q row with null administration;
                    // this happens only for 9.7B.
                    foreach (var grp in beamsWithNoOverlap)
                    {
                        input.Add(new List<BridgeParam>()
                        {
                            BridgeParam.Int(grp),
                            BridgeParam.Variant("9.7B"),
                            BridgeParam.Variant("Q"),
                            BridgeParam.Int(1),
                            BridgeParam.Variant(DBNull.Value),
                            BridgeParam.Variant(DBNull.Value),
                        });
                    }
                }

                // One batch for all rows; errors go to a message box.
                DB.Bridge.ExecuteBatch(connId, ssql, input);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// Runs the S.1714 cases for every station, frequency, overlapping 97B exam and mask, over
        /// the orbit geometries of the mask. It writes sheets to a workbook copied from the
        /// method's template, records each excess in Res97B, and always returns true.
        /// </summary>
        private bool StartS1714(MainWindowsViewModel vm, string examSheet, out int numLESCalculated)
        {
            // Template chosen by method: Rev.1, Rev.Exp, or Rev.0 for anything else.
            if (vm.MethodToUse.Equals("S1714 Rev.1"))
            {
                File.Copy(AppDomain.CurrentDomain.BaseDirectory + @"\Resources\S1714rev1.xlsx", examSheet, true);
            }
            else if (vm.MethodToUse.Equals("S1714 Rev.Exp"))
            {
                File.Copy(AppDomain.CurrentDomain.BaseDirectory + @"\Resources\S1714rev2.xlsx", examSheet, true);
            }
            else
            {
                File.Copy(AppDomain.CurrentDomain.BaseDirectory + @"\Resources\S1714rev0.xlsx", examSheet, true);
            }

            // Sheet names start fresh for this workbook.
            ClearWorkSheetNames();
            var xl = new ExcelPackage(new FileInfo(examSheet));
            numLESCalculated = 0;
            foreach (var ngso in Res97B.AllLES)
            {
                var results = new List<S1714Result>();
                foreach (var freq in ngso.Freqs)
                {
                    foreach (var ex in exams.Exams.Where(r => r.Type == LimitsExamType.EPFD_97B))
                    {
                        // The exam's limit band must overlap the station frequency; edges that
                        // only touch do not count.
                        if (!(freq.FreqMin < ex.Limit.Freq_max && freq.FreqMax > ex.Limit.Freq_min)) continue;
                        foreach (var maskid in ex.MaskIDs)
                        {
                            var orbitGeometryCases = new HashSet<OrbitGeometry>();
                            // First mask with this ID; masks in XDelta format are not evaluated.
                            var mask = masks.Masks.First(r => r.MaskID == maskid);
                            if (mask.MaskData.PFD.type == MaskFormatType.XDelta) continue;
                            // Cut-off latitude pairs from the mask; when present they replace the
                            // orbit's computed pair.
                            var (cutOffLongLat, _) = mask.MaskData.PFD.FindCutOffLatitude();
                            // Masks tied to orbits use those orbits; otherwise every orbit is
                            // used.
                            if (mask.OrbitIDs.Any())
                            {
                                foreach (var orbitId in mask.OrbitIDs)
                                {
                                    var orb = orbits.Orbits.First(r => r.OrbitID == orbitId);
                                    var lats = new List<Tuple<double, double>>()
                                    {
                                        new Tuple<double, double>(orb.MinLatSh, orb.MinLatNh)
                                    };
                                    if (cutOffLongLat.Any()) lats = cutOffLongLat;

                                    // Near-circular test from apogee and perigee; HEO means an
                                    // apogee above 18000 km.
                                    var isCircular = OrbitGeometry.IsNearCircular(orb.Apogee, orb.Perigee);
                                    var isHeo = orb.Apogee > 18000;

                                    // Each latitude pair gives two geometries, one per cut-off.
                                    // CutOffFlag is 1 when both have the same magnitude, e.g.
                                    // (-40, 40), and 2 otherwise, e.g. (-35, 42).
                                    foreach (var (cutOff1, cutOff2) in lats)
                                    {
                                        // Radius in km: minimum operating height plus the Earth
                                        // radius used by the case methods.
                                        orbitGeometryCases.Add(new OrbitGeometry()
                                        {
                                            Radius = orb.MinOperatingHeight + 6378.15,
                                            Inclination = orb.Inclination,
                                            CutOffLat = cutOff1,
                                            CutOffFlag = Math.Abs(cutOff1) == Math.Abs(cutOff2) ? 1 : 2,
                                            IsCircular = isCircular,
                                            IsHeo = isHeo
                                        });
                                        orbitGeometryCases.Add(new OrbitGeometry
                                        {
                                            Radius = orb.MinOperatingHeight + 6378.15,
                                            Inclination = orb.Inclination,
                                            CutOffLat = cutOff2,
                                            CutOffFlag = Math.Abs(cutOff1) == Math.Abs(cutOff2) ? 1 : 2,
                                            IsCircular = isCircular,
                                            IsHeo = isHeo
                                        });
                                    }
                                }
                            }
                            else
                            {
                                foreach (var orb in orbits.Orbits)
                                {
                                    // Same geometry building for every orbit when the mask has no
                                    // orbit list.
                                    var isCircular = OrbitGeometry.IsNearCircular(orb.Apogee, orb.Perigee);
                                    var isHeo = orb.Apogee > 18000;

                                    var lats = new List<Tuple<double, double>>()
                                    {
                                        new Tuple<double, double>(orb.MinLatSh, orb.MinLatNh)
                                    };
                                    if (cutOffLongLat.Any()) lats = cutOffLongLat;

                                    foreach (var (longCut1, longCut2) in lats)
                                    {
                                        orbitGeometryCases.Add(new OrbitGeometry
                                        {
                                            Radius = orb.MinOperatingHeight + 6378.15,
                                            Inclination = orb.Inclination,
                                            IsCircular = isCircular,
                                            IsHeo = isHeo,
                                            CutOffLat = longCut1,
                                            CutOffFlag = Math.Abs(longCut1) == Math.Abs(longCut2) ? 1 : 2
                                        });
                                        orbitGeometryCases.Add(new OrbitGeometry
                                        {
                                            Radius = orb.MinOperatingHeight + 6378.15,
                                            Inclination = orb.Inclination,
                                            IsCircular = isCircular,
                                            IsHeo = isHeo,
                                            CutOffLat = longCut2,
                                            CutOffFlag = Math.Abs(longCut1) == Math.Abs(longCut2) ? 1 : 2
                                        });
                                    }
                                }
                            }

                            // Counted once per mask evaluated for a frequency and exam, not once
                            // per distinct station.
                            numLESCalculated++;

                            // Every case is tried for every geometry. The method and the mask type
                            // decide which case method, if any, runs.
                            foreach (var description in new[]
                            {
                                GeometryCase.Case1,
                                GeometryCase.Case2,
                                GeometryCase.Case3
                            })
                            {
                                foreach (var orbitGeom in orbitGeometryCases)
                                {
                                    S1714Result res;
                                    // Result type matches the method, so the casts in the case
                                    // calls below succeed.
                                    if (vm.MethodToUse.Equals("S1714 Rev.1"))
                                        res = new S1714Rev1Result();
                                    else if (vm.MethodToUse.Equals("S1714 Rev.Exp"))
                                        res = new S1714Rev2Result();
                                    else
                                        res = new S1714Rev0Result();
                                    res.IntSatName = IncSatName;
                                    res.Station = ngso;
                                    res.MaskID = maskid;
                                    res.RefBW = ex.Limit.RefBW;
                                    res.NGradius = orbitGeom.Radius;
                                    res.NgInclination = orbitGeom.Inclination;
                                    res.IsCircular = orbitGeom.IsCircular;
                                    // The lower edge of the station frequency divided by 1000 is
                                    // stored as FreqGhz for the gain model.
                                    var freqGhz = freq.FreqMin/1000;
                                    res.FreqGhz = freqGhz;

                                    // The station's gain is used as the maximum antenna gain.
                                    res.MaxGain = ngso.Gain;

                                    // Exclusion method and zone from the common data; a missing
                                    // zone gives its type's default.
                                    res.ExclusionZoneMethod = common.Method;
                                    res.ExclusionZone = common.XZone.GetValueOrDefault();

                                    // The threshold is the EPFD of the limit point with percentage
                                    // 0; First throws if no such point exists.
                                    res.Threshold = ex.Limit.Points.First(r => r.Perc == 0).EPFD;
                                    res.CutOffLat = orbitGeom.CutOffLat;
                                    res.CutOffFlag = orbitGeom.CutOffFlag;

                                    // Condition 1 IF: |csLat| > |cutoff|
                                    var cond1 = Math.Abs(res.Station.Inclination) > Math.Abs(orbitGeom.CutOffLat);
                                    // Rev.1 rules: Case 1 for non-HEO or circular orbits, or when
                                    // cond1 holds; Case 2 only with no exclusion-zone method and a
                                    // non-HEO or circular orbit; Case 3 for HEO orbits without
                                    // cond1.
                                    if (vm.MethodToUse.Equals("S1714 Rev.1"))
                                    {
                                        // Rev 1
                                        if (mask.MaskData.PFD.type == MaskFormatType.AzEl)
                                        {
                                            // Rev 1 + AZEL
                                            if (description == GeometryCase.Case1 &&
                                                ((!orbitGeom.IsHeo || orbitGeom.IsCircular) || cond1))
                                            {
                                                // Case 1 for an AzEl mask.
                                                Case1Rev1AzEl((S1714Rev1Result) res, mask.MaskData);
                                            }

                                            if (description == GeometryCase.Case2 &&
                                                common.Method == ExcZoneMethod.None)
                                            {
                                                // Rev 1 + AZEL + Case 2
                                                if (!orbitGeom.IsHeo || orbitGeom.IsCircular)
                                                {
                                                    // Case 2 for an AzEl mask.
                                                    Case2Rev1AzEl((S1714Rev1Result) res, mask.MaskData);
                                                }
                                            }

                                            // Case 3 for an AzEl mask on an HEO orbit.
                                            if (description == GeometryCase.Case3 && orbitGeom.IsHeo &&
                                                !cond1)
                                            {
                                                // Rev 1 + AZEL + Case 3

                                                Case3Rev1AzEl((S1714Rev1Result) res, mask.MaskData);
                                            }
                                        }
                                        else if (mask.MaskData.PFD.type == MaskFormatType.AlphaDelta)
                                        {
                                            // Rev 1 + AlphaDelta
                                            if (description == GeometryCase.Case1 &&
                                                ((!orbitGeom.IsHeo || orbitGeom.IsCircular) || cond1))
                                            {
                                                // Rev 1 + AlphaDelta + Case 1
                                                Case1Rev1AlphaDelta((S1714Rev1Result) res, mask.MaskData);
                                            }

                                            // Case 2 needs exclusion method None and a non-HEO or
                                            // circular orbit.
                                            if (description == GeometryCase.Case2 &&
                                                common.Method == ExcZoneMethod.None)
                                            {
                                                // Rev 1 + AlphaDelta + Case 2

                                                if (!orbitGeom.IsHeo || orbitGeom.IsCircular)
                                                {
                                                    Case2Rev1AlphaDelta((S1714Rev1Result) res, mask.MaskData);
                                                }
                                            }

                                            // Case 3 for HEO orbits where the station inclination
                                            // does not exceed the cut-off.
                                            if (description == GeometryCase.Case3 && orbitGeom.IsHeo &&
                                                !cond1)
                                            {
                                                // Rev 1 + AlphaDelta + Case 3
                                                Case3Rev1AlphaDelta((S1714Rev1Result) res, mask.MaskData);
                                            }
                                        }
                                    }
                                    else if (vm.MethodToUse.Equals("S1714 Rev.Exp"))
                                    {
                                        // Rev 2
                                        if (mask.MaskData.PFD.type == MaskFormatType.AlphaDelta &&
                                            description == GeometryCase.Case1 && orbitGeom.IsCircular)
                                        {
                                            // Rev.Exp runs only Case 1 for alpha/delta masks on
                                            // near-circular orbits.
                                            Case1Rev2AlphaDelta((S1714Rev2Result) res, mask.MaskData);
                                        }
                                    }
                                    else
                                    {
                                        // Rev 0
                                        if (mask.MaskData.PFD.type == MaskFormatType.AzEl)
                                        {
                                            // Rev 0 + AzEl

                                            if (description == GeometryCase.Case1)
                                            {
                                                // Rev 0 + AzEl + Case 1
                                                Case1Rev0AzEl((S1714Rev0Result) res, mask.MaskData);
                                            }

                                            // Rev.0: an AzEl mask gets Case 1, and Case 2 only
                                            // without an exclusion method; an alpha/delta mask
                                            // gets Case 1 only.
                                            if (description == GeometryCase.Case2 &&
                                                common.Method == ExcZoneMethod.None)
                                            {
                                                // Rev 0 + AzEl + Case 2
                                                Case2Rev0AzEl((S1714Rev0Result) res, mask.MaskData);
                                            }
                                        }
                                        else if (mask.MaskData.PFD.type == MaskFormatType.AlphaDelta)
                                        {
                                            // Rev 0 + AlphaDelta
                                            if (description == GeometryCase.Case1)
                                            {
                                                // Rev 0 + AlphaDelta + Case 1
                                                Case1Rev0AlphaDelta((S1714Rev0Result) res, mask.MaskData);
                                            }
                                        }
                                    }

                                    // The result is kept and its excess recorded even when no case
                                    // method ran for this combination; such results carry no Type.
                                    results.Add(res);
                                    // Excess is recorded against the limit band, incoming group
                                    // and station.
                                    Res97B.AddS1714(ex.Limit.Freq_min, ex.Limit.Freq_max, freq.GrpID, ngso.NoticeID, res.Excess);
                                }
                            }
                        }
                    }
                }

                // A LES where no case applied to any geometry has only results with an empty Type,
                // and no sheet to write.
                if (results != null && results.Any(r => !string.IsNullOrEmpty(r.Type)))
                {
                    // Worst case: the typed result with the highest excess gets one sheet per
                    // station.
                    if (vm.SaveOnlyWorstCase)
                    {
                        var worstResults = results.Where(r => !string.IsNullOrEmpty(r.Type))
                            .OrderByDescending(r => r.Excess).First();
                        // Worst-case names are used without a suffix the first time.
                        var wsName = GetWsName(worstResults, true);
                        if (worstResults.Type == "Case 1 - AzEl") worstResults.WriteAzElCase1(xl, wsName);
                        if (worstResults.Type == "Case 2 - AzEl") worstResults.WriteAzElCase2(xl, wsName);
                        if (worstResults.Type == "Case 3 - AzEl") worstResults.WriteAzElCase3(xl, wsName);
                        if (worstResults.Type == "Case 1 - AlphaDelta") worstResults.WriteAlphaDeltaCase1(xl, wsName);
                        if (worstResults.Type == "Case 2 - AlphaDelta") worstResults.WriteAlphaDeltaCase2(xl, wsName);
                        if (worstResults.Type == "Case 3 - AlphaDelta") worstResults.WriteAlphaDeltaCase3(xl, wsName);
                    }
                    else
                    {
                        // Otherwise each result takes a suffixed sheet name, and only typed
                        // results write a sheet.
                        foreach (var result in results)
                        {
                            var wsName = GetWsName(result, false);
                            if (result.Type == "Case 1 - AzEl") result.WriteAzElCase1(xl, wsName);
                            if (result.Type == "Case 2 - AzEl") result.WriteAzElCase2(xl, wsName);
                            if (result.Type == "Case 3 - AzEl") result.WriteAzElCase3(xl, wsName);
                            if (result.Type == "Case 1 - AlphaDelta") result.WriteAlphaDeltaCase1(xl, wsName);
                            if (result.Type == "Case 2 - AlphaDelta") result.WriteAlphaDeltaCase2(xl, wsName);
                            if (result.Type == "Case 3 - AlphaDelta") result.WriteAlphaDeltaCase3(xl, wsName);
                        }
                    }
                }
            }

            // The summary matrix is written after all stations are done.
            WriteSummarySheet(xl);

            // With nothing evaluated, the workbook is closed and deleted.
            if (numLESCalculated == 0)
            {
                xl.Dispose();
                File.Delete(examSheet);
            }
            else
            {
                try
                {
                    // The template's case sheets are removed; failures here are ignored.
                    var worksheet = xl.Workbook.Worksheets.SingleOrDefault(x => x.Name == "Case 1 - AzEl");
                    if (worksheet != null)
                    {
                        xl.Workbook.Worksheets.Delete(worksheet);
                    }

                    worksheet = xl.Workbook.Worksheets.SingleOrDefault(x => x.Name == "Case 2 - AzEl");
                    if (worksheet != null)
                    {
                        xl.Workbook.Worksheets.Delete(worksheet);
                    }

                    worksheet = xl.Workbook.Worksheets.SingleOrDefault(x => x.Name == "Case 3 - AzEl");
                    if (worksheet != null)
                    {
                        xl.Workbook.Worksheets.Delete(worksheet);
                    }

                    worksheet = xl.Workbook.Worksheets.SingleOrDefault(x => x.Name == "Case 1 - AlphaDelta");
                    if (worksheet != null)
                    {
                        xl.Workbook.Worksheets.Delete(worksheet);
                    }

                    worksheet = xl.Workbook.Worksheets.SingleOrDefault(x => x.Name == "Case 2 - AlphaDelta");
                    if (worksheet != null)
                    {
                        xl.Workbook.Worksheets.Delete(worksheet);
                    }

                    worksheet = xl.Workbook.Worksheets.SingleOrDefault(x => x.Name == "Case 3 - AlphaDelta");
                    if (worksheet != null)
                    {
                        xl.Workbook.Worksheets.Delete(worksheet);
                    }
                }
                catch
                {
                    // ignored
                }

                // Saved only if any sheet remains; the summary sheet normally does.
                if (xl.Workbook.Worksheets.Any())
                {
                    xl.Save();
                }
            }

            return true;
        }

        private void ClearWorkSheetNames()
        {
            worksheetNames = new List<string>();
        }

        /// <summary>
        /// Sheet name: "Case n", the notice ID and the station name, cut to 7 characters plus "..."
        /// when longer than 10. For example, 12345 with the name ABCDEFGHIJKL under Case 1 gives
        /// "Case 1 12345-ABCDEFG...". Worst-case names are used bare the first time; every other
        /// call adds the first free "(n)", so even a first non-worst result gets "(1)".
        /// </summary>
        private string GetWsName(S1714Result r, bool worst)
        {
            var stname = r.Station.StnName;
            // Names of 10 characters or fewer are kept whole.
            if (stname.Length > 10) stname = stname.Substring(0, 7) + "...";
            var wsName = $"{r.Station.NoticeID}-{stname}";
            if (r.Type == "Case 1 - AzEl") wsName = "Case 1 " + wsName;
            if (r.Type == "Case 2 - AzEl") wsName = "Case 2 " + wsName;
            if (r.Type == "Case 3 - AzEl") wsName = "Case 3 " + wsName;
            if (r.Type == "Case 1 - AlphaDelta") wsName = "Case 1 " + wsName;
            if (r.Type == "Case 2 - AlphaDelta") wsName = "Case 2 " + wsName;
            if (r.Type == "Case 3 - AlphaDelta") wsName = "Case 3 " + wsName;

            if (worst && !worksheetNames.Contains(wsName))
            {
                worksheetNames.Add(wsName);
                return wsName;
            }

            // Counts up from 1 to the first suffix not yet handed out.
            var n = 1;
            while (worksheetNames.Contains($"{wsName} ({n})")) n++;
            wsName = $"{wsName} ({n})";
            worksheetNames.Add(wsName);
            return wsName;
        }
        #region Properties

        /// <summary>
        ///     Full name to file Exam.mdb
        /// </summary>
        public string ExamFileMask { get; set; }

        /// <summary>
        ///     Full name to file Exam.mdb
        /// </summary>
        public string ExamFileSrs { get; set; }

        /// <summary>
        ///     Full name to limits EPFD_limits.mdb
        /// </summary>
        public string LimitsDb { get; set; }

        /// <summary>
        ///     Full name to source SRS db
        /// </summary>
        public string SrsDb { get; set; }

        /// <summary>
        ///     Notice identifier
        /// </summary>
        public int NoticeId { get; internal set; }

        /// <summary>
        ///     Notice identifier of incoming ExamFileSrs
        /// </summary>
        public int NoticeIdInSrs { get; internal set; }

        /// <summary>
        ///     Full name to masks folder
        /// </summary>
        public string MaskTempFolder { get; set; }

        /// <summary>
        /// Output folder path set by user
        /// </summary>
        public string UserOutputFolder { get; set; }

        /// <summary>
        /// Set tag for file naming
        /// </summary>
        public string Tag { get; set; }
        /// <summary>
        /// SRS database path that CheckSrs uses instead of the default when set; the constructor
        /// starts it empty.
        /// </summary>
        public string CustomBrIficSrsDb { get; set; }
        #endregion Properties

        #region Ctor

        /// <summary>
        /// Keeps the window for dialogs on its dispatcher, initialises the database layer and
        /// points LimitsDb at the bundled limits file.
        /// </summary>
        public Scenario(MainWindow mainWindow)
        {
            main = mainWindow;

            CustomBrIficSrsDb = string.Empty;

            DB.Init();
            LimitsDb = AppDomain.CurrentDomain.BaseDirectory + @"\Resources\EPFD_limits_RES85.mdb";
        }

        #endregion Ctor

        /// <summary>
        /// Leaves a set SrsDb unchanged. Otherwise it tries the default path or CustomBrIficSrsDb,
        /// and asks for a file when that does not exist.
        /// </summary>
        public void CheckSrs()
        {
            if (!string.IsNullOrEmpty(SrsDb))
                return;

            SrsDb = @"C:\BR_SOFT\SRS_DB\srs_all.mdb";
            if (!string.IsNullOrEmpty(CustomBrIficSrsDb))
            {
                SrsDb = CustomBrIficSrsDb;
            }

            if (File.Exists(SrsDb))
            {
                return;
            }

            MessageBox.Show(
                "BR IFIC SRS database is required for analysis. Please select location on the next step.", "Warning",
                MessageBoxButton.OK, MessageBoxImage.Warning);
            var dialog = new OpenFileDialog
            {
                DefaultExt = ".mdb",
                Filter = "SRS_ALL MDB file|*.mdb",
                FileName = "*.mdb",
                Title = "Choose SRS_ALL database"
            };
            var result = dialog.ShowDialog();
            // A cancelled dialog leaves SrsDb empty.
            SrsDb = result.GetValueOrDefault() ? dialog.FileName : "";
        }

        /// <summary>
        ///     Read NGSO exam data
        /// </summary>
        private bool ReadNGSOData(CancellationToken ct, MainWindowsViewModel vm)
        {
            // Reads each data set in order and logs its output; a Fatal result stops with false.
            // Limits need freqs and orbits, masks need freqs, the mask files and orbits, and exams
            // need all four, so the order cannot change.
            common = new NGCommon();

            var res1 = common.Read(NoticeId, ExamFileSrs, out var out1);
            vm.Update(out1);
            if (res1 == ValidationFlags.Fatal)
            {
                return false;
            }

            orbits = new NGOrbits();
            var res2 = orbits.Read(NoticeId, ExamFileSrs, out var out2);
            vm.Update(out2);
            if (res2 == ValidationFlags.Fatal)
            {
                return false;
            }

            freqs = new NGFreqs();
            var res3 = freqs.Read(NoticeId, ExamFileSrs, out var out3);
            vm.Update(out3);
            if (res3 == ValidationFlags.Fatal)
            {
                return false;
            }

            limits = new NGLimits();
            var res4 = limits.Read(NoticeId, LimitsDb, freqs.Freqs, orbits, out var out4);
            vm.Update(out4);
            if (res4 == ValidationFlags.Fatal)
            {
                return false;
            }

            masks = new NGMasks();
            var res6 = masks.Read(NoticeId, ExamFileSrs, freqs, MaskFiles, orbits, out var out6);
            vm.Update(out6);
            if (res6 == ValidationFlags.Fatal)
            {
                return false;
            }

            exams = new NgExams();
            var res7 = exams.Read(freqs, masks, orbits, limits, out var out8);
            vm.Update(out8);
            if (res7 == ValidationFlags.Fatal)
            {
                return false;
            }

            // Cut-off latitudes are computed only for eccentric orbits with a nonzero perigee
            // argument; the others keep their current MinLatNh and MinLatSh.
            var utils = new orbit_utils();
            foreach (var orbit in orbits.Orbits)
            {
                if (orbit.PerigeeArgument == 0 || orbit.Apogee == orbit.Perigee)
                {
                    continue;
                }

                // The defaults 90 and -90 stand when no rise above the operating height is found.
                var latNh = 90.0;
                var latSh = -90.0;

                var satellite = new satellite();
                // Satellite set from apogee, perigee, inclination and perigee argument, with zero
                // for the other two arguments.
                satellite.set_sat(1, orbit.Apogee, orbit.Perigee, orbit.Inclination,
                    0.0, orbit.PerigeeArgument, 0.0, utils);

                // The search spans 100 periods, or one period when the perigee argument is 90, 270
                // or -90.
                var satPeriod = satellite.oe.Period * 100;
                var generalStartArg = satPeriod;

                // calculated cut off latitudes only for orbits with explicit perigee angle
                if (orbit.PerigeeArgument == 90 || orbit.PerigeeArgument == 270 || orbit.PerigeeArgument == -90)
                {
                    generalStartArg = satellite.oe.Period;
                }

                // prev tells whether the previous step was at or above MinOperatingHeight.
                var prev = false;
                // Check timeBox per 0.1 s and as soon as sat height is greater than MinOperatingHeight, 
                // we have a cutLat with the respect to hemisphere
                for (var startArg = 0d; startArg <= generalStartArg; startArg += 0.1)
                {
                    // Position at time startArg, stepping by 0.1.
                    satellite.satellite_compute_position(startArg, utils);
                    if (satellite.get_sat_height(utils) >=
                        orbit.MinOperatingHeight)
                    {
                        // find first start of visibility at time 0
                        if (startArg == 0)
                        {
                            prev = true;
                        }
                        else
                        {
                            // On each rise from below to above the height, the latitude is taken.
                            // Northern rises keep the lowest latitude and southern ones the
                            // highest, so rises at 35° and 20° give 20° for the northern
                            // hemisphere. Being above the height at step 0 counts as visible
                            // without taking a latitude.
                            if (prev == false)
                            {
                                prev = true;
                                var tmpLat = satellite.pl.lat;
                                if (tmpLat >= 0)
                                {
                                    latNh = Math.Min(tmpLat, latNh);
                                }

                                if (tmpLat <= 0)
                                {
                                    latSh = Math.Max(tmpLat, latSh);
                                }
                            }
                        }
                    }
                    else
                    {
                        prev = false;
                    }
                }

                // Results are stored on the orbit for StartS1714 and logged.
                orbit.MinLatNh = latNh;
                orbit.MinLatSh = latSh;
                vm.Update(
                    $"Calculated cut-off latitude from operating height for orbit {orbit.OrbitID} in NH: {orbit.MinLatNh:#.##} and SH: {orbit.MinLatSh:#.##}");
            }

            return true;
        }

        #region Main methods

        /// <summary>
        /// Set only after Populate completes both steps; cleared at the start of each Populate
        /// call.
        /// </summary>
        public bool IsReady { get; set; }

        /// <summary>
        /// Extracts the mask files, then reads the exam data. Either failure cleans up through
        /// AbortTask and returns false.
        /// </summary>
        public bool Populate(CancellationToken ct, MainWindowsViewModel vm)
        {
            IsReady = false;

            vm.Update("Using database access per " + DB.Provider);

            // Arrange masks
            vm.Update("Extracting mask files...");
            if (!ArrangeMaskFiles(ct))
            {
                AbortTask();
                vm.Update("Aborting.");
                return false;
            }

            if (!ReadNGSOData(ct, vm))
            {
                AbortTask();
                vm.Update("Aborting.");
                return false;
            }

            vm.Update("Done.");
            IsReady = true;
            return true;
        }

        /// <summary>
        /// Deletes MaskTempFolder and its contents when it is set.
        /// </summary>
        private void AbortTask()
        {
            if (!string.IsNullOrEmpty(MaskTempFolder)) Directory.Delete(MaskTempFolder, true);
        }
        #region Mask to directory manipulations

        /// <summary>
        /// Reads the masks of NoticeId into MaskFiles through a new temporary folder, which is
        /// deleted after the read whether it returned true or false.
        /// </summary>
        private bool ArrangeMaskFiles(CancellationToken ct)
        {
            MaskTempFolder = null;
            var tmpFolder = GetTemporaryDirectory();
            var res = EPFD.ReadMaskData(ExamFileMask, NoticeId, tmpFolder, out MaskFiles);
            Directory.Delete(tmpFolder, true);
            return res;
        }

        /// <summary>
        /// Creates a folder with a random name under the system temp path and returns its path.
        /// </summary>
        public string GetTemporaryDirectory()
        {
            var tempDirectory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(tempDirectory);
            return tempDirectory;
        }
        #endregion

        #endregion Main methods
    }
}
