/*
 * Hold one set of working-time limits for TimeRecordingChecker_Algorithm, offered only as the two
 * presets because the constructor is private. Each WorktimeBreakTime entry pairs a worked-time
 * threshold (Item1) with the total break it requires (Item2). The algorithm evaluates every entry
 * on its own, so their order does not matter. The getter returns a copy of the array, and tuples
 * are immutable, so callers cannot change a preset's tiers.
 */
using System;

namespace LORVAREL.Core.Materials.WorkTime
{
    public class TimeRecordingChecker_DataSet
    {
        /// <summary>
        /// Constructor order: 15 min minimum break part; 30 min break from 4.5 h and 60 min from 6
        /// h; 4.5 h without break; 8 h per day; 12 h rest between days; 10 h shift cap.
        /// </summary>
        public static readonly TimeRecordingChecker_DataSet JArbSchG = new TimeRecordingChecker_DataSet(
            new TimeSpan(0, 15, 0),
            new Tuple<TimeSpan, TimeSpan>[] { Tuple.Create(new TimeSpan(4, 30, 0), new TimeSpan(0, 30, 0)), Tuple.Create(new TimeSpan(6, 0, 0), new TimeSpan(1, 0, 0)) },
            new TimeSpan(4, 30, 0),
            new TimeSpan(8, 0, 0),
            new TimeSpan(12, 0, 0),
            new TimeSpan(10, 0, 0));

        /// <summary>
        /// Here: 15 min part; 30 min break from 6 h and 45 min from 9 h; 6 h without break; 10 h
        /// per day; 11 h rest; no shift cap.
        /// </summary>
        public static readonly TimeRecordingChecker_DataSet ArbZG = new TimeRecordingChecker_DataSet(
            new TimeSpan(0, 15, 0),
            new Tuple<TimeSpan, TimeSpan>[] { Tuple.Create(new TimeSpan(6, 0, 0), new TimeSpan(0, 30, 0)), Tuple.Create(new TimeSpan(9, 0, 0), new TimeSpan(0, 45, 0)) },
            new TimeSpan(6, 0, 0),
            new TimeSpan(10, 0, 0),
            new TimeSpan(11, 0, 0),
            null);

        private readonly TimeSpan minimumBreakTimePart = new TimeSpan(0, 15, 0);
        private readonly Tuple<TimeSpan, TimeSpan>[] worktimeBreakTime = new[] { Tuple.Create(new TimeSpan(4,30,0), new TimeSpan(0,30,0)), Tuple.Create(new TimeSpan(6, 0, 0), new TimeSpan(1, 0, 0)) };
        private readonly TimeSpan maximumWorktimeWithoutBreak = new TimeSpan(4, 30, 0);

        private readonly TimeSpan maximumWorktimePerDay = new TimeSpan(8, 0, 0);
        private readonly TimeSpan minimumRestBetweenDays = new TimeSpan(12, 0, 0);
        private readonly TimeSpan? maximumShiftTime;

        public TimeSpan MinimumBreakTimePart => minimumBreakTimePart;
        public Tuple<TimeSpan, TimeSpan>[] WorktimeBreakTime => (Tuple<TimeSpan, TimeSpan>[])worktimeBreakTime.Clone();
        public TimeSpan MaximumWorktimeWithoutBreak => maximumWorktimeWithoutBreak;
        public TimeSpan MaximumWorktimePerDay => maximumWorktimePerDay;
        public TimeSpan MinimumRestBetweenDays => minimumRestBetweenDays;
        public TimeSpan? MaximumShiftTime => maximumShiftTime;

        private TimeRecordingChecker_DataSet(TimeSpan minimumBreakTimePart, Tuple<TimeSpan, TimeSpan>[] worktimeBreakTime, TimeSpan maximumWorktimeWithoutBreak, TimeSpan maximumWorktimePerDay, TimeSpan minimumRestBetweenDays, TimeSpan? maximumShiftTime)
        {
            this.minimumBreakTimePart = minimumBreakTimePart;
            this.worktimeBreakTime = worktimeBreakTime;
            this.maximumWorktimeWithoutBreak = maximumWorktimeWithoutBreak;
            this.maximumWorktimePerDay = maximumWorktimePerDay;
            this.minimumRestBetweenDays = minimumRestBetweenDays;
            this.maximumShiftTime = maximumShiftTime;
        }

        /// <summary>
        /// Builds a new instance with the same limits. The tier array is copied while the immutable
        /// tuples are shared.
        /// </summary>
        public TimeRecordingChecker_DataSet Clone()
        {
            return new TimeRecordingChecker_DataSet(MinimumBreakTimePart,
                (Tuple<TimeSpan, TimeSpan>[])WorktimeBreakTime.Clone(),
                MaximumWorktimeWithoutBreak,
                MaximumWorktimePerDay,
                MinimumRestBetweenDays,
                MaximumShiftTime);
        }
    }
}
