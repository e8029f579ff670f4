/*
 * Static helpers for lists of time intervals. Breakup splits an interval into pieces around the
 * breaks inside it. ToIntervalList and Combine build lists sorted by start. MergeBlocks and
 * MergeOverlapsFixed join intervals: MergeBlocks joins neighbours separated by a small gap, and
 * MergeOverlapsFixed joins intervals that overlap. CheckOverlap and AssertNoOverlap compare only
 * neighbouring entries, so they rely on a list sorted by start, as ToIntervalList and Combine
 * return it.
 */
using System;
using LORVAREL.Core.Values;
using System.Collections.Generic;
using System.Linq;

namespace LORVAREL.Core.Util
{
    public class TimeIntervalHelper
    {
        /// <summary>
        /// Keeps only the breaks inside interval, sorted by start, and returns the gaps between
        /// them. For example, 08:00–17:00 with a break 12:00–12:30 gives 08:00–12:00 and
        /// 12:30–17:00. A break starting exactly at interval.Start gives a zero-length first piece.
        /// </summary>
        public static List<TimeInterval> Breakup(TimeInterval interval, IEnumerable<TimeInterval> breaks)
        {
            var result = new List<TimeInterval>();
            var last = interval.Start;
            // The sorted breaks are a deferred query, so Count, foreach and LastOrDefault each run
            // the filter and sort again.
            breaks = breaks.Where(x=>interval.Contains(x)).OrderBy(x => x.Start);
            if (breaks.Count() == 0)
            {
                return new List<TimeInterval>()
                {
                    interval
                };
            }
            foreach (var celement in breaks)
            {
                result.Add(new TimeInterval(last, celement.Start));
                last = celement.End;
            }

            var lastBreak = breaks.LastOrDefault();
            if (lastBreak != null)
            {
                result.Add(new TimeInterval(lastBreak.End, interval.End));
            }

            return result;
        }
        
        public static List<TimeInterval> ToIntervalList(IList<TimeSpan> t)
        {
            // Timestamps are read in pairs as start and end, so an odd count has no valid pairing.
            if (t.Count % 2 != 0)
            {
                throw new InvalidOperationException("t1 does not contain an even number of timestamps");
            }
        
            var result = new List<TimeInterval>(t.Count / 2);
            for (int i = 0; i < t.Count; i+=2)
            {
                result.Add(new TimeInterval(t[i], t[i+1]));
            }

            result = result.OrderBy(x => x.Start).ToList();
            return result;
        }

        /// <summary>
        /// Concatenates the two lists without merging. OrderBy is stable, so intervals with equal
        /// starts keep t1's before t2's.
        /// </summary>
        public static List<TimeInterval> Combine(List<TimeInterval> t1, List<TimeInterval> t2)
        {
            var result1 = new List<TimeInterval>(t1.Count+t2.Count);
            result1.AddRange(t1);
            result1.AddRange(t2);
            result1 = result1.OrderBy(x=>x.Start).ToList();
            return result1;
        }
        
        /// <summary>
        /// Works on the timestamps in the order given, so the input is expected sorted by start.
        /// When the gap from the previous end to the next start is shorter than minDiff, the
        /// previous end is removed and the next start is skipped. For example, with a 15-minute
        /// minDiff, 08:00–12:00 and 12:10–17:00 become 08:00–17:00. Each removal is paired with a
        /// skipped start, so the count stays even for ToIntervalList.
        /// </summary>
        public static List<TimeInterval> MergeBlocks(IEnumerable<TimeInterval> times, TimeSpan minDiff)
        {
            if (times == null) throw new ArgumentNullException(nameof(times));
            int index = 0;
            
            TimeSpan last = TimeSpan.MinValue;
            List<TimeSpan> newTimestamps = new List<TimeSpan>();
            foreach (TimeSpan stamp in times.SelectMany(x=>new[]{x.Start, x.End}))
            {
                if (index % 2 == 0) {
                    if (index == 0) {
                        newTimestamps.Add(stamp);
                    } else {
                        if (stamp - last >= minDiff) {
                            newTimestamps.Add(stamp);
                        } else {
                            newTimestamps.RemoveAt(newTimestamps.Count-1);
                        }
                    }
                } else {
                    newTimestamps.Add(stamp);
                    last = stamp;
                }
                index++;
            }

            var result = ToIntervalList(newTimestamps);
            return result;
        }
        
        [Obsolete]
        public static List<TimeInterval> MergeOverlaps(IEnumerable<TimeInterval> times)
        {
            if (times == null) throw new ArgumentNullException(nameof(times));
            int index = 0;
            
            TimeSpan last = TimeSpan.MinValue;
            List<TimeSpan> newTimestamps = new List<TimeSpan>();
            // Sorts by start, then by duration. Each end is replaced by the largest end seen so
            // far, and a start earlier than that end removes the previous end, joining the two
            // intervals.
            foreach (TimeSpan stamp in times.OrderBy(x=>x.Start).ThenBy(x=>x.Duration).SelectMany(x=>new[]{x.Start, x.End}))
            {
                if (index % 2 == 0) {
                    if (stamp >= last) {
                        newTimestamps.Add(stamp);
                    } else {
                        newTimestamps.RemoveAt(newTimestamps.Count-1);
                    }
                } else {
                    if (stamp > last) last = stamp;
                    newTimestamps.Add(last);
                }
                index++;
            }

            var result = ToIntervalList(newTimestamps);
            return result;
        }
        
        /// <summary>
        /// Sweeps the intervals in start order and folds each one into the current run while
        /// TimeInterval.OverlapsClosed reports an overlap; otherwise it closes the run. An empty
        /// input returns an empty list.
        /// </summary>
        public static List<TimeInterval> MergeOverlapsFixed(IEnumerable<TimeInterval> times)
        {
            if (times == null) throw new ArgumentNullException(nameof(times));
            
            TimeInterval lastTime = null;
            List<TimeInterval> ret = new List<TimeInterval>();
            foreach (TimeInterval timeInterval in times.OrderBy(x=>x.Start))
            {
                if (lastTime == null)
                {
                    lastTime = timeInterval;
                    continue;
                }

                if (TimeInterval.OverlapsClosed(lastTime, timeInterval))
                {
                    lastTime = TimeInterval.Merge(lastTime, timeInterval);
                }
                else
                {
                    ret.Add(lastTime);
                    lastTime = timeInterval;
                }
                
            }

            // Adds the final run, which the loop never closes.
            if (lastTime != null)
            {
                ret.Add(lastTime);
            }
            return ret;
        }

        /// <summary>
        /// Only neighbouring pairs are compared, so the list should be sorted by start. An empty or
        /// single-item list returns false.
        /// </summary>
        public static bool CheckOverlap(List<TimeInterval> list)
        {
            for (int i = 0; i < list.Count-1; i++)
            {
                if (list[i].Overlaps(list[i+1]))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Uses the same neighbour check as CheckOverlap, but throws IntervalOverlapException
        /// naming the first overlapping pair found.
        /// </summary>
        public static void AssertNoOverlap(List<TimeInterval> list)
        {
            for (int i = 0; i < list.Count-1; i++)
            {
                if (list[i].Overlaps(list[i+1]))
                {
                    throw new IntervalOverlapException(list[i], list[i+1]);
                }
            }
        }
    }
}
