// Part of the stand-in server (see LorvarelServer.cs): customers (getKunden, setKunden), stored
// travel times and direct debit mandates. Fields are kept as the library sends them
// and answered in the order of the Kunde constructor that LORVARELConnection.GetCustomerData
// hands them to.
using System.Text.Json.Nodes;

namespace Stubs
{
	public sealed partial class Data
	{
		/// <summary>Travel times between an office and its customers (getCustDistMapO).</summary>
		public List<OfficeTravelTime> OfficeTravelTimes { get; set; } = new List<OfficeTravelTime>();
		/// <summary>Travel times between two customers (getCustDistMap).</summary>
		public List<CustomerTravelTime> CustomerTravelTimes { get; set; } = new List<CustomerTravelTime>();
		public List<Mandate> Mandates { get; set; } = new List<Mandate>();
	}

	/// <summary>
	/// The customer's second address. Street, PostalCode, Location, Country, Lat and Lon of
	/// Customer are its work address; a customer without a billing address is billed there.
	/// </summary>
	public sealed class CustomerAddress
	{
		public string Street { get; set; }
		public string Extra { get; set; } = "";
		public string PostalCode { get; set; }
		public string Location { get; set; }
		public string Country { get; set; }
		public decimal? Lat { get; set; }
		public decimal? Lon { get; set; }
		public bool Automatic { get; set; }
	}

	public sealed class CustomerReminder
	{
		public int Id { get; set; }
		public bool Finished { get; set; }
		/// <summary>"yyyy-MM-dd HH:mm:ss"; Title and Note as the library encodes them.</summary>
		public string When { get; set; }
		public string Title { get; set; }
		public string Note { get; set; }
	}

	public sealed partial class Customer
	{
		public string Title { get; set; } = "";
		public string Alias { get; set; } = "";
		public string Company { get; set; } = "";
		public string Creditor { get; set; } = "";
		public bool Deleted { get; set; }
		public string Extra { get; set; } = "";
		public bool WorkAutomatic { get; set; }
		public CustomerAddress Billing { get; set; }
		public decimal TravelCost { get; set; }
		public decimal TravelRefund { get; set; }
		/// <summary>Junior, senior and profi discount, each absolute then relative.</summary>
		public decimal[] Discounts { get; set; } = new decimal[6];
		public string Recruiter { get; set; } = "";
		public DateTime Created { get; set; }
		public string Notes { get; set; } = "";
		public string OrderNotes { get; set; } = "";
		public string InvoiceNotes { get; set; } = "";
		public string MiscNotes { get; set; } = "";
		public List<CustomerReminder> Reminders { get; set; } = new List<CustomerReminder>();
		public string Sms { get; set; } = "";
		public bool Dratavan { get; set; }
		/// <summary>Notes, employee notes, invoice notes, area, duration, tools, tour, package type and its three fees.</summary>
		public string[] DratavanFields { get; set; } = new string[11];
		public int? RepresentingOffice { get; set; }
		public decimal Balance { get; set; }
	}

	public sealed class OfficeTravelTime
	{
		public int Customer { get; set; }
		public int Duration { get; set; }
		public int Distance { get; set; }
		public int BackDuration { get; set; }
		public int BackDistance { get; set; }
		public DateTime Time { get; set; }
	}

	public sealed class CustomerTravelTime
	{
		public int From { get; set; }
		public int To { get; set; }
		public int Duration { get; set; }
		public int Distance { get; set; }
		public DateTime Time { get; set; }
	}

	public sealed class Mandate
	{
		public int Customer { get; set; }
		public string Collector { get; set; }
		public string CreditorId { get; set; }
		public string Payer { get; set; }
		public string CreditInstitute { get; set; }
		public string Bic { get; set; }
		public string Iban { get; set; }
		public DateTime SignTime { get; set; }
	}

	public partial class LorvarelServer
	{
		static object[] AddressFields(string street, string location, string postalCode, string country, string extra, decimal? lat, decimal? lon)
			=> new object[] { street, location, postalCode, country, extra, lat, lon };

		static object[] CustomerFields(Customer c)
		{
			var b = c.Billing;
			return new object[] { c.Id, c.Surname, c.Forename, c.Alias, c.Salutation, c.Title, c.Company, c.Number, c.Creditor, c.Deleted }
				.Concat(AddressFields(c.Street, c.Location, c.PostalCode, c.Country, c.Extra, c.Lat, c.Lon)).Append(c.WorkAutomatic)
				.Concat(b == null ? AddressFields(c.Street, c.Location, c.PostalCode, c.Country, c.Extra, c.Lat, c.Lon) : AddressFields(b.Street, b.Location, b.PostalCode, b.Country, b.Extra, b.Lat, b.Lon))
				.Append(b?.Automatic ?? false)
				.Concat(new object[] { c.TravelCost, c.TravelRefund }).Concat(c.Discounts.Cast<object>())
				.Concat(new object[]
				{
					c.Office, c.Phone, c.Email, c.Recruiter, UnixTime(c.Created), c.Notes, c.OrderNotes, c.InvoiceNotes, c.MiscNotes,
					string.Join("\n", c.Reminders.Select(x => string.Join(",", x.Id, c.Number, x.Finished ? "1" : "0", x.When, x.Title, x.Note))),
					c.Sms, c.Dratavan,
				})
				.Concat(c.DratavanFields).Concat(new object[] { c.RepresentingOffice, "", c.Balance }).ToArray();
		}

