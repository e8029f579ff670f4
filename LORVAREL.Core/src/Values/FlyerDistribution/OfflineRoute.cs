/*
 * Holds a stored offline map route as a SQLite row keyed by ID, and exposes its center as a
 * GPSTuple built from two float columns.
 */
using System;

namespace LORVAREL.Core.Values.FlyerDistribution
{
	public class OfflineRoute : IDBObject
	{
		#region Properties

		[SQLite.PrimaryKey]
		public int ID { get; set; }
		public int Area { get; set; }
		public string Name { get; set; }
		public float CenterLat { get; set; }
		public float CenterLon { get; set; }
		public int Zoom { get; set; }
		public int Scale { get; set; }
		public string Path { get; set; }

		/// <summary>
		/// SQLite ignores this property, so the center is stored only through CenterLat and
		/// CenterLon.
		/// </summary>
		[SQLite.Ignore]
		public GPSTuple Center
		{
			get => new GPSTuple(CenterLat, CenterLon);
			set
			{
				CenterLat = (float)value.Lat;
				CenterLon = (float)value.Lon;
			}
		}
		#endregion
	}

	/// <summary>
	/// The error flag turns any use of Waypoint into a compile error, so callers must use GPSTime.
	/// </summary>
	[Obsolete("This is shit, use GPSTime instead of Waypoint", true)]
	public class Waypoint : GPSTime
	{
		public Waypoint(GPSTuple gps, DateTime time) : base(time, gps, -1) { }
	}
}
