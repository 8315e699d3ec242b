/*
 * Holds the data read for one EPFD examination: earth stations, frequency assignments, mask links,
 * orbits, limits and the exams built from them. NGFreqs.Read loads a notice's groups and
 * assignments first. NGMasks.Read then checks mask links against those groups and an orbit
 * collection. NGLimits.Read fetches 9.7A/9.7B limits for each assignment, and NgExams.Read
 * combines masks and limits into Exam entries, so it needs the other three already read. Each Read
 * rebuilds its list, returns its messages through result, and reports Ok, CanContinue or Fatal.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using ExtensionMethods;
using Newtonsoft.Json.Linq;

namespace EPFD_Static
{
	/// <summary>
	/// One station notice with its frequency entries. Adm and NtwkOrg read through AdmOrg, so
	/// AdmOrg must be set before either is read.
	/// </summary>
	public class LES
	{
		public bool Select { get; set; }
		public int NoticeID { get; set; }
		public string NtfRsn { get; set; }
		public string Adm
        {
            get { return AdmOrg.Name; }
        }
        public string NtwkOrg
        {
            get { return AdmOrg.Org; }
        }
        internal AdmOrg AdmOrg { get; set; }

        public string StnName { get; set; }
		public string SatName { get; set; }
		public float LongNom { get; set; }
		public double Inclination { get; set; }
		public double LatDeg { get; set; }
		public double LonDeg { get; set; }
		public float Gain { get; set; }
		public DateTime? NoticeDRcv { get; set; }
		internal List<Freq> Freqs { get; set; }

		//Additional properties to support reports display
		public string StAff { get; set; }
		internal DateTime? DProtInc { get; set; }
		internal string coordProv  { get; set; }
        internal string agreeSt { get; set; }
        /// <summary>
        /// Freqs starts empty so that AddToList can append without a null check.
        /// </summary>
        public LES()
		{
			Freqs = new List<Freq>();
		}
		/// <summary>
		/// Builds an affected-network entry without frequencies. long_nom and d_prot_inc may be
		/// null, as the 9.7A/9.7B writers leave long_nom.
		/// </summary>
		public static LES FromTrAffNtw(DataRow g)
		{
			LES les = new LES();
			les.NoticeID = g.Field<int>("aff_ntc_id");
			les.SatName = g.Field<string>("sat_name");
			les.NtfRsn = g.Field<string>("ntf_rsn");
            les.coordProv = g.Field<string>("coord_prov");
            les.agreeSt = g.Field<string>("agree_st");
			les.AdmOrg = new AdmOrg( g.Field<string>("adm"), g.Field<string>("ntwk_org"));
			les.LongNom = g.Field<float?>("long_nom").GetValueOrDefault();
			les.StAff = g.Field<string>("st_aff");
			les.DProtInc = g.Field<DateTime?>("d_prot_inc");
			return les;
		}
		/// <summary>
		/// Each row carries one frequency of a notice. Rows with the same NoticeID merge into one
		/// LES whose station fields come from the first such row. Rows whose fdg_reg is "N-" are
		/// skipped. Any error in a row is shown in a message box and processing goes on; if the
		/// error comes after the station was added, the station stays in the list without that
		/// frequency.
		/// </summary>
		public static void AddToList(DataRow r, List<LES> all)
		{
			if (!r.IsNull("fdg_reg") && r.Field<string>("fdg_reg").Equals("N-"))
				return;

			try
			{
				LES les = new LES
				{
					NoticeID = r.Field<int>("ntc_id"),
					NtfRsn = r.Field<string>("ntf_rsn"),
					StnName = r.Field<string>("stn_name"),
					SatName = r.Field<string>("sat_name"),
					NoticeDRcv = r.IsNull("notice_d_rcv") ? (DateTime?)null : r.Field<DateTime>("notice_d_rcv"),
					AdmOrg = new AdmOrg(r.Field<string>("adm"), r.Field<string>("ctry")),
					LonDeg = r.Field<float>("long_dec"),
					LatDeg = r.Field<float>("lat_dec"),
					LongNom = r.Field<float>("long_nom"),
					Inclination = r.Field<float>("MaxOfinclin_exc"),
					Gain = r.Field<float>("gain"),
					StAff = r.Field<string>("st_cur")
				};

				// A later row for a known NoticeID only contributes its frequency; the station
				// fields it built here are discarded.
				if (all.All(row => row.NoticeID != les.NoticeID))
					all.Add(les);

				// Fetching the stored instance makes the frequency attach to the LES already in
				// the list, not to the discarded copy.
				les = all.First(row => row.NoticeID == les.NoticeID);
				// DateRcv prefers d_prot_eff, then d_rcv, then the stored notice's NoticeDRcv. If
				// all three are null, .Value throws and the catch below reports it.
				Freq freq = new Freq
				{
					Bdwdth = r.GetDecimal("bdwdth").Value,
					GrpID = r.Field<int>("grp_id"),
					DateRcv = r.IsNull("d_prot_eff") ? (r.IsNull("d_rcv") ? les.NoticeDRcv.Value : r.Field<DateTime>("d_rcv")) : r.Field<DateTime>("d_prot_eff"),
					FreqMin = r.Field<double>("freq_min"),
					FreqMax = r.Field<double>("freq_max")
				};

				les.Freqs.Add(freq);
			}
			catch (Exception e)
			{
				MessageBox.Show("Error processing input LES: " + e.Message);
			}
		}
	}

	/// <summary>
	/// One examination entry: a set of masks sharing a direction and an exact mask frequency range,
	/// with the limit and frequency groups it applies to.
	/// </summary>
	public class Exam
	{
		public LimitsExamType Type;
		public LimitsDirectionType Direction;
		public List<int> MaskIDs;
		public Limit Limit;
		public List<int> GrpIDs;
		public float? ElevMin;
		public double MaskMinFreq;
		public double MaskMaxFreq;

		public Exam()
		{
			GrpIDs = new List<int>();
			MaskIDs = new List<int>();
		}
	}

	public class NgExams
	{
		public List<Exam> Exams { get; set; }

		/// <summary>
		/// Works in two passes. Masks are first grouped by direction and mask range into template
		/// rows. Then each 9.7A/9.7B limit either joins or widens a matching exam, or gets a new
		/// exam for every overlapping template. A limit with no overlapping mask sets CanContinue.
		/// </summary>
		public ValidationFlags Read(NGFreqs freqs, NGMasks masks, NGOrbits orbits, NGLimits limits, out string result)
		{
			ValidationFlags flags = ValidationFlags.Ok;
			List<string> listMessages = new List<string>();

			List<Exam> rows = new List<Exam>();
			Exams = new List<Exam>();

			//A priori, there may be multiple masks of which are active and must coexist during 97A exam.
			//First create for each created-mask a representation of the 97A exam and then loop through the limit(s)
			//to possibly update the exam entry.
			foreach (Mask mask in masks.Masks)
            {
				// Grouping needs an exact match of direction, low frequency and high frequency, so
				// two masks with identical ranges share one row listing both MaskIDs.
				var existing = rows.Where(r => r.Direction == mask.MaskData.Direction && r.MaskMinFreq == mask.MaskData.LowFreq && r.MaskMaxFreq == mask.MaskData.HighFreq);
				if (existing.Any())
					existing.First().MaskIDs.Add(mask.MaskID);
				else
					rows.Add(new Exam { Direction = mask.MaskData.Direction, MaskMinFreq = mask.MaskData.LowFreq, MaskMaxFreq = mask.MaskData.HighFreq, MaskIDs = new List<int>() { mask.MaskID } });
			}

			//Now loop through the individual limits.
			foreach (Limit lim in limits.Limits.Where(r => r.Exam == LimitsExamType.EPFD_97A || r.Exam == LimitsExamType.EPFD_97B))
			{
				int GrpID = lim.GrpID;
				// Every assignment of a group carries the group's elev_min (see NGFreqs.Read), so
				// the first one stands for the group. First throws if no assignment has this
				// GrpID.
				float? ElevMin = freqs.Freqs.First(r => r.GrpID == GrpID).ElevMin;

				// The candidates are earlier exams with the same elevation, direction and exam
				// type, whose mask range covers the limit's range and whose limit passes
				// EqualsExceptGrpFreq against lim.
				var existingRows = Exams.Where(r => r.ElevMin == ElevMin && r.MaskMinFreq <= lim.Freq_min && r.MaskMaxFreq >= lim.Freq_max
						&& r.Direction == lim.Direction && r.Type == lim.Exam && r.Limit.EqualsExceptGrpFreq(lim)).ToList();

				bool update = true;
				
				foreach (Exam row in existingRows)
                {
					//The observables of the mask defined by GrpID are exactly in the freq range of lim. Include GrpID, no update.
					if (row.Limit.Freq_min == lim.Freq_min && row.Limit.Freq_max == lim.Freq_max)
                    {
						row.GrpIDs.Add(GrpID);
						update = false;
						break;
                    }

					//There is an overlap of observables, merge the frequency ranges.
					//If there is no overlap but both limits are next to each other, it may be needed to extend the mask freq.range.
					else if (row.GrpIDs.Contains(GrpID) && row.Limit.Freq_min < lim.Freq_max && row.Limit.Freq_max > lim.Freq_min ||
						row.GrpIDs.Contains(GrpID) && (row.Limit.Freq_max == lim.Freq_min || row.Limit.Freq_min == lim.Freq_max))
                    {
						row.Limit.Freq_min = Math.Min(row.Limit.Freq_min, lim.Freq_min);
						row.Limit.Freq_max = Math.Max(row.Limit.Freq_max, lim.Freq_max);
						update = false;
						break;
                    }

				}
				if (update)
                {
					// Overlap is strict, so a mask that only touches the limit at one edge does
					// not match. One limit can yield several exams, one per overlapping mask row.
					IEnumerable<Exam> exams = rows.Where(r => r.MaskMinFreq < lim.Freq_max && r.MaskMaxFreq > lim.Freq_min && r.Direction == lim.Direction);

					if (exams == null || !exams.Any())
                    {
						string msg = string.Format("No mask found for freq. range {0} - {1}", lim.Freq_min, lim.Freq_max);
						// The same range can fail once per group, so the message is recorded only
						// once.
						if (!listMessages.Contains(msg))
							listMessages.Add(msg);
						flags = ValidationFlags.CanContinue;
                    }
                    else
                    {

                        foreach (Exam row in exams)
                        {
                            Exam ex = new Exam
                            {
                                MaskIDs = new List<int>(row.MaskIDs),
                                MaskMinFreq = row.MaskMinFreq,
                                MaskMaxFreq = row.MaskMaxFreq,
                                Direction = row.Direction,
                                Type = lim.Exam,
                                GrpIDs = new List<int> { GrpID },
                                Limit = lim,
                                ElevMin = ElevMin
							};
                            Exams.Add(ex);
                        }
                    }
                }
            }

			// An exam summary line is added for each exam, so the success text below appears only
			// when there are no exams and no warnings.
			foreach (Exam row in Exams)
            {
				listMessages.Add(string.Format("Exam:{0}, Limit: {1}, RefBW: {2}, FreqMin: {3}, FreqMax: {4}, Diam: {5}", row.Type, row.Limit.RrRef,  row.Limit.RefBW, row.Limit.Freq_min, row.Limit.Freq_max, row.Limit.Rf_diam));
            }
			result = string.Join(Environment.NewLine, listMessages);

			if (string.IsNullOrEmpty(result))
				result = "Mask link data is read succesfully.";
			
			return flags;
		}
	}

	/// <summary>
	/// One frequency assignment of a group, carrying the group's direction, beam, elevation and
	/// date fields.
	/// </summary>
	public class Freq
	{
		public string EmiRcp { get; internal set; }
		public string BeamName { get; internal set; }
		public float? ElevMin { get; internal set; }
		public int GrpID { get; internal set; }
		public double FreqMax { get; internal set; }
		public double FreqMin { get; internal set; }
		public decimal Bdwdth { get; internal set; }
		public float Gain { get; internal set; }
		public double GT { get; internal set; }
		public DateTime DateRcv { get; internal set; }

		public Freq()
		{}
	}

	public class NGFreqs
	{
		public List<Freq> Freqs { get; set; }

		/// <summary>
		/// Queries the notice's groups, then each group's frequencies, and adds one Freq per
		/// frequency row that copies the group's fields. A failed group query or no groups gives
		/// Fatal. The notice query is outside the try and needs at least one row.
		/// </summary>
		public ValidationFlags Read(int ntc_id, string db, out string result)
		{
			ValidationFlags flags = ValidationFlags.Ok;
			List<string> listMessages = new List<string>();

			Freqs = new List<Freq>();

			IEnumerable<DataRow> rows;
			try
			{
				rows = DB.QueryFile_IENumerable(DB.GetGrpIdsFromNotice, db, new object[] { ntc_id });
			}
			catch 
			{
				result = "Error reading grp table. Problem with the working database.";
				return ValidationFlags.Fatal;
			}

			if (rows == null || !rows.Any())
			{
				result = "No records found in group table.";
				return ValidationFlags.Fatal;
			}

			IEnumerable<DataRow> notice = DB.QueryFile_IENumerable(DB.GetNoticeDateRcv, db, new object[] { ntc_id });
			// The current time stands in when the notice has no d_rcv.
			DateTime notice_d_rcv = DateTime.Now;
			if (!notice.First().IsNull("d_rcv"))
				notice_d_rcv = notice.First().Field<DateTime>("d_rcv");
			bool IsModified = notice.First().Field<string>("ntf_rsn").Equals("N");
			DateTime MinDateRcv = DateTime.Now;

			foreach (var rec in rows)
			{
				string emiRcp = rec.Field<string>("emi_rcp");
				string beamName = rec.Field<string>("beam_name").Trim();
				float? ElevMin = !rec.IsNull("elev_min") ? rec.Field<float?>("elev_min") : null;
				int grp_id = rec.Field<int>("grp_id");
				double freq_min = rec.Field<double>("freq_min");
				double freq_max = rec.Field<double>("freq_max");
				// The date order is d_prot_eff, then the group's d_rcv, then the notice date.
				DateTime date_rcv = (!rec.IsNull("d_prot_eff")) 
					? rec.Field<DateTime>("d_prot_eff") 
					: (!rec.IsNull("d_rcv")) 
						?  rec.Field<DateTime>("d_rcv")
						: notice_d_rcv;
				// When the notice's ntf_rsn is "N", d_prot_eff is ignored and only d_rcv or the
				// notice date is used.
				if (IsModified)
				{
					date_rcv = (!rec.IsNull("d_rcv"))
						? rec.Field<DateTime>("d_rcv")
						: notice_d_rcv;
				}
				if (date_rcv < MinDateRcv)
					MinDateRcv = date_rcv;

				IEnumerable<DataRow> freqs = DB.QueryFile_IENumerable(DB.GetFreqsFromFreq, db, new object[] { grp_id });

				foreach (var f in freqs)
				{
					Freq freq = new Freq
					{
						EmiRcp = emiRcp,
						BeamName = beamName,
						ElevMin = ElevMin,
						GrpID = grp_id,
						DateRcv = date_rcv,
						FreqMin = f.Field<double>("freq_min"),
						FreqMax = f.Field<double>("freq_max"),
						Bdwdth = f.Field<int>("bdwdth")
					};
					Freqs.Add(freq);
				}
			}

			result = string.Join(Environment.NewLine, listMessages);
			
			if (string.IsNullOrEmpty(result))
				result = "Frequency assignment data is read successfully from " + db + ".";

			return flags;
		}
	}

	public class NGLimits
	{
		public List<Limit> Limits { get; set; }

		/// <summary>
		/// Reads, through the limits library, the 9.7A and 9.7B limits that apply to each frequency
		/// group of the notice (downlink for emissions, uplink for receptions), at the lowest
		/// operating height of its orbits and the group's date of receipt. A database that cannot
		/// be opened is Fatal; a group the library cannot examine, or no limit at all, is
		/// CanContinue.
		/// </summary>
		public ValidationFlags Read(int ntcId, string limitsDb, List<Freq> freqs, NGOrbits orbits, out string result)
		{
			ValidationFlags flags = ValidationFlags.Ok;
			List<string> listMessages = new List<string>();
			Limits = new List<Limit>();

			int status;
			try
			{
				// Both a non-zero status and an exception lead to Fatal, and any exception message
				// follows the heading line.
				status = DB.Bridge.LimitsOpen(limitsDb);
			}
			catch (Exception e)
			{
				status = -1;
				listMessages.Add(e.Message);
			}
			if (status != 0)
			{
				listMessages.Insert(0, "Error opening the EPFD limits database " + limitsDb + ".");
				result = string.Join(Environment.NewLine, listMessages);
				return ValidationFlags.Fatal;
			}

			try
			{
				// A single height serves all assignments: the lowest MinOperatingHeight of all
				// orbits, or 0 when there are none.
				double opHeight = orbits.Orbits.Any() ? orbits.Orbits.Min(r => r.MinOperatingHeight) : 0;
				foreach (Freq freq in freqs)
				{
					// "E" selects downlink; any other value, null included, selects uplink.
					LimitsDirectionType link = freq.EmiRcp == "E" ? LimitsDirectionType.EPFD_DN : LimitsDirectionType.EPFD_UP;
					foreach (LimitsExamType exam in new[] { LimitsExamType.EPFD_97A, LimitsExamType.EPFD_97B })
					{
						// The assignment is given by its centre (MHz) and its width (kHz).
						status = DB.Bridge.LimitsExtract((int)exam, (int)link, "FSS", (freq.FreqMin + freq.FreqMax) / 2,
							(freq.FreqMax - freq.FreqMin) * 1000, opHeight, uint.Parse(freq.DateRcv.ToString("yyyyMMdd")), out JArray exams);
						// A failure skips only this exam type for this assignment; the other type
						// and the remaining assignments are still read.
						if (status != 0)
						{
							listMessages.Add(string.Format("Limits of group {0} ({1}) cannot be read, status {2}.", freq.GrpID, exam, status));
							flags = ValidationFlags.CanContinue;
							continue;
						}
						foreach (JToken e in exams)
						{
							// The library gives the band in GHz.
							double regMin = (double)e["freq_min"] * 1000, regMax = (double)e["freq_max"] * 1000;
							// Each returned entry gives one Limit per assignment, so a group with
							// several assignments yields several limits with one GrpID, which
							// NgExams.Read later merges. The frequency range is the assignment
							// clipped to the regulatory band: an assignment at 10700–10950 in a
							// band of 10.7–11.7 GHz stays 10700–10950.
							Limits.Add(new Limit
							{
								Exam = exam,
								Direction = link,
								GrpID = freq.GrpID,
								RegFreq_min = regMin,
								RegFreq_max = regMax,
								Freq_min = Math.Max(freq.FreqMin, regMin),
								Freq_max = Math.Min(freq.FreqMax, regMax),
								RefBW = (double)e["rf_band_wdth"],
								RrRef = (string)e["ref_rr"],
								Rf_diam = (double)e["rf_diam"],
								Points = e["limits"].Select(p => new LimitPoint { Perc = (double)p["time_percent"], EPFD = (double)p["epfd"] }).ToList()
							});
						}
					}
				}
			}
			finally
			{
				// The library is closed even when extraction throws; the exception still
				// propagates.
				DB.Bridge.LimitsClose();
			}

			if (!Limits.Any())
			{
				listMessages.Add("No EPFD limit applies to the frequency assignments of notice " + ntcId + ".");
				flags = ValidationFlags.CanContinue;
			}
			result = string.Join(Environment.NewLine, listMessages);
			if (string.IsNullOrEmpty(result))
				result = "EPFD limits are read successfully from " + limitsDb + ".";
			return flags;
		}
	}

	/// <summary>
	/// Links one mask to the groups and orbits that use it. SatIDs maps an orbit id to its
	/// sat_orb_id values.
	/// </summary>
	public class Mask
	{
		public int MaskID { get; internal set; }
		public MaskData MaskData { get; internal set; }
		public List<int> GrpIDs { get; internal set; }
		public List<int> OrbitIDs { get; internal set; }
		public Dictionary<int, List<int>> SatIDs { get; internal set; }
		
		public Mask()
        {
			GrpIDs = new List<int>();
			OrbitIDs = new List<int>();
			SatIDs = new Dictionary<int, List<int>>();
        }


    }
	public class NGMasks
	{
		public List<Mask> Masks { get; set; }

		/// <summary>
		/// Needs freqs and orbits already read, because each link row is checked against them. The
		/// first bad row ends the read with Fatal, and Masks keeps the masks added up to that
		/// point.
		/// </summary>
		public ValidationFlags Read(int ntc_id, string db, NGFreqs freqs, Dictionary<int, MaskData> maskFiles, NGOrbits orbits, out string result)
		{
			ValidationFlags flags = ValidationFlags.Ok;
			List<string> listMessages = new List<string>();

			Masks = new List<Mask>();

			IEnumerable<DataRow> lnk1, lnk2;
			try
			{
				lnk1 = DB.QueryFile_IENumerable(DB.GetTableForGivenNtcID, db, new object[] { "mask_lnk1", ntc_id });
				lnk2 = DB.QueryFile_IENumerable(DB.GetTableForGivenNtcID, db, new object[] { "mask_lnk2", ntc_id });
			}
			catch
            {
				result = "Error reading one of the masks tables. Problem with the working database.";
				return ValidationFlags.Fatal;
			}
			// mask_lnk1 is processed before mask_lnk2, with identical rules.
			foreach (string table in new string[] { "mask_lnk1", "mask_lnk2" })
			{
				IEnumerable<DataRow> masklnk = (table.Equals("mask_lnk1")) ? lnk1 : lnk2;

				foreach (var rec in masklnk)
				{
					if (rec.IsNull("grp_id"))
					{
						result = table + " table has missing grp_id.";
						return ValidationFlags.Fatal;
					}
					int grp_id = rec.Field<int>("grp_id");

					if (!freqs.Freqs.Any(r => r.GrpID == grp_id))
                    {
						result = string.Format("{0} table contains record(s) with grp_id={1} for which no record is present in grp table.", table, grp_id);
						return ValidationFlags.Fatal;
					}

					if (rec.IsNull("mask_id"))
					{
						result = table + " table has missing mask_id.";
						return ValidationFlags.Fatal;
					}
					// Converting through a string accepts any numeric column type for mask_id.
					int mask_id = Convert.ToInt32(rec["mask_id"].ToString());

					int orb_id;
					// A value of -1 stands for a missing orb_id or sat_orb_id.
					if (rec.IsNull("orb_id"))
						orb_id = -1;
					else
						orb_id = rec.Field<Int16>("orb_id");

					int sat_orb_id;
					if (rec.IsNull("sat_orb_id"))
						sat_orb_id = -1;
					else
						sat_orb_id = rec.Field<Int16>("sat_orb_id");

					// There is one Mask per mask_id across both tables, and its MaskData is taken
					// from maskFiles the first time that id appears.
					Mask mask = Masks.Where(r => r.MaskID == mask_id).FirstOrDefault();
					if (mask == null)
                    {
						if (!maskFiles.ContainsKey(mask_id))
						{
							result = string.Format("{0} table contains record(s) for mask_id={1} which are not present in the mask database.", table, mask_id);
							return ValidationFlags.Fatal;
						}

						mask = new Mask { MaskID = mask_id, MaskData = maskFiles[mask_id] };
						Masks.Add(mask);
					}
					// GrpIDs skips duplicates, but OrbitIDs and the SatIDs lists gain one entry
					// per row.
					if (!mask.GrpIDs.Contains(grp_id))
						mask.GrpIDs.Add(grp_id);

					if (orb_id != -1)
                    {
						if (!orbits.Orbits.Any(r => r.OrbitID == orb_id))
						{
							result = string.Format("{0} table contains record(s) with orb_id={1} which are not present in the filing.", table, orb_id);
							return ValidationFlags.Fatal;
						}
						mask.OrbitIDs.Add(orb_id);

						// A sat_orb_id is recorded only when the row also has an orb_id.
						if (sat_orb_id != -1)
                        {
							if (!mask.SatIDs.ContainsKey(orb_id))
								mask.SatIDs.Add(orb_id, new List<int>() { sat_orb_id });
							else
								mask.SatIDs[orb_id].Add(sat_orb_id);
                        }
						
                    }
				}

			}
			

			result = string.Join(Environment.NewLine, listMessages);
			
			if (string.IsNullOrEmpty(result))
				result = "Mask link data is read succesfully.";

			return flags;
		}
	}

	/// <summary>
	/// Orbital elements of one orbit. NGMasks.Read checks orbit ids against OrbitID, and
	/// NGLimits.Read takes the lowest MinOperatingHeight.
	/// </summary>
	public class Orbit
	{
		public bool Included { get; set; }
		public int OrbitID { get; set; }
		public int? OrbitSetId { get; set; }
		public double Apogee { get; set; }
		public double Perigee { get; set; }
		public double Inclination { get; set; }
		public double Lan { get; set; }
		public double PerigeeArgument { get; set; }
		public double MinOperatingHeight { get; set; }
		public bool StationKeeping { get; internal set; }
		public int RepeatPeriodInSec { get; internal set; }
		public bool Precession { get; internal set; }
		public float PrecessionRate { get; internal set; }
		public Dictionary<int, double> PhaseAngles { get; set; }
		public double MinLatNh { get; set; }
		public double MinLatSh { get; set; }
		
		internal List<float> phases;

		public Orbit()
		{
			PhaseAngles = new Dictionary<int, double>();
		}

	}
}
