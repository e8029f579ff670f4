// Part of the stand-in server (see LorvarelServer.cs): the data it holds in memory, read at
// start from LorvarelServerData.json. The area files add fields and lists here as their commands need them.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Stubs
{
	public sealed partial class Data
	{
		public List<TaxRate> Taxes { get; set; } = new List<TaxRate>();
		public List<Office> Offices { get; set; } = new List<Office>();
		public List<Employee> Employees { get; set; } = new List<Employee>();
		public List<Article> Articles { get; set; } = new List<Article>();
		public List<Customer> Customers { get; set; } = new List<Customer>();
		/// <summary>Bodies of POST /extern/error on the ticket server, in arrival order.</summary>
		public List<JsonNode> ErrorReports { get; } = new List<JsonNode>();

		public static Data Load(string path)
			=> JsonSerializer.Deserialize<Data>(File.ReadAllText(path), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
	}

	/// <summary>Sales-tax rates from a day on, as fractions (0.19).</summary>
	public sealed class TaxRate
	{
		public string Time { get; set; }
		public decimal Normal { get; set; }
		public decimal Reduced { get; set; }
	}

	public sealed partial class Office
	{
		public int Number { get; set; }
		public string Name { get; set; }
		public string Short { get; set; }
		public string Country { get; set; }
		public string Street { get; set; }
		public string PostalCode { get; set; }
		public string Location { get; set; }
		public decimal Lat { get; set; }
		public decimal Lon { get; set; }
		public string Phone { get; set; }
		public string Weather { get; set; }
		public string Email { get; set; }
	}

	public sealed partial class Employee
	{
		public int Number { get; set; }
		public string Forename { get; set; }
		public string Surname { get; set; }
		public string User { get; set; }
		public string Password { get; set; }
		/// <summary>A UserRank name.</summary>
		public string Rank { get; set; }
		/// <summary>Tariff flags as a number.</summary>
		public int Tariff { get; set; }
		public int Office { get; set; }
		/// <summary>Employee number on the Atlas server; null when the employee has none.</summary>
		public int? Atlas { get; set; }
		public bool AtlasManager { get; set; }
		/// <summary>One 0/1 per AllPrivilegesEnum value, in enum order.</summary>
		public string Priv { get; set; }
		public bool Inactive { get; set; }
	}

	public sealed partial class Article
	{
		public int Id { get; set; }
		/// <summary>The owning office; null for an article of every office (sent as a non-numeric owner).</summary>
		public int? Office { get; set; }
		public string Number { get; set; }
		public string Name { get; set; }
		public string InvoiceName { get; set; }
		public string Unit { get; set; }
		/// <summary>An UStKategorie name.</summary>
		public string Vat { get; set; }
		public bool Service { get; set; }
		public int Tariff { get; set; }
		public int Category { get; set; }
	}

	public sealed partial class Customer
	{
		public int Id { get; set; }
		/// <summary>The Kundennummer as the office writes it.</summary>
		public string Number { get; set; }
		public int Office { get; set; }
		public string Salutation { get; set; }
		public string Forename { get; set; }
		public string Surname { get; set; }
		public bool Business { get; set; }
		public string Street { get; set; }
		public string PostalCode { get; set; }
		public string Location { get; set; }
		public string Country { get; set; }
		public decimal? Lat { get; set; }
		public decimal? Lon { get; set; }
		public string Phone { get; set; }
		public string Email { get; set; }
	}
}
