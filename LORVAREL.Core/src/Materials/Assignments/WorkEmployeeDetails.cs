/*
 * SQLite row with one employee's work on an assignment: team position, tariff, start, end, and
 * breaks kept as a string. The totals and the work intervals parse that string with
 * AssignmentModel.ListBreakTimeFromString each time they are read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LORVAREL.Core.Util;
using LORVAREL.Core.Values;
using SQLite;

namespace LORVAREL.Core.Materials.Assignments
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class WorkEmployeeDetails
    {
        [PrimaryKey]
        public int AssignmentID { get; set; }
        public string DocumentID { get; set; }

        public int EmployeeID { get; set; }

        public bool IsPartOfTeam { get; set; }
        public int TeamIndex { get; set; }

        public int Tariff { get; set; }

        public string EmployeeName { get; set; }

        public DateTime Start { get; set; }
        public DateTime End { get; set; }

        public string BreakTimes { get; set; }

        public bool Force { get; set; }

        /// <summary>
        /// For example, 08:00 to 12:00 with one 30-minute break gives 3:30. The dates of Start and
        /// End also count.
        /// </summary>
        public TimeSpan TotalWorkTime => End - Start - TotalBreakTime;
        public TimeSpan TotalBreakTime => LORVAREL.Core.Model.AssignmentModel.ListBreakTimeFromString(BreakTimes).Sum(x => x.Duration);

        /// <summary>
        /// Without breaks, returns the whole Start to End time of day as one interval. Otherwise
        /// TimeIntervalHelper.Breakup splits that interval around the parsed breaks.
        /// </summary>
        public List<TimeInterval> GetWorkIntervals()
        {
            // A blank string is treated like a missing one, so parsing is never attempted on it
            // here.
            if (string.IsNullOrWhiteSpace(BreakTimes))
            {
                //Break not defined
                return new List<TimeInterval> {new TimeInterval(Start.TimeOfDay, End.TimeOfDay, true)};
            }

            var breaks = LORVAREL.Core.Model.AssignmentModel.ListBreakTimeFromString(BreakTimes);
            return Util.TimeIntervalHelper.Breakup(new TimeInterval(Start.TimeOfDay, End.TimeOfDay, true), breaks);
        }
    }
}
