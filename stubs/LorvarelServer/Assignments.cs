// Part of the stand-in server (see LorvarelServer.cs): assignments. auftragErteilen
// stores one assignment per employee (those created together form a team) and answers
// "kollision|<xml>" when, without force, an employee or machine already has an assignment in the
// period; the lists answer from what is stored, in the record layouts ParseAssignment and
// ParseAssignmentDetailed read. Templates, settlements, sheets, bitmaps and photos are stored as
// they come.
using System.Globalization;
using System.Text.Json.Nodes;
using System.Xml.Linq;

namespace Stubs
{
	public sealed partial class Data
	{
		public List<Assignment> Assignments { get; } = new List<Assignment>();
		public List<AssignmentTemplate> AssignmentTemplates { get; } = new List<AssignmentTemplate>();
		/// <summary>Coupons checkGtsch knows, from the data file.</summary>
		public List<Coupon> Coupons { get; set; } = new List<Coupon>();
		/// <summary>treeControl and flowPressure sheets: the command and its fields.</summary>
		public List<(string Cmd, string[] Fields)> AssignmentSheets { get; } = new List<(string, string[])>();
		/// <summary>Settlement bitmaps by assignment (saveAssignmentBitmap) and blank ones (ccCreateF4B, key 0).</summary>
		public List<(int Assignment, UploadedFile File)> AssignmentBitmaps { get; } = new List<(int, UploadedFile)>();
	}

	public sealed class Assignment
	{
		public int Id { get; set; }
		/// <summary>An Auftragstyp name.</summary>
		public string Type { get; set; }
		public string SubBusinessLine { get; set; }
		public int Employee { get; set; }
		public string Customer { get; set; }
		public string Description { get; set; }
		public DateTime Start { get; set; }
		public DateTime End { get; set; }
		public DateTime Created { get; set; }
		public string Notes { get; set; }
		public string EmployeeNotes { get; set; }
		public string EmployerNotes { get; set; }
		public string Checklist { get; set; }
		public string Tariff { get; set; }
		public string ArrivalFee { get; set; }
		public string TravelBonus { get; set; }
		public string Bonus { get; set; }
		public string FixPrice { get; set; }
		public string Extras { get; set; }
		/// <summary>"model,quantity,..." as Val6 sends it.</summary>
		public string Inventory { get; set; }
		public List<int> Machines { get; set; } = new List<int>();
		/// <summary>Manual machines as (name, source category, source, notes).</summary>
		public List<string[]> ManualMachines { get; set; } = new List<string[]>();
		public int Team { get; set; }
		/// <summary>An Auftragsstatus value.</summary>
		public int Status { get; set; }
		public DateTime? StatusChanged { get; set; }
		public int Flags { get; set; }
		/// <summary>Who settled it and when (abrechnungM), with every Val field it sent.</summary>
		public string SettledBy { get; set; }
		public DateTime? Settled { get; set; }
		public Dictionary<string, string> Settlement { get; set; }
	}

	public sealed class AssignmentTemplate
	{
		public int Id { get; set; }
		/// <summary>The 22 fields getAssTemp answers, in its order.</summary>
		public object[] Fields { get; set; }
	}

	public sealed class Coupon
	{
		public string Code { get; set; }
		public DateTime From { get; set; }
		public DateTime To { get; set; }
	}

	public partial class LorvarelServer
	{
		static readonly Dictionary<string, int> AssignmentStates = new Dictionary<string, int>
		{
			["NichtBestätigt"] = 0, ["Bestätigt"] = 1, ["Abgesagt"] = 2, ["Quittiert"] = 4, ["Gesendet"] = 5,
			["FürMitarbeiterAbgerechnet"] = 13, ["FürKundenAbgerechnet"] = 21, ["Abgerechnet"] = 29,
		};

		static string[] Split(string list, char separator = ',') => (list ?? "").Split(separator);

		static string Part(string[] list, int i) => i < list.Length ? list[i] : "";

		Assignment FindAssignment(string id) => Data.Assignments.FirstOrDefault(a => a.Id.ToString() == id) ?? throw new InvalidOperationException("Auftrag nicht gefunden");

