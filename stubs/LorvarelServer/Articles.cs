// Part of the stand-in server (see LorvarelServer.cs): the article catalogue.
namespace Stubs
{
	public sealed partial class Article
	{
		/// <summary>Prices by the day they apply from ("yyyy-MM-dd" → price).</summary>
		public SortedDictionary<string, decimal> Prices { get; set; } = new SortedDictionary<string, decimal>();
		public bool GlobalFixed { get; set; }
		public bool TaxDeductible { get; set; }
	}

	public partial class LorvarelServer
	{
		// 14 fields: the owning office, then the 13 of the Artikel constructor. The rows of all
		// offices are sent; LORVARELConnection.GetArticles keeps those of the office asked for and
		// those with an empty owner, articles of every office (the work articles 2, 28 and 57).
		[Command("getArtikel")]
		Reply GetArticles(Request r)
		{
			return Reply.List(Data.Articles, a => new object[]
			{
				a.Office, a.Id, a.Number, a.Name, a.InvoiceName,
				string.Join(";", a.Prices.Select(p => p.Key + "," + Reply.Field(p.Value))),
				a.Unit, a.Vat, a.Service, a.Tariff, a.Category, a.Office, a.GlobalFixed, a.TaxDeductible,
			});
		}
	}
}
