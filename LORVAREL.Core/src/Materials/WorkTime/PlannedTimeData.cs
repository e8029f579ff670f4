/*
 * Holds a user's planned time for a date with start, end, reason and type. The type is stored as
 * an int and exposed as a PlannedTimeType view that SQLite ignores.
 */
using System;

namespace LORVAREL.Core.Materials.WorkTime
{
    public class PlannedTimeData
    {
        public int User { get; set; }
        public DateTime Date { get; set; }
        public TimeSpan Start { get; set; }
        public TimeSpan End { get; set; }

        public int TimeTypeInt { get; set; }
        public string Reason { get; set; }

        [SQLite.Ignore]
        public PlannedTimeType TimeType { get => (PlannedTimeType)this.TimeTypeInt; set => this.TimeTypeInt = (int)value; }
    }
}
