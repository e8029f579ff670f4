/*
 * Stores an employee's time stamps as a sorted list without duplicates, in which even positions
 * are check-ins and odd positions are check-outs, so an odd count means an interval is still open.
 * Queries pair neighbouring stamps: worked intervals run from each even stamp to the next odd one,
 * and breaks run from each odd stamp to the next even one. An optional "now" can close an open
 * interval. Modifiers append only stamps strictly later than the last one, so the parity stays
 * valid, and they throw when the instance is read-only. Intersection builds a new recording of
 * only the time in which both inputs were inside an interval.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LORVAREL.Core.Values;

namespace LORVAREL.Core.Materials.WorkTime
{
	public class TimeRecording : IEnumerable<DateTimeOffset>
	{
		#region Fields und Properties

		/// <summary>
		/// Keys are the stamps; the parity of a key's position, not the stored TimeRecord, decides
		/// whether it is a check-in or a check-out.
		/// </summary>
		private SortedList<DateTimeOffset, TimeRecord> _checkpoints;

		public bool IsRecording
		{
			get { return (this._checkpoints.Count % 2 == 1); }
		}

		public DateTimeOffset? LastStamp
		{
			get { return (this._checkpoints.Count > 0) ? (DateTimeOffset?)_checkpoints.Last().Key : null; }
		}

		public DateTimeOffset? FirstStamp
		{
			get { return (this._checkpoints.Count > 0) ? (DateTimeOffset?)_checkpoints.First().Key : null; }
		}

		public bool ReadOnly { get; }

		public string EmployeeNotes { get; }

		public string ExecutiveNotes { get; }

		#endregion Fields und Properties

		#region Inner Classes

		public class TimeRecord
		{
			public DateTimeOffset Time;

			/// <summary>
			/// Keeps the earlier of the two times, e.g. 09:00 and 08:30 give 08:30.
			/// </summary>
			public static TimeRecord Union(TimeRecord a, TimeRecord b)
			{
				return new TimeRecord
				{
					Time = a.Time < b.Time ? a.Time : b.Time
				};
			}
		}

		public enum WorkingState
		{
			Recording = 0,
			Paused = 1,
			Off = 2,
		}

		#endregion Inner Classes

		#region Konstruktoren

		public TimeRecording(IEnumerable<DateTimeOffset> t = null, string employeeNotes = null, string executiveNotes = null)
			: this(false, t, employeeNotes, executiveNotes) { }

		public TimeRecording(bool readOnly, IEnumerable<DateTimeOffset> t = null, string employeeNotes = null, string executiveNotes = null)
		{
			this.ReadOnly = readOnly;
			this.EmployeeNotes = employeeNotes;
			this.ExecutiveNotes = executiveNotes;
			this._checkpoints = new SortedList<DateTimeOffset, TimeRecording.TimeRecord>();

			// Input may be unsorted: the sorted list orders it and keeps repeated stamps once, so
			// [9:00, 8:00, 9:00] becomes 8:00 in and 9:00 out.
			if (t != null)
			{
				foreach (var timePoint in t)
				{
					if (!_checkpoints.ContainsKey(timePoint))
					{
						this._checkpoints.Add(timePoint, new TimeRecording.TimeRecord() { Time = timePoint });
					}
				}
			}
		}

		public TimeRecording(TimeRecording tr, bool readOnly = false)
		{
			if (tr == null)
			{
				throw new ArgumentNullException();
			}

			this.ReadOnly = readOnly;
			this._checkpoints = new SortedList<DateTimeOffset, TimeRecording.TimeRecord>(tr._checkpoints);
		}

		#endregion Konstruktoren

		#region Methoden

		/// <summary>
		/// Scans linearly for the first stamp not before the point; the parity of that stamp's
		/// index tells whether the point lies in a worked interval.
		/// </summary>
		public bool PointInRecord(DateTimeOffset point, DateTimeOffset? now = null)
		{
			var cpi = 0;
			while (cpi < this._checkpoints.Count && this._checkpoints.Keys[cpi] < point)
			{
				cpi++;
			}

			// Past the last stamp, the point is inside only for an open interval that now has
			// reached. For example, with stamps 8:00, 12:00, 13:00 and now at 14:00, the point
			// 13:30 is inside.
			if (cpi == this._checkpoints.Count)
			{
				return (cpi % 2 == 1 && now != null && now.Value >= point);
			}
			else
			{
				// An exact match counts as inside only when it is a check-in; a point before the
				// next stamp is inside when that stamp is a check-out.
				return this._checkpoints.Keys[cpi] == point ? cpi % 2 == 0 : cpi % 2 == 1;
			}
		}

		/// <summary>
		/// Sums the time from each check-in to the following check-out; an open check-in counts up
		/// to now when now is given and adds nothing otherwise.
		/// </summary>
		public TimeSpan GetRecordedTime(DateTimeOffset? now = null)
		{
			var cnt = TimeSpan.Zero;
			var checkIn = DateTimeOffset.MinValue;
			var rec = false;

			foreach (var item in this._checkpoints.Keys)
			{
				if (rec)
				{
					cnt += item - checkIn;
					rec = false;
				}
				else
				{
					checkIn = item;
					rec = true;
				}
			}

			if (rec && now != null)
			{
				cnt += now.Value - checkIn;
			}

			return cnt;
		}

		public TimeSpan GetBreakTime()
		{
			return GetBreakTime(TimeSpan.Zero);
		}

		public TimeSpan GetBreakTime(DateTimeOffset now)
		{
			return GetBreakTime(now, TimeSpan.Zero);
		}

		/// <summary>
		/// With no stamps there is no break, and while recording, now is ignored. Otherwise the
		/// time since the last check-out counts as a break when it reaches minBreak.
		/// </summary>
		public TimeSpan GetBreakTime(DateTimeOffset now, TimeSpan minBreak)
		{
			TimeSpan sum, last;

			if (LastStamp == null)
			{
				return TimeSpan.Zero;
			}

			else if (IsRecording)
			{
				return GetBreakTime(minBreak);
			}

			else
			{
				sum = GetBreakTime(minBreak);
				last = now - LastStamp.Value;
				if (last >= minBreak)
				{
					sum += last;
				}

				return sum;
			}
		}

		public TimeSpan GetBreakTime(TimeSpan minimumBreakTime)
		{
			// A break needs a check-out and a later check-in, so fewer than three stamps give
			// none.
			if (this._checkpoints.Count < 3)
			{
				return TimeSpan.Zero;
			}

			var count = TimeSpan.Zero;
			var checkOut = DateTimeOffset.MinValue;
			var isBreak = true;

			// Starts at index 1 to skip the first check-in, then pairs each check-out with the
			// next check-in and drops gaps shorter than the minimum. For example, 8:00, 12:00,
			// 12:20, 17:00 with a 30-minute minimum give zero.
			for (var i = 1; i < this._checkpoints.Count; i++)
			{
				var item = this._checkpoints.Keys[i];

				if (isBreak)
				{
					checkOut = item;
					isBreak = false;
				}
				else
				{
					var t = item - checkOut;
					if (t >= minimumBreakTime)
					{
						count += t;
					}

					isBreak = true;
				}
			}

			return count;
		}

		/// <summary>
		/// Sums the latest block of work, walking back until it finds a break of at least the
		/// minimum. For 8:00-12:00 and 12:10-14:00 with a 30-minute minimum, the 10-minute gap is
		/// bridged and the result is 6 hours. With a zero minimum, every gap ends the walk, so only
		/// the last interval counts.
		/// </summary>
		public TimeSpan GetLastRecordedTime(DateTimeOffset? now = null, TimeSpan minimumBreakTime = default(TimeSpan))
		{
			if (minimumBreakTime == default(TimeSpan) || minimumBreakTime < TimeSpan.Zero)
			{
				minimumBreakTime = TimeSpan.Zero;
			}

			if (this._checkpoints.Count == 0)
			{
				return TimeSpan.Zero;
			}

			DateTimeOffset? timer = null;
			var index = this._checkpoints.Count - 1;

			// While recording, now closes the open interval; without now the open check-in is
			// skipped, and a lone check-in yields zero.
			if (this.IsRecording)
			{
				if (now != null)
				{
					timer = now;
				}
				else
				{
					if (index > 0)
					{
						index--;
					}
					else
					{
						return TimeSpan.Zero;
					}
				}
			}

			var result = TimeSpan.Zero;

			for (var i = index; i >= 0; i--)
			{
				if (timer == null)
				{
					timer = this._checkpoints.Keys[i];
				}
				else
				{
					result += timer.Value - this._checkpoints.Keys[i];
					timer = null;

					// Keys[i] is a check-in here, so the difference is the break before it.
					if (i > 0 && this._checkpoints.Keys[i] - this._checkpoints.Keys[i - 1] >= minimumBreakTime)
					{
						break;
					}
				}
			}
			return result;
		}

		public TimeIntervalOffset[] GetAllRecordedTimes(DateTimeOffset? now = null)
		{
			// Allocates one slot per closed pair, plus one for an open interval when now is given.
			// Five stamps with now give 3 slots; five without now give 2, and the open check-in is
			// left out.
			var result = new TimeIntervalOffset[(this._checkpoints.Count + (now.HasValue ? 1 : 0)) / 2];
			var start = DateTimeOffset.Now;
			var isCheckin = false;

			for (var i = 0; i < this._checkpoints.Count; i++)
			{
				var item = this._checkpoints.Keys[i];
				if (isCheckin)
				{
					result[i / 2] = new(start, item);
					isCheckin = false;
				}
				else
				{
					start = item;
					isCheckin = true;
				}
			}

			if (isCheckin && now != null)
			{
				// A now earlier than the open check-in throws instead of producing a negative
				// interval.
				if (now >= start)
				{
					result[this._checkpoints.Count / 2] = new(start, now.Value);
				}
				else
				{
					throw new ArgumentException("now darf nicht vor dem letzten checkIn liegen.", nameof(now));
				}
			}

			return result;
		}

		public TimeIntervalOffset[] GetAllBreakTimes()
		{
			if (this._checkpoints.Count < 3)
			{
				return Array.Empty<TimeIntervalOffset>();
			}

			// Four stamps give one break and five give two, since the fifth stamp is the check-in
			// that ends the second break.
			var result = new TimeIntervalOffset[(this._checkpoints.Count - 1) / 2];
			var checkOut = DateTimeOffset.MinValue;
			var isCheckOut = true;

			for (var i = 1; i < this._checkpoints.Count; i++)
			{
				var item = this._checkpoints.Keys[i];
				if (isCheckOut)
				{
					checkOut = item;
					isCheckOut = false;
				}
				else
				{
					// i is even when a break closes, so i=2 fills slot 0 and i=4 fills slot 1.
					result[(i / 2) - 1] = new(checkOut, item);
					isCheckOut = true;
				}
			}

			return result;
		}

		public DateTimeOffset[] ToTimePointArray()
		{
			return this._checkpoints.Keys.ToArray();
		}

		#endregion Methoden

		#region Modifizierer

		/// <summary>
		/// A check-in needs a closed state and a stamp strictly after the last one, which keeps the
		/// keys ascending and the parity intact.
		/// </summary>
		public void CheckIn(DateTimeOffset time, TimeRecord info)
		{
			if (this.ReadOnly)
			{
				throw new NotSupportedException();
			}

			if (this.IsRecording)
			{
				throw new InvalidOperationException();
			}

			if (this._checkpoints.Count > 0 && this._checkpoints.Keys.Last() >= time)
			{
				throw new ArgumentException();
			}

			this._checkpoints.Add(time, info);
		}

		/// <summary>
		/// Mirrors CheckIn for an open interval; an open interval implies at least one stamp, so
		/// Keys.Last() always has a value.
		/// </summary>
		public void CheckOut(DateTimeOffset time, TimeRecord info)
		{
			if (this.ReadOnly)
			{
				throw new NotSupportedException();
			}

			if (!this.IsRecording)
			{
				throw new InvalidOperationException();
			}

			if (this._checkpoints.Keys.Last() >= time)
			{
				throw new ArgumentException();
			}

			this._checkpoints.Add(time, info);
		}

		/// <summary>
		/// Appends without checking the open or closed state, so the caller decides which role the
		/// stamp takes; Intersection relies on this.
		/// </summary>
		public void AddPoint(DateTimeOffset time)
		{
			if (this.ReadOnly)
			{
				throw new NotSupportedException();
			}

			if (this._checkpoints.Count > 0 && this._checkpoints.Keys.Last() >= time)
			{
				throw new ArgumentException();
			}

			this._checkpoints.Add(time, new TimeRecord());
		}

		public void Pause(DateTimeOffset time)
		{
			if (ReadOnly)
			{
				throw new NotSupportedException();
			}
		}

		public void Resume(DateTimeOffset time)
		{
			if (ReadOnly)
			{
				throw new NotSupportedException();
			}
		}

		#endregion Modifizierer

		#region static Methoden

		/// <summary>
		/// Walks both stamp lists in time order, with doIns marking which recording is inside an
		/// interval, and copies a stamp only while both are. For example, 8:00-12:00 and
		/// 10:00-14:00 give 10:00-12:00.
		/// </summary>
		public static TimeRecording Intersection(TimeRecording a, TimeRecording b)
		{
			if (a._checkpoints.Count == 0)
			{
				return new TimeRecording();
			}

			if (b._checkpoints.Count == 0)
			{
				return new TimeRecording();
			}


			var tr = new TimeRecording();
			var cptr = new[] { 0, 0 };
			var cs = new[] { a._checkpoints, b._checkpoints };

			bool[] doIns = new bool[2] { false, false };
			int src = cs[0].Keys[cptr[0]] < cs[1].Keys[cptr[1]] ? 0 : 1;
			while (cptr[src] < cs[src].Count)
			{
				// The flag is set before the copy test, so a check-in is copied when the other
				// side is already inside. It is cleared after the test, so a check-out is copied
				// while both are inside.
				if (cptr[src] % 2 == 0)
				{
					doIns[src] = true;
				}

				if (doIns.All(x => x))
				{
					tr.AddPoint(cs[src].Keys[cptr[src]]);
				}

				if (cptr[src] % 2 == 1)
				{
					doIns[src] = false;
				}

				cptr[src]++;

				if (cptr[0] >= cs[0].Count)
				{
					src = 1;
				}

				else if (cptr[1] >= cs[1].Count)
				{
					src = 0;
				}

				else
				{
					// At equal times a check-out goes first, so intervals that only touch add no
					// point twice.
					src = (cs[0].Keys[cptr[0]] < cs[1].Keys[cptr[1]] || cs[0].Keys[cptr[0]] == cs[1].Keys[cptr[1]] && cptr[0] % 2 == 1) ? 0 : 1;
				}
			}

			return tr;
		}

		#endregion static Methoden

		#region Interface Methoden

		/// <summary>
		/// Yields the stamps in ascending order.
		/// </summary>
		public IEnumerator<DateTimeOffset> GetEnumerator()
		{
			for (var i = 0; i < this._checkpoints.Count; i++)
			{
				yield return this._checkpoints.Keys[i];
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			for (var i = 0; i < this._checkpoints.Count; i++)
			{
				yield return this._checkpoints.Keys[i];
			}
		}

		#endregion Interface Methoden
	}
}
