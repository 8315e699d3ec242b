using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Data;
using System.IO;
using System.Windows;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;                // Validation
using System.Text;
using MaskUtils;

using System.Xml.Serialization;

namespace EPFD_Static
{
	/// <summary>
	/// Main class
	/// </summary>
	public static class EPFD
	{
		/// <summary>
		/// status codes for EPFD API functions
		/// </summary>
		public enum stEpfdStatus
		{
			EPFD_OKAY        =  0,  // Execution okay
			EPFD_EC_UNKNOWN  = -1,  // Unknown error code
			EPFD_EC_MASK_XML = -2,  // Error regarding XML file contents
			EPFD_EC_XML      = -3,  // Error regarding XML file contents
			EPFD_EC_STNCLS   = -4,  // Station Class unknown error
			EPFD_WC_UNKNOWN  =  1,  // Unknown warning code
		};

		/// <summary>
		/// Relative path, resolved through the normal DLL search order at the first call of any
		/// import below.
		/// </summary>
		private const string EPFD_MASKS_DLL_NAME = @"x64\EpfdMasksApi64.dll";

		#region epfdmasksapi64.dll
		/// <summary>
		/// Extracts a stored mask from mask database into an XML file.
		/// </summary>
		/// <param name="inNoticeID">(in) notice ID to query (if 0, extract all)</param>
		/// <param name="inMaskID">(in) mask ID to query (if 0, extract all)</param>
		/// <param name="inMasksDBPath">(in) mask database file path to create/open</param>
		/// <param name="inMasksXMLFilePath">(in) mask XML file path to create/extract</param>
		/// <returns>EPFD::EPFD_OKAY if success; EPFD::EPFD_EC_* error code if failed</returns>
		[DllImport(EPFD_MASKS_DLL_NAME)]
		public static extern stEpfdStatus EPFD_Masks_Extract(
			uint inNoticeID,
			uint inMaskID,
			string inMasksDBPath,
			string inMasksXMLFilePath
		);

		/// <summary>
		/// Gets a count of the number of masks in the mask database.
		/// </summary>
		/// <param name="inNoticeID">(in) notice ID to query</param>
		/// <param name="inMasksDBPath">(in) mask database file path to create/open</param>
		/// <param name="outNumMasks">(out) count of number of masks in database</param>
		/// <returns>EPFD::EPFD_OKAY if success; EPFD::EPFD_EC_* error code if failed</returns>
		[DllImport(EPFD_MASKS_DLL_NAME)]
		public static extern stEpfdStatus EPFD_Masks_Count(
			  uint inNoticeID,
			  string inMasksDBPath,
			  out int outNumMasks
		 );

		/// <summary>        
		/// returns list of f_mask in a delimited string
		/// </summary>
		/// <param name="inNoticeID">(in) notice ID to query</param>
		/// <param name="inMasksDBPath">(in) mask database file path to create/open</param>
		/// <param name="outMaskIDList">(out) vector storing all mask ID</param>
		/// <param name="outF_mask">(out) f_mask string</param>
		/// <returns>EPFD::EPFD_OKAY if success; EPFD::EPFD_EC_* error code if failed</returns>
		[DllImport(EPFD_MASKS_DLL_NAME)]
		public static extern stEpfdStatus EPFD_Masks_List(
			  uint inNoticeID,
			  StringBuilder inMasksDBPath,
			  ref uint outMaskIDList,
			  StringBuilder outF_mask
		 );

		/// <summary>
		/// Like EPFD_Masks_List but also fills outF_mask_type; the StringBuilders must have enough
		/// capacity for the native side to write into.
		/// </summary>
		[DllImport(EPFD_MASKS_DLL_NAME)]
		public static extern stEpfdStatus EPFD_Masks_List2( // Returns F-mask and F-mask-type
			  uint inNoticeID,
			  StringBuilder inMasksDBPath,
			  ref uint outMaskIDList,
			  StringBuilder outF_mask,
			  StringBuilder outF_mask_type
		 );

