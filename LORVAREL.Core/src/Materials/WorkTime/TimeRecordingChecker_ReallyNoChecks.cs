/*
 * Accept every start time and never require a break or stop, throwing only for the wrong running
 * state. Unlike TimeRecordingChecker_NoChecks, it has no order check and no singleton, and a null
 * recording fails with a NullReferenceException.
 */
using System;

namespace LORVAREL.Core.Materials.WorkTime
{
    public class TimeRecordingChecker_ReallyNoChecks : ITimeRecordingChecker
    {
        public TimeRecordingObstacle IsBreakOrStopRequired(TimeRecording timeRecording, DateTimeOffset? endPoint, out DateTimeOffset breakStopTime)
        {
            breakStopTime = default;

            if (!timeRecording.IsRecording)
                throw new Exception();

            return null;
        }

        public TimeRecordingObstacle IsAllowedToStartRecording(TimeRecording timeRecording, DateTimeOffset timeToStart, DateTimeOffset? stopOfLastDay, out DateTimeOffset nextPossibleStartingPoint)
        {
            if (timeRecording.IsRecording)
                throw new Exception();

            nextPossibleStartingPoint = DateTimeOffset.MinValue;
            
            return null;
        }
    }
}
