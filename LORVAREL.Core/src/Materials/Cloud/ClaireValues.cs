/*
 * Holds shared constants for the tag code: the "1"/"0" texts that BOOL tag values must use,
 * lowercase image extensions, and the lowercase names and numeric IDs of specific tags.
 */
using System.Collections.Generic;
using LORVAREL.Core.Materials.Cloud;

namespace LORVAREL.Core.Materials.Cloud {
	public static class ClaireValues {
		public const string True = "1";
		public const string False = "0";

		/// <summary>
		/// A new set is built on each access, with the default case-sensitive comparer.
		/// </summary>
		public static HashSet<string> ImageFileExtensions => new HashSet<string> { ".jpg", ".jpeg", ".png", ".bmp", ".gif" };

		public static class TagStrings {
			/// <summary>
			/// These names are lowercase, matching the lowercased keys that ClaireUtils looks up.
			/// </summary>
			public static string Flag => "flag";
			public static string Assignment => "auftrag";
			public static string AssignmentFile => "auftragsdatei";
			public static string Customer => "kunde";
			public static string Employee => "mitarbeiter";
			public static string EmployeeUpload => "maupload";
			public static string Invoice => "eingang";
		}
		public static class TagIDs {
			public static int Flag => 5;
			public static int Assignment => 6;
			public static int Employee => 7;
			public static int EmployeeAccess => 23;
		}
	}
}
