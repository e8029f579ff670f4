/*
 * Models a time-of-day range with Start never after End. By default both ends must lie in the
 * half-open range from 0 to one day. It offers open and closed overlap tests, a containment test
 * and merging of overlapping or touching ranges. The class keeps reference equality, so value
 * comparison goes through ValueEquals or DefaultEqualityComparer.
 */
using System;
using System.Collections.Generic;

namespace LORVAREL.Core.Values
{
    public class TimeInterval
    {
        public TimeSpan Start { get; }
        public TimeSpan End { get; }
        public TimeSpan Duration => End - Start;

        public bool IsSingleDay { get; }

        public TimeInterval(TimeSpan start, TimeSpan end, bool isSingleDay = true)
        {
            if(start > end)
            {
                throw new ArgumentException($"start \"{start:hh\\:mm}\" is after end \"{end:hh\\:mm}\"");
            }
            // A value of exactly one day has TotalDays == 1 and is rejected. Midnight at the end
            // of a day therefore cannot be an End in single-day mode.
            if (isSingleDay && (start.TotalDays < 0 || start.TotalDays >= 1))
            {
                throw new ArgumentException($"start \"{start:hh\\:mm}\" exceeds day range");
            }
            if (isSingleDay && (end.TotalDays < 0 || end.TotalDays >= 1))
            {
                throw new ArgumentException($"end \"{end:hh\\:mm}\" exceeds day range");
            }

            Start = start;
            End = end;
            IsSingleDay = isSingleDay;
        }

        /// <summary>
        /// In the open test a shared endpoint does not count: 08:00-10:00 and 10:00-12:00 give
        /// false here but true in OverlapsClosed.
        /// </summary>
        public static bool OverlapsOpen(TimeInterval a, TimeInterval b) => a.End > b.Start && b.End > a.Start;
        public static bool OverlapsClosed(TimeInterval a, TimeInterval b) => a.End >= b.Start && b.End >= a.Start;

        public bool Overlaps(TimeInterval other, bool isOpenInterval = true) => isOpenInterval ? OverlapsOpen(this, other) : OverlapsClosed(this, other);

        public static bool Contains(TimeInterval a, TimeInterval b) => a.Start <= b.Start && a.End >= b.End;
        public bool Contains(TimeInterval other, bool isOpenInterval = true) => Contains(this, other);

        public static TimeInterval Merge(TimeInterval a, TimeInterval b)
        {
            if (!OverlapsClosed(a, b))
                throw new InvalidOperationException("a and b do not overlap and can not be merged");
            // The closed test lets touching ranges merge, e.g. 08-10 with 10-12 gives 08-12. The
            // result runs through the single-day check, so ends beyond one day throw
            // ArgumentException.
            return new TimeInterval(Min(a.Start, b.Start), Max(a.End, b.End));
        }
        public TimeInterval Merge(TimeInterval other) => Merge(this, other);

        public static TimeSpan Min(TimeSpan a, TimeSpan b) => a < b ? a : b;
        public static TimeSpan Max(TimeSpan a, TimeSpan b) => a > b ? a : b;

        public bool ValueEquals(TimeInterval other) => other != null && other.Start == Start && other.End == End;

        /// <summary>
        /// Compares Start and End only and ignores IsSingleDay. The hash uses the same two fields,
        /// so equal intervals hash equally.
        /// </summary>
        public static EqualityComparer<TimeInterval> DefaultEqualityComparer = new TimeIntervalEqualityComparer();
        private class TimeIntervalEqualityComparer : EqualityComparer<TimeInterval>
        {
            public override bool Equals(TimeInterval x, TimeInterval y) => x == y || (x?.ValueEquals(y) ?? false);

            public override int GetHashCode(TimeInterval obj)
            {
                var hashCode = 1075529825;
                hashCode = hashCode * -1521134295 + obj.Start.GetHashCode();
                hashCode = hashCode * -1521134295 + obj.End.GetHashCode();
                return hashCode;
            }
        }

        public override string ToString() => $"{Start:hh\\:mm\\:ss} - {End:hh\\:mm\\:ss}";
    }
}
