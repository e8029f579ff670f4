// Part of the stand-in server (see LorvarelServer.cs): employee records for getArbInfo and, for
// the signed-in user, getEigInfo.
namespace Stubs
{
	public sealed partial class Employee
	{
		/// <summary>BenutzerRechte as a number.</summary>
		public int Rights { get; set; }
		public string JobTitle { get; set; }
		public DateTime? Birthday { get; set; }
		/// <summary>Wage entries "id,yyyy-MM-dd,hourly,fixed,minimum" separated by ';'.</summary>
		public string Wages { get; set; }
		public string Street { get; set; }
		public string PostalCode { get; set; }
		public string Location { get; set; }
		public string Country { get; set; }
		public bool ShareAddress { get; set; }
		public string Phone { get; set; }
		public string Phone2 { get; set; }
		public string Mobile { get; set; }
		public string MobileSms { get; set; }
		public string Email { get; set; }
		public string Email2 { get; set; }
		public string EmailParents { get; set; }
		/// <summary>Points per calendar week, separated by spaces.</summary>
		public string Points { get; set; }
		public DateTime? Start { get; set; }
		public string Etin { get; set; }
		/// <summary>A Beschäftigungsform database string (kurz, gering, tz, vz, ...).</summary>
		public string Employment { get; set; } = "kurz";
		public string Status { get; set; }
		public string Iban { get; set; }
		public string Bic { get; set; }
		public string Bank { get; set; }
		public string AccountHolder { get; set; }
		public string RvNumber { get; set; }
		public DateTime? RvExempt { get; set; }
		public string TaxId { get; set; }
		public decimal TaxRate { get; set; }
		public string KvNumber { get; set; }
		public string KvName { get; set; }
		public bool KvPrivate { get; set; }
		public string TaxClass { get; set; } = "I";
		public int Children { get; set; }
		/// <summary>Herr, Frau or empty.</summary>
		public string Salutation { get; set; }
	}

	public partial class LorvarelServer
	{
		// 46 fields in the order of the Mitarbeiter constructor; the two fields after the
		// address are not read by the library and stay empty.
		static object[] EmployeeFields(Employee e) => new object[]
		{
			e.Number, e.Forename, e.Surname, e.Number, e.Inactive, e.Rank, e.Rights, e.JobTitle, UnixTime(e.Birthday), e.Wages,
			e.Office, e.Street, e.PostalCode + " " + e.Location, e.Country, "", "", e.ShareAddress,
			e.Phone, e.Phone2, e.Mobile, e.MobileSms, e.Email, e.Email2, e.EmailParents,
			e.Points, UnixTime(e.Start), e.Etin, e.Employment, e.Tariff, e.Status, e.Iban, e.Bic, e.Bank, e.AccountHolder,
			e.RvNumber, DbDate(e.RvExempt), e.TaxId, e.TaxRate, e.KvNumber, e.KvName, e.KvPrivate, e.TaxClass,
			e.Children, e.User, e.Salutation, e.Atlas,
		};

		[Command("getArbInfo")]
		Reply GetEmployees(Request r) => Reply.List(Data.Employees, EmployeeFields);

		[Command("getEigInfo")]
		Reply GetOwnEmployeeRecord(Request r) => Reply.List(new[] { r.User }, EmployeeFields);
	}
}
