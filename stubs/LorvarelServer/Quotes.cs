// Part of the stand-in server (see LorvarelServer.cs): quotes.
// setQ stores a quote as a row and its items as rows of their own, the way the library sends them
// (LORVARELConnection.SetQuote / SerializeQuoteItem: 13 fields an item; "Sins" from
// SetQuoteToServiceCentral: 10 fields, no notes, link or parent). getQ gives them back in the layout
// ParseQuote / ParseQuoteTaskItem read: items as text, splitter, index, article, name, quantity, unit,
// single price, tax factor, notes, link, parent place, quote number (the price sum is not kept; the
// library computes it). Global templates (getQ with 1) come from the data file.

namespace Stubs
{
	public sealed partial class Data
	{
		public List<SavedQuote> Quotes { get; set; } = new List<SavedQuote>();
	}

	public sealed class SavedQuote
	{
		public int Number { get; set; }
		public int Office { get; set; }
		/// <summary>A global template (getQ with 1); it belongs to no customer.</summary>
		public bool Template { get; set; }
		/// <summary>The Kundennummer.</summary>
		public string Customer { get; set; }
		public string Date { get; set; }
		public int ValidDays { get; set; }
		public List<SavedQuoteItem> Items { get; set; } = new List<SavedQuoteItem>();
		/// <summary>A QuoteStatus name.</summary>
		public string Status { get; set; }
		public string Appendings { get; set; }
		/// <summary>JSON {"terms":[...]}, or empty.</summary>
		public string Terms { get; set; }
		/// <summary>Date and encoded text pairs, comma-separated.</summary>
		public string LaterChanges { get; set; }
		public string NotesEmployer { get; set; }
		public string NotesEmployee { get; set; }
		public string NotesPlanning { get; set; }
		public string TextSalutation { get; set; }
		public string TextFirstLine { get; set; }
		public string TextPlanningExecution { get; set; }
		public decimal TaxReduced { get; set; }
		public decimal TaxFull { get; set; }
		/// <summary>The package (assignment) the quote is used in.</summary>
		public int? Package { get; set; }
		/// <summary>The field lytics of the last save (analysis interval, start|end), if any.</summary>
		public string Analytics { get; set; }
	}

	/// <summary>One item; texts stay in the library's encoding (&amp;comma; and the like).</summary>
	public sealed class SavedQuoteItem
	{
		public string Index { get; set; }
		public int? Article { get; set; }
		public string Name { get; set; }
		public decimal Quantity { get; set; }
		public string Unit { get; set; }
		public decimal Price { get; set; }
		public decimal TaxFactor { get; set; }
		public bool IsText { get; set; }
		public bool IsSplitter { get; set; }
		public string Notes { get; set; } = "";
		public bool LinkToChildrenSum { get; set; }
		/// <summary>1-based place of the parent item in the quote's item list, 0 at top level.</summary>
		public int Parent { get; set; }
	}

	public partial class LorvarelServer
	{
		[Command("getQ")]
		Reply GetQuotes(Request r)
		{
			bool templates = r.Arg(0) == "1";
			int office = r.User.Office;
			return Reply.List(Data.Quotes.Where(q => templates ? q.Template : !q.Template && q.Office == office), q => new object[]
			{
				q.Number, q.Customer, q.Date, q.ValidDays,
				string.Join(",", q.Items.SelectMany(x => new object[] { x.IsText, x.IsSplitter, x.Index, x.Article, x.Name, x.Quantity, x.Unit, x.Price, x.TaxFactor, x.Notes, x.LinkToChildrenSum, x.Parent, q.Number }.Select(Reply.Field))),
				q.Status, q.Appendings, q.Terms, q.LaterChanges, q.NotesEmployer, q.NotesEmployee, q.NotesPlanning,
				q.TextSalutation, q.TextFirstLine, q.TextPlanningExecution, q.TaxReduced, q.TaxFull, q.Package,
			});
		}

		// Val: ins|del|Sins, number, customer, date, valid days, items, status, appendings, terms,
		// later changes, 3 notes, 3 texts, reduced and full tax factor, net and gross sum. The reply is
		// the bare quote number.
		[Command("setQ")]
		Reply SetQuote(Request r)
		{
			var a = r.Args;
			var office = r.User.Office;
			int number = int.Parse(a[1]);
			var stored = Data.Quotes.FirstOrDefault(q => q.Number == number && !q.Template && q.Office == office);
			if (a[0] == "del")
			{
				if (stored == null)
					return "false|Angebot nicht gefunden";
				Data.Quotes.Remove(stored);
				return number.ToString();
			}

			int width = a[0] == "Sins" ? 10 : 13;
			var fields = a[5].Length == 0 ? new string[0] : a[5].Split(',');
			if (fields.Length % width != 0)
				return "false|Positionen unvollständig";
			var items = fields.Chunk(width).Select(f => new SavedQuoteItem
			{
				Index = f[0], Article = int.TryParse(f[1], out var article) ? article : null, Name = f[2],
				Quantity = Number(f[3]), Unit = f[4],
				Price = Number(f[5]),
				TaxFactor = Number(f[6]),
				IsText = f[8] == "1", IsSplitter = f[9] == "1",
				Notes = width == 13 ? f[10] : "", LinkToChildrenSum = width == 13 && f[11] == "1", Parent = width == 13 ? int.Parse(f[12]) : 0,
			}).ToList();

			if (stored == null)
			{
				number = NextId(Data.Quotes, q => q.Number);
				stored = new SavedQuote { Number = number, Office = office };
				Data.Quotes.Add(stored);
			}
			stored.Customer = a[2];
			stored.Date = a[3];
			stored.ValidDays = int.Parse(a[4]);
			stored.Items = items;
			stored.Status = a[6];
			stored.Appendings = a[7];
			stored.Terms = a[8];
			stored.LaterChanges = a[9];
			(stored.NotesEmployer, stored.NotesEmployee, stored.NotesPlanning) = (a[10], a[11], a[12]);
			(stored.TextSalutation, stored.TextFirstLine, stored.TextPlanningExecution) = (a[13], a[14], a[15]);
			stored.TaxReduced = Number(a[16]);
			stored.TaxFull = Number(a[17]);
			stored.Analytics = r["lytics"];
			return number.ToString();
		}
	}
}
