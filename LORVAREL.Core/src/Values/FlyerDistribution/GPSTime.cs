using System;

namespace LORVAREL.Core.Values.FlyerDistribution
{
	public class GPSTime
	{
		/// <summary>
		/// The local time of the gps location
		/// </summary>
		public DateTime Time { get; }

		/// <summary>
		/// The gps location
		/// </summary>
		public GPSTuple Location { get; }

		/// <summary>
		/// The accuracy of the gps signal
		/// </summary>
		public float Accuracy { get; }

		/// <summary>
		/// A null gps becomes default(GPSTuple). Accuracy gets the same -1 default as the
		/// constructors.
		/// </summary>
		public static GPSTime Now(GPSTuple? gps = null) => new GPSTime(DateTime.Now, gps ?? default(GPSTuple), -1f);

		/// <summary>
		/// These conversions throw NullReferenceException on a null GPSTime.
		/// </summary>
		public static implicit operator DateTime(GPSTime g) => g.Time;
		public static implicit operator GPSTuple(GPSTime g) => g.Location;

		public GPSTime(DateTime time, GPSTuple loc, float accuracy = -1f)
		{
			Time = time;
			Location = loc;
			Accuracy = accuracy;
		}
		/// <summary>
		/// Same as the other constructor with the parameter order swapped, so callers may pass
		/// either order.
		/// </summary>
		public GPSTime(GPSTuple loc, DateTime time, float accuracy = -1f)
		{
			Location = loc;
			Time = time;
			Accuracy = accuracy;
		}
		public string ToShortString()
		{
			return Location.ToString() + " " + Time.ToString("HH:mm:ss");
		}

		public override string ToString()
		{
			return Location.ToString() + " " + Time.ToString("yyyy-MM-dd HH:mm:ss");
		}
	}
}
