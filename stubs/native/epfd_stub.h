/*
 * Stand-ins for the native EPFD libraries EpfdMasksApi.dll and EpfdLimitsApi.dll, which exist
 * only as 32-bit Windows builds. They do the same work on SQLite files (what the OLE DB
 * stand-in opens as an "Access database"). Built with Debian's tcc, which can export the
 * decorated stdcall name; the layouts match EPFD_Limits.cs and LimitsApiStructures.cs.
 *
 * The schema of both databases, as the stand-ins read it:
 *
 *   Masks database
 *     masks (ntc_id LONG, mask_id LONG, sat_name TEXT, f_mask TEXT, f_mask_type TEXT,
 *            mask_xml MEMO)              -- mask_xml: the mask's XML (root satellite_system)
 *
 *   Limits database
 *     rf_epfd_mask (exam_id LONG, exam_type LONG,   -- 1 A22, 2 97A, 3 97B (LimitsExamType)
 *            rr_reference TEXT, rule_type TEXT,
 *            valid_from LONG, valid_to LONG,       -- yyyymmdd; valid_to 0: still in force
 *            mask_id LONG, mask_argmt LONG,
 *            freq_min DOUBLE, freq_max DOUBLE,     -- GHz
 *            rr_region TEXT, rr_service TEXT,      -- rr_service: FSS, BSS...
 *            link_direction TEXT,                  -- DN, UP or IS (LimitsDirectionType 1, 2, 3)
 *            rf_diam DOUBLE, rf_band_wdth DOUBLE,  -- antenna diameter (m), reference bandwidth (kHz)
 *            rf_pattern TEXT, rf_pattern_rr TEXT)
 *     rf_epfd_limit (exam_id LONG, epfd DOUBLE, time_percent DOUBLE, adjust_fact DOUBLE,
 *            rf_beam_wdth DOUBLE, rf_diam DOUBLE, es_long_min DOUBLE, es_long_max DOUBLE,
 *            es_lat_min DOUBLE, es_lat_max DOUBLE, es_min_gain DOUBLE, es_min_elev DOUBLE,
 *            gso_bss_long DOUBLE, gso_max_inclin DOUBLE,
 *            ngso_min_alt DOUBLE, ngso_max_alt DOUBLE,   -- km; 0: no bound
 *            es_G2T_min DOUBLE, es_emi_bdwidth_min DOUBLE)
 */
#ifndef EPFD_STUB_H
#define EPFD_STUB_H

/* stEpfdStatus (EPFD.cs) */
#define EPFD_OKAY        0
#define EPFD_EC_UNKNOWN -1
#define EPFD_EC_XML     -3

#endif
