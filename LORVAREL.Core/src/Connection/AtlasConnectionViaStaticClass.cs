/*
 * Exposes two of the static AtlasConnection calls through the IAtlasConnection interface,
 * forwarding every argument unchanged, so code that takes the interface shares the static session.
 * Instance is a single shared object that holds no state of its own.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using LORVAREL.Core.Materials.WorkTime;

namespace LORVAREL.Core.Connection;

public class AtlasConnectionViaStaticClass: IAtlasConnection {
	
	public static AtlasConnectionViaStaticClass Instance { get; } = new AtlasConnectionViaStaticClass();

	public Task<Dictionary<DateTime, TimeRecordingDay>> LoadTimeRecordingForEmployee(int employee, DateTime start, DateTime end) {
		return AtlasConnection.LoadTimeRecordingForEmployee(employee, start, end);
	}

	public Task<int> SaveTimeRecording_LogCheckpoint(int recordingID, int employee, DateTime workday,
		Checkpoint checkpoint, bool checkIn, bool finalize, bool useServerNow = true) {
		return AtlasConnection.SaveTimeRecording_LogCheckpoint(recordingID, employee, workday, checkpoint, checkIn,
			finalize, useServerNow);
	}
}
