-- allles.mdb: the default list of earth stations, in the columns of DB.GetAllLES that
-- LES.AddToList reads.
CREATE TABLE allles (ntc_id LONG, stn_name TEXT, grp_id LONG, notice_d_rcv DATETIME, d_prot_eff DATETIME,
  d_rcv DATETIME, fdg_reg TEXT, adm TEXT, long_dec SINGLE, lat_dec SINGLE, long_nom SINGLE, sat_name TEXT,
  MaxOfinclin_exc SINGLE, freq_min DOUBLE, freq_max DOUBLE, bdwdth LONG, ntf_rsn TEXT, gain SINGLE, ctry TEXT,
  ntwk_org TEXT, st_cur TEXT);