		// Val "1" lists every customer; otherwise a customer is listed when each word of Val
		// occurs in its number, names, company, addresses, phones or mails (ignoring case).
		[Command("getKunden")]
		Reply GetCustomers(Request r)
		{
			var words = r["Val"] == "1" ? new string[0] : (r["Val"] ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
			return Reply.List(Data.Customers.Where(c =>
			{
				var text = string.Join(" ", c.Number, c.Forename, c.Surname, c.Alias, c.Company, c.Street, c.PostalCode, c.Location,
					c.Billing?.Street, c.Billing?.PostalCode, c.Billing?.Location, c.Phone, c.Email);
				return words.All(w => text.Contains(w, StringComparison.OrdinalIgnoreCase));
			}), CustomerFields);
		}

		// The 55 fields of LORVARELConnection.SetCustomerData. A negative id creates the customer;
		// the reply then carries its id, number and creditor number. Every reply ends with the new
		// ids of the reminders sent without one, comma-separated in the order they came.
		[Command("setKunden")]
		Reply SetCustomer(Request r)
		{
			var a = r.Args;
			if (a.Length != 55)
				return "false|55 Felder erwartet, " + a.Length + " erhalten";
			int id = int.Parse(a[0]);
			var c = Data.Customers.FirstOrDefault(x => x.Id == id);
			if (id < 0)
			{
				c = new Customer
				{
					Id = NextId(Data.Customers, x => x.Id),
					Number = NextId(Data.Customers, x => int.Parse(x.Number)).ToString(),
					Created = DateTime.Now,
				};
				Data.Customers.Add(c);
			}
			else if (c == null)
				return "false|Kunde " + id + " nicht gefunden";

			c.Salutation = a[1]; c.Surname = a[2]; c.Forename = a[3]; c.Company = a[4];
			c.Billing = new CustomerAddress { Street = a[5], Extra = a[6], Country = a[7], PostalCode = a[8], Location = a[9], Lat = NumberOrNull(a[45]), Lon = NumberOrNull(a[46]), Automatic = a[49] == "1" };
			c.Street = a[10]; c.Extra = a[11]; c.Country = a[12]; c.PostalCode = a[13]; c.Location = a[14]; c.Lat = NumberOrNull(a[47]); c.Lon = NumberOrNull(a[48]); c.WorkAutomatic = a[50] == "1";
			c.TravelCost = Number(a[15]); c.TravelRefund = Number(a[16]);
			c.Discounts = new[] { a[17], a[18], a[51], a[52], a[53], a[54] }.Select(Number).ToArray();
			c.Office = int.Parse(a[19]); c.Phone = a[20]; c.Email = a[21]; c.Recruiter = a[22];
			c.Notes = a[23]; c.OrderNotes = a[24]; c.InvoiceNotes = a[25]; c.MiscNotes = a[26];
			c.Alias = a[27]; c.Creditor = a[28] != "" ? a[28] : c.Number; c.Deleted = a[29] == "1";
			c.Sms = a[31]; c.Dratavan = a[32] == "1"; c.DratavanFields = a[33..44]; c.Title = a[44];

			var created = new List<int>();
			int nextReminder = NextId(Data.Customers.SelectMany(x => x.Reminders), x => x.Id);
			c.Reminders = a[30].Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(line =>
			{
				var t = line.Split(',');
				var reminder = new CustomerReminder { Id = int.Parse(t[0]), Finished = t[2] == "1", When = t[3], Title = t[4], Note = t[5] };
				if (reminder.Id <= 0)
					created.Add(reminder.Id = nextReminder++);
				return reminder;
			}).ToList();

			var ids = string.Join(",", created);
			return id < 0 ? Reply.True(c.Id, c.Number, c.Creditor, ids) : Reply.True(ids);
		}

		static bool Asked(Request r, int customer) => r["Val"] == "all" || r["Val"].Split(',').Contains(customer.ToString());

		// Val: customer ids, comma-separated, or "all".
		[Command("getCustDistMapO")]
		Reply GetOfficeTravelTimes(Request r)
		{
			return Reply.List(Data.OfficeTravelTimes.Where(t => Asked(r, t.Customer)),
				t => new object[] { t.Customer, t.Duration, t.Distance, t.BackDuration, t.BackDistance, t.Time });
		}

		// The pairs whose two customers are both asked for.
		[Command("getCustDistMap")]
		Reply GetCustomerTravelTimes(Request r)
		{
			return Reply.List(Data.CustomerTravelTimes.Where(t => Asked(r, t.From) && Asked(r, t.To)),
				t => new object[] { t.From, t.To, t.Duration, t.Distance, t.Time });
		}

		// Val = {"Customer": n}; the value is the customer's mandate, null when there is none.
		[Command("getDirectDebitMandate")]
		Reply GetDirectDebitMandate(Request r)
		{
			int customer = JsonNode.Parse(r["Val"])["Customer"].GetValue<int>();
			return Reply.Json(Data.Mandates.FirstOrDefault(m => m.Customer == customer));
		}
	}
}
