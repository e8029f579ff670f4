/*
 * Represents a closed date-time range with start never after end, used for intersecting and
 * containment checks. Always spans the full DateTimeOffset range. Never is the default value,
 * whose two ends are equal. The comparison operators place the whole range before or after a
 * single instant.
 */
using System;

namespace LORVAREL.Core.Values
{
    /// <summary>
    /// Ein Zeitabschnitt von Datum zu Datum - Splitting von Zeitabschnitten möglich für Steuererschließung etc.
    /// </summary>
    public struct TimeIntervalOffset : IEquatable<TimeIntervalOffset>
    {
        public static readonly TimeIntervalOffset Always = new TimeIntervalOffset(DateTimeOffset.MinValue, DateTimeOffset.MaxValue);
        /// <summary>
        /// The default struct has both ends at the default DateTimeOffset, so IstLeer is true.
        /// Intersection returns this value when the ranges do not meet.
        /// </summary>
        public static readonly TimeIntervalOffset Never = new TimeIntervalOffset();

        private readonly DateTimeOffset _von;
        private readonly DateTimeOffset _bis;

        public DateTimeOffset Startdatum => _von;
        public DateTimeOffset Enddatum => _bis;
        public TimeSpan Zeitspanne => _bis - _von;

        public bool IstLeer => _von == _bis;

        /// <summary>
        /// "Range &lt; time" means the range ends before time, and "range &gt; time" means it
        /// starts after it. A range that contains time satisfies neither.
        /// </summary>
        public static bool operator <(TimeIntervalOffset z1, DateTimeOffset time) => z1._bis < time;
        public static bool operator <=(TimeIntervalOffset z1, DateTimeOffset time) => z1._bis <= time;
        public static bool operator >(TimeIntervalOffset z1, DateTimeOffset time) => z1._von > time;
        public static bool operator >=(TimeIntervalOffset z1, DateTimeOffset time) => z1._von >= time;

        public static bool operator ==(TimeIntervalOffset z1, TimeIntervalOffset z2) => z1.Equals(z2);
        public static bool operator !=(TimeIntervalOffset z1, TimeIntervalOffset z2) => !z1.Equals(z2);

        public TimeIntervalOffset(DateTimeOffset start, DateTimeOffset ende)
        {
            // Equal start and end are allowed and give an empty, zero-length range.
            if (start > ende)
                throw new ArgumentException($"start ({start:dd/MM/yy-H:mm:ss}) darf nicht kleiner als ende ({ende:dd/MM/yy-H:mm:ss}) sein.", "start, ende");
            _von = start;
            _bis = ende;
        }

        public bool DatumInZeitraum(DateTimeOffset time) => _von <= time && time <= _bis;

        public bool DayAtZeitraum(DateTimeOffset day) => Intersects(this, FromFullDay(day));

        /// <summary>
        /// Covers the day from midnight to 23:59:59 in the day's own offset. Instants within the
        /// final second after 23:59:59 fall outside.
        /// </summary>
        public static TimeIntervalOffset FromFullDay(DateTimeOffset day) => new TimeIntervalOffset(new DateTimeOffset(day.Date, day.Offset), new DateTimeOffset(day.Year, day.Month, day.Day, 23, 59, 59, day.Offset));
        public static TimeIntervalOffset FromFullDay(DateTimeOffset start, DateTimeOffset end) => new TimeIntervalOffset(new DateTimeOffset(start.Date, start.Offset), new DateTimeOffset(end.Year, end.Month, end.Day, 23, 59, 59, end.Offset));

        public static bool Intersects(TimeIntervalOffset z1, TimeIntervalOffset z2)
        {
            // Closed test, so ranges that only share an endpoint still intersect.
            return z1._bis >= z2._von && z2._bis >= z1._von;
        }

        public static TimeIntervalOffset Intersection(TimeIntervalOffset z1, TimeIntervalOffset z2)
        {
            if (!Intersects(z1, z2))
                return Never;

            // After sorting the four endpoints, the middle two bound the overlap. For example 1-5
            // and 3-8 sort to 1,3,5,8 and give 3-5.
            DateTimeOffset[] dates = { z1._von, z2._von, z1._bis, z2._bis };
            Array.Sort(dates);

            return new TimeIntervalOffset(dates[1], dates[2]);
        }

        /// <summary>
        /// Both ends of teil must lie inside gesamt, boundaries included.
        /// </summary>
        public static bool Teilraum(TimeIntervalOffset teil, TimeIntervalOffset gesamt) => gesamt.DatumInZeitraum(teil._von) && gesamt.DatumInZeitraum(teil._bis);

        public override bool Equals(object obj) => obj is TimeIntervalOffset offset && base.Equals(offset);
        public bool Equals(TimeIntervalOffset other) => _von == other._von && _bis == other._bis;
        public override int GetHashCode() => _von.GetHashCode() ^ _bis.GetHashCode();

        public override string ToString()
        {
            // If both ends fall on the same calendar date, only the two times are shown.
            if (_von.Date == _bis.Date)
                return _von.DateTime.ToShortTimeString() + "-" + _bis.DateTime.ToShortTimeString();
            return string.Format("{0:dd/MM/yy H:mm:ss} - {1:dd/MM/yy H:mm:ss}", _von, _bis);
        }
    }
}
