-- Masks database of the test filing (schema in stubs/native/epfd_stub.h).
CREATE TABLE masks (ntc_id LONG, mask_id LONG, sat_name TEXT, f_mask TEXT, f_mask_type TEXT, mask_xml MEMO);
INSERT INTO masks VALUES (100000001, 1, 'TEST-NGSO', 'P', 'alpha_deltaLongitude', '<satellite_system ntc_id="100000001" sat_name="TEST-NGSO">
<pfd_mask mask_id="1" a_name="lat" b_name="alpha" c_name="delta" low_freq_mhz="10700" high_freq_mhz="12750" refbw_khz="40">
<by_a a="-60"><by_b b="0"><pfd c="0">-170</pfd><pfd c="90">-150</pfd></by_b><by_b b="180"><pfd c="0">-170</pfd><pfd c="90">-150</pfd></by_b></by_a>
<by_a a="0"><by_b b="0"><pfd c="0">-140</pfd><pfd c="90">-100</pfd></by_b><by_b b="180"><pfd c="0">-160</pfd><pfd c="90">-120</pfd></by_b></by_a>
<by_a a="60"><by_b b="0"><pfd c="0">-170</pfd><pfd c="90">-150</pfd></by_b><by_b b="180"><pfd c="0">-170</pfd><pfd c="90">-150</pfd></by_b></by_a>
</pfd_mask></satellite_system>');
INSERT INTO masks VALUES (100000001, 2, 'TEST-NGSO', 'P', 'azimuth_elevation', '<satellite_system ntc_id="100000001" sat_name="TEST-NGSO">
<pfd_mask mask_id="2" a_name="lat" b_name="azimuth" c_name="elevation" low_freq_mhz="10700" high_freq_mhz="12750" refbw_khz="40">
<by_a a="-60"><by_b b="0"><pfd c="0">-170</pfd><pfd c="90">-150</pfd></by_b><by_b b="180"><pfd c="0">-170</pfd><pfd c="90">-150</pfd></by_b></by_a>
<by_a a="0"><by_b b="0"><pfd c="0">-140</pfd><pfd c="90">-100</pfd></by_b><by_b b="180"><pfd c="0">-160</pfd><pfd c="90">-120</pfd></by_b></by_a>
<by_a a="60"><by_b b="0"><pfd c="0">-170</pfd><pfd c="90">-150</pfd></by_b><by_b b="180"><pfd c="0">-170</pfd><pfd c="90">-150</pfd></by_b></by_a>
</pfd_mask></satellite_system>');
INSERT INTO masks VALUES (100000001, 3, 'TEST-NGSO', 'P', 'X_deltaLongitude', '<satellite_system ntc_id="100000001" sat_name="TEST-NGSO">
<pfd_mask mask_id="3" a_name="lat" b_name="X" c_name="delta" low_freq_mhz="10700" high_freq_mhz="12750" refbw_khz="40">
<by_a a="-60"><by_b b="0"><pfd c="0">-170</pfd><pfd c="90">-150</pfd></by_b><by_b b="180"><pfd c="0">-170</pfd><pfd c="90">-150</pfd></by_b></by_a>
<by_a a="0"><by_b b="0"><pfd c="0">-140</pfd><pfd c="90">-100</pfd></by_b><by_b b="180"><pfd c="0">-160</pfd><pfd c="90">-120</pfd></by_b></by_a>
<by_a a="60"><by_b b="0"><pfd c="0">-170</pfd><pfd c="90">-150</pfd></by_b><by_b b="180"><pfd c="0">-170</pfd><pfd c="90">-150</pfd></by_b></by_a>
</pfd_mask></satellite_system>');
