using System;
using System.Linq;

namespace LORVAREL.Core.Materials.WorkTime
{
#if TIMERECORDINGOBSTACLE_ENUM // the class in TimeRecordingObstacle.cs is the one every caller uses
	/// <summary>
	/// Reasons to stop working, in order of evaluation of
	/// <see cref="ITimeRecordingChecker.IsAllowedToStartRecording(TimeRecording, DateTimeOffset, Nullable{DateTimeOffset}, out DateTimeOffset)"/>
	/// and 
	/// <see cref="ITimeRecordingChecker.IsBreakOrStopRequired(TimeRecording, Nullable{DateTimeOffset}, out DateTimeOffset)"/>
	/// </summary>
	public enum TimeRecordingObstacle 
	{
		/// <summary>
		/// None means no obstacle, so the start or the continued work is allowed.
		/// </summary>
		None = 0,

		/// <summary>
		/// Not applicable to scenarios from <see cref="ITimeRecordingChecker.IsBreakOrStopRequired"/>.
		/// </summary>
		BeforeSpecifiedStart,

		/// <summary>
		/// The order of these members follows the order in which the checks are evaluated, so
		/// reordering them changes which obstacle is reported first.
		/// </summary>
		MaximumPersonalWorkDuration, 
		/// <summary>
		/// The start would run into a penalty break that is already scheduled.
		/// </summary>
		HitsAlreadyScheduledPenaltyBreak,
		/// <summary>
		/// The limit on continuous work without a break has been reached.
		/// </summary>
		MaximumContiguousWorkPeriod,
		BlockingEvent,
		SeparatorOrStopForEmployeeLongerBreakPreference,
	}
#endif

	/// <summary>
	/// Checks a time recording against the working-time rules.
	/// </summary>
	public interface ITimeRecordingChecker
	{
		/// <param name="timeRecording">
		/// time recording (required to be completely initialized for its identity and personal information, 
		/// and complete except for <see cref="TimeRecording.ExistsAt"/>)
		/// </param>
		/// <param name="timeToStart">
		/// Start time to check
		/// </param>
		/// <param name="stopOfLastDay">
		/// Time of last stop (not out-out-time) associated with the item's date, if any, 
		/// otherwise <c>null</c>
		/// </param>
		TimeRecordingObstacle IsAllowedToStartRecording( TimeRecording timeRecording,
			DateTimeOffset timeToStart, DateTimeOffset? stopOfLastDay, out DateTimeOffset nextPossibleStartingPoint );

		/// <summary>
		/// breakStopTime gives the time by which a break or stop is required. endPoint is nullable.
		/// </summary>
		TimeRecordingObstacle IsBreakOrStopRequired( TimeRecording timeRecording, DateTimeOffset? endPoint,
			out DateTimeOffset breakStopTime );
	}
}