		/// <summary>
		/// Deletes record(s) from the mask database.
		/// </summary>
		/// <param name="inNoticeID">(in) notice ID to delete (if 0, delete all)</param>
		/// <param name="inMaskID">(in) mask ID to delete (if 0, delete all)</param>
		/// <param name="inMasksDBPath">(in) mask database file path to create/open</param>
		/// <returns>EPFD::EPFD_OKAY if success; EPFD::EPFD_EC_* error code if failed</returns>
		[DllImport(EPFD_MASKS_DLL_NAME)]
		public static extern stEpfdStatus EPFD_Masks_DeleteRecord(
			uint inNoticeID,
			uint inMaskID,
			string inMasksDBPath
		);

		/// <summary>
		/// Stores a mask from an XML file into mask database.        
		/// </summary>
		/// <param name="inNoticeID">(in) notice ID to store</param>
		/// <param name="inMaskID">(in) mask ID to store</param>
		/// <param name="inMasksDBPath">(in) mask database file path to create/open</param>
		/// <param name="inMasksXMLFilePath">(in) mask XML file path to read</param>
		/// <returns>EPFD::EPFD_OKAY if success; EPFD::EPFD_EC_* error code if failed</returns>
		[DllImport(EPFD_MASKS_DLL_NAME)]
		public static extern stEpfdStatus EPFD_Masks_Store(
			uint inNoticeID,
			uint inMaskID,
			string inMasksDBPath,
			string inMasksXMLFilePath
		);
		#endregion

		#region Interpolations
		/// <summary>
		/// Linear interpolation used by GSOS
		/// </summary>
		/// <param name="x"></param>
		/// <param name="x0"></param>
		/// <param name="y0"></param>
		/// <param name="x1"></param>
		/// <param name="y1"></param>
		/// <returns></returns>
		public static double Linear2(double x, double x0, double y0, double x1, double y1)
		{
			// Clamps x to [x0, x1], so x0 must be the lower bound; e.g. x=5 on (0,10)-(10,20)
			// gives 15, x=-1 gives 10.
			if (x < x0)
				return y0;
			if (x > x1)
				return y1;
			// Equal bounds would divide by zero; y0 is returned instead.
			if (x1 - x0 == 0) return y0;
			return y0 + (x - x0) * (y1 - y0) / (x1 - x0);
		}

		/// <summary>
		/// Linear interpolation used by ITU
		/// Now unlimited X range (use only with splitted pattern
		/// </summary>
		/// <param name="x"></param>
		/// <param name="x1">arg (first)</param>
		/// <param name="y1"> value of f(x1)</param>
		/// <param name="x2">arg (second)</param>
		/// <param name="y2">value of f(x2)</param>
		/// <returns>value of y=f(x)</returns>
		public static double Linear(double x, double x1, double y1, double x2, double y2)
		{
			// No clamping: x outside [x1, x2] extrapolates along the line, e.g. x=20 on
			// (0,10)-(10,20) gives 30.
			if (x1 - x2 == 0) return y1; // Workaround to avoid divide/0
			double b = (y1 - y2) / (x1 - x2);   // b = (y1-y2)/(x1-x2)
			// a is the intercept at x=0, so b*x + a passes through both points; for
			// (0,10)-(10,20), b=1 and a=10.
			double a = ((x1 * y2) - (x2 * y1)) / (x1 - x2); // a = ((x1*y2)-(x2*y1)) / (x1 - x2)
			return b * x + a; // y = (y1 - y2) * (x - x1) / (x1 - x2) + y1; => b=y1-y2/x1-x2; a=x1y2-x2y1/x1-x2;
		}

		// b = (y1-y2)/(x1-x2)
		// a = ((x1*y2)-(x2*y1)) / (x1 - x2)