		// Val: type, business line, employees, sms, customer, description, dd-MM-yyyy, HH:mm, HH:mm,
		// 0, force, notes[, fixed price]; Val3: employer notes, checklist and per employee tariff,
		// arrival fee, travel bonus, bonus; Val4: per employee notes; Val5 extras; Val6 inventory;
		// Val7 machines; Val8 manual machines (4 fields each); Val9 team to join.
		[Command("auftragErteilen")]
		Reply CreateAssignment(Request r)
		{
			var employees = Split(r.Arg(2)).Select(int.Parse).ToList();
			var day = DateTime.ParseExact(r.Arg(6), "dd-MM-yyyy", CultureInfo.InvariantCulture);
			var start = day + TimeSpan.Parse(r.Arg(7), CultureInfo.InvariantCulture);
			var end = day + TimeSpan.Parse(r.Arg(8), CultureInfo.InvariantCulture);
			var val3 = r.Fields("Val3");
			var notes = r.Fields("Val4");
			var machines = string.IsNullOrEmpty(r["Val7"]) ? new List<int>() : Split(r["Val7"]).Select(int.Parse).ToList();
			var manual = r.Fields("Val8").Chunk(4).ToList();
			var team = r.Fields("Val9");

			if (r.Arg(10) != "1")
			{
				var other = Data.Assignments.Where(a => a.Start < end && start < a.End).ToList();
				var busy = employees.Where(e => other.Any(a => a.Employee == e)).ToList();
				var taken = machines.Where(m => other.Any(a => a.Machines.Contains(m))).ToList();
				if (busy.Count > 0 || taken.Count > 0)
				{
					XElement Collision(Assignment a) => new XElement("a", new XAttribute("v", DbTime(a.Start)), new XAttribute("b", DbTime(a.End)),
						new XAttribute("k", a.Customer), new XAttribute("n", a.Id), new XAttribute("m", a.Employee));
					var xml = new XElement("kollision",
						new XElement("M", busy.Select(e => new XElement("m", new XAttribute("n", e), new XElement("Af", other.Where(a => a.Employee == e).Select(Collision))))),
						new XElement("Mc", taken.Select(m => new XElement("c", new XAttribute("n", m), new XElement("Af", other.Where(a => a.Machines.Contains(m)).Select(Collision))))));
					return "kollision|" + xml.ToString(SaveOptions.DisableFormatting);
				}
			}

			int teamID = team.Length > 1 && Part(team, 1) != "0" ? FindAssignment(team[1]).Team : team.Length > 0 && Part(team, 0) != "0" ? int.Parse(team[0]) : 0;
			var created = employees.Select((e, i) => new Assignment
			{
				Id = NextId(Data.Assignments, a => a.Id, 1000) + i,
				Type = r.Arg(0), SubBusinessLine = r.Arg(1), Employee = e, Customer = r.Arg(4), Description = r.Arg(5),
				Start = start, End = end, Created = DateTime.Now, Notes = r.Arg(11), FixPrice = r.Arg(12),
				EmployerNotes = Part(val3, 0), Checklist = Part(val3, 1), Tariff = Part(Split(Part(val3, 2)), i),
				ArrivalFee = Part(Split(Part(val3, 3)), i), TravelBonus = Part(Split(Part(val3, 4)), i), Bonus = Part(Split(Part(val3, 5)), i),
				EmployeeNotes = Part(notes, i), Extras = r["Val5"] ?? "", Inventory = r["Val6"] ?? "", Machines = machines,
				ManualMachines = manual.Select(m => m.ToArray()).ToList(),
			}).ToList();
			foreach (var a in created)
				a.Team = teamID != 0 ? teamID : created.Count > 1 ? created[0].Id : 0;
			Data.Assignments.AddRange(created);
			return "true|" + string.Join(",", created.Select(a => a.Id));
		}

		object[] AssignmentFields(Assignment a)
		{
			var customer = Data.Customers.FirstOrDefault(c => c.Number == a.Customer);
			var employee = Data.Employees.FirstOrDefault(e => e.Number == a.Employee);
			var manual = new JsonArray(a.ManualMachines.Select(m => (JsonNode)new JsonObject { ["d"] = m[0], ["st"] = m[1], ["ss"] = m[2], ["n"] = m[3] }).ToArray());
			return new object[]
			{
				a.Id, a.Type, DbTime(a.Start), a.Description,
				a.Customer, customer?.Forename, customer?.Surname, customer?.Alias, customer?.Salutation, customer?.Title, customer?.Company,
				a.Employee, employee?.Forename, employee?.Surname,
				a.SettledBy, DbTime(a.Settled, NoTime), a.Status, "", a.SubBusinessLine,
				DbTime(a.End), DbTime(a.Created), a.Notes, a.ArrivalFee, a.TravelBonus, (int)(a.End - a.Start).TotalMinutes,
				DbTime(a.StatusChanged), a.Status >= 5 ? DbTime(a.Settled) : "", string.Join(",", a.Machines), a.ManualMachines.Count == 0 ? "" : manual.ToJsonString(),
			};
		}

