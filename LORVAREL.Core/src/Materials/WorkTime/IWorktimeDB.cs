using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LORVAREL.Core.Materials.WorkTime
{
	/// <summary>
	/// Values are implicit except the first. AdditionalTimeRequestWIP is -1, so Atlas counts from
	/// 0.
	/// </summary>
	public enum PlannedTimeType
	{
		AdditionalTimeRequestWIP = -1,

		/// <summary>
		/// Internally set value, must be overriden from the values found via the API regularly.
		/// This is used generally for stop times. Actually not checked for - it's the planned time to be worked,
		/// disregarding the record into what is noted as the work time.
		/// </summary>
		Atlas,

		/// <summary>
		/// Right here, we only take elective assignments into account.
		/// </summary>
		Assignment,

		/// <summary>
		/// AdditionalTimeRequest is the counterpart of AdditionalTimeRequestWIP.
		/// </summary>
		AdditionalTimeRequest,

		/// <summary>
		/// Generic mandatory break.
		/// </summary>
		PenaltyBreak,

		/// <summary>
		/// Information comes after the break types.
		/// </summary>
		Information
	}

	public interface IWorktimeDB
	{
		/// <summary>
		/// Available time is looked up per office, user and date.
		/// </summary>
		Task<AvailableDayData> GetAvailableDayData( int office, int user, DateTime date );
		Task<List<TemplateDayData>> GetTemplateDays( int office, int user );
		Task<AdditionalTimeData> GetATFromID( int id );
		Task<List<AdditionalTimeData>> GetATForUser( int user );
		/// <summary>
		/// Returns a Task only, with no id.
		/// </summary>
		Task SaveAdditionalTimeData( AdditionalTimeData data );
	}
}