		/// <summary>
		/// Linear interpolation used by ITU
		/// </summary>
		/// <param name="x"></param>
		/// <param name="x1">arg (first)</param>
		/// <param name="y1"> value of f(x1)</param>
		/// <param name="x2">arg (second)</param>
		/// <param name="y2">value of f(x2)</param>
		/// <returns>value of y=f(x)</returns>
		public static double LinearB(double x, double x1, double y1, double x2, double y2)
		{
			// Same line as Linear but held to y1 below x1 and y2 above x2, so x1 must be the lower
			// bound.
			if (x < x1) // x1 = low_angle
		   		return y1; // y1 = low_att_db
			if (x > x2) // x2 = high_angle
				return y2; // y2 = high_att_db
			// Only reached when x1 <= x <= x2, so equal bounds here mean x equals both.
			if (x1 - x2 == 0) return y1; // Workaround to avoid divide/0
			double b = (y1 - y2) / (x1 - x2);   // b = (y1-y2)/(x1-x2)
			double a = ((x1 * y2) - (x2 * y1)) / (x1 - x2); // a = ((x1*y2)-(x2*y1)) / (x1 - x2)
			return b * x + a;
		}

		#endregion

		/// <summary>
		/// Extract masks, validate and get information about mask 
		/// </summary>
		/// <param name="file"></param>
		/// <param name="workingNtcId"></param>
		/// <param name="tempFolder"></param>
		/// <param name="allMasks"></param>
		/// <returns></returns>
		public static bool ReadMaskData(string file, int workingNtcId, string tempFolder, out Dictionary<int, MaskData> allMasks)
		{
			allMasks = new Dictionary<int, MaskData>();

			IEnumerable<DataRow> AllMaskAllNtcIds;
			try
			{
				AllMaskAllNtcIds = DB.QueryFile_IENumerable(DB.GetAllMasks, file, workingNtcId);
			}
			catch
			{
				// Any query failure is reported only as false, with no message shown.
				return false;
			}

			// A zero notice ID selects the first returned row's ntc_id, so with several notices
			// only that one's masks are read.
			if (workingNtcId == 0 && AllMaskAllNtcIds.Any()) workingNtcId = AllMaskAllNtcIds.First().Field<int>("ntc_id"); // If симуляции без имени спутника
			IEnumerable<DataRow> AllMasks = AllMaskAllNtcIds.Where(r => r.Field<int>("ntc_id").Equals(workingNtcId));

			if (!AllMasks.Any())
			{
				MessageBox.Show("No masks found of given notice ID", "Error");
				return false;
			}

			DateTime start = DateTime.Now;
			foreach (DataRow mask in AllMasks)
			{
				uint ntcId = (uint)mask.Field<int>("ntc_id");
				uint maskId = (uint)mask.Field<int>("mask_id");
				// One XML file per mask in the temp folder, e.g. "tmp\mask ntc_id 5 mask_id
				// 3.xml".
				string xmlFile = string.Format(@"{0}\mask ntc_id {1} mask_id {2}.xml", tempFolder, ntcId, maskId);
				// Removed first so a file left from an earlier run cannot be read if extraction
				// does not rewrite it.
				if (File.Exists(xmlFile)) File.Delete(xmlFile);
				stEpfdStatus status = (stEpfdStatus) DB.Bridge.MasksExtract(ntcId, maskId, file, xmlFile);

				if (status != stEpfdStatus.EPFD_OKAY)
				{
					ShowMaskError(status, string.Format("Error extracting mask with Mask_id={0} of ntc_id={1}", maskId, ntcId));
					// The first failing mask aborts the whole read, leaving allMasks holding only
					// the masks read before it.
					return false;
				}

				string fatalError = "";
				MaskData maskData = GetMaskData(xmlFile, ref fatalError);
				if (!string.IsNullOrEmpty(fatalError))
				{
					MessageBox.Show(fatalError, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
					return false;
				}
				// Keyed by the mask ID read from the XML, not the database row; a repeated ID
				// throws ArgumentException here.
				allMasks.Add(maskData.MaskID, maskData);
			}

			return true;
		}

		/// <summary>
		/// Get mask data needed for EPFD for a given XML file
		/// </summary>
		/// <param name="file"></param>
		/// <param name="fatalError"></param>
		/// <returns></returns>
		public static MaskData GetMaskData(string file, ref string fatalError)
		{
			List<Tuple<string, string, string, string>> valErr = new List<Tuple<string, string, string, string>>();
			MaskData row = new MaskData();
			// Reset to null so that callers testing with IsNullOrEmpty see success unless a branch
			// below sets a message.
			fatalError = null;
			row.Type = MaskType.NULL;
			// Check mask type
			try
			{
				using (FileStream sr = File.OpenRead(file))
					using (StreamReader bloatedData = new StreamReader(sr, Encoding.UTF8, true, 128))
					{
						string firstLine;
						// Scans lines until the first one naming a mask element; the first match
						// in file order sets the type, and later lines are not read.
						while ((firstLine = bloatedData.ReadLine()) != null)
						{
							// The substring checks run in this order per line, so a line holding
							// both eirp_mask_es and pfd_mask counts as EIRP_ES.
							if (firstLine.Contains("eirp_mask_es")) { row.Type = MaskType.EIRP_ES; break; }
							if (firstLine.Contains("eirp_mask_ss")) { row.Type = MaskType.EIRP_SS; break; }
							if (firstLine.Contains("pfd_mask")) { row.Type = MaskType.PFD; break; }
						}
					}
			} catch (Exception ex)
			{
				fatalError = "Error reading mask data: " + ex.Message;
				return null;
			}

			// Get mask data
			if (row.Type == MaskType.EIRP_SS || row.Type == MaskType.EIRP_ES)
			{
				bool isSpace = row.Type == MaskType.EIRP_SS;
				string masksHeader = isSpace ? "eirp_mask_ss" : "eirp_mask_es";
				row.Direction = isSpace ? LimitsDirectionType.EPFD_UP_SS : LimitsDirectionType.EPFD_UP_ES;
				row.DataType = MaskFormatType.OffAxis;
				if (!ReadEirpHeader(file, masksHeader, row))
				{
					fatalError = "Error reading EIRP mask header in the file " + file + ".";
					return null;
				}
			}
			// Reached only for PFD; the EIRP branch above never sets Type to PFD, so at most one
			// branch runs.
			if (row.Type == MaskType.PFD)
			{
				row.Type = MaskType.PFD;
				row.Direction = LimitsDirectionType.EPFD_DN;
				row.PFD = MaskUtils.MaskUtils.ReadPFDMaskFile(file);
				row.RefBW = row.PFD.refBW;
				row.DataType = row.PFD.type;
				row.LowFreq = row.PFD.XML.pfd_mask.low_freq_mhz;
				row.HighFreq = row.PFD.XML.pfd_mask.high_freq_mhz;
				row.MaskID = row.PFD.XML.pfd_mask.mask_id;
			}
			// Still NULL when no line matched, so the file holds no recognised mask element.
			if (row.Type == MaskType.NULL)
			{
				fatalError = "No accepted type of mask found in the file " + file + ".\r\n" +
								"Please check if it is in correct format (EIRP_SS, EIRP_ES, PFD)";
				return null;
			}

			return row;
		}

		/// <summary>
		/// Read reference bandwidth, low/high freqs from EIRP Mask header
		/// </summary>
		/// <param name="file"></param>
		/// <param name="headerElementName"></param>
		/// <returns></returns>
		private static bool ReadEirpHeader(string file, string headerElementName, MaskData row)
		{
			try
			{
				XDocument xdoc = XDocument.Load(file);
				var masksHead = xdoc.Descendants(headerElementName);
				// Only the first matching header element is read; any further headers of the same
				// name in the file are ignored.
				var head = masksHead.FirstOrDefault(); // Read only the first one! (WRONG if there are more than 1 mask)
				// A missing attribute or unparsable text yields 0, which callers cannot tell apart
				// from a real zero value.
				double GetDouble(string attr)
				{
					double v;
					if (!double.TryParse((string)head.Attribute(attr), System.Globalization.NumberStyles.Any,
										System.Globalization.CultureInfo.InvariantCulture, out v))
						return 0;
					return v;
				}

				// Checked after the local function is declared but before any call to it, so
				// GetDouble never sees a null head.
				if (head == null) return false;
				double refbw = GetDouble("refbw_khz");
				// A missing or zero refbw_khz falls back to 40.
				row.RefBW = refbw == 0 ? 40 : refbw; // If null -> its 40kHz
				row.LowFreq = GetDouble("low_freq_mhz");
				row.HighFreq = GetDouble("high_freq_mhz");
				// mask_id is parsed as a double and truncated, so "12.9" becomes 12.
				row.MaskID = (int)GetDouble("mask_id");
				return true;
			}
			catch // Cath error if mask.xml header is incorrect
			{
				return false;
			}
		}

		/// <summary>
		/// Validation handler of XML file, writes errors to the list of string tuples
		/// </summary>
		/// <param name="sender">Sender of event</param>
		/// <param name="e">Validation event</param>
		/// <param name="valErr">List of errors</param>
		private static void xmlSettingsValidationEventHandler(object sender, ValidationEventArgs e, ref List<Tuple<string, string, string, string>> valErr)
		{
			// Warnings and errors are kept apart by the first tuple item; the rest hold message,
			// line and position as strings.
			if (e.Severity == XmlSeverityType.Warning)
			{
				Tuple<string, string, string, string> x = new Tuple<string, string, string, string>("WARNING", e.Message,
							   								e.Exception.LineNumber.ToString(), e.Exception.LinePosition.ToString());
				valErr.Add(x);
			}
			else if (e.Severity == XmlSeverityType.Error)
			{
				Tuple<string, string, string, string> x = new Tuple<string, string, string, string>("ERROR", e.Message,
																e.Exception.LineNumber.ToString(), e.Exception.LinePosition.ToString());
				valErr.Add(x);
			}
		}

		#region Error Handling
		/// <summary>
		/// Mask error handling
		/// </summary>
		/// <param name="res">EPFD Status</param>
		/// <param name="Message">Error message</param>
		public static void ShowMaskError(stEpfdStatus res, string Message)
		{
			string message = Message + "\r\n";
			switch (res)
			{
				case stEpfdStatus.EPFD_EC_MASK_XML: // -2
					message += "Details: Value of input parameters in Masks store function is different from values in XML file.";
					break;
				case stEpfdStatus.EPFD_EC_XML: // -3
					message += "Details: Problem with XML file";
					break;
				case stEpfdStatus.EPFD_EC_STNCLS: // -4
					message += "Details: Problem class station unknown";
					break;
				// Any code without its own case, including EPFD_OKAY, is shown as unknown.
				default: // EPFD_EC_UNKNOWN =-1, EPFD_WC_UNKNOWN =1
					message += "Details: unknown";
					break;
			}
			MessageBox.Show(message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
		}
		#endregion
	
		/// <summary>
		/// Every MaskType value needs an entry, as indexing with a missing key throws
		/// KeyNotFoundException.
		/// </summary>
		public static Dictionary<MaskType, string> MaskTypeName = new Dictionary<MaskType, string>
		{
			{ MaskType.PFD, "Space station PFD" },
			{ MaskType.EIRP_SS, "Space station EIRP" },
			{ MaskType.EIRP_ES, "Earth station EIRP" },
			{ MaskType.NULL, "NULL" }
		};
		public static Dictionary<MaskType, string> MaskTypeFlag = new Dictionary<MaskType, string>
		{
			{ MaskType.PFD, "P" },
			{ MaskType.EIRP_SS, "S" },
			{ MaskType.EIRP_ES, "E" },
			{ MaskType.NULL, "NA" }
		};
		/// <summary>
		/// Keyed by the data-type text, each mapped to a one-letter code.
		/// </summary>
		public static Dictionary<string, string> MaskDataType = new Dictionary<string, string>
		{
			{ "alpha_deltaLongitude", "A" },
			{ "X_deltaLongitude", "X" },
			{ "azimuth_elevation", "Z" },
			{ "off-axis", "O" }
		};
	}
}
