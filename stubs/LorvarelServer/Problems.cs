// Part of the stand-in server (see LorvarelServer.cs): problem reports to the main server:
// errCreTicket opens a ticket, errAddTicLoc adds a position to it, errUploadFile keeps an uploaded
// file. They need a session, not a login: an app reports problems before anyone has signed in.
namespace Stubs
{
	public sealed partial class Data
	{
		public List<ProblemTicket> Problems { get; } = new List<ProblemTicket>();
		public List<ProblemFile> ProblemFiles { get; } = new List<ProblemFile>();
	}

	public sealed class ProblemTicket
	{
		public Guid Id { get; set; }
		public string App { get; set; }
		public string Office { get; set; }
		public int Employee { get; set; }
		public string UserAgent { get; set; }
		public bool GpsEnabled { get; set; }
		public string Log { get; set; }
		/// <summary>JSON, empty when none was sent.</summary>
		public string Errors { get; set; }
		/// <summary>Positions as sent: latitude, longitude, time.</summary>
		public List<string[]> Locations { get; } = new List<string[]>();
	}

	public sealed class ProblemFile
	{
		public string Description { get; set; }
		public string Notes { get; set; }
		public UploadedFile File { get; set; }
	}

	public partial class LorvarelServer
	{
		// Val: app, office, employee, user agent, gps on (1/0), log, errors JSON
		[Command("errCreTicket", Access = Access.Session)]
		Reply CreateProblemTicket(Request r)
		{
			var ticket = new ProblemTicket
			{
				Id = Guid.NewGuid(), App = r.Arg(0), Office = r.Arg(1), Employee = int.TryParse(r.Arg(2), out var employee) ? employee : 0,
				UserAgent = r.Arg(3), GpsEnabled = r.Arg(4) == "1", Log = r.Arg(5), Errors = r.Arg(6),
			};
			Data.Problems.Add(ticket);
			return Reply.True(ticket.Id);
		}

		// Val: ticket, lat, lon, time; true|1 when the ticket exists, true|0 when not
		[Command("errAddTicLoc", Access = Access.Session)]
		Reply AddProblemLocation(Request r)
		{
			var ticket = Data.Problems.FirstOrDefault(t => t.Id.ToString() == r.Arg(0));
			ticket?.Locations.Add(r.Args.Skip(1).ToArray());
			return Reply.True(ticket != null);
		}

		// Val: description, notes; the file part "file"
		[Command("errUploadFile", Access = Access.Session)]
		Reply UploadProblemFile(Request r)
		{
			Data.ProblemFiles.Add(new ProblemFile { Description = r.Arg(0), Notes = r.Arg(1), File = r.File });
			return "true";
		}
	}
}
