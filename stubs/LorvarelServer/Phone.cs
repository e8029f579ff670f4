// Part of the stand-in server (see LorvarelServer.cs): call log, calls and SMS.
// sipCall stands in for placing a call through Sipgate: it logs the call as an outgoing one of the
// caller's office, to the target in its international form; setCallogE edits priority, follow-up
// and notes of a logged call; getCallogE gives the office's log in the 15 fields
// LORVARELConnection.GetCallLog reads (the SipgateCall constructor's order, with the time of the
// last edit before the note links). setSndS keeps each SMS part as sent.
namespace Stubs
{
	public sealed partial class Data
	{
		public List<LoggedCall> Calls { get; set; } = new List<LoggedCall>();
		public List<SmsPart> Sms { get; set; } = new List<SmsPart>();
	}

	public sealed class LoggedCall
	{
		public int Id { get; set; }
		public int Office { get; set; }
		public string From { get; set; }
		public string To { get; set; }
		/// <summary>The user name of the employee on the line ("voicemail" for the mailbox).</summary>
		public string User { get; set; }
		/// <summary>IN or OUT.</summary>
		public string Direction { get; set; }
		public DateTime Time { get; set; }
		public DateTime? Answered { get; set; }
		public DateTime? HungUp { get; set; }
		/// <summary>A HangupCause name.</summary>
		public string Cause { get; set; } = "none";
		public int Priority { get; set; }
		public string FollowUp { get; set; } = "";
		public string Notes { get; set; } = "";
		public DateTime LastEdit { get; set; }
		/// <summary>JSON, empty when the call has none.</summary>
		public string NoteLinks { get; set; } = "";
		/// <summary>The device that placed an outgoing call (sipCall), if given.</summary>
		public string Device { get; set; }
	}

	/// <summary>One part of an SMS as setSndS sends it: at most 160 characters, its send time and the numbers.</summary>
	public sealed class SmsPart
	{
		public int Sender { get; set; }
		public string Text { get; set; }
		public string SendAt { get; set; }
		public string[] Numbers { get; set; }
	}

	public partial class LorvarelServer
	{
		// Val: [lastcheck, max]; calls edited at or after lastcheck, at most max of them.
		[Command("getCallogE")]
		Reply GetCallLog(Request r)
		{
			var office = r.User.Office;
			var since = r.Arg(0) is { Length: > 0 } s ? ParseDate(s) : DateTime.MinValue;
			var max = r.Arg(1) is { Length: > 0 } m ? int.Parse(m) : int.MaxValue;
			return Reply.List(Data.Calls.Where(c => c.Office == office && c.LastEdit >= since).OrderBy(c => c.LastEdit).Take(max), c => new object[]
			{
				c.Id, c.Office, c.From, c.To, c.User, c.Direction, c.Time, c.Answered, c.HungUp, c.Cause,
				c.Priority, c.FollowUp, c.Notes, c.LastEdit, c.NoteLinks,
			});
		}

		// Val: id, priority, follow-up, notes
		[Command("setCallogE")]
		Reply SetCall(Request r)
		{
			var office = r.User.Office;
			var call = Data.Calls.FirstOrDefault(c => c.Id.ToString() == r.Arg(0) && c.Office == office);
			if (call == null)
				return "false|Anruf nicht gefunden";
			call.Priority = int.Parse(r.Arg(1));
			call.FollowUp = r.Arg(2);
			call.Notes = r.Arg(3);
			call.LastEdit = DateTime.Now;
			return Reply.True(call.Id);
		}

		// Val: call|target|voip|device|source
		[Command("sipCall")]
		Reply PlaceCall(Request r)
		{
			var user = r.User;
			if (r.Arg(0) != "call" || string.IsNullOrWhiteSpace(r.Arg(1)))
				return "false|Kein Ziel";
			var now = DateTime.Now;
			var call = new LoggedCall
			{
				Id = NextId(Data.Calls, c => c.Id), Office = user.Office, From = r.Arg(4) ?? "", To = InternationalNumber(r.Arg(1)),
				User = user.User, Direction = "OUT", Time = now, LastEdit = now, Device = r.Arg(3),
			};
			Data.Calls.Add(call);
			return Reply.True(call.Id);
		}

		// A number as the server keeps those of its calls: digits only, international without "+" or
		// "00", the "0" of a German one replaced by 49 ("040 8899001" gives "49408899001").
		static string InternationalNumber(string number)
		{
			var digits = new string(number.Where(char.IsDigit).ToArray());
			return digits.StartsWith("00") ? digits[2..] : digits.StartsWith('0') ? "49" + digits[1..] : digits;
		}

		// Val1: the text, Val2: send time|numbers (comma-separated)
		[Command("setSndS")]
		Reply SendSms(Request r)
		{
			var sender = r.User.Number;
			var when = (r["Val2"] ?? "").Split('|');
			if (string.IsNullOrEmpty(r["Val1"]) || when.Length < 2 || when[1].Length == 0)
				return "false|Keine Nachricht oder kein Empfänger";
			if (r["Val1"].Length > 160)
				return "false|Nachricht zu lang";
			Data.Sms.Add(new SmsPart { Sender = sender, Text = r["Val1"], SendAt = when[0], Numbers = when[1].Split(',') });
			return Reply.True(Data.Sms.Count);
		}
	}
}
