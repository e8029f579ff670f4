/*
 * Check a time recording against the limits in a TimeRecordingChecker_DataSet and report the
 * obstacle that blocks it. For a running recording, IsBreakOrStopRequired tests each break tier,
 * the optional shift cap, the longest stretch without a break and the daily cap, and keeps the
 * obstacle whose crossing moment is earliest. For a stopped recording, IsAllowedToStartRecording
 * checks the rest since the last day, or the order and break credit of a resumption, and keeps the
 * latest start time any rule demands. Both methods return null when nothing blocks, and report the
 * relevant time through the out parameter.
 */
using System;
using System.Collections.Generic;

namespace LORVAREL.Core.Materials.WorkTime
{
    public class TimeRecordingChecker_Algorithm : ITimeRecordingChecker
    {
        public TimeRecordingChecker_DataSet DataSet { get; }

        public TimeRecordingChecker_Algorithm(TimeRecordingChecker_DataSet dataset)
        {
            DataSet = dataset;
        }

        public TimeRecordingObstacle IsBreakOrStopRequired(TimeRecording timeRecording, DateTimeOffset? endPoint, out DateTimeOffset breakStopTime)
        {
            // Only a running recording can be checked; any other recording throws a bare
            // Exception.
            if (!timeRecording.IsRecording)
                throw new Exception();

            // Recorded time extended to endPoint decides whether a limit is exceeded.
            // totalRecorded below is taken without endPoint and is the base for computing when
            // that limit was crossed.
            var lastRecorded = timeRecording.GetRecordedTime(endPoint);

            // Breaks counted with MinimumBreakTimePart serve the tier checks. The unfiltered
            // lastBreakTime below feeds only the shift check.
            var totalBreaksOfToday = timeRecording.GetBreakTime(DataSet.MinimumBreakTimePart);
            var lastBreakTime = timeRecording.GetBreakTime();

            var totalRecorded = timeRecording.GetRecordedTime();
            var lastStamp = timeRecording.LastStamp.Value;

            TimeRecordingObstacle result = null;
            breakStopTime = DateTimeOffset.MinValue;

            for (int i = 0; i < DataSet.WorktimeBreakTime.Length; i++)
            {
                var limit = DataSet.WorktimeBreakTime[i];

                if (lastRecorded >= limit.Item1 && totalBreaksOfToday < limit.Item2)
                {
                    // The crossing moment assumes work ran on since lastStamp. Example with ArbZG:
                    // lastStamp 08:00, totalRecorded 5 h, endPoint giving 6.5 h and no breaks. The
                    // 6 h tier fires with t = 08:00 + 1 h = 09:00; the 9 h tier is skipped.
                    var t = lastStamp + (limit.Item1 - totalRecorded);
                    // The first match is always taken. A later match replaces it only if strictly
                    // earlier, so on a tie the earlier check's message stays.
                    if (result == null || breakStopTime > t)
                    {
                        breakStopTime = t;
                        result = new TimeRecordingObstacle(TimeRecordingObstacle.ObstacleType.Break,
                            string.Format("Bei {0:0.#} Stunden Arbeitszeit musst du mindestens {1:0} Minuten Pause machen.", limit.Item1.TotalHours, limit.Item2.TotalMinutes));
                    }
                }
            }

            // Skipped when the data set has no shift cap. The cap counts work plus all breaks.
            if (DataSet.MaximumShiftTime != null && lastRecorded + lastBreakTime >= DataSet.MaximumShiftTime)
            {
                var t = lastStamp + (DataSet.MaximumShiftTime.Value - totalRecorded - lastBreakTime);
                if (result == null || breakStopTime > t)
                {
                    breakStopTime = t;
                    result = new TimeRecordingObstacle(TimeRecordingObstacle.ObstacleType.Stop,
                        string.Format("Du darfst maximal {0:0.#} Stunden anwesend sein (Arbeitszeit + Pausen).", DataSet.MaximumShiftTime.Value.TotalHours));
                }
            }

            // Work since the last break of at least MinimumBreakTimePart, as the recording
            // computes it.
            var currentWorkTime = timeRecording.GetLastRecordedTime(endPoint, DataSet.MinimumBreakTimePart);

            if (currentWorkTime >= DataSet.MaximumWorktimeWithoutBreak)
            {
                if (endPoint != null)
                {

                    // Removes the span from lastStamp to endPoint, leaving the stretch reached at
                    // lastStamp. Example with a 4.5 h limit: lastStamp 12:00, endPoint 13:00 and
                    // currentWorkTime 5 h give t = 4 h and t2 = 12:30.
                    var t = currentWorkTime - (endPoint.GetValueOrDefault() - lastStamp);

                    var t2 = lastStamp + (DataSet.MaximumWorktimeWithoutBreak - t);
                    if (result == null || breakStopTime > t2)
                    {
                        breakStopTime = t2;
                        result = new TimeRecordingObstacle(TimeRecordingObstacle.ObstacleType.Break,
                            string.Format("Es darf maximal {0:0.#} Stunden am Stück gearbeitet werden. Du musst eine Pause machen.", DataSet.MaximumWorktimeWithoutBreak.TotalHours));
                    }
                }
                else
                {
                    // Without an endPoint this case has no handling, so the call throws once the
                    // stretch limit is reached.
                    throw new NotImplementedException();
                }
            }

            if (lastRecorded >= DataSet.MaximumWorktimePerDay)
            {
                var t = lastStamp + (DataSet.MaximumWorktimePerDay - totalRecorded);
                if (result == null || breakStopTime > t)
                {
                    breakStopTime = t;
                    result = new TimeRecordingObstacle(TimeRecordingObstacle.ObstacleType.Stop,
                        string.Format("Die maximale Arbeitszeit pro Tag von {0:0.#} Stunden ist erreicht.", DataSet.MaximumWorktimePerDay.TotalHours));
                }
            }

            if (result == null)
                breakStopTime = default;

            return result;
        }

