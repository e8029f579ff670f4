/*
 * Exercises quote handling of LORVARELConnection against a local LorvarelServer: saving, reading
 * back, deleting, loading global templates and sending to the service central, plus Quote's sum
 * arithmetic without any server. Static fixtures supply a two-article list and one customer, and
 * Item and NewQuote build quotes from them. Each server test first signs in through
 * TestServer.Login, which also points the static connection at this instance's server.
 */
using LORVAREL.Core.Connection;
using LORVAREL.Core.Exceptions;
using LORVAREL.Core.Materials;
using LORVAREL.Core.Materials.Customer;
using LORVAREL.Core.Materials.Office;
using LORVAREL.Core.Values;
using LORVAREL.Core.Values.Employee;
using LORVAREL.Core.Values.Office;
using LORVAREL.Core.Values.Tax;
using Stubs;
using Xunit;

namespace LORVAREL.Core.Tests
{
    /// <summary>
    /// Shares the "Server" collection with the session tests, because all of them use the library's
    /// static connection and must not run in parallel.
    /// </summary>
    [Collection("Server")]
    public class QuoteTests : IDisposable
    {
        /// <summary>
        /// Every test instance starts its own server, and Dispose stops it again.
        /// </summary>
        readonly LorvarelServer server = LorvarelServer.Start();
        static readonly ArtikelListe Articles = new ArtikelListe(new[] { Article(101, "Heckenschnitt"), Article(102, "Grünschnittentsorgung") });
        /// <summary>
        /// The customer is known only by its number, and the GetQuotes resolvers below map that
        /// number back to this object.
        /// </summary>
        static readonly IKunde Paulsen = new LORVAREL.Core.Materials.Customer.Customer(null) { Kundennummer = Kundennummer.Parse("10001") };

        public void Dispose() => server.Stop();

        static Artikel Article(int id, string name) => new Artikel(id, "A-" + id, name, name, new IntervallListe<DateTime, Money>(Money.Zero), "Std.", UStKategorie.Voll, true, Tariff.All, ArtikelKategorie.All, 1, false, false);

        /// <summary>
        /// Each item looks up its article in Articles by ID, so only 101 and 102 are valid.
        /// </summary>
        static QuoteTaskItem Item(string index, int article, string name, decimal quantity, decimal price, decimal tax, string notes = "", params QuoteTaskItem[] children)
            => new QuoteTaskItem(false, false, index, Articles.FromArtikelID(article), name, quantity, "Std.", Money.FromDecimal(price), tax, notes, false, children.ToList());

        /// <summary>
        /// Quote number 0 marks an unsaved quote: saving assigns a positive number, and deleting a
        /// quote still at 0 is refused. The last two rates, 0.07 and 0.19, are the reduced and full
        /// tax rates by which the sums group the items.
        /// </summary>
        static Quote NewQuote(params QuoteTaskItem[] items) => new Quote(0, Paulsen, Quote.QuoteType.Quote, new DateTime(2024, 5, 6), 30, items.ToList(), QuoteStatus.Pending, "Anlage A",
            new QuoteAppendingTermList(new List<string> { "Zahlbar in 14 Tagen" }), new List<Tuple<DateTime, string>> { Tuple.Create(new DateTime(2024, 5, 7, 9, 0, 0), "Preis, neu; angepasst") },
            "Chef", "Team", "Plan", "Sehr geehrte Frau Paulsen,", "wir bieten an:", "Ausführung im Juni", 0.07m, 0.19m, null);

