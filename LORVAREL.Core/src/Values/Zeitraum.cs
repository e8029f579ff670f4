using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace LORVAREL.Core.Values
{
	// Wir haben Zeitraum
	//  - start-enddatum (inklusiv), also man kann genau an dem enddatum sein!
	public struct Zeitraum : IEquatable<Zeitraum>
	{

		/// <summary>
		/// Invariant: _von &lt;= _bis, enforced by the constructor. The default struct has both
		/// ends at DateTime.MinValue, which is what Never is.
		/// </summary>
		private readonly DateTime _von;
		private readonly DateTime _bis;

		/// <summary>
		/// Liefert den Beginn des Zeitraums
		/// </summary>
		public DateTime Startdatum => _von;
		/// <summary>
		/// Liefert das Ende des Zeitraums
		/// </summary>
		public DateTime Enddatum => _bis;

		/// <summary>
		/// (bis - von) in DateTime
		/// </summary>
		public TimeSpan Zeitspanne => _bis - _von;

		/// <summary>
		/// Gets wether start and end of this zeitraum are equal
		/// </summary>
		public bool IstLeer => _von == _bis;


		public static readonly Zeitraum Always = new Zeitraum(DateTime.MinValue, DateTime.MaxValue);
		public static readonly Zeitraum Never = default(Zeitraum);

		/// <summary>
		/// These compare against one end only. z &lt; t means the whole range ends before t, and z
		/// &gt; t means it starts after t. So &lt;= is not the negation of &gt;.
		/// </summary>
		public static bool operator < (Zeitraum z1, DateTime time) => z1._bis < time;
		public static bool operator <=(Zeitraum z1, DateTime time) => z1._bis <= time;
		public static bool operator > (Zeitraum z1, DateTime time) => z1._von > time;
		public static bool operator >=(Zeitraum z1, DateTime time) => z1._von >= time;

		public static bool operator == (Zeitraum z1, Zeitraum z2) => z1.Equals(z2);
		public static bool operator != (Zeitraum z1, Zeitraum z2) => !z1.Equals(z2);

		public Zeitraum(DateTime start, DateTime ende)
		{
			// Equal start and end is allowed and gives an empty range (IstLeer). Both ends are
			// inclusive.
			if(start > ende) throw new ArgumentException($"start ({start:dd/MM/yy-H:mm:ss}) darf nicht größer als ende ({ende:dd/MM/yy-H:mm:ss}) sein.", nameof(start));
			_von = start;
			_bis = ende;
		}

		/// <summary>
		/// Gets a value that indicates if a specific point in time takes place in this zeitraum
		/// </summary>
		public bool DatumInZeitraum(DateTime time) => _von <= time && time <= _bis;
		/// <summary>
		/// Gets a value that indicates if a day takes (at least part of) place in this zeitraum
		/// </summary>
		public bool DayAtZeitraum(DateTime day) => Intersects(this, FromFullDay(day));

		/// <summary>
		/// Gets a zeitraum between two dates. The time of the start is ignored, the time of the end is set that it's the very end (23:59:59)
		/// </summary>
		/// <param name="start">The starting day of the zeitraum. The time is ignored.</param>
		/// <param name="end">The end day of the zeitraum. The time is ignored and the very end (23:59:59) is chosen.</param>
		/// <returns>A zeitraum from the very start of start to the very end of end.</returns>
		public static Zeitraum FromFullDay(DateTime start, DateTime end)
			=> new Zeitraum(start.Date, new DateTime(end.Year, end.Month, end.Day, 23, 59, 59));

		/// <summary>
		/// Gets a zeitraum that reflects a full day. A day is from exactly 00:00 to 23:59:59 the same day
		/// </summary>
		/// <param name="day">The day that is the zeitraum. The time is ignored.</param>
		/// <returns>A zeitraum that reflects the full day</returns>
		public static Zeitraum FromFullDay(DateTime day)
			=> FromFullDay(day, day);

		/// <summary>
		/// Gets a Zeitraum that reflects exactly the month of the specified day
		/// </summary>
		/// <param name="dayInMonth">the month's day</param>
		public static Zeitraum FromFullMonth(DateTime dayInMonth)
			=> FromFullMonth(dayInMonth.Year, dayInMonth.Month);
		/// <summary>
		/// Gets a zeitraum that reflects a full month. A month is from exactly 00:00 of its first day to 23:59:59.999 of its last day
		/// </summary>
		/// <param name="year">The year the zeitraum is for</param>
		/// <param name="month">The month</param>
		/// <returns>A zeitraum that reflects the full month</returns>
		public static Zeitraum FromFullMonth(int year, int month)
		{
			// The end carries milliseconds (23:59:59.999), unlike FromFullDay, which ends at
			// 23:59:59.000. Example: 2024-02 ends on 29.02 at 23:59:59.999.
			var calendar = CultureInfo.InvariantCulture.Calendar;
			return new Zeitraum(new DateTime(year, month, 1, 0, 0, 0, 0),
				new DateTime(year, month, calendar.GetDaysInMonth(year, month), 23, 59, 59, 999));
		}

		/// <summary>
		/// Gets a value that indicates if z1 and z2 are overlapping in time.
		/// </summary>
		/// <param name="z1">The first zeitraum</param>
		/// <param name="z2">The second zeitraum</param>
		public static bool Intersects(Zeitraum z1, Zeitraum z2)
			=> z1._bis >= z2._von && z2._bis >= z1._von;

		/// <summary>
		/// Gets the part the two zeitraums have in common
		/// </summary>
		/// <param name="z1">The first zeitraum</param>
		/// <param name="z2">The second zeitraum</param>
		/// <returns>The common zeitraum (intersection) of this two. Returns Zeitraum.Never if they don't intersect at all.</returns>
		public static Zeitraum Intersection(Zeitraum z1, Zeitraum z2)
		{
			// Ends are inclusive, so ranges that only touch at one instant still intersect and
			// give a zero-length result.
			if(!Intersects(z1, z2)) return Never;

			// When the ranges overlap, the two middle endpoints are the later start and the
			// earlier end. Example: [1,5] and [3,8] sort to 1,3,5,8, giving [3,5].
			var arr = new[] { z1._von, z2._von, z1._bis, z2._bis };
			Array.Sort(arr);
			return new Zeitraum(arr[1], arr[2]);
		}

		/// <summary>
		/// Tests if the <paramref name="teil"/> Zeitraum is totally contained by <paramref name="gesamt"/>
		/// </summary>
		public static bool Teilraum(Zeitraum teil, Zeitraum gesamt) => gesamt.DatumInZeitraum(teil._von) && gesamt.DatumInZeitraum(teil._bis);

		/// <summary>
		/// Creates a list of distinct zeitraums that take place exactly when the input takes place.
		/// </summary>
		/// <param name="list">A list that will be used to build the union</param>
		/// <returns>Zeiträume that takes place during all of the input, are deterministic, unique and without gaps. Those might exceed the min/max time of the input</returns>
		public static List<Zeitraum> Union(IEnumerable<Zeitraum> list) => Union(list.ToArray());
		/// <summary>
		/// Creates a list of distinct zeitraums that take place exactly when the input takes place.
		/// </summary>
		/// <param name="list">A list that will be used to build the union</param>
		/// <returns>Zeiträume that takes place during all of the input, are deterministic, unique and without gaps. Those might exceed the min/max time of the input</returns>
		public static List<Zeitraum> Union(params Zeitraum[] list)
		{
			// undefined order. generate start/end time list and then sort with .Item2 as tie breaker.
			var duplica = new Tuple<DateTime, int>[list.Length * 2];
			for(int i = 0; i < list.Length; i++)
			{
				// Tag 0 marks a start and tag 1 marks an end, so both can share one sorted array.
				duplica[2 * i] = Tuple.Create(list[i].Startdatum, 0);
				duplica[2 * i + 1] = Tuple.Create(list[i].Enddatum, 1);

			}
			// DateTime.CompareTo returns -1, 0 or 1, so doubling it outweighs the tag difference
			// of ±1. At equal times, starts sort before ends. Touching ranges such as [1,3] and
			// [3,5] therefore merge into [1,5].
			Array.Sort(duplica, (x, y) => x.Item1.CompareTo(y.Item1) * 2 + x.Item2 - y.Item2);

			// lets calc, count starting subzeitraums, first "start" is last "ende" @CompareTo(int)

			var sort = new List<DateTime>();
			// This counts the ranges that are open. A union segment starts when the count leaves 0
			// and ends when it returns to 0.
			int sticksInTheAir = 0;
			for(int i = 0; i < duplica.Length; i++)
			{
				var val = duplica[i];
				if(val.Item2 == 0)
				{
					// Start
					if(sticksInTheAir == 0) sort.Add(val.Item1);
					sticksInTheAir++;
				}
				else
				{
					// End
					sticksInTheAir--;
					if(sticksInTheAir == 0) sort.Add(val.Item1);
				}
				// Because every start is <= its end and starts sort first on ties, the count
				// cannot go below 0 or stay above it.
				if(sticksInTheAir < 0) throw new Exception();
			}
			if(sticksInTheAir != 0) throw new Exception();

			// sort alternates start and end of each merged segment. An empty input gives an empty
			// list.
			var zlist = new List<Zeitraum>(sort.Count / 2);
			for(int i = 0; i < sort.Count / 2; i++)
			{
				zlist.Add(new Zeitraum(sort[2 * i], sort[2 * i + 1]));
			}

			return zlist;
		}

		public override bool Equals(object obj) => obj is Zeitraum && Equals((Zeitraum)obj);

		public bool Equals(Zeitraum other) => _von == other._von && _bis == other._bis;

		/// <summary>
		/// Consistent with Equals. Any range whose ends are equal hashes to 0.
		/// </summary>
		public override int GetHashCode() => _von.GetHashCode() ^ _bis.GetHashCode();

		/// <summary>
		/// Within one calendar day only the times are shown.
		/// </summary>
		public override string ToString() => string.Format(_von.Date == _bis.Date ? "{0:H:mm:ss}-{1:H:mm:ss}" : "{0:dd/MM/yy H:mm:ss} - {1:dd/MM/yy H:mm:ss}", _von, _bis);
	}
}
