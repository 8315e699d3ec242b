-- sns_ref.mdb: the empty result tables that the 9.7A/9.7B/9.41 runs copy and fill in.
CREATE TABLE provn (grp_id LONG, coord_prov TEXT, agree_st TEXT, seq_no SHORT, adm TEXT, ntwk_org TEXT, ctry TEXT);
CREATE TABLE tr_aff_ntw (ntc_id LONG, aff_ntc_id LONG, coord_prov TEXT, agree_st TEXT, adm TEXT, ntwk_org TEXT,
  sat_name TEXT, long_nom SINGLE, ntf_rsn TEXT, st_aff TEXT, f_cause TEXT, f_rec TEXT, d_prot_inc DATETIME, wic_no SHORT);
CREATE TABLE all_aff_ntw (aff_rec_id LONG, aff_ntc_id LONG, coord_prov TEXT, agree_st TEXT, adm TEXT, ntwk_org TEXT,
  sat_name TEXT, long_nom SINGLE, ntf_rsn TEXT, st_aff TEXT);
CREATE TABLE grp_aff_rec (grp_id LONG, aff_rec_id LONG);
