/*
 * Thrown when two time intervals overlap; it keeps both intervals and puts their start and end
 * times as hours and minutes in the message.
 */
using System;
using LORVAREL.Core.Values;

namespace LORVAREL.Core.Util
{
    public class IntervalOverlapException : Exception
    {
        public TimeInterval T1 { get; }
        public TimeInterval T2 { get; }
        public IntervalOverlapException(TimeInterval t1, TimeInterval t2) : base($@"Intervals overlapping: {t1.Start:hh\:mm}-{t1.End:hh\:mm} and {t2.Start:hh\:mm}-{t2.End:hh\:mm}")
        {
            
            T1 = t1;
            T2 = t2;
        }

    }
}
