// Part of the stand-in server (see LorvarelServer.cs): flyer distribution. Areas, routes,
// distributions and the blacklist come from the data file (the library has no command that writes
// them); pseudonyms, waypoints, flyer points, manual distributions and battery states are stored
// as the upload commands send them, and the friend queries answer from what other pseudonyms
// uploaded.
using System.Globalization;
using System.Text.Json.Nodes;

namespace Stubs
{
	public sealed partial class Data
	{
		public List<FlyerArea> FlyerAreas { get; set; } = new List<FlyerArea>();
		public List<FlyerRoute> FlyerRoutes { get; set; } = new List<FlyerRoute>();
		public List<FlyerDistribution> Distributions { get; set; } = new List<FlyerDistribution>();
		public List<BlacklistEntry> Blacklist { get; set; } = new List<BlacklistEntry>();
		public List<FlyerPseudonym> Pseudonyms { get; } = new List<FlyerPseudonym>();
		public List<FlyerPoint> Waypoints { get; } = new List<FlyerPoint>();
		public List<FlyerPoint> Flyerpoints { get; } = new List<FlyerPoint>();
		public List<ManualDistributionRecord> ManualDistributions { get; } = new List<ManualDistributionRecord>();
		/// <summary>setManualSection rows: distribution, section, flyers, created, start, end (UTC).</summary>
		public List<string[]> ManualSections { get; } = new List<string[]>();
		/// <summary>setManualPoint rows: distribution, section, lat, lon.</summary>
		public List<string[]> ManualPoints { get; } = new List<string[]>();
		public List<JsonNode> BatteryStates { get; } = new List<JsonNode>();
	}

