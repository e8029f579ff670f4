/*
 * Provide one shared checker that enforces no working-time limits, only state and order.
 * IsBreakOrStopRequired never reports an obstacle for a running recording, and
 * IsAllowedToStartRecording refuses only a start at or before the last stamp. Both throw for the
 * wrong running state, and the private constructor leaves Instance as the only object.
 */
using System;

namespace LORVAREL.Core.Materials.WorkTime
{
    public sealed class TimeRecordingChecker_NoChecks : ITimeRecordingChecker
    {
        public static TimeRecordingChecker_NoChecks Instance { get; }

        static TimeRecordingChecker_NoChecks()
        {
            Instance = new TimeRecordingChecker_NoChecks();
        }

        private TimeRecordingChecker_NoChecks() { }

        public TimeRecordingObstacle IsBreakOrStopRequired(TimeRecording timeRecording, DateTimeOffset? endPoint, out DateTimeOffset breakStopTime)
        {
            breakStopTime = default;

            if (!timeRecording.IsRecording)
                throw new Exception();

            return null;
        }

        public TimeRecordingObstacle IsAllowedToStartRecording(TimeRecording timeRecording, DateTimeOffset timeToStart, DateTimeOffset? stopOfLastDay, out DateTimeOffset nextPossibleStartingPoint)
        {
            if (timeRecording == null)
                throw new ArgumentNullException();

            if (timeRecording.IsRecording)
                throw new Exception();

            nextPossibleStartingPoint = DateTimeOffset.MinValue;
            
            // With no stamp there is nothing to order against, so any time is accepted and
            // stopOfLastDay is never consulted.
            var lastStampValue = timeRecording.LastStamp;
            if (lastStampValue != null && lastStampValue.Value >= timeToStart)
            {
                return new TimeRecordingObstacle(TimeRecordingObstacle.ObstacleType.WrongOrder, "Der Zeitpunkt liegt vor dem letztem Checkpoint.");
            }
            else
                return null;
        }
    }
}
