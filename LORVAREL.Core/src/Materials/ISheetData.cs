/*
 * Database record of a sheet: office, user and document id locate it and Path gives its file,
 * followed by bitmap sync state and a Guid with an error code and message.
 */
using System;
using System.Reflection;

namespace LORVAREL.Core.Materials
{
	[Obfuscation( Exclude = true, ApplyToMembers = true )]
	public interface ISheetData : IDBObject
	{
		// ------------------- Koordinaten in der Datenbank ------------------- //

		int Office { get; set; }
		int User { get; set; }

		string DocumentID { get; set; }

		string Path { get; }

		// ------------------- Synchronisierung des Bildes ------------------- //

		bool IsBitmapSynchronized { get; set; }
		DateTime BitmapSyncTime { get; set; }

		// ------------------- Synchronisierung von Atlas nach Claire ------------------- //

		Guid ClaireID { get; set; }
		int ErrorCode { get; set; }
		string ErrorMessage { get; set; }
	}
}
