// Part of the stand-in server (see LorvarelServer.cs): absences, vacation requests
// and expense reimbursements with the pictures and PDFs uploaded for them.
namespace Stubs
{
	public sealed partial class Data
	{
		public List<Absence> Absences { get; set; } = new List<Absence>();
		public List<VacationRequest> VacationRequests { get; set; } = new List<VacationRequest>();
		public List<Reimbursement> Reimbursements { get; set; } = new List<Reimbursement>();
	}

	public sealed class SheetFile
	{
		public Guid Id { get; set; }
		public string FileName { get; set; }
		public byte[] Bytes { get; set; }
		/// <summary>The description sent with it, if any.</summary>
		public string Text { get; set; }
		public bool IsPdf { get; set; }
	}

	public sealed class Absence
	{
		public int Id { get; set; }
		public int Employee { get; set; }
		public DateTime Start { get; set; }
		public DateTime End { get; set; }
		public string Reason { get; set; }
		public string Notes { get; set; }
		public DateTime Created { get; set; }
		public int Creator { get; set; }
		public List<SheetFile> Files { get; set; } = new List<SheetFile>();
	}

	/// <summary>The 12 fields of setEVReq, as sent.</summary>
	public sealed class VacationRequest
	{
		public int Id { get; set; }
		public string[] Fields { get; set; }
		public List<SheetFile> Files { get; set; } = new List<SheetFile>();
	}

	/// <summary>The 10 fields of setEReim and one row (date, type, type extra, cost, currency, details) per expense.</summary>
	public sealed class Reimbursement
	{
		public int Id { get; set; }
		public string[] Fields { get; set; }
		public List<string[]> Expenses { get; set; } = new List<string[]>();
		public List<SheetFile> Files { get; set; } = new List<SheetFile>();
	}

	public partial class LorvarelServer
	{
		static SheetFile Upload(Request r, string text = null, bool isPdf = false)
			=> new SheetFile { Id = Guid.NewGuid(), FileName = r.File.FileName, Bytes = r.File.Bytes, Text = text, IsPdf = isPdf };

		// 12 fields per absence of the user's office whose start year lies in the range asked for.
		[Command("getAllAusfä")]
		Reply GetAbsences(Request r)
		{
			var user = r.User;
			int firstYear = int.Parse(r.Arg(0)), lastYear = int.Parse(r.Arg(1));
			var absences = from a in Data.Absences
						   join e in Data.Employees on a.Employee equals e.Number
						   where e.Office == user.Office && a.Start.Year >= firstYear && a.Start.Year <= lastYear
						   select (a, e);
			return Reply.List(absences, x => new object[]
			{
				x.a.Id, x.e.Number, x.e.Inactive, x.e.Forename, x.e.Surname, x.a.Start, x.a.End, x.a.Reason,
				UnixTime(x.a.Created), x.a.Creator, x.a.Notes, "",
			});
		}

		// ("ins", -1, start, end, reason, notes): an absence of the signed-in employee.
		[Command("setAusfall")]
		Reply SetAbsence(Request r)
		{
			var user = r.User;
			if (r.Arg(0) != "ins")
				return "false|Nur ins wird unterstützt";
			var absence = new Absence
			{
				Id = NextId(Data.Absences, a => a.Id),
				Employee = user.Number, Start = ParseDate(r.Arg(2)), End = ParseDate(r.Arg(3)), Reason = r.Arg(4), Notes = r.Arg(5),
				Created = DateTime.Now, Creator = user.Number,
			};
			Data.Absences.Add(absence);
			return Reply.True(absence.Id);
		}

		// (absence id, 1, description) with the picture as file.
		[Command("ccCreateF4Ab")]
		Reply UploadAbsencePicture(Request r)
		{
			var absence = Data.Absences.FirstOrDefault(a => a.Id.ToString() == r.Arg(0));
			if (absence == null)
				return "false|Ausfall " + r.Arg(0) + " nicht gefunden";
			var file = Upload(r, r.Arg(2));
			absence.Files.Add(file);
			return Reply.True(file.Id);
		}

		[Command("setEVReq")]
		Reply SetVacationRequest(Request r)
		{
			var request = new VacationRequest { Id = NextId(Data.VacationRequests, v => v.Id), Fields = r.Args };
			Data.VacationRequests.Add(request);
			return Reply.Json(request.Id);
		}

		// (request id) with the signed sheet as file.
		[Command("setEVImg")]
		Reply UploadVacationPicture(Request r)
		{
			var request = Data.VacationRequests.FirstOrDefault(v => v.Id.ToString() == r.Arg(0));
			if (request == null)
				return "false|Urlaubsantrag " + r.Arg(0) + " nicht gefunden";
			request.Files.Add(Upload(r));
			return "true";
		}

		// Val holds the claim, Val2, Val3, ... one expense each.
		[Command("setEReim")]
		Reply SetReimbursement(Request r)
		{
			var claim = new Reimbursement { Id = NextId(Data.Reimbursements, x => x.Id), Fields = r.Args };
			for (int i = 2; r["Val" + i] != null; i++)
				claim.Expenses.Add(r["Val" + i].Split('|'));
			Data.Reimbursements.Add(claim);
			return Reply.True(claim.Id);
		}

		// (claim id, isPdf, description, isBitmap) with the picture or PDF as file.
		[Command("ccCreateF4R")]
		Reply UploadReimbursementFile(Request r)
		{
			var claim = Data.Reimbursements.FirstOrDefault(x => x.Id.ToString() == r.Arg(0));
			if (claim == null)
				return "false|Erstattung " + r.Arg(0) + " nicht gefunden";
			var file = Upload(r, r.Arg(2), r.Arg(1) == "1");
			claim.Files.Add(file);
			return Reply.True(file.Id);
		}
	}
}