        [Fact]
        public async Task SavedQuoteReadsBackWithTheSameItemsAndSums()
        {
            await TestServer.Login(server, "aberg", "Tulpe-42");
            // Names, notes and the later-change entry contain commas and semicolons, which the
            // equality checks below require to survive the round trip.
            var quote = NewQuote(
                Item("1.", 101, "Hecke schneiden, hinten", 4, 45m, 0.19m, "mit Leiter; zwei Mann", Item("1.1.", 102, "Entsorgung", 2, 12.5m, 0.19m)),
                Item("2.", 102, "Laub", 1.5m, 10.03m, 0.07m));
            // The period is stored on the saved quote as its start and end joined by a bar, which
            // the next assertion reads from the server data.
            await LORVARELConnection.SetQuote(quote, false, new Zeitraum(new DateTime(2024, 1, 1), new DateTime(2024, 3, 31)));
            Assert.True(quote.QuoteNumber > 0);
            Assert.Equal("2024-01-01 00:00:00|2024-03-31 00:00:00", server.Data.Quotes.Single(q => !q.Template).Analytics);

            // The resolver returns null for any other customer number, so only quotes of this
            // customer resolve to a customer.
            var back = Assert.Single(await LORVARELConnection.GetQuotes(Articles, k => k == Paulsen.Kundennummer ? Paulsen : null));
            Assert.True(Quote.EqualsValues_exceptNonPrintedValues(quote, back));
            Assert.Equal((quote.Status, quote.TermsOfAgreement.Terms[0], quote.LaterChanges[0], quote.NotesEmployer, quote.NotesPlanning),
                (back.Status, back.TermsOfAgreement.Terms[0], back.LaterChanges[0], back.NotesEmployer, back.NotesPlanning));
            // The child's 25 is not in the full net. Full net is 4 × 45 = 180. Reduced net is 1.5
            // × 10.03 = 15.045, which rounds to 15.05, and its tax is 15.05 × 0.07 ≈ 1.05. Full
            // tax is 180 × 0.19 = 34.20. Gross is 180 + 15.05 + 1.05 + 34.20 = 230.30.
            Assert.Equal((180m, 15.05m, 1.05m, 34.20m, 230.30m), ((decimal)back.NettoSum_full, (decimal)back.NettoSum_reduced, (decimal)back.TaxSum_reduced, (decimal)back.TaxSum_full, (decimal)back.BruttoSum));

            // A true second argument deletes the quote, after which GetQuotes finds nothing.
            await LORVARELConnection.SetQuote(back, true);
            Assert.Empty(await LORVARELConnection.GetQuotes(Articles, k => Paulsen));
        }

        [Fact]
        public async Task GlobalTemplatesComeWithoutCustomerAndWithTheirSubitems()
        {
            await TestServer.Login(server, "aberg", "Tulpe-42");
            // The server data must hold exactly one global template.
            var template = Assert.Single(await LORVARELConnection.GetQuotesGlobalTemplates(Articles));
            Assert.Null(template.Customer);
            var item = Assert.Single(template.Items);
            Assert.Equal((101, "Heckenschnitt", 180m), (item.InternalItem.ID, item.QuoteName, (decimal)item.PriceSum));
            Assert.Equal(("Grünschnittentsorgung", 25m), (item.Children.Single().QuoteName, (decimal)item.Children.Single().PriceSum));
            // Duplicating for a customer builds the salutation from the customer's letter
            // salutation followed by a comma.
            Assert.Equal(Paulsen.AnredeBrief + ",", Quote.Duplicate(template, Paulsen).TextSalutation);
        }

        [Fact]
        public async Task ServiceCentralGetsANewQuoteWithFlatItems()
        {
            await TestServer.Login(server, "aberg", "Tulpe-42");
            var quote = NewQuote(Item("1.", 101, "Hecke", 4, 45m, 0.19m, "Notiz", Item("1.1.", 102, "Entsorgung", 2, 12.5m, 0.19m)));
            // A guest rank is refused with PrivilegeException, while management passes.
            await Assert.ThrowsAsync<PrivilegeException>(() => LORVARELConnection.SetQuoteToServiceCentral(UserRank.Gast, quote));
            await LORVARELConnection.SetQuoteToServiceCentral(UserRank.Geschäftsleitung, quote);

            var item = Assert.Single(Assert.Single(await LORVARELConnection.GetQuotes(Articles, k => Paulsen)).Items);
            // The service central copy is flat: the child item is dropped and the notes are
            // emptied.
            Assert.Equal(("Hecke", "", 0), (item.QuoteName, item.Notes, item.Children.Count));
            // Sent once more, the quote keeps its number and no error is raised.
            var number = quote.QuoteNumber;
            await LORVARELConnection.SetQuoteToServiceCentral(UserRank.Geschäftsleitung, quote);
            Assert.Equal(number, quote.QuoteNumber);
        }

        [Fact]
        public async Task DeletingAQuoteThatWasNeverSavedIsRefused()
            => await Assert.ThrowsAsync<ArgumentException>(() => LORVARELConnection.SetQuote(NewQuote(), true));

        [Fact]
        public void SumsRoundEachTaxGroupAndSkipItemsOfOtherRates()
        {
            var quote = NewQuote(Item("1.", 101, "a", 1, 10.005m, 0.07m), Item("2.", 101, "b", 3, 0.333m, 0.19m), Item("3.", 101, "c", 1, 50m, 0.16m));
            // 10.005 becomes 10.01, so a midpoint rounds away from zero, and 3 × 0.333 = 0.999
            // becomes 1.00. The taxes are 0.70 and 0.19. The 0.16 item matches neither rate and
            // stays out of every sum, including gross: 10.01 + 1.00 + 0.70 + 0.19 = 11.90.
            Assert.Equal((10.01m, 1.00m, 0.70m, 0.19m, 11.90m), ((decimal)quote.NettoSum_reduced, (decimal)quote.NettoSum_full, (decimal)quote.TaxSum_reduced, (decimal)quote.TaxSum_full, (decimal)quote.BruttoSum));
        }
    }
}
