// Part of the stand-in server (see LorvarelServer.cs): time recording on Atlas and work-time
// planning on the main server: available days, estimated work time, extra-time requests,
// device states. The Atlas "now" flag (stamp with the server's clock) is not applied: a checkpoint
// is stored with the time the client sends.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Stubs
{
	public sealed partial class Data
	{
		public List<AtlasDay> AtlasDays { get; set; } = new List<AtlasDay>();
		public List<AvailableDay> AvailableDays { get; set; } = new List<AvailableDay>();
		public List<TimeRequest> TimeRequests { get; set; } = new List<TimeRequest>();
		/// <summary>Where tracked devices were; nothing the library sends creates these.</summary>
		public List<DeviceState> DeviceStates { get; set; } = new List<DeviceState>();
	}

	/// <summary>One employee's recorded day on Atlas; Employee is the Atlas number.</summary>
	public sealed class AtlasDay
	{
		public int Id { get; set; }
		public int Employee { get; set; }
		public DateTime Day { get; set; }
		/// <summary>Set by setTRec "fin", cleared by "undo".</summary>
		public bool Confirmed { get; set; }
		public bool IsConfirmed { get; set; }
		/// <summary>A day someone records on is a workday unless the data says otherwise.</summary>
		public bool IsWorkday { get; set; } = true;
		public bool IsHoliday { get; set; }
		public List<AtlasCheckpoint> Checkpoints { get; set; } = new List<AtlasCheckpoint>();
		public string EmployeeNotes { get; set; } = "";
		public string ExecutiveNotes { get; set; } = "";
	}

	public sealed class AtlasCheckpoint
	{
		public int Order { get; set; }
		public DateTimeOffset Point { get; set; }
		public bool Auto { get; set; }
	}

	public sealed class AvailableDay
	{
		public int User { get; set; }
		public DateTime Date { get; set; }
		public string Start { get; set; }
		public string End { get; set; }
		public string ClaireImport { get; set; }
		public string Deleted { get; set; }
		public DateTime Changed { get; set; }
		public int ChangedBy { get; set; }
	}

	public sealed class TimeRequest
	{
		public int Id { get; set; }
		public int User { get; set; }
		public string Assignments { get; set; }
		public string Customers { get; set; }
		public DateTime Created { get; set; }
		public DateTime Start { get; set; }
		public DateTime End { get; set; }
		public int Category { get; set; }
		public int Subcategory { get; set; }
		public string Reason { get; set; }
		/// <summary>Start and end of each break.</summary>
		public List<TimeSpan[]> Breaks { get; set; } = new List<TimeSpan[]>();
		/// <summary>An AtlasTimeRequestStatus name.</summary>
		public string Status { get; set; } = "Pending";
		public string Notes { get; set; } = "";
		public DateTime? Changed { get; set; }
		public int? ChangedBy { get; set; }
	}

	public sealed class DeviceState
	{
		public int Employee { get; set; }
		public int Asset { get; set; }
		public int? Machina { get; set; }
		public int? Assignment { get; set; }
		public int? PoiId { get; set; }
		public string PoiName { get; set; }
		/// <summary>UTC.</summary>
		public DateTime EnterTime { get; set; }
		public DateTime? ExitTime { get; set; }
		public bool IsUnexpected { get; set; }
	}

	public partial class LorvarelServer
	{
		// getTRec and setTRec carry Val as key=value pairs.
		static Dictionary<string, string> Pairs(Request r) => r.Args.Select(a => a.Split('=', 2)).ToDictionary(p => p[0], p => p.Length > 1 ? p[1] : "");

		// 10 fields per day, checkpoints as "order,utc date time,offset,auto" groups.
		[Command("getTRec", Site.Atlas)]
		Reply GetTimeRecording(Request r)
		{
			var p = Pairs(r);
			int employee = int.Parse(p["e"]);
			DateTime from = ParseDate(p["drs"]).Date, to = ParseDate(p["dre"]);
			return Reply.List(Data.AtlasDays.Where(d => d.Employee == employee && d.Day >= from && d.Day <= to).OrderBy(d => d.Day), d => new object[]
			{
				d.Id, d.Employee, DbDate(d.Day), d.Confirmed, d.IsConfirmed, d.IsWorkday, d.IsHoliday,
				string.Join(",", d.Checkpoints.Select(c => $"{c.Order},{DbTime(c.Point.UtcDateTime)},{Time(c.Point.Offset)},{(c.Auto ? 1 : 0)}")),
				d.EmployeeNotes, d.ExecutiveNotes,
			});
		}

		// op cre makes the day, add and fin append a new checkpoint (fin closes the day), undo takes the
		// checkpoint of the given order back and opens the day again. Replies true|<day id>.
		[Command("setTRec", Site.Atlas)]
		Reply SetTimeRecording(Request r)
		{
			var p = Pairs(r);
			var offset = TimeSpan.Parse(p["of"], CultureInfo.InvariantCulture);
			var checkpoint = new AtlasCheckpoint
			{
				Order = int.Parse(p["or"]),
				Point = new DateTimeOffset(ParseDate(p["dt"]), TimeSpan.Zero).ToOffset(offset),
				Auto = p["at"] == "1",
			};
			AtlasDay day;
			if (p["op"] == "cre")
			{
				day = new AtlasDay { Id = NextId(Data.AtlasDays, d => d.Id), Employee = int.Parse(p["em"]), Day = ParseDate(p["wd"]).Date };
				Data.AtlasDays.Add(day);
			}
			else
			{
				day = Data.AtlasDays.FirstOrDefault(d => d.Id == int.Parse(p["r"]));
				if (day == null)
					return "false|Aufzeichnung " + p["r"] + " nicht gefunden";
			}

			switch (p["op"])
			{
				case "cre":
				case "add":
				case "fin":
					// Points are kept in time order, so a point inserted later gets its place. A
					// point sent again (a finish after a pause) only closes the day.
					if (!day.Checkpoints.Any(c => c.Order == checkpoint.Order && c.Point == checkpoint.Point))
						day.Checkpoints.Add(checkpoint);
					day.Checkpoints = day.Checkpoints.OrderBy(c => c.Point).ToList();
					for (int i = 0; i < day.Checkpoints.Count; i++)
						day.Checkpoints[i].Order = i;
					day.Confirmed = p["op"] == "fin";
					break;
				case "undo":
					day.Checkpoints.RemoveAll(c => c.Order == checkpoint.Order);
					day.Confirmed = false;
					break;
				default:
					return "false|Unbekannte Operation " + p["op"];
			}
			return Reply.True(day.Id);
		}

		// 9 fields per day: user, date, from, to, Claire import, deleted, comment, changed, changed by.
		[Command("getWICW")]
		Reply GetAvailableDays(Request r)
		{
			var user = r.User;
			return Reply.List(Data.AvailableDays.Where(d => r.Arg(0) == "1" ? OfficeOf(d.User) == user.Office : d.User == user.Number).OrderBy(d => d.Date), d => new object[]
			{
				d.User, DbDate(d.Date), d.Start, d.End, d.ClaireImport, d.Deleted, "", d.Changed, d.ChangedBy,
			});
		}

		int? OfficeOf(int employee) => Data.Employees.FirstOrDefault(e => e.Number == employee)?.Office;

		// Val holds one line "date|user|start|end|0|0" per day; a day sent again replaces the stored one.
		[Command("setWICW")]
		Reply SetAvailableDays(Request r)
		{
			var user = r.User;
			foreach (var line in (r["Val"] ?? "").Split('\n', StringSplitOptions.RemoveEmptyEntries))
			{
				var f = line.Split('|');
				var day = new AvailableDay { Date = ParseDate(f[0]).Date, User = int.Parse(f[1]), Start = f[2], End = f[3], ClaireImport = f[4], Deleted = f[5], Changed = DateTime.Now, ChangedBy = user.Number };
				Data.AvailableDays.RemoveAll(d => d.User == day.User && d.Date == day.Date);
				Data.AvailableDays.Add(day);
			}
			return "true";
		}

		// The recorded Atlas times of one employee (main-server number) on one day, as clock times where recorded.
		IEnumerable<DateTime> AtlasTimes(int employee, DateTime date)
		{
			var atlas = Data.Employees.FirstOrDefault(e => e.Number == employee)?.Atlas;
			return Data.AtlasDays.Where(d => d.Employee == atlas && d.Day == date.Date)
				.SelectMany(d => d.Checkpoints).Select(c => c.Point.DateTime).OrderBy(t => t);
		}

		[Command("getEstWT")]
		Reply GetEstimatedWorkTimeLegacy(Request r) => Reply.List(AtlasTimes(int.Parse(r.Arg(2)), ParseDate(r.Arg(1))), t => new object[] { t });

		// The Atlas times and time requests of one employee and day, as getEstWT2 (Assignments.cs) answers them.
		JsonNode AtlasTimesJson(int employee, DateTime date)
			=> JsonSerializer.SerializeToNode(AtlasTimes(employee, date).Select(t => DbTime(t)));

		JsonNode TimeRequestsJson(int employee, DateTime date)
			=> JsonSerializer.SerializeToNode(Data.TimeRequests.Where(q => q.User == employee && q.Start.Date == date).Select(q => new
			{
				reason = q.Reason,
				// Start, each break's start and end, end: consecutive pairs are the worked parts.
				checkpoints = new[] { q.Start }.Concat(q.Breaks.SelectMany(b => b.Select(t => date + t))).Append(q.End)
					.Select(t => new { date = DbTime(t) }),
			}));

		// Val: user, assignments, customers, created, start, end, category, subcategory, two breaks'
		// start and end, reason; the field breaks lists every break as "start,end" pairs.
		[Command("setATReq")]
		Reply SetTimeRequest(Request r)
		{
			var request = new TimeRequest
			{
				Id = NextId(Data.TimeRequests, q => q.Id),
				User = int.Parse(r.Arg(0)),
				Assignments = r.Arg(1),
				Customers = r.Arg(2),
				Created = ParseDate(r.Arg(3)),
				Start = ParseDate(r.Arg(4)),
				End = ParseDate(r.Arg(5)),
				Category = int.Parse(r.Arg(6)),
				Subcategory = int.Parse(r.Arg(7)),
				Reason = r.Arg(12),
				Breaks = (r["breaks"] ?? "").Split('|', StringSplitOptions.RemoveEmptyEntries)
					.Select(b => b.Split(',').Select(t => TimeSpan.Parse(t, CultureInfo.InvariantCulture)).ToArray()).ToList(),
			};
			Data.TimeRequests.Add(request);
			return Reply.Json(request.Id);
		}

		// 21 fields per request; own requests, or with "1" those of the whole office.
		[Command("getATReq")]
		Reply GetTimeRequests(Request r)
		{
			var user = r.User;
			string BreakTime(TimeRequest q, int i, int end) => i < q.Breaks.Count ? Time(q.Breaks[i][end]) : "";
			return Reply.List(Data.TimeRequests.Where(q => r.Arg(0) == "1" ? OfficeOf(q.User) == user.Office : q.User == user.Number), q => new object[]
			{
				q.Id, q.User, q.Created, "", DbDate(q.Start), Time(q.Start.TimeOfDay), Time(q.End.TimeOfDay), q.Category, q.Subcategory,
				BreakTime(q, 0, 0), BreakTime(q, 0, 1), BreakTime(q, 1, 0), BreakTime(q, 1, 1),
				q.Reason, q.Assignments, q.Customers, q.Status, q.Notes, "", q.Changed, q.ChangedBy,
			});
		}

		// (id, status name), e.g. Withdrawn.
		[Command("setATReq2")]
		Reply SetTimeRequestStatus(Request r)
		{
			var user = r.User;
			var request = Data.TimeRequests.FirstOrDefault(q => q.Id == int.Parse(r.Arg(0)));
			if (request == null)
				return "false|Antrag nicht gefunden";
			request.Status = r.Arg(1);
			request.Changed = DateTime.Now;
			request.ChangedBy = user.Number;
			return "true";
		}

		// Val is JSON {date, employee}; the employee's device states entered on that day.
		[Command("getDeviceStates")]
		Reply GetDeviceStates(Request r)
		{
			using var json = JsonDocument.Parse(r["Val"]);
			var date = ParseDate(json.RootElement.GetProperty("date").GetString().Substring(0, 10));
			int employee = json.RootElement.GetProperty("employee").GetInt32();
			return Reply.Json(Data.DeviceStates.Where(s => s.Employee == employee && s.EnterTime.Date == date).Select(s => new
			{
				asset = s.Asset,
				machina = s.Machina,
				assignment = s.Assignment,
				poi_id = s.PoiId,
				poi_name = s.PoiName,
				enterTime = DbTime(s.EnterTime),
				exitTime = DbTime(s.ExitTime),
				isUnexpected = s.IsUnexpected,
			}));
		}
	}
}