        public TimeRecordingObstacle IsAllowedToStartRecording(TimeRecording timeRecording, DateTimeOffset timeToStart, DateTimeOffset? stopOfLastDay, out DateTimeOffset nextPossibleStartingPoint)
        {
            if (timeRecording.IsRecording)
                throw new Exception("timeRecording must not be recording");

            nextPossibleStartingPoint = DateTimeOffset.MinValue;

            //wenn kein Checkpoint
            if (!timeRecording.LastStamp.HasValue)
            {
                // A first start with no stamp needs only the rest after the last stop to have
                // strictly passed. With 11 h of rest, a stop at 22:00 allows starts after 09:00.
                if (stopOfLastDay == null || stopOfLastDay.Value + DataSet.MinimumRestBetweenDays < timeToStart)
                {
                    return null;
                }
                else
                {
                    nextPossibleStartingPoint = stopOfLastDay.Value + DataSet.MinimumRestBetweenDays;
                    return new TimeRecordingObstacle(TimeRecordingObstacle.ObstacleType.Break, string.Format(
                        "Du musst mindestens {0:0.#} Stunden Ruhepause zwischen 2 Arbeitstagen machen.", DataSet.MinimumRestBetweenDays.TotalHours));
                }
            }
            else
            {
                //Zeitpunkt muss nach Ende des vorherigen checkpoints liegen
                if (timeRecording.LastStamp.Value >= timeToStart)
                {
                    // An equal time is refused too.
                    return new TimeRecordingObstacle(TimeRecordingObstacle.ObstacleType.WrongOrder, "Der Zeitpunkt liegt vor dem letztem Checkpoint.");
                }


                TimeRecordingObstacle result = null;

                var totalRecordedTime = timeRecording.GetRecordedTime();
                var totalBreakTime = timeRecording.GetBreakTime();
                var totalBreakTimePart = timeRecording.GetBreakTime(DataSet.MinimumBreakTimePart);

                var breakTimePart = totalBreakTimePart;
                var currentNotRecordedTimeSpan = timeToStart - timeRecording.LastStamp.Value;
                // A gap shorter than MinimumBreakTimePart earns no break credit at all. With 15
                // min, a 10 min gap adds nothing.
                if (currentNotRecordedTimeSpan >= DataSet.MinimumBreakTimePart)
                {
                    breakTimePart += currentNotRecordedTimeSpan;
                }

                for (int i = 0; i < DataSet.WorktimeBreakTime.Length; i++)
                {
                    //muss Pause machen

                    var limit = DataSet.WorktimeBreakTime[i];

                    if (totalRecordedTime >= limit.Item1 && breakTimePart < limit.Item2)
                    {
                        // Needed break is the required break minus earlier breaks, never below one
                        // minimum part. Example with ArbZG, 9.5 h recorded and 20 min of earlier
                        // breaks: the 6 h tier needs 10 min, raised to 15, and the 9 h tier needs
                        // 25 min. The later point, lastStamp + 25 min, is kept because every tier
                        // must be met.
                        var neededBreakTime = limit.Item2 - totalBreakTimePart;
                        if (neededBreakTime < DataSet.MinimumBreakTimePart)
                            neededBreakTime = DataSet.MinimumBreakTimePart;
                        var t = timeRecording.LastStamp.Value + neededBreakTime;
                        if (t > nextPossibleStartingPoint)
                        {
                            nextPossibleStartingPoint = t;
                            result = new TimeRecordingObstacle(TimeRecordingObstacle.ObstacleType.Break,
                                string.Format("Bei {0:0.#} Stunden Arbeitszeit musst du mindestens {1:0} Minuten Pause machen.", limit.Item1.TotalHours, limit.Item2.TotalMinutes));
                        }
                    }
                }

                // Once work plus breaks plus the current gap reach the shift cap, no start is
                // possible: the point becomes MaxValue, and the Stop returns at once, replacing
                // any break obstacle found above.
                if (DataSet.MaximumShiftTime != null && totalRecordedTime + totalBreakTime + currentNotRecordedTimeSpan >= DataSet.MaximumShiftTime)
                {
                    var dt = DateTimeOffset.MaxValue;

                    if (dt > nextPossibleStartingPoint)
                    {
                        nextPossibleStartingPoint = dt;
                        return new TimeRecordingObstacle(TimeRecordingObstacle.ObstacleType.Stop,
                            string.Format("Du darfst maximal {0:0.#} Stunden anwesend sein (Arbeitszeit + Pausen).", DataSet.MaximumShiftTime.Value.TotalHours));
                    }
                }

                // The daily work cap behaves the same way. It is checked after the shift cap, so
                // the shift message wins when both apply.
                if (totalRecordedTime >= DataSet.MaximumWorktimePerDay)
                {
                    var dt = DateTimeOffset.MaxValue;

                    if (dt > nextPossibleStartingPoint)
                    {
                        nextPossibleStartingPoint = dt;
                        return new TimeRecordingObstacle(TimeRecordingObstacle.ObstacleType.Stop,
                            string.Format("Die maximale Arbeitszeit pro Tag von {0:0.#} Stunden ist erreicht.", DataSet.MaximumWorktimePerDay.TotalHours));
                    }
                }

                return result;
            }
        }
    }
}
