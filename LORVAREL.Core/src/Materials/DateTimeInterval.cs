/*
 * Represents a span between two instants, and its setters keep start no later than end. It also
 * offers overlap tests, shifting by a TimeSpan, value equality and a round trip through a
 * tick-count string.
 */
using System;
using System.Collections.Generic;

namespace LORVAREL.Core.Materials;

public class DateTimeInterval : ICloneable
{
    private DateTime start;
    private DateTime end;

    /// <summary>
    /// Each setter checks against the other bound's current value, so the order matters when moving
    /// an interval. To shift 10:00–11:00 to 12:00–13:00, set End before Start, because setting
    /// Start to 12:00 first throws.
    /// </summary>
    public DateTime Start
    {
        get => start;
        set
        {
            if (value <= end)
            {
                start = value;
            }
            else
            {
                throw new ArgumentException("Can not set start time after end time");
            }
        }
    }
    public DateTime End
    {
        get => end;
        set
        {
            if (start <= value)
            {
                end = value;
            }
            else
            {
                throw new ArgumentException("Can not set end time before start time");
            }
        }
    }

    public TimeSpan Duration => end - start;

    public DateTimeInterval(DateTime start, DateTime end)
    {
        this.start = start;
        this.end = end;
    }

    /// <summary>
    /// Both bounds are the current local time cut to the whole minute, so the interval has zero
    /// length.
    /// </summary>
    public DateTimeInterval()
    {
        DateTime now = DateTime.Now;
        start = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, 0);
        end = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, 0);
    }

    /// <summary>
    /// Bounds are inclusive here, so 8:00–9:00 and 9:00–10:00 intersect, though
    /// IntersectsWithoutTouch reports false for them.
    /// </summary>
    public static bool Intersects(DateTimeInterval a, DateTimeInterval b)
    {
        return a.end >= b.start && b.end >= a.start;
    }

    public static bool IntersectsWithoutTouch(DateTimeInterval a, DateTimeInterval b)
    {
        return a.end > b.start && b.end > a.start;
    }

    /// <summary>
    /// Both bounds move by the same amount, so the duration is unchanged.
    /// </summary>
    public static DateTimeInterval operator +(DateTimeInterval a, TimeSpan b)
    {
        return new DateTimeInterval(a.start + b, a.end + b);
    }

    public static DateTimeInterval operator -(DateTimeInterval a, TimeSpan b)
    {
        return new DateTimeInterval(a.start - b, a.end - b);
    }

    /// <summary>
    /// Compares intervals by their start and end values rather than by reference.
    /// </summary>
    public static EqualityComparer<DateTimeInterval> DefaultEqualityComparer = new MyEqualityComparer();

    private class MyEqualityComparer : EqualityComparer<DateTimeInterval>
    {
        public override bool Equals(DateTimeInterval x, DateTimeInterval y) => ReferenceEquals(x, y) || (x?.ValueEquals(y) ?? false);

        public override int GetHashCode(DateTimeInterval obj)
        {
            // The hash combines both bounds, matching the fields that ValueEquals compares.
            int hashCode = 1075529825;
            hashCode = hashCode * -1521134295 + obj.start.GetHashCode();
            hashCode = hashCode * -1521134295 + obj.end.GetHashCode();
            return hashCode;
        }
    }

    public bool ValueEquals(DateTimeInterval other)
    {
        return other != null && other.start == start && other.end == end;
    }

    public override string ToString()
    {
        return ToString(';');
    }

    /// <summary>
    /// Writes the start ticks, the separator and the end ticks, which is the form FromString reads
    /// back.
    /// </summary>
    public string ToString(char seperator)
    {
        return Start.Ticks.ToString() + seperator + End.Ticks.ToString();
    }

    public static DateTimeInterval FromString(string intervalString, char seperator = ';')
    {
        // The interval starts as the widest possible range, so setting Start first always succeeds
        // and the parsed end is still checked against the parsed start.
        DateTimeInterval ret = new DateTimeInterval(DateTime.MinValue, DateTime.MaxValue);
        string[] list = intervalString?.Split(seperator);
        if (list is { Length: 2 })
        {
            ret.Start = new DateTime(long.Parse(list[0]));
            ret.End = new DateTime(long.Parse(list[1]));
        }
        else
        {
            throw new ArgumentException("Could not parse DateTimeInterval from string. String was: " + intervalString);
        }

        return ret;
    }

    object ICloneable.Clone() => Clone();

    /// <summary>
    /// Fields are set directly, so the default constructor's current-time values are overwritten
    /// and the setter checks are not run.
    /// </summary>
    public DateTimeInterval Clone() => new() { start = start, end = end };
}
