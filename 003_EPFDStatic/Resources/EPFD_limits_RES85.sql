-- EPFD_limits_RES85.mdb: the No. 9.7B thresholds that the limits stand-in serves (schema in
-- stubs/native/epfd_stub.h), one examination for each band of No97ALimit, each with its 0 %
-- point, the threshold. rf_epfd_mask is also the table that DB.GetLimitsInformation* reads.
CREATE TABLE rf_epfd_mask (exam_id LONG, exam_type LONG, rr_reference TEXT, rule_type TEXT,
  valid_from LONG, valid_to LONG, mask_id LONG, mask_argmt LONG, freq_min DOUBLE, freq_max DOUBLE,
  rr_region TEXT, rr_service TEXT, link_direction TEXT, rf_diam DOUBLE, rf_band_wdth DOUBLE,
  rf_pattern TEXT, rf_pattern_rr TEXT);
CREATE TABLE rf_epfd_limit (exam_id LONG, epfd DOUBLE, time_percent DOUBLE, adjust_fact DOUBLE,
  rf_beam_wdth DOUBLE, rf_diam DOUBLE, es_long_min DOUBLE, es_long_max DOUBLE, es_lat_min DOUBLE,
  es_lat_max DOUBLE, es_min_gain DOUBLE, es_min_elev DOUBLE, gso_bss_long DOUBLE,
  gso_max_inclin DOUBLE, ngso_min_alt DOUBLE, ngso_max_alt DOUBLE, es_G2T_min DOUBLE,
  es_emi_bdwidth_min DOUBLE);
INSERT INTO rf_epfd_mask VALUES
  (1, 3, '9.7B 10.7-12.75 GHz', 'THRESHOLD', 20000101, 0, 0, 0, 10.7, 12.75, '', 'FSS', 'DN', 9, 40, 'S.1428', 'Rec. ITU-R S.1428'),
  (2, 3, '9.7B 17.8-18.6 GHz', 'THRESHOLD', 20000101, 0, 0, 0, 17.8, 18.6, '', 'FSS', 'DN', 5, 1000, 'S.1428', 'Rec. ITU-R S.1428'),
  (3, 3, '9.7B 19.7-20.2 GHz', 'THRESHOLD', 20000101, 0, 0, 0, 19.7, 20.2, '', 'FSS', 'DN', 5, 1000, 'S.1428', 'Rec. ITU-R S.1428');
INSERT INTO rf_epfd_limit VALUES
  (1, -174.5, 0, 0, 0, 9, 0, 0, 0, 0, 64, 0, 0, 0, 0, 0, 44, 250000),
  (2, -157, 0, 0, 0, 5, 0, 0, 0, 0, 68, 0, 0, 0, 0, 0, 44, 800000),
  (3, -157, 0, 0, 0, 5, 0, 0, 0, 0, 68, 0, 0, 0, 0, 0, 44, 800000);
