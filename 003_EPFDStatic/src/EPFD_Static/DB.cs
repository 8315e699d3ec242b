/*
 * Builds SQL text for a notice database and runs it through a shared bridge client. Init must
 * succeed first: it starts the bridge and records the provider name. The Bridge property throws
 * while the bridge is inactive, so every query helper fails until then. Each query builder takes
 * an object array and formats its entries into a SQL string. The Query helpers take such a builder
 * plus arguments, call it, and pass the text to the bridge, returning rows or a table or merging
 * into a caller's table. GetVersionDB uses this path to read a version from a given file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows;

namespace EPFD_Static
{
    public static class DB
    {
        /// <summary>
        /// Starts the database bridge. Shows the error and returns false when
        /// the bridge cannot be started; otherwise stores its provider name.
        /// </summary>
        public static bool Init()
        {
            // Start reports failure through this out string rather than by throwing, so the text
            // can be shown directly to the user.
            string error;
            if (!BridgeClient.Start(out error))
            {
                // On failure Provider is left untouched, so it keeps its initial "N/A" or whatever
                // an earlier successful Init stored.
                MessageBox.Show(error, "Database");
                return false;
            }
            // Provider is copied only after a successful start, which is why callers can read it
            // without touching the bridge afterwards.
            Provider = BridgeClient.Instance.Provider;
            return true;
        }

        /// <summary>Disposes the bridge client when it is active.</summary>
        public static void Shutdown()
        {
            // The guard lets Shutdown be called even when Init failed or never ran.
            if (BridgeClient.IsActive)
            {
                BridgeClient.Instance.Dispose();
            }
        }

        /// <summary>The live client; throws if Init() has not run.</summary>
        public static BridgeClient Bridge
        {
            get
            {
                // Every Query helper below reaches the bridge through this getter, so querying
                // before a successful Init ends in this exception.
                if (!BridgeClient.IsActive)
                {
                    throw new InvalidOperationException("The database bridge is not running. DB.Init() must succeed first.");
                }
                return BridgeClient.Instance;
            }
        }

        /// <summary>
        /// SNS version of the given database as version_no plus a tenth of
        /// version_no_sub. NaN when the row is missing.
        /// </summary>
        public static double GetVersionDB(string file)
        {
            // Only the first row of srs_ooak is used. An empty result makes FirstOrDefault return
            // null, which falls into the NaN branch the same way a null version_no does.
            var row = DB.QueryFile_IENumerable(GetVersion, file).FirstOrDefault();
            if (row == null || row.IsNull("version_no"))
            {
                MessageBox.Show("Cannot retrieve SNS version of from database " + file + ".", "Error");
                return double.NaN;
            }

            // Both columns are read as short, so a different stored type throws
            // InvalidCastException. For example, version_no 9 and version_no_sub 2 give 9 + 0.2 =
            // 9.2, while a null version_no_sub adds 0 and gives 9.
            return row.Field<short>("version_no") + (!row.IsNull("version_no_sub") ? row.Field<short>("version_no_sub") * 0.1 : 0);
        }

        /// <summary>
        /// Name of the database provider reported by the bridge.
        /// </summary>
        public static string Provider = "N/A";
        // --------------------------------------- QUERIES ---------------------------------------
        public static string GetAllLESGroups(object[] arg)
        {
            // arg[0] is inserted unquoted as the ntc_id, so it must be numeric. Grouping on every
            // selected column works like DISTINCT and collapses the duplicate rows that the five
            // joins can produce.
            return string.Format(@"
                       SELECT 
                            com_el.sat_name, com_el.adm, com_el.ntwk_org, e_stn.stn_name, com_el.long_nom, com_el.ntf_rsn, com_el.st_cur, com_el.d_rcv AS ntc_d_rcv, e_ant.gain, grp.noise_t, grp.d_rcv, grp.d_prot_eff, grp.fdg_reg, freq.freq_min, freq.freq_max, freq.bdwdth, grp.grp_id
                        FROM 
                            ((((com_el INNER JOIN e_stn ON com_el.ntc_id = e_stn.ntc_id) INNER JOIN e_ant ON e_stn.ntc_id = e_ant.ntc_id) INNER JOIN grp ON (e_ant.ntc_id = grp.ntc_id) AND (e_ant.beam_name = grp.beam_name) AND (e_ant.emi_rcp = grp.emi_rcp)) INNER JOIN srv_cls ON grp.grp_id = srv_cls.grp_id) INNER JOIN freq ON grp.grp_id = freq.grp_id
                        WHERE 
                            (srv_cls.stn_cls='TC' Or srv_cls.stn_cls='TD' Or srv_cls.stn_cls='TK' Or srv_cls.stn_cls='TR') 
                            AND com_el.ntc_id={0} 
                            AND grp.emi_rcp='R'
                        GROUP BY 
                            com_el.sat_name, com_el.adm, com_el.ntwk_org, e_stn.stn_name, com_el.long_nom, com_el.ntf_rsn, com_el.st_cur, com_el.d_rcv, e_ant.gain, grp.noise_t, grp.d_rcv, grp.d_prot_eff, grp.fdg_reg, freq.freq_min, freq.freq_max, freq.bdwdth, grp.grp_id", arg[0]);
        }
        public static string GetAllNgso(object[] arg)
        {
            // The placeholders are filled in reverse: {0} gets arg[1] and {1} gets arg[0]. This
            // keeps ranges with freq_min < arg[1] and freq_max > arg[0], which is any overlap with
            // the open interval. With arg {10700, 12750}, a range 12000–13000 is kept and
            // 12750–13000 is dropped. HAVING then filters on the grouped ntf_rsn.
            return string.Format(
                            @" SELECT 
                            com_el.ntc_id, com_el.adm, com_el.ntwk_org, com_el.sat_name, com_el.ntf_rsn, com_el.d_rcv AS ntc_d_rcv, grp.grp_id, grp.fdg_reg, grp.d_prot_eff, grp.d_rcv, com_el.st_cur
                      FROM 
                            ((com_el INNER JOIN grp ON com_el.ntc_id = grp.ntc_id) INNER JOIN srv_cls ON grp.grp_id = srv_cls.grp_id) INNER JOIN freq ON grp.grp_id = freq.grp_id
                      WHERE com_el.ntc_type='N' AND grp.emi_rcp='E' AND freq.freq_min<{0} AND freq.freq_max>{1}
                            AND (srv_cls.stn_cls='EC' Or srv_cls.stn_cls='ED' Or srv_cls.stn_cls='EK' Or srv_cls.stn_cls='ER')
                      GROUP BY 
                            com_el.ntc_id, com_el.adm, com_el.ntwk_org, com_el.sat_name, com_el.ntf_rsn, com_el.d_rcv, grp.grp_id, grp.fdg_reg, grp.d_prot_eff, grp.d_rcv, com_el.st_cur
                      HAVING (com_el.ntf_rsn = 'N' Or com_el.ntf_rsn = 'C')", arg[1], arg[0]);
        }
        public static string GetAllNgsoExplicitFss(object[] arg)
        {
            // Same selection, argument order and overlap test as GetAllNgso, but only groups with
            // class 'EC' qualify.
            return string.Format(
                            @" SELECT 
                            com_el.ntc_id, com_el.adm, com_el.ntwk_org, com_el.sat_name, com_el.ntf_rsn, com_el.d_rcv AS ntc_d_rcv, grp.grp_id, grp.fdg_reg, grp.d_prot_eff, grp.d_rcv, com_el.st_cur
                      FROM 
                            ((com_el INNER JOIN grp ON com_el.ntc_id = grp.ntc_id) INNER JOIN srv_cls ON grp.grp_id = srv_cls.grp_id) INNER JOIN freq ON grp.grp_id = freq.grp_id
                      WHERE com_el.ntc_type='N' AND grp.emi_rcp='E' AND freq.freq_min<{0} AND freq.freq_max>{1}
                            AND (srv_cls.stn_cls='EC')
                      GROUP BY 
                            com_el.ntc_id, com_el.adm, com_el.ntwk_org, com_el.sat_name, com_el.ntf_rsn, com_el.d_rcv, grp.grp_id, grp.fdg_reg, grp.d_prot_eff, grp.d_rcv, com_el.st_cur
                      HAVING (com_el.ntf_rsn = 'N' Or com_el.ntf_rsn = 'C')", arg[1], arg[0]);
        }
        public static string GetAllLinkedOrbits_v9(object[] arg)
        {
            // ntc_id is a grouping column, so filtering it in HAVING gives the same rows as a
            // WHERE filter. It still applies only after grouping. This variant reads apog, perig
            // and their _exp columns rather than the _km columns.
            return string.Format(@"SELECT grp.grp_id, grp.ntc_id, orbit_lnk.orb_id, orbit.inclin_ang, orbit.apog, orbit.apog_exp, orbit.perig, orbit.perig_exp
                      FROM (grp INNER JOIN orbit_lnk ON (grp.ntc_id = orbit_lnk.ntc_id) AND (grp.beam_name = orbit_lnk.beam_name) AND (grp.emi_rcp = orbit_lnk.emi_rcp)) INNER JOIN orbit ON (orbit_lnk.orb_id = orbit.orb_id) AND (orbit_lnk.ntc_id = orbit.ntc_id)
                      GROUP BY grp.grp_id, grp.ntc_id, orbit_lnk.orb_id, orbit.inclin_ang, orbit.apog, orbit.apog_exp, orbit.perig, orbit.perig_exp
                      HAVING grp.ntc_id={0}", arg[0]);
        }
        public static string GetAllLinkedOrbits(object[] arg)
        {
            // Same joins and ntc_id filter as GetAllLinkedOrbits_v9, but it returns orbit.apog_km
            // and orbit.perig_km instead of the separate value and exponent columns.
            return string.Format(@"SELECT grp.grp_id, grp.ntc_id, orbit_lnk.orb_id, orbit.inclin_ang, orbit.apog_km, orbit.perig_km 
                      FROM (grp INNER JOIN orbit_lnk ON (grp.ntc_id = orbit_lnk.ntc_id) AND (grp.beam_name = orbit_lnk.beam_name) AND (grp.emi_rcp = orbit_lnk.emi_rcp)) INNER JOIN orbit ON (orbit_lnk.orb_id = orbit.orb_id) AND (orbit_lnk.ntc_id = orbit.ntc_id)
                      GROUP BY grp.grp_id, grp.ntc_id, orbit_lnk.orb_id, orbit.inclin_ang, orbit.apog_km, orbit.perig_km
                      HAVING grp.ntc_id={0}", arg[0]);
        }
        public static string GetAllLES(object[] arg)
        {
            // Takes no arguments. The WHERE clause is three OR'd branches, each with its own band
            // edges, minimum bandwidth and minimum gain. These tests use grp.freq_min/freq_max,
            // while the returned frequencies come from the freq table. Max(inclin_exc) is the only
            // aggregate, taken over the geo rows matched by satellite name.
            return @"   SELECT e_stn.ntc_id, e_stn.stn_name, grp.grp_id, com_el.d_rcv AS notice_d_rcv, grp.d_prot_eff, grp.d_rcv, grp.fdg_reg, com_el.adm, e_stn.long_dec, e_stn.lat_dec, geo.long_nom, geo.sat_name, Max(geo.inclin_exc) AS MaxOfinclin_exc, freq.freq_min, freq.freq_max, freq.bdwdth, com_el.ntf_rsn, e_ant.gain, com_el.ctry, com_el.ntwk_org, com_el.st_cur, com_el.ctry
                        FROM ((((com_el INNER JOIN grp ON com_el.ntc_id = grp.ntc_id) INNER JOIN e_stn ON com_el.ntc_id = e_stn.ntc_id) INNER JOIN e_ant ON (grp.ntc_id = e_ant.ntc_id) AND (grp.emi_rcp = e_ant.emi_rcp) AND (grp.beam_name = e_ant.beam_name)) INNER JOIN geo ON e_stn.sat_name = geo.sat_name) INNER JOIN freq ON grp.grp_id = freq.grp_id
                        WHERE (((com_el.ntf_rsn)='D' Or (com_el.ntf_rsn)='N' Or (com_el.ntf_rsn)='C') AND ((com_el.ntc_type)='S') AND ((grp.emi_rcp)='R') AND ((grp.bdwdth)>=250000) AND ((grp.freq_min)<12750) AND ((grp.freq_max)>10700) AND ((e_ant.gain)>=64)) OR (((com_el.ntf_rsn)='D' Or (com_el.ntf_rsn)='N' Or (com_el.ntf_rsn)='C') AND ((com_el.ntc_type)='S') AND ((grp.emi_rcp)='R') AND ((grp.bdwdth)>=800000) AND ((grp.freq_min)<18600) AND ((grp.freq_max)>17800) AND ((e_ant.gain)>=68)) OR (((com_el.ntf_rsn)='D' Or (com_el.ntf_rsn)='N' Or (com_el.ntf_rsn)='C') AND ((com_el.ntc_type)='S') AND ((grp.emi_rcp)='R') AND ((grp.bdwdth)>=800000) AND ((grp.freq_min)<20200) AND ((grp.freq_max)>19700) AND ((e_ant.gain)>=68))
                        GROUP BY e_stn.ntc_id, e_stn.stn_name, grp.grp_id, com_el.d_rcv, grp.d_prot_eff, grp.d_rcv, grp.fdg_reg, com_el.adm, e_stn.long_dec, e_stn.lat_dec, geo.long_nom, geo.sat_name, freq.freq_min, freq.freq_max, freq.bdwdth, com_el.ntf_rsn, e_ant.gain, com_el.ctry, com_el.ntwk_org, com_el.st_cur";
        }
        public static string GetGrpIdsFromNoticeExtAll(object[] arg)
        {
            // The LEFT JOIN keeps groups that have no gpub row, with the publication columns
            // returned as null. The explicit Is Null test is needed because fdg_reg <> 'N-' is
            // unknown for null and would drop those groups.
            return string.Format(
                        @"SELECT grp.grp_id, grp.beam_name, freq.freq_min, freq.freq_max, grp.emi_rcp, grp.elev_min, grp.d_prot_eff, grp.d_rcv, freq.bdwdth, com_el.adm, com_el.ntwk_org, com_el.sat_name, com_el.ntf_rsn, grp.f_fdg_reqd, gpub.pub_ref, gpub.pub_no, gpub.ssn_rev, gpub.ssn_rev_no, gpub.wic_no, gpub.d_wic
                        FROM (((grp INNER JOIN srv_cls ON grp.grp_id = srv_cls.grp_id) INNER JOIN freq ON grp.grp_id = freq.grp_id) INNER JOIN com_el ON grp.ntc_id = com_el.ntc_id) LEFT JOIN gpub ON grp.grp_id = gpub.grp_id
                        WHERE (((grp.ntc_id)={0}) AND ((grp.fdg_reg) Is Null Or (grp.fdg_reg)<>'N-') AND ((srv_cls.stn_cls)='EC' Or (srv_cls.stn_cls)='ED' Or (srv_cls.stn_cls)='EK' Or (srv_cls.stn_cls)='ER'))
                        GROUP BY grp.grp_id, grp.beam_name, freq.freq_min, freq.freq_max, grp.emi_rcp, grp.elev_min, grp.d_prot_eff, grp.d_rcv, freq.bdwdth, com_el.adm, com_el.ntwk_org, com_el.sat_name, com_el.ntf_rsn, grp.f_fdg_reqd, gpub.pub_ref, gpub.pub_no, gpub.ssn_rev, gpub.ssn_rev_no, gpub.wic_no, gpub.d_wic", arg[0]);
        }
        public static string GetClasses(object[] arg)
        {
            return string.Format("SELECT grp_id, stn_cls FROM srv_cls WHERE grp_id={0}", arg[0]);
        }
        public static string GetGrpIdsFromNotice(object[] arg)
        {
            // Reads the frequency limits from grp itself with no freq join, so each group appears
            // once rather than once per freq row. The fdg_reg null handling is the same as in
            // GetGrpIdsFromNoticeExtAll.
            return string.Format(
                        @"SELECT grp.grp_id, grp.beam_name, grp.freq_min, grp.freq_max, grp.emi_rcp, grp.elev_min, grp.d_prot_eff, grp.d_rcv FROM grp INNER JOIN srv_cls ON grp.grp_id = srv_cls.grp_id
                  WHERE grp.ntc_id={0} AND (grp.fdg_reg IS NULL OR grp.fdg_reg<>'N-') AND (srv_cls.stn_cls='EC' or srv_cls.stn_cls='ED' or srv_cls.stn_cls='EK' or srv_cls.stn_cls='ER')
                  GROUP BY grp.grp_id, grp.beam_name, grp.freq_min, grp.freq_max, grp.emi_rcp, grp.elev_min, grp.d_prot_eff, grp.d_rcv", arg[0]);
        }
        public static string GetFreqsFromFreq(object[] arg)
        {
            // Returns every frequency row of one group; arg[0] is the numeric grp_id.
            return string.Format(@"SELECT freq_min, freq_max, bdwdth FROM freq WHERE grp_id={0}", arg[0]);
        }
        public static string GetTableForGivenNtcID(object[] arg)
        {
            // arg[0] is placed into the FROM clause as a table name and arg[1] as the numeric
            // ntc_id. Any table used here needs an ntc_id column.
            return string.Format(@"SELECT * FROM {0} WHERE ntc_id={1}", arg[0], arg[1]);
        }
        public static string GetAllOrbits(object[] arg)
        {
            return string.Format(@"SELECT * from orbit where ntc_id={0}", arg[0]);
        }
        public static string GetPhaseAngles(object[] arg)
        {
            // arg[0] is the ntc_id and arg[1] the orb_id, so this returns the phase angles of a
            // single orbit of one notice.
            return string.Format(@"SELECT orb_sat_id, phase_ang FROM phase WHERE (ntc_id={0} and orb_id={1})", arg[0], arg[1]);
        }
        public static string GetAllPhaseAngles(object[] arg)
        {
            // Same table as GetPhaseAngles but covers all orbits of the notice, so orb_id is
            // returned to tell them apart.
            return string.Format(@"SELECT orb_id, orb_sat_id, phase_ang FROM phase WHERE (ntc_id={0})", arg[0]);
        }
        public static string GetTable(object[] arg)
        {
            // arg[0] is used as the whole table name and every row is returned.
            return string.Format(@"SELECT * FROM {0}", arg[0]);
        }
        public static string GetGrpIdsFromFreq(object[] arg)
        {
            // Grouping on grp_id alone returns each group id once, even when it has several freq
            // rows.
            return string.Format(@"SELECT grp_id FROM freq WHERE ntc_id={0} GROUP BY grp_id", arg[0]);
        }
        public static string GetAllMasks(object[] arg)
        {
            // Returns the whole masks table; the argument array is not used.
            return @"SELECT ntc_id, mask_id, sat_name, f_mask, f_mask_type FROM masks";
        }
        public static string GetNonGEO(object[] arg)
        {
            // Description joins the STR text of ntc_id with sat_name, giving one display string
            // per non_geo row.
            return @"SELECT ntc_id, sat_name, STR(ntc_id) + ' ' + sat_name AS Description FROM non_geo";
        }
        public static string GetVersion(object[] arg)
        {
            // The text has no placeholders, so Format returns it unchanged and the arguments are
            // ignored. GetVersionDB calls this builder with an empty array.
            return string.Format(@"SELECT version_no, version_no_sub FROM srs_ooak");
        }
        public static string GetMask(object[] arg)
        {
            // arg[0] is the ntc_id and arg[1] the mask_id, both inserted unquoted.
            return string.Format(@"SELECT ntc_id, mask_id, sat_name, f_mask, f_mask_type FROM masks WHERE ntc_id={0} AND mask_id={1}", arg[0], arg[1]);
        }
        public static string GetMaskLink1(object[] arg)
        {
            // The join through grp lets links be selected by notice, since the filter is on
            // grp.ntc_id rather than on mask_lnk1's own ntc_id column.
            return string.Format(@"SELECT grp.ntc_id, mask_lnk1.grp_id, mask_lnk1.seq_no, mask_lnk1.ntc_id, mask_lnk1.orb_id, mask_lnk1.sat_orb_id, mask_lnk1.mask_id
                  FROM grp INNER JOIN mask_lnk1 ON grp.grp_id = mask_lnk1.grp_id
                  WHERE (grp.ntc_id={0})", arg[0]);
        }
        public static string GetMaskLink2(object[] arg)
        {
            // Same pattern as GetMaskLink1 for mask_lnk2, which carries seq_e_as where mask_lnk1
            // has ntc_id.
            return string.Format(@"SELECT grp.ntc_id, mask_lnk2.grp_id, mask_lnk2.seq_no, mask_lnk2.seq_e_as, mask_lnk2.orb_id, mask_lnk2.sat_orb_id, mask_lnk2.mask_id
                  FROM grp INNER JOIN mask_lnk2 ON grp.grp_id = mask_lnk2.grp_id
                  WHERE (grp.ntc_id={0})", arg[0]);
        }
        public static string GetNotice(object[] arg)
        {
            return string.Format(@"SELECT sat_name, ntf_rsn, ntc_type FROM com_el WHERE ntc_id={0}", arg[0]);
        }
        public static string GetNoticeFromNonGeo(object[] arg)
        {
            return string.Format(@"SELECT sat_name FROM non_geo WHERE ntc_id={0}", arg[0]);
        }
        public static string GetNoticeDateRcv(object[] arg)
        {
            return string.Format(@"SELECT ntf_rsn, d_rcv FROM com_el WHERE ntc_id={0}", arg[0]);
        }
        public static string GetOrbits(object[] arg)
        {
            // Adds a constant Include column holding True in every row, ahead of all the orbit
            // columns.
            return string.Format(@"SELECT True as Include, * FROM orbit WHERE ntc_id={0}", arg[0]);
        }

        public static string GetAllProvnOverlapMod(object[] arg)
        {
            // Takes no arguments. Only groups with a non-null f_fdg_reqd and a provn row matching
            // both coord_prov and agree_st are returned.
            return @"SELECT grp.grp_id, grp.freq_min, grp.freq_max, provn.coord_prov, provn.agree_st, provn.seq_no, provn.adm, provn.ctry
                            FROM grp INNER JOIN provn ON grp.grp_id = provn.grp_id WHERE (provn.coord_prov='9.7B' AND provn.agree_st='F' AND grp.f_fdg_reqd Is Not Null) GROUP BY grp.grp_id, grp.freq_min, grp.freq_max, provn.coord_prov, provn.agree_st,provn.seq_no, provn.adm, provn.ctry";
        }

        public static string GetAllProvnReview(object[] arg)
        {
            return @"SELECT * FROM provn WHERE coord_prov='9.7B' and agree_st='Q'";
        }

        public static string GetAllTrAffNtwMod(object[] arg)
        {
            // Returns every tr_aff_ntw row whose wic_no equals the literal in the query.
            return @"SELECT * FROM tr_aff_ntw WHERE wic_no=9999";
        }

        /// <summary>
        /// Distinct band/direction rows of the rf_epfd_mask limit table,
        /// with the frequency limits multiplied by 1000.
        /// </summary>
        public static string GetLimitsInformationDetail(object[] arg)
        {
            // GROUP BY repeats the scaled expressions, so distinct rows are keyed on the scaled
            // values; a stored 10.7 comes back as 10700.
            return @"SELECT [freq_min]*1000 AS [min], [freq_max]*1000 AS [max], rf_band_wdth, link_direction, rr_reference, valid_from
                    FROM rf_epfd_mask
                    GROUP BY [freq_min]*1000, [freq_max]*1000, rf_band_wdth, link_direction, rr_reference, valid_from";
        }

        public static string GetLimitsInformation(object[] arg)
        {
            // Without rr_reference and valid_from, bands that differ only in those columns
            // collapse into one row here.
            return @"SELECT [freq_min]*1000 AS [min], [freq_max]*1000 AS [max], rf_band_wdth, link_direction
                    FROM rf_epfd_mask
                    GROUP BY [freq_min]*1000, [freq_max]*1000, rf_band_wdth, link_direction";
        }

        public static string GetAllGroups(object[] arg)
        {
            // Adds a constant Import column set to False. Class 'ET' is accepted along with the
            // four classes used elsewhere.
            return string.Format(@"SELECT False AS Import, grp.grp_id, grp.beam_name, grp.emi_rcp, grp.freq_min, grp.freq_max, grp.elev_min
                  FROM (grp INNER JOIN srv_cls ON grp.grp_id = srv_cls.grp_id) INNER JOIN freq ON grp.grp_id = freq.grp_id
                  WHERE ((srv_cls.stn_cls='EC' OR srv_cls.stn_cls='ER' OR srv_cls.stn_cls='ED' OR srv_cls.stn_cls='EK' OR srv_cls.stn_cls='ET') AND (grp.fdg_reg is Null Or grp.fdg_reg<>'N-') AND (grp.ntc_id={0}))
                  GROUP BY False, grp.grp_id, grp.beam_name, grp.emi_rcp, grp.freq_min, grp.freq_max, grp.elev_min", arg[0]);
        }
        public static string GetAllGrpIDs(object[] arg)
        {
            return @"SELECT grp_id from grp";
        }
        public static string GetGroupsByFreqOverlap(object[] arg)
        {
            // The placeholder order differs from the argument order: ntc_id is arg[0], freq_min <
            // arg[2], freq_max > arg[1], and emi_rcp equals arg[3] quoted. So {5, 10700, 12750,
            // "E"} selects emitting groups of notice 5 overlapping 10700–12750.
            return string.Format(@"SELECT False AS Import, grp.grp_id, grp.beam_name, grp.emi_rcp, grp.freq_min, grp.freq_max, grp.elev_min
                  FROM (grp INNER JOIN srv_cls ON grp.grp_id = srv_cls.grp_id) INNER JOIN freq ON grp.grp_id = freq.grp_id
                  WHERE ((srv_cls.stn_cls='EC' OR srv_cls.stn_cls='ER' OR srv_cls.stn_cls='ED' OR srv_cls.stn_cls='EK' OR srv_cls.stn_cls='ET') AND ((grp.ntc_id)={0}) AND ((freq.freq_min)<{1}) AND ((freq.freq_max)>{2}))
                  GROUP BY False, grp.grp_id, grp.beam_name, grp.emi_rcp, grp.freq_min, grp.freq_max, grp.elev_min
                  HAVING grp.emi_rcp='{3}'", arg[0], arg[2], arg[1], arg[3]);
        }
        public static string GetESByGrpId(object[] arg)
        {
            // Builds a Description string from the sequence number, name and type, next to an
            // Import column set to False.
            return string.Format(@"SELECT False AS Import, seq_no, stn_name, stn_type, lat_dec, gain, noise_t, 'No.: '+ STR(seq_no) + ' Name: ' + stn_name + ' Type: ' + stn_type AS Description
                  FROM e_as_stn WHERE grp_id={0}", arg[0]);
        }
        
        /// <summary>
        /// Runs against a named connection id rather than a file. The builder receives the params
        /// array as given, so a builder that reads arg[0] throws IndexOutOfRangeException when no
        /// arguments are passed.
        /// </summary>
        public static IEnumerable<DataRow> QueryDB_IENumerable(Func<object[], string> func, string connId, params object[] arg)
        {
            return Bridge.QueryDataTableOn(connId, func(arg)).AsEnumerable();
        }

        public static IEnumerable<DataRow> QueryFile_IENumerable(Func<object[], string> func, string FileName, params object[] arg)
        {
            // Same as QueryDB_IENumerable but opens the query on the database file named by
            // FileName.
            return Bridge.QueryDataTable(FileName, func(arg)).AsEnumerable();
        }

        public static DataTable QueryFile_DataTable(Func<object[], string> func, string FileName, params object[] arg)
        {
            // Returns the DataTable itself, for callers that need its columns or want to bind it
            // rather than enumerate rows.
            return Bridge.QueryDataTable(FileName, func(arg));
        }

        public static void QueryFile_DataSet(Func<object[], string> func, string FileName, DataTable dtemp, params object[] arg)
        {
            // DataTable.Merge adds the query's columns and rows to the caller's table. Where a
            // primary key is defined, rows with matching keys are merged instead of added, so
            // repeated calls can fill one table.
            dtemp.Merge(Bridge.QueryDataTable(FileName, func(arg)));
        }
    }
}
