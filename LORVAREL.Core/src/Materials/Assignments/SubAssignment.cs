/*
 * Part of an assignment's working time: the root assignment, an adjustable work interval and a
 * list of breaks. Both totals are recomputed on every read, so changes to WorkInterval or
 * BreakTimes show immediately.
 */
using LORVAREL.Core.Util;
using LORVAREL.Core.Values;
using System;
using System.Collections.Generic;

namespace LORVAREL.Core.Materials.Assignments
{
    public class SubAssignment
    {
        public IAuftragDetailed Assignment { get; }
        public TimeInterval WorkInterval { get; set; }

        /// <summary>
        /// For example, a 4-hour interval with breaks of 30 and 15 minutes gives 3:15.
        /// </summary>
        public TimeSpan TotalWorkTime => WorkInterval.Duration - BreakTimes.Sum(x => x.Duration);
        public TimeSpan TotalBreakTime => BreakTimes.Sum(x => x.Duration);

        public bool ApplyTeamBreak { get; set; }
        public bool Force { get; set; }

        public List<TimeInterval> BreakTimes { get; } = new List<TimeInterval>();

        /// <summary>
        /// Builds the interval from the assignment's time of day plus Arbeitszeit in minutes: 08:00
        /// with 90 minutes gives 08:00 to 09:30.
        /// </summary>
        public SubAssignment(IAuftragDetailed assignment)
            : this(assignment, assignment.Arbeitsdatum.TimeOfDay, assignment.Arbeitsdatum.TimeOfDay + TimeSpan.FromMinutes(assignment.Arbeitszeit))
        { }

        public SubAssignment(IAuftragDetailed assignment, TimeSpan start, TimeSpan end)
        {
            // A null assignment throws here, before the interval is created.
            Assignment = assignment ?? throw new ArgumentNullException(nameof(assignment), "Can not instantiate sub assignment without root assignment");
            WorkInterval = new TimeInterval(start, end, true);
        }
    }
}
