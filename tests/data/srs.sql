-- SRS exam database of the test filing: the non-GSO notice 100000001 (TEST-NGSO) and two GSO
-- networks with earth stations (200000001, 200000002).
CREATE TABLE srs_ooak (version_no SHORT, version_no_sub SHORT);
CREATE TABLE com_el (ntc_id LONG, ntc_type TEXT, adm TEXT, ntwk_org TEXT, sat_name TEXT, ntf_rsn TEXT, d_rcv DATETIME, st_cur TEXT, long_nom SINGLE, ctry TEXT);
CREATE TABLE non_geo (ntc_id LONG, sat_name TEXT, f_x_zone TEXT, x_zone SINGLE, nbr_sat_td SHORT, avg_dist SINGLE, density DOUBLE);
CREATE TABLE sat_oper (ntc_id LONG, lat_fr SINGLE, lat_to SINGLE, nbr_op_sat SHORT);
CREATE TABLE orbit (ntc_id LONG, orb_id SHORT, inclin_ang SINGLE, apog DOUBLE, apog_exp SHORT, perig DOUBLE, perig_exp SHORT, op_ht DOUBLE, op_ht_exp SHORT,
  perig_arg SINGLE, long_asc SINGLE, f_stn_keep TEXT, rpt_prd_dd SHORT, rpt_prd_hh SHORT, rpt_prd_mm SHORT, rpt_prd_ss SHORT, f_precess TEXT, precession SINGLE,
  apog_km DOUBLE, perig_km DOUBLE);
CREATE TABLE phase (ntc_id LONG, orb_id SHORT, orb_sat_id SHORT, phase_ang SINGLE);
CREATE TABLE grp (grp_id LONG, ntc_id LONG, beam_name TEXT, emi_rcp TEXT, freq_min DOUBLE, freq_max DOUBLE, bdwdth LONG, elev_min SINGLE,
  d_prot_eff DATETIME, d_rcv DATETIME, fdg_reg TEXT, f_fdg_reqd TEXT, noise_t LONG);
CREATE TABLE freq (grp_id LONG, ntc_id LONG, freq_min DOUBLE, freq_max DOUBLE, bdwdth LONG);
CREATE TABLE srv_cls (grp_id LONG, stn_cls TEXT);
CREATE TABLE mask_lnk1 (ntc_id LONG, grp_id LONG, seq_no SHORT, orb_id SHORT, sat_orb_id SHORT, mask_id LONG);
CREATE TABLE mask_lnk2 (ntc_id LONG, grp_id LONG, seq_no SHORT, seq_e_as SHORT, orb_id SHORT, sat_orb_id SHORT, mask_id LONG);
CREATE TABLE orbit_lnk (ntc_id LONG, beam_name TEXT, emi_rcp TEXT, orb_id SHORT);
CREATE TABLE gpub (grp_id LONG, pub_ref TEXT, pub_no SHORT, ssn_rev TEXT, ssn_rev_no SHORT, wic_no SHORT, d_wic DATETIME);
CREATE TABLE e_stn (ntc_id LONG, stn_name TEXT, sat_name TEXT, long_dec SINGLE, lat_dec SINGLE);
CREATE TABLE e_ant (ntc_id LONG, beam_name TEXT, emi_rcp TEXT, gain SINGLE);
CREATE TABLE geo (ntc_id LONG, sat_name TEXT, long_nom SINGLE, inclin_exc SINGLE);

INSERT INTO srs_ooak VALUES (10, 0);
INSERT INTO com_el VALUES (100000001, 'N', 'F', NULL, 'TEST-NGSO', 'N', '2021-03-01 00:00:00', '01', NULL, 'F'),
  (200000001, 'S', 'D', NULL, 'GSO-D', 'N', '2019-01-01 00:00:00', '01', 10, 'D'),
  (200000002, 'S', 'G', NULL, 'GSO-G', 'N', '2022-01-01 00:00:00', '01', -5, 'G');
INSERT INTO non_geo VALUES (100000001, 'TEST-NGSO', 'Y', 10, 2, 5, 1.5);
INSERT INTO sat_oper VALUES (100000001, -90, 0, 10), (100000001, 0, 90, 10);
INSERT INTO orbit VALUES (100000001, 1, 53, 1.2, 3, 1.2, 3, NULL, NULL, 0, 0, 'N', NULL, NULL, NULL, NULL, 'N', NULL, 1200, 1200);
INSERT INTO phase VALUES (100000001, 1, 1, 0), (100000001, 1, 2, 180);
INSERT INTO grp VALUES (101, 100000001, 'DL1', 'E', 10700, 12750, 2050000, 10, NULL, '2021-03-01 00:00:00', NULL, 'Y', NULL),
  (102, 100000001, 'DL2', 'E', 17800, 18600, 800000, 10, NULL, '2021-03-01 00:00:00', NULL, 'Y', NULL),
  (201, 200000001, 'RX', 'R', 10700, 12750, 500000, NULL, NULL, '2019-01-01 00:00:00', NULL, NULL, 150),
  (202, 200000002, 'RX', 'R', 10700, 12750, 500000, NULL, NULL, '2022-01-01 00:00:00', NULL, NULL, 150);
INSERT INTO freq VALUES (101, 100000001, 10700, 12750, 2050000), (102, 100000001, 17800, 18600, 800000),
  (201, 200000001, 10700, 12750, 500000), (202, 200000002, 10700, 12750, 500000);
INSERT INTO srv_cls VALUES (101, 'EC'), (102, 'EC'), (201, 'TC'), (202, 'TC');
INSERT INTO mask_lnk1 VALUES (100000001, 101, 1, 1, NULL, 1), (100000001, 101, 2, 1, NULL, 2);
INSERT INTO mask_lnk2 VALUES (100000001, 101, 1, 1, 1, NULL, 3);
INSERT INTO orbit_lnk VALUES (100000001, 'DL1', 'E', 1);
INSERT INTO gpub VALUES (101, 'CR/C', 1234, NULL, NULL, 2900, '2021-05-01 00:00:00');
INSERT INTO e_stn VALUES (200000001, 'ES-D', 'GSO-D', 8.5, 50), (200000002, 'ES-G', 'GSO-G', -3, 52);
INSERT INTO e_ant VALUES (200000001, 'RX', 'R', 65), (200000002, 'RX', 'R', 66);
INSERT INTO geo VALUES (200000001, 'GSO-D', 10, 0.1), (200000002, 'GSO-G', -5, 0.05);