		object[] AssignmentDetailedFields(Assignment a)
		{
			var customer = Data.Customers.FirstOrDefault(c => c.Number == a.Customer);
			var team = Data.Assignments.Where(x => a.Team != 0 && x.Team == a.Team && x.Id != a.Id).Select(x => x.Employee);
			return AssignmentFields(a).Concat(new object[]
			{
				a.Extras, customer?.Street, customer?.Location, customer?.PostalCode, customer?.Country, customer?.Extra,
				customer?.Phone, string.Join(",", team), customer?.Notes, a.EmployeeNotes, a.EmployerNotes, a.Checklist, a.Tariff,
			}).ToArray();
		}

		// Val: 3, from, to; the assignments starting in that period.
		[Command("getAllAuft2")]
		Reply GetAssignments(Request r)
		{
			DateTime from = ParseDate(r.Arg(1)), to = ParseDate(r.Arg(2));
			return Reply.List(Data.Assignments.Where(a => from <= a.Start && a.Start <= to), AssignmentFields);
		}

		// Val: 3, all (1) or only the user's own (0); or 4, all, "teamA", assignment: its team.
		[Command("getAllAuftrD")]
		Reply GetAssignmentsDetailed(Request r)
		{
			var user = r.User;
			var list = Data.Assignments.Where(a => r.Arg(1) == "1" || a.Employee == user.Number);
			if (r.Arg(2) == "teamA")
			{
				var own = FindAssignment(r.Arg(3));
				list = list.Where(a => a == own || own.Team != 0 && a.Team == own.Team);
			}
			return Reply.List(list, AssignmentDetailedFields);
		}

		// Per team member: assignment, team, all assignments of the team.
		[Command("getAssTMap")]
		Reply GetTeamMappings(Request r)
		{
			return Reply.List(Data.Assignments.Where(a => a.Team != 0),
				a => new object[] { a.Id, a.Team, string.Join(",", Data.Assignments.Where(x => x.Team == a.Team).Select(x => x.Id)) });
		}

		// Val: limit, "verg" (past) or "aust" (outstanding); 23 fields, the flags last.
		[Command("getFAuftr")]
		Reply GetAssignmentFlags(Request r)
		{
			var list = Data.Assignments.Where(a => (a.Start < DateTime.Now) == (r.Arg(1) == "verg")).Take(int.Parse(r.Arg(0)));
			return Reply.List(list, a => AssignmentFields(a).Take(22).Append(a.Flags).ToArray());
		}

		[Command("setChAuftCF")]
		Reply SetAssignmentFlag(Request r)
		{
			FindAssignment(r.Arg(0)).Flags = int.Parse(r.Arg(1));
			return "true";
		}

		// Val: assignment, "Mail" (sends the mail again), "Löschen" or a status name.
		[Command("auftrAktuSta")]
		Reply UpdateAssignmentState(Request r)
		{
			var a = FindAssignment(r.Arg(0));
			if (r.Arg(1) == "Löschen")
				Data.Assignments.Remove(a);
			else if (r.Arg(1) != "Mail")
				(a.Status, a.StatusChanged) = (AssignmentStates[r.Arg(1)], DateTime.Now);
			return "true";
		}

		// Val: "A", code, assignment. Status 0 accepted, 1 unknown, 5 outside its period.
		[Command("checkGtsch")]
		Reply CheckCoupon(Request r)
		{
			FindAssignment(r.Arg(2));
			var code = new string(r.Arg(1).Where(char.IsLetterOrDigit).ToArray()).ToUpperInvariant();
			var coupon = Data.Coupons.FirstOrDefault(c => c.Code == code);
			if (coupon == null)
				return Reply.Json(new { status = 1, message = "Gutschein unbekannt" });
			if (DateTime.Now < coupon.From || coupon.To < DateTime.Now)
				return Reply.Json(new { status = 5, message = "Gutschein nicht gültig", extra = new { from = DbTime(coupon.From), to = DbTime(coupon.To) } });
			return Reply.Json(new { status = 0, message = "" });
		}