	public sealed class FlyerArea
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public bool Inactive { get; set; }
		/// <summary>An area of a distribution (not a fallback area).</summary>
		public bool Distribution { get; set; }
		/// <summary>"lon,lat lon,lat ..." as getFlyArea sends it.</summary>
		public string Polygon { get; set; }
	}

	public sealed class FlyerRoute
	{
		public int Id { get; set; }
		public int Area { get; set; }
		public string Name { get; set; }
		/// <summary>"lon,lat lon,lat ..." as getFlyRoute sends it.</summary>
		public string Path { get; set; }
		public double CenterLat { get; set; }
		public double CenterLon { get; set; }
		public int Scale { get; set; }
		public int Zoom { get; set; }
		/// <summary>Last change, UTC.</summary>
		public DateTime Changed { get; set; }
		/// <summary>The map image of the offline route (base64 in the data file).</summary>
		public byte[] Image { get; set; }
	}

	public sealed class FlyerDistribution
	{
		public int Id { get; set; }
		public int Area { get; set; }
		public int Employee { get; set; }
		public DateTime Created { get; set; }
		public DateTime? CheckIn { get; set; }
		public DateTime? CheckOut { get; set; }
		public string Note { get; set; }
		public string FileNumber { get; set; }
		public int Flyers { get; set; }
		public bool Active { get; set; }
	}

	public sealed class BlacklistEntry
	{
		public int Office { get; set; }
		public string Street { get; set; }
		public string Location { get; set; }
		public string PostalCode { get; set; }
		public string Country { get; set; }
		public string Extra { get; set; }
		public double Lat { get; set; }
		public double Lon { get; set; }
	}

	public sealed record FlyerPseudonym(Guid Id, string Name, int Employee, bool InUse);

	/// <summary>An uploaded waypoint (Area null) or flyer point.</summary>
	public sealed record FlyerPoint(int Id, Guid Pseudo, int Employee, int? Area, DateTime Time, decimal Lat, decimal Lon, decimal Accuracy);

	public sealed record ManualDistributionRecord(int Id, int Distribution, int Area, string CreatedUtc, int Employee);

	public partial class LorvarelServer
	{
		[Command("createPseudo")]
		Reply CreatePseudonym(Request r)
		{
			var pseudonym = new FlyerPseudonym(Guid.NewGuid(), "Verteiler " + (Data.Pseudonyms.Count + 1), r.User.Number, r.Arg(0) == "1");
			Data.Pseudonyms.Add(pseudonym);
			return Reply.True(pseudonym.Id, pseudonym.Name);
		}

		// 12 fields; without "all" only the user's own, without "inactive" only active distributions.
		// The note goes in the 10th, the field LORVARELConnection.GetDistributions hands to Distribution as notes.
		[Command("getEDist2")]
		Reply GetDistributions(Request r)
		{
			var user = r.User;
			return Reply.List(Data.Distributions.Where(d => (r.Arg(1) == "1" || d.Employee == user.Number) && (r.Arg(0) == "1" || d.Active)), d =>
			{
				var employee = Data.Employees.FirstOrDefault(e => e.Number == d.Employee);
				return new object[] { d.Id, d.Area, d.Employee, employee?.Forename, employee?.Surname, DbTime(d.Created), DbTime(d.CheckIn, NoTime), DbTime(d.CheckOut, NoTime), d.FileNumber, d.Note, d.Flyers, d.Active };
			});
		}

		[Command("getFlyArea")]
		Reply GetFlyerAreas(Request r) => Reply.List(Data.FlyerAreas, a => new object[] { a.Id, a.Name, a.Inactive, a.Distribution, a.Polygon });

		// All routes, or those of the area given.
		[Command("getFlyRoute")]
		Reply GetFlyerRoutes(Request r) => Reply.List(Data.FlyerRoutes.Where(x => r.Arg(0) == null || x.Area.ToString() == r.Arg(0)), x => new object[] { x.Id, x.Area, x.Name, x.Path });

		// Routes changed after the given UTC minute.
		[Command("getFlyRouteOffline")]
		Reply GetOfflineRoutes(Request r)
		{
			var since = DateTime.ParseExact(r.Arg(0), "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
			return Reply.Json(Data.FlyerRoutes.Where(x => x.Changed > since).Select(x => new Dictionary<string, object>
			{
				["ID"] = x.Id, ["Area"] = x.Area, ["Name"] = x.Name, ["CenterLat"] = x.CenterLat, ["CenterLon"] = x.CenterLon, ["Scale"] = x.Scale, ["Zoom"] = x.Zoom,
			}));
		}

		[Command("getFlyRouteImage")]
		Reply GetOfflineRouteImage(Request r)
		{
			var route = Data.FlyerRoutes.FirstOrDefault(x => x.Id.ToString() == r.Arg(0) && x.Image != null);
			return route == null ? "false|Kein Bild zur Route" : Reply.File(route.Image, "image/bmp");
		}

		// The blacklist of the user's office: street, location, PLZ, country, extra, lat, lon.
		[Command("getBlklstE")]
		Reply GetBlacklist(Request r)
		{
			var office = r.User.Office;
			return Reply.List(Data.Blacklist.Where(b => b.Office == office), b => new object[] { b.Street, b.Location, b.PostalCode, b.Country, b.Extra, b.Lat, b.Lon });
		}

		// Flyer points of the other pseudonyms in the area with an ID above "last": id, lat, lon, time.
		[Command("getFriendDist")]
		Reply GetFriendDistributions(Request r)
		{
			var (pseudo, area, last) = (Guid.Parse(r.Arg(0)), int.Parse(r.Arg(1)), int.Parse(r.Arg(2)));
			return Reply.List(Data.Flyerpoints.Where(p => p.Pseudo != pseudo && p.Area == area && p.Id > last), p => new object[] { p.Id, p.Lat, p.Lon, p.Time });
		}

		// The last position (waypoint or flyer point) of every other pseudonym that distributes in
		// the area: name, lat, lon, time.
		[Command("getFriendPos")]
		Reply GetFriendPositions(Request r)
		{
			var (pseudo, area) = (Guid.Parse(r.Arg(0)), int.Parse(r.Arg(1)));
			var friends = Data.Flyerpoints.Where(p => p.Pseudo != pseudo && p.Area == area).Select(p => p.Pseudo).Distinct();
			return Reply.List(friends, friend =>
			{
				var last = Data.Waypoints.Concat(Data.Flyerpoints).Where(p => p.Pseudo == friend).MaxBy(p => p.Time);
				return new object[] { Data.Pseudonyms.FirstOrDefault(x => x.Id == friend)?.Name, last.Lat, last.Lon, last.Time };
			});
		}

		// One Val field per point: pseudo,time,lat,lon,accuracy; answers the new IDs in order.
		[Command("setWPData2")]
		Reply SetWaypoints(Request r) => Reply.True(r.Args.Select(x => x.Split(',')).Select(x => AddPoint(Data.Waypoints, r.User, x[0], null, x[1], x[2], x[3], x[4])).ToArray());

		// One Val field per point: pseudo,area,time,lat,lon,accuracy; answers the new IDs in order.
		[Command("setFDItem2")]
		Reply SetFlyerpoints(Request r) => Reply.True(r.Args.Select(x => x.Split(',')).Select(x => AddPoint(Data.Flyerpoints, r.User, x[0], int.Parse(x[1]), x[2], x[3], x[4], x[5])).ToArray());

		static object AddPoint(List<FlyerPoint> list, Employee user, string pseudo, int? area, string time, string lat, string lon, string accuracy)
		{
			var point = new FlyerPoint(list.Count + 1, Guid.Parse(pseudo), user.Number, area, ParseDate(time), Number(lat), Number(lon), Number(accuracy));
			list.Add(point);
			return point.Id;
		}

		[Command("setManualDistribution")]
		Reply SetManualDistribution(Request r)
		{
			var record = new ManualDistributionRecord(Data.ManualDistributions.Count + 1, int.Parse(r.Arg(0)), int.Parse(r.Arg(1)), r.Arg(2), r.User.Number);
			Data.ManualDistributions.Add(record);
			return Reply.Json(record.Id);
		}

		[Command("setManualSection")]
		Reply SetManualSections(Request r) => Reply.Json(AddRows(r, Data.ManualSections, 6));

		[Command("setManualPoint")]
		Reply SetManualPoints(Request r) => Reply.Json(AddRows(r, Data.ManualPoints, 4));

		// Val in rows of "size" fields, each row of a manual distribution of this server.
		int AddRows(Request r, List<string[]> list, int size)
		{
			var rows = r.Args.Chunk(size).ToList();
			if (rows.Any(x => x.Length != size || !Data.ManualDistributions.Any(d => d.Id.ToString() == x[0])))
				throw new InvalidOperationException("Unbekannte Verteilung oder unvollständige Zeile");
			list.AddRange(rows);
			return rows.Count;
		}

		[Command("setBatteryStates")]
		Reply SetBatteryStates(Request r)
		{
			var states = JsonNode.Parse(r["Val"]).AsArray();
			Data.BatteryStates.AddRange(states.Select(x => x.DeepClone()));
			return Reply.Json(states.Count);
		}
	}
}
