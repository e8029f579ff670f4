using System;
using SQLite;

namespace LORVAREL.Core.Values.FlyerDistribution
{
	/// <summary>
	/// A SQLite-net row. SQLite assigns ID on insert, and ServerID stays null until synced.
	/// Coordinates are stored as separate Lat/Lon columns.
	/// </summary>
	public class OfflineFlyerpoint : IDBObject
	{
		/// <summary>
		/// Database ID
		/// </summary>
		[PrimaryKey, AutoIncrement]
		public int ID { get; set; }

		/// <summary>
		/// ID on server. Set after synching.
		/// </summary>
		public int? ServerID { get; set; }

		public int Area { get; set; }
		public int Route { get; set; }
		public DateTime Time { get; set; }

		public double Lat { get; set; }
		public double Lon { get; set; }
		public float Accuracy { get; set; }

		public int User { get; set; }
	}
}