		IEnumerable<Assignment> AssignmentsOf(Request r) => Split(r.Arg(0)).Where(x => x != "").Select(FindAssignment);

		// 10 fields per inventory model reserved for the listed assignments (Val6 of auftragErteilen).
		[Command("getAssIs")]
		Reply GetAssignmentInventory(Request r)
		{
			return Reply.List(AssignmentsOf(r).SelectMany(a => Split(a.Inventory).Where(x => x != "").Chunk(2).Select(p => (a, Model: Data.InventoryModels.First(m => m.Id.ToString() == p[0]), Quantity: p[1]))),
				x => new object[] { x.a.Id, x.Model.Id, x.Model.ItemKind, x.Model.Category, x.Model.NameInternal, x.Model.ModelCode, x.Model.Note, x.Model.EmployeeNote, x.Model.Unit, x.Quantity });
		}

		// 11 fields per machine reserved for the listed assignments.
		[Command("getAssMs")]
		Reply GetAssignmentMachines(Request r)
		{
			return Reply.List(AssignmentsOf(r).SelectMany(a => a.Machines.Select(m => (a, Tool: Data.Tools.First(t => t.Id == m)))),
				x => new object[] { x.a.Id, x.Tool.Id, x.Tool.Code, x.Tool.KindId, x.Tool.KindName, x.Tool.KindCode, x.Tool.Category, x.Tool.Name, x.Tool.State, x.Tool.StateNotes, x.Tool.Notes });
		}

		// 5 fields per manual machine of the listed assignments.
		[Command("getAssMMs")]
		Reply GetAssignmentManualMachines(Request r) => Reply.List(AssignmentsOf(r).SelectMany(a => a.ManualMachines.Select(m => (a, m))), x => new object[] { x.a.Id, x.m[0], x.m[2], x.m[1], x.m[3] });

		// Val: "ins"/"upd", id, name, office, notes, auto, business line, employees (6 fields each,
		// joined with '`'), customer, description, start date, start time, end date, end time,
		// duration, extras (5 fields each, '`'), inventory, machines, manual machines, employee
		// notes, employer notes, checklist, force, (unused); or "del", id.
		[Command("setAssTemp")]
		Reply SetAssignmentTemplate(Request r)
		{
			var a = r.Args;
			if (a[0] == "del")
				return Data.AssignmentTemplates.RemoveAll(t => t.Id.ToString() == a[1]) > 0 ? "true" : "false|Vorlage nicht gefunden";
			// '`' lists become JSON arrays of rows; "<null>" and an empty number (null as the library
			// sends it) become null, an empty text stays empty, numbers stay numbers where the loader
			// reads them as numbers.
			JsonArray Rows(string list, int width, params int[] numeric) => new JsonArray(Split(list, '`').Where(_ => list != "").Chunk(width)
				.Select(row => (JsonNode)new JsonArray(row.Select((v, i) => v == "<null>" || v == "" && numeric.Contains(i) ? null
					: numeric.Contains(i) ? JsonValue.Create(Number(v)) : (JsonNode)JsonValue.Create(v)).ToArray())).ToArray());
			var template = a[0] == "ins" ? new AssignmentTemplate { Id = NextId(Data.AssignmentTemplates, t => t.Id) }
				: Data.AssignmentTemplates.FirstOrDefault(t => t.Id.ToString() == a[1]);
			if (template == null)
				return "false|Vorlage nicht gefunden";
			template.Fields = new object[]
			{
				template.Id, a[2], a[4], a[3], a[5], a[6], a[7] == "" ? "" : Rows(a[7], 6, 0).ToJsonString(), a[8], a[9], a[10], a[11], a[12], a[13], a[14],
				a[15] == "" ? "" : Rows(a[15], 5, 0, 4).ToJsonString(), a[16], a[17], a[18], a[19], a[20], a[21], a[22],
			};
			if (a[0] == "ins")
				Data.AssignmentTemplates.Add(template);
			return "true|" + template.Id;
		}

		[Command("getAssTemp")]
		Reply GetAssignmentTemplates(Request r) => Reply.List(Data.AssignmentTemplates, t => t.Fields);

