/*
 * Async calls that load an employee's time recording days for a date range, keyed by date, and log
 * a check-in or check-out checkpoint.
 */
using LORVAREL.Core.Materials.WorkTime;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LORVAREL.Core.Connection
{
	public interface IAtlasConnection
	{
		Task<Dictionary<DateTime, TimeRecordingDay>> LoadTimeRecordingForEmployee( int employee,
			DateTime start, DateTime end );

		/// <summary>
		/// useServerNow defaults to true when the caller leaves it out.
		/// </summary>
		Task<int> SaveTimeRecording_LogCheckpoint( int recordingID, int employee,
			DateTime workday, Checkpoint checkpoint, bool checkIn, bool finalize,
			bool useServerNow = true );
	}
}
