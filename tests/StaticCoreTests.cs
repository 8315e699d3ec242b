/*
 * Checks how Result97A treats repeated outcomes and groups without networks, the Kepler propagator
 * in radprop on a geostationary orbit and a highly eccentric one, and the Merge Output view model
 * reading tr_aff_ntw rows written through the bridge. Each test builds its own objects and data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EPFD_Static;
using EPFD_Static.ViewModels;
using radprop;
using Xunit;

namespace EPFD.Tests
{
    /// <summary>The classes beneath EPFD Static's windows: 9.7A results, the propagator, Merge output.</summary>
    public class StaticCoreTests
    {
        [Fact]
        public void Result97AKeepsTheFirstOutcomeAndPlacesANullAdminForGroupsWithoutNetworks()
        {
            var res = new Result97A();
            res.AllNgso.Add(new Ngso { NoticeID = 1, AdmOrg = new AdmOrg("F", "EUT") });
            var affected = new AffFreq { GrpID = 100, FreqMin = 10700, FreqMax = 11700 };
            res.AddAffected(affected, 7, 1, res.AllNgso[0].AdmOrg, Outcome97B.Overlap);
            // A second outcome for the same group and notice does not replace the first.
            res.AddAffected(affected, 7, 1, res.AllNgso[0].AdmOrg, Outcome97B.S1714Exceeded);
            Assert.Equal(Outcome97B.Overlap, affected.ExiGroupsAffecting[7]);
            res.AddReqs(affected);
            // A group with no affected network still gets an administration row, with Adm "NULL"
            // and outcome Overlap.
            res.AddReqs(new AffFreq { GrpID = 200 });

            res.FinalReview();

            // Assert.Equal here relies on AffNet comparing by value, so the row must carry exactly
            // these values.
            Assert.Equal(new AffNet { GrpID = 100, AffNtcID = 1, Outcome = Outcome97B.Overlap }, res.AffNets.Single());
            // The name joins the two AdmOrg codes with a slash.
            Assert.Equal("F/EUT", res.AffAdms.Single(r => r.GrpID == 100).Adm.Name);
            Assert.Equal(("NULL", Outcome97B.Overlap), (res.AffAdms.Single(r => r.GrpID == 200).Adm.Adm, res.AffAdms.Single(r => r.GrpID == 200).Outcome));
        }

        [Fact]
        public void PropagatorGivesThePeriodTheHeightsAndLatitudesOfAKeplerOrbit()
        {
            var utils = new orbit_utils();
            var geo = new satellite();
            geo.set_sat(1, 35786, 35786, 0, 0, 0, 0, utils);
            // A circular orbit at 35786 km has a period within a second of 86164 s, one sidereal
            // day.
            Assert.InRange(geo.oe.Period, 86163, 86165);

            var heo = new satellite();
            // With these arguments the satellite starts at its lowest height, 1000 km, and half a
            // period later reaches 39873 km at the top of its latitude range.
            heo.set_sat(2, 39873, 1000, 63.4, 0, 270, 0, utils);
            Assert.Equal(1000, heo.get_sat_height(utils), 6);
            heo.satellite_compute_position(heo.oe.Period / 2, utils);
            Assert.Equal(39873, heo.get_sat_height(utils), 6);
            Assert.Equal(63.4, heo.pl.lat, 6);
            // Sampled every 60 s over one period, the latitude never passes the inclination; 1e-9
            // allows for rounding.
            for (double t = 0; t < heo.oe.Period; t += 60)
            {
                heo.satellite_compute_position(t, utils);
                Assert.InRange(Math.Abs(heo.pl.lat), 0, 63.4 + 1e-9);
            }
        }

        [Fact]
        public void MergeOutputListsTheNetworksThisToolWrote()
        {
            string db = TestDb.Make("sns_ref.sql");
            // The bridge holds connections by name; "merge" is closed before the view model opens
            // the same file.
            TestDb.Bridge.OpenConnection(db, "merge");
            // @P1 to @P11 take the values of each parameter list in order, one row per list.
            TestDb.Bridge.ExecuteBatch("merge", "INSERT INTO tr_aff_ntw (ntc_id, aff_ntc_id, coord_prov, agree_st, adm, sat_name, long_nom, ntf_rsn, st_aff, d_prot_inc, wic_no) VALUES (@P1, @P2, @P3, @P4, @P5, @P6, @P7, @P8, @P9, @P10, @P11)",
                new List<IList<BridgeParam>>
                {
                    new List<BridgeParam> { BridgeParam.Int(1), BridgeParam.Int(11), BridgeParam.WChar("9.7A"), BridgeParam.Char('F'), BridgeParam.Variant("F"), BridgeParam.WChar("NGSO-A"), BridgeParam.Sgl(DBNull.Value), BridgeParam.Char('N'), BridgeParam.WChar("01"), BridgeParam.DbDate(new DateTime(2020, 1, 2)), BridgeParam.Int(9999) },
                    new List<BridgeParam> { BridgeParam.Int(1), BridgeParam.Int(12), BridgeParam.WChar("9.7B"), BridgeParam.Char('F'), BridgeParam.Variant("D"), BridgeParam.WChar("GSO-B"), BridgeParam.Sgl(13.5f), BridgeParam.Char('N'), BridgeParam.WChar("01"), BridgeParam.DbDate(DBNull.Value), BridgeParam.Int(9999) },
                    new List<BridgeParam> { BridgeParam.Int(1), BridgeParam.Int(13), BridgeParam.WChar("9.7B"), BridgeParam.Char('F'), BridgeParam.Variant("G"), BridgeParam.WChar("OTHER"), BridgeParam.Sgl(1f), BridgeParam.Char('N'), BridgeParam.WChar("01"), BridgeParam.DbDate(DBNull.Value), BridgeParam.Int(2900) },
                });
            TestDb.Bridge.CloseConnection("merge");

            var vm = new MergeOutputViewModel(db);
            // BuildLesList fills LesList from the database given to the constructor.
            vm.BuildLesList();

            // Only notices 11 and 12 are expected; row 13 differs in its wic_no and satellite
            // name. A null longitude prints as 0 and a null date as nothing.
            Assert.Equal(new[] { "11 F NGSO-A 0 2020-01-02", "12 D GSO-B 13.5 " },
                vm.LesList.OrderBy(r => r.NoticeID).Select(r => $"{r.NoticeID} {r.Adm} {r.SatName} {r.LongNom} {r.DProtInc:yyyy-MM-dd}"));
        }
    }
}