		// Val: "a", assignment: per employee of its team the Atlas times, time requests and planned
		// assignments of that day. Val: "d", date, employee: the same for one employee and day.
		[Command("getEstWT2")]
		Reply GetEstimatedWorkTime(Request r)
		{
			var day = r.Arg(0) == "a" ? FindAssignment(r.Arg(1)).Start.Date : ParseDate(r.Arg(1));
			var employees = r.Arg(0) == "a" ? Data.Assignments.Where(a => a.Id.ToString() == r.Arg(1) || a.Team != 0 && a.Team == FindAssignment(r.Arg(1)).Team).Select(a => a.Employee)
				: new[] { int.Parse(r.Arg(2)) };
			var result = new JsonObject();
			foreach (var e in employees.Distinct())
				result[e.ToString()] = new JsonObject
				{
					["atlas"] = AtlasTimesJson(e, day), ["time_requests"] = TimeRequestsJson(e, day),
					["plannedAssignments"] = new JsonArray(Data.Assignments.Where(a => a.Employee == e && a.Start.Date == day)
						.Select(a => (JsonNode)new JsonObject { ["from"] = DbTime(a.Start), ["to"] = DbTime(a.End), ["number"] = a.Id }).ToArray()),
				};
			return Reply.Json(result);
		}

		// Val: assignment, start, end; Val2-Val9 the settlement (work items, breaks, notes, coupon,
		// description, signatures, team, break times, options). A settled assignment is "Gesendet".
		[Command("abrechnungM")]
		Reply SettleAssignment(Request r)
		{
			var user = r.User;
			var a = FindAssignment(r.Arg(0));
			if (a.Status >= AssignmentStates["Gesendet"] && a.Status != AssignmentStates["Abgesagt"])
				return "false|Der Auftrag wurde bereits gesendet!";
			var coupon = r.Fields("Val4").FirstOrDefault();
			if (coupon != null && !Data.Coupons.Any(c => c.Code == coupon && c.From <= DateTime.Now && DateTime.Now <= c.To))
				return "false|Der Gutschein ist ungültig";
			a.Settlement = r.Form.Where(f => f.Key.StartsWith("Val")).ToDictionary(f => f.Key, f => f.Value);
			(a.Status, a.StatusChanged, a.Settled, a.SettledBy) = (AssignmentStates["Gesendet"], DateTime.Now, DateTime.Now, user.Forename + " " + user.Surname);
			return "true";
		}

		// Val: assignment, 1 (single) or 2 (team), team assignments; Val2=1 only checks.
		[Command("saveAssignmentBitmap")]
		Reply SaveAssignmentBitmap(Request r)
		{
			var a = FindAssignment(r.Arg(0));
			if (r["Val2"] == "1")
				return Reply.Json(true);
			Data.AssignmentBitmaps.Add((a.Id, r.File));
			return Reply.Json(true);
		}

		[Command("ccCreateF4B")]
		Reply SaveBlankBitmap(Request r)
		{
			Data.AssignmentBitmaps.Add((0, r.File));
			return "true";
		}

		[Command("treeControl")]
		[Command("flowPressure")]
		Reply SaveAssignmentSheet(Request r)
		{
			FindAssignment(r.Arg(0));
			Data.AssignmentSheets.Add((r.Cmd, r.Args));
			return "true";
		}

		// Val: assignment, send to executive, notes; Val2=1 only checks. The photo goes to the
		// cloud tagged with the assignment and its uploader.
		[Command("ccCreateF4A")]
		Reply CreateAssignmentFile(Request r)
		{
			var user = r.User;
			var a = FindAssignment(r.Arg(0));
			return r["Val2"] == "1" ? "true" : Reply.True(AddCloudFile(r, r.Arg(2), $"/auftrag:{a.Id}/maupload:{user.Number}").Id);
		}

		// Val: assignment, file; a new version of the photo.
		[Command("ccUplF4A")]
		Reply UploadAssignmentFile(Request r)
		{
			FindAssignment(r.Arg(0));
			r.Form["Val"] = r.Arg(1);
			return UploadCloudFile(r);
		}

		// Val: {"g":guid, "a":assignment, "f":name, "n":notes}, f and n optional.
		[Command("ccUpdFM4A")]
		Reply UpdateAssignmentFile(Request r) => UpdateCloudFile(r);
	}
}
