/*
 * Tests master data against a TestServer that each test logs into. They cover office lookups,
 * extended office data and contract areas, mail to the executive, and customer creation, search
 * and change. They also cover employee and article loading, travel times and mandates, and then
 * purely local price rules for work items, customer discounts, extra items and interval lists.
 * Server-backed tests call the static LORVARELConnection after Login, then read back through
 * further calls or straight from test.Server.Data. The class is in the "Server" collection, so
 * xUnit never runs it in parallel with the other server tests.
 */
using LORVAREL.Core.Connection;
using LORVAREL.Core.Exceptions;
using LORVAREL.Core.Materials;
using LORVAREL.Core.Materials.Assignments;
using LORVAREL.Core.Materials.Customer;
using LORVAREL.Core.Materials.Employee;
using LORVAREL.Core.Materials.Office;
using LORVAREL.Core.Materials.Phone;
using LORVAREL.Core.Values;
using LORVAREL.Core.Values.Address;
using LORVAREL.Core.Values.Employee;
using LORVAREL.Core.Values.Office;
using LORVAREL.Core.Values.Tax;
using Xunit;
using static LORVAREL.Core.Materials.Office.Posten;

namespace LORVAREL.Core.Tests
{
    // Offices, customers, employees and articles through the stand-in.
    [Collection("Server")]
    public class MasterDataTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with its own server,
        /// disposed again by Dispose.
        /// </summary>
        readonly TestServer test = new TestServer();

        public void Dispose() => test.Dispose();

        /// <summary>
        /// Shorthand so expected amounts read as plain decimals; the asserts compare Money values
        /// for equality.
        /// </summary>
        static Money M(decimal value) => Money.FromDecimal(value);

        [Fact]
        public async Task OfficesAreFoundByShortNameNumberAndManager()
        {
            await test.Login("aberg", "Tulpe-42");
            var offices = new Standortliste(await LORVARELConnection.GetOffices());

            // Lookups by short name are exact: "H" is no prefix match for "HB" and gives null
            // instead of throwing.
            var bremen = offices.StandortVonKürzel("HB");
            Assert.Null(offices.StandortVonKürzel("H"));
            // Office number 2 is flagged Inactive yet GetOffices and the short-name lookup still
            // return it.
            Assert.Equal((2, "Obernstraße 12", "28195 Bremen", "Mira Sander", "0421 765430", true), (bremen.Standortnummer, bremen.Adresse.Straße, bremen.Adresse.PLZOrt, bremen.LeiterName, bremen.Telefon1, bremen.Inactive));
            Assert.Equal(("LORVAREL Nord GmbH", "hamburg@lorvarel.test"), (offices.StandortVonNummer(1).Firmenname, offices.StandortVonNummer(1).Email));
            // The manager lookup takes only the surname and yields the very instance found by
            // short name.
            Assert.Same(bremen, offices.StandortVonLeiter("Sander"));
            // An unknown office number gives null.
            Assert.Null(offices.StandortVonNummer(3));
        }

        [Fact]
        public async Task ExtendedOfficeAndContractAreasFollowTheFilters()
        {
            await test.Login("jkrueger", "Hecke#7");
            // With true only the logged-in user's own office, number 2, comes back; with false
            // both offices are returned.
            var own = Assert.Single(await LORVARELConnection.GetExtendedOffice(true));
            Assert.Equal((2, "DE89370400440532013000", "COBADEFFXXX", true, 30, "Amtsgericht Bremen"), (own.Standortnummer, own.Kontodaten.IBAN, own.Kontodaten.BIC, own.Kleinunternehmer, own.DefaultDueDays, own.Amtsgericht));
            Assert.Equal(2, (await LORVARELConnection.GetExtendedOffice(false)).Length);
            // The header image is that of the user's office, which sits at index 1 of the server's
            // office list.
            Assert.Equal(test.Server.Data.Offices[1].HeaderImage, await LORVARELConnection.GetOfficeHeaderImage());

            // The result maps office numbers to their area polygons: office 2 has a triangle of
            // three GPS corners, office 1 an area of four.
            var areas = await LORVARELConnection.GetContractArea(false, false);
            Assert.Equal(new[] { new GPSTuple(53.15, 8.70), new GPSTuple(53.15, 8.95), new GPSTuple(53.00, 8.95) }, areas[2]);
            Assert.Equal(4, areas[1].Count);
            // Each flag set alone narrows the map to one office: the second flag to office 1, the
            // first to office 2.
            Assert.Equal(new[] { 1 }, (await LORVARELConnection.GetContractArea(false, true)).Keys);
            Assert.Equal(new[] { 2 }, (await LORVARELConnection.GetContractArea(true, false)).Keys);
        }

        [Fact]
        public async Task MailToTheExecutiveReachesTheServer()
        {
            await test.Login("jkrueger", "Hecke#7");
            // The server stores the mail with sender 27 and office 2 taken from the login, not
            // passed by the caller.
            await LORVARELConnection.ContactExecutive("Urlaub", "Bitte um Rückruf.");

            var mail = Assert.Single(test.Server.Data.OfficeMails);
            Assert.Equal((27, 2, "Urlaub", "Bitte um Rückruf."), (mail.From, mail.Office, mail.Subject, mail.Message));
        }

        /// <summary>
        /// Builds an unsaved customer: ID -1 marks it as new. The work address carries GPS and is
        /// not automatic, while the billing address has no GPS and is marked automatic. Discounts
        /// differ by tariff: junior is 5 plus 10 %, senior 5 %, profi a flat 2. The single reminder
        /// starts with ID 0 and no customer number.
        /// </summary>
        static Kunde NewCustomer(Standort office) => new Kunde(-1, new NameTuple("Max", "Mustermann", AnredeEnum.Herr, "Dr."), "Maxi", "",
            null, "", false,
            new AdresseGPS(Adresse.FromStringsStreetLocationPostalCodeCountryExtra("Gartenweg 3", "Hamburg", "22111", "DE", "Hinterhaus"), new GPSTuple(53.55, 10.08)), false,
            new AdresseGPS(Adresse.FromStringsStreetLocationPostalCodeCountry("Postfach 12", "Hamburg", "20001", "DE"), null), true,
            M(12.5m), M(8m), Rabattwert.GibRabattwert(M(5m), 0.1m), Rabattwert.GibRabattwert(0.05m), Rabattwert.GibRabattwert(M(2m)),
            office, TelefonNotizCollection.Parse("0170 1234567:mobil"), EMailNotizCollection.Parse("max@muster.test"),
            "Flyer", DateTime.Today, "Hund im Garten", "", "", "",
            new[] { new SimpleCustomerReminder(0, null, false, new DateTime(2025, 5, 1, 9, 0, 0), "Rückruf", "Angebot") },
            null, false, new CustomerDRATAVANExtension("", "", "", 0, 0, "", null, null), null);

        [Fact]
        public async Task CustomerIsCreatedFoundBySearchAndChanged()
        {
            var login = await test.Login("aberg", "Tulpe-42");
            var offices = await LORVARELConnection.GetOffices();
            var kunde = NewCustomer(offices[0]);

            // Saving a new customer fills ID, customer number and creditor number on the passed
            // object; here the server gives 5003 and 20002.
            await LORVARELConnection.SetCustomerData(kunde);
            Assert.Equal((5003, "20002", "20002"), (kunde.ID, kunde.Kundennummer.AlsString(), kunde.Kreditorennummer));
            // The reminder gets its server ID, 1, on the same object.
            Assert.Equal(1, kunde.Wiedervorlagen[0].ID);

            // The lowercase words match name and street of the one customer, so several words are
            // matched across fields. Passing the offices makes Standort resolve to the same
            // instance.
            var found = (Kunde)Assert.Single(await LORVARELConnection.GetCustomerData("mustermann gartenweg", login.Rank, offices));
            Assert.Equal((5003, "Dr.", AnredeEnum.Herr, "Maxi", offices[0]), (found.ID, found.Name.Title, found.Name.Style, found.Alias, found.Standort));
            // The GPS addresses and both automatic flags survive the round trip unchanged.
            Assert.Equal((kunde.Arbeitsadresse_GPS, kunde.Rechnungsadresse_GPS, false, true), (found.Arbeitsadresse_GPS, found.Rechnungsadresse_GPS, found.Arbeitsadresse_isAutomatic, found.Rechnungsadresse_isAutomatic));
            Assert.Equal((M(12.5m), M(8m), kunde.Juniorrabatt, kunde.Seniorrabatt, kunde.Profirabatt), (found.DefaultAnfahrtskosten, found.DefaultAnfahrtserstattung_MA, found.Juniorrabatt, found.Seniorrabatt, found.Profirabatt));
            // KundeSeit is compared by date only; the phone list comes back in the same database
            // text.
            Assert.Equal(("Flyer", "Hund im Garten", DateTime.Today, "0170 1234567:mobil"), (found.AngeworbenVon, found.Notizen, found.KundeSeit.Date, found.Telefon.ToDatenbankString()));
            // The loaded reminder now carries the customer's number.
            Assert.Equal((1, "Rückruf", kunde.Kundennummer), (found.Wiedervorlagen[0].ID, found.Wiedervorlagen[0].Title, found.Wiedervorlagen[0].Customer));
            var bills = new Kundenabrechnungsliste();
            // Only order 1 carries this customer's number 20002, so it alone is attached, and
            // order 2 for number 100 is left out. The bill list is bound to the same customer.
            found.KundenInfoErweitern(bills, new ErledigterAuftragListe { AssignmentTypeTests.Order(1, "20002", Auftragsstatus.Gesendet), AssignmentTypeTests.Order(2, "100", Auftragsstatus.Gesendet) });
            Assert.Same(found, bills.Kunde);
            Assert.Equal(1, Assert.Single(found.Aufträge).Auftragsnummer);

            // Changes go through a copy built from the loaded customer; the new reminder's ID -1
            // marks it for insertion.
            var change = new Customer(found) { Notizen = "Hund ist weg" };
            change.Wiedervorlagen.Add(new SimpleCustomerReminder(-1, change.Kundennummer, false, new DateTime(2025, 6, 1), "Pflege", ""));
            await LORVARELConnection.SetCustomerData(change);
            // The server numbers reminders in sequence, so the second gets 2.
            Assert.Equal(2, change.Wiedervorlagen[1].ID);

            // Searching by the customer number finds the changed record with the same ID and both
            // reminders.
            var changed = Assert.Single(await LORVARELConnection.GetCustomerData("20002", login.Rank, offices));
            Assert.Equal(("Hund ist weg", 5003, 2), (changed.Notizen, changed.ID, changed.Wiedervorlagen.Count));
            // A blank search term returns every customer on the server, three here.
            Assert.Equal(3, (await LORVARELConnection.GetCustomerData(" ", login.Rank, offices)).Length);
        }

        [Fact]
        public async Task CustomersNeedARepresentativeAndListsFilterByName()
        {
            var login = await test.Login("msander", "Rasen99");
            // Rank Gartenpfleger may not load customers and gets PrivilegeException.
            await Assert.ThrowsAsync<PrivilegeException>(() => LORVARELConnection.GetCustomerData("", UserRank.Gartenpfleger));

            // Loaded without the office array, so no customer has a resolved Standort.
            var list = new Kundenliste(await LORVARELConnection.GetCustomerData("", login.Rank));
            // The string indexer takes regular expressions and returns a matching customer; "^Hel"
            // matches a forename.
            Assert.Equal("Helga", list["^Hel"].Vorname);
            // With several patterns one match is enough: "nobody" matches nothing, while "GmbH$"
            // matches a surname ending.
            Assert.Equal("Weserhof GmbH", list["nobody", "GmbH$"].Nachname);
            // Anchors hold: "^elga" does not match inside a forename, so the result is null.
            Assert.Null(list["^elga"]);
            // Without offices at load time, the Standort stays null.
            Assert.Null(((Kunde)list[1]).Standort);
            // Without aliases customers sort by "surname, forename (number)".
            var zoe = new KundeEinfach(Kundennummer.Parse("10001"), "Zoe", "Berg", "", "", "", "");
            var anna = new KundeEinfach(Kundennummer.Parse("10002"), "Anna", "Berg", "", "", "", "");
            // Both have the same surname, so the forename decides, and the one with A sorts first
            // despite its higher number 10002.
            Assert.True(new KundeEinfach.KundenAliasComparer().Compare(anna, zoe) < 0);
        }

        [Fact]
        public async Task TravelTimesAndMandatesComeFromTheServer()
        {
            await test.Login("aberg", "Tulpe-42");

            // The single-ID call gives the trip between office and customer 5001: 18 duration and
            // 9 distance one way, 21 and 10 the other.
            var office = (await LORVARELConnection.GetTravelTimeToCustomer(5001)).Matrix;
            Assert.Equal((18d, 9d, 21d, 10d), (office.AB_duration, office.AB_distance, office.BA_duration, office.BA_distance));
            // Without a stored matrix for customer 5002 the call yields null, not an empty matrix.
            Assert.Null(await LORVARELConnection.GetTravelTimeToCustomer(5002));
            // Between two customers the values are the same both ways: 95 and 120.
            var between = (await LORVARELConnection.GetTravelTimeToCustomer(5002, 5001)).Matrix;
            Assert.Equal((95d, 120d, 95d, 120d), (between.AB_duration, between.AB_distance, between.BA_duration, between.BA_distance));
            // Exactly one customer-to-customer pair is stored.
            Assert.Single(await LORVARELConnection.GetTravelTimeBetweenCustomers());

            // The mandate comes back as JSON; a customer without one gives a JSON value whose
            // IsNull is true, not a .NET null.
            Assert.Equal("DE75512108001245126199", (await LORVARELConnection.GetDirectDebitMandate(5001))["iban"].String);
            Assert.True((await LORVARELConnection.GetDirectDebitMandate(5002)).IsNull);
        }

        [Fact]
        public async Task OwnUserDataReadsEveryFieldAfterTheAddress()
        {
            await test.Login("jkrueger", "Hecke#7");
            var office = (await LORVARELConnection.GetOffices())[1];

            // The record binds Standort to the passed office instance.
            var me = await LORVARELConnection.GetExtendedUserData(office);
            Assert.Equal(("Jonas Krüger", UserRank.Gartenpfleger, "28205 Bremen", office), (me.Name, me.Rang, me.Wohnadresse.PLZOrt, me.Standort));
            // The asserts cover the fields after the address: contact data, employment form and
            // tariff.
            Assert.Equal(("0160 1112233", "j.krueger@mail.test", Beschäftigungsform.Geringfügig, Tariff.Junior), (me.Mobil, me.EMail, me.Beschäftigungsform, me.Abrechnungstarif));
            // Then the user name, salutation, Atlas ID 127 and start of work.
            Assert.Equal(("jkrueger", AnredeEnum.Herr, 127, new DateTime(2023, 5, 1)), (me.Benutzername, me.Anrede, me.AtlasID, me.Arbeitsbeginn));
        }

        [Fact]
        public async Task EmployeesAreLoadedWithTheirOfficeFromSG_LLOn()
        {
            var login = await test.Login("aberg", "Tulpe-42");
            // Asking for employees with rank Repräsentant is refused with PrivilegeException.
            await Assert.ThrowsAsync<PrivilegeException>(() => LORVARELConnection.GetEmployeeData(UserRank.Repräsentant));

            var offices = await LORVARELConnection.GetOffices();
            // With the offices passed in, each employee's Standort resolves to one of those
            // instances.
            var berg = (Mitarbeiter)(await LORVARELConnection.GetEmployeeData(login.Rank, offices)).Single(x => x.Name == "Anna Berg");
            // The salutation is a value whose Nominative form gives the German word.
            Assert.Equal((offices[0], Steuerklasse.III, 2, "Frau", 112), (berg.Standort, berg.Steuerklasse, berg.ChildCount, berg.Anrede.Nominative(), berg.AtlasID));
            // The employee has a single salary-class period with a fixed salary of 4200.
            Assert.Equal(M(4200m), berg.LohnklassenZeiträume.Single().Value.Fixgehalt);
            // The loaded employee can be made manager of the office.
            Assert.True(offices[0].LeiterZuweisen(berg));
        }

        [Fact]
        public async Task ArticlesOfOneOfficeWithPricesByDate()
        {
            await test.Login("aberg", "Tulpe-42");
            var articles = await LORVARELConnection.GetArticles(1);

            // Office 1 sees articles 2, 28, 57, 101 and 102. Articles 2, 28 and 57 are shared with
            // office 2, but 201 belongs only to office 2, so looking it up here gives null.
            Assert.Equal(new[] { 2, 28, 57, 101, 102 }, articles.aArtikel.Select(x => x.ID).OrderBy(x => x));
            Assert.Null(articles.FromArtikelID(201));
            Assert.Equal(new[] { 2, 28, 57, 201 }, (await LORVARELConnection.GetArticles(2)).aArtikel.Select(x => x.ID).OrderBy(x => x));
            var hedge = articles.FromArtikelID(101);
            // Prices are held per start date. Late on the evening before the change the older 42
            // applies, and from the change 45. Before the first date the list's default Money.Zero
            // applies.
            Assert.Equal((M(42m), M(45m), Money.Zero), (hedge.EinzelpreisFromDate(new DateTime(2024, 2, 29, 23, 0, 0)), hedge.EinzelpreisFromDate(new DateTime(2024, 3, 1)), hedge.EinzelpreisFromDate(new DateTime(2022, 12, 31))));
            // Junior defaults to article 2 and Profi to 57, which is also Profi's hourly-rate
            // article.
            Assert.Equal((2, 57, 57), (articles.DefaultArtikel(Tariff.Junior).ID, articles.DefaultArtikel(Tariff.Profi).ID, articles.StandardArtikelFürStundenPreis(Tariff.Profi).ID));
            // Tariff.All is no single tariff and is refused.
            Assert.Throws<ArgumentException>(() => articles.StandardArtikelFürStundenPreis(Tariff.All));
        }

        /// <summary>
        /// Local article 101 costs 40 per hour from the first key and 45 from the second, with
        /// Money.Zero before both; it is in the full tax category and tariff All.
        /// </summary>
        static Artikel Hedge() => new Artikel(101, "A-100", "Heckenschnitt", "Heckenschnitt je Stunde",
            new IntervallListe<DateTime, Money>(Money.Zero, new Dictionary<DateTime, Money> { [new DateTime(2023, 1, 1)] = M(40m), [new DateTime(2024, 3, 1)] = M(45m) }),
            "Std.", UStKategorie.Voll, true, Tariff.All, ArtikelKategorie.Mitarbeiter, 1, false, false);

        [Fact]
        public void WorkItemRoundsToQuarterHoursAndAddsAdjustmentsOnTheBasePrice()
        {
            // 80 minutes minus 19 free minutes leaves 61, rounded up to the next quarter hour, 75,
            // so Anzahl is 1.25. On that date the price is 40, giving 1.25 × 40 = 50.
            var item = new Arbeitsposten(Hedge(), new DateTime(2024, 2, 10), 80) { Freiminuten = 19 };
            Assert.Equal((61, 75, 1.25m, M(50m)), (item.EffektiveMinuten, item.MinutenRundung, item.Anzahl, item.Gesamtpreis));

            // An adjustment holds a fixed part and a fraction of the base price: this one adds 5
            // plus a quarter of it.
            item.PreisAjustments.Nachtzuschalg = new PostenPreisAdjustment(M(5m), 0.25m);
            // The asserted unit price 15 equals 40 + 5 + 10 − 40, so the customer fraction of
            // -0.9995 takes the whole base off. The total is 1.25 × 15 = 18.75.
            item.PreisAjustments[Arbeitsposten.ArbeitspostenPreisAdjustments.AdjustmentType.Customer] = new PostenPreisAdjustment(Money.Zero, -0.9995m);
            Assert.Equal((M(15m), M(18.75m)), (item.Einzelpreis, item.Gesamtpreis));

            // Moving the price date to the change switches the base to 45: 45 + 5 + 11.25 − 45 =
            // 16.25.
            item.Preisbestimmungszeit = new DateTime(2024, 3, 1);
            // Ten minutes are fewer than the 19 free minutes; effective minutes stop at 0 rather
            // than going negative, so Anzahl is 0.
            item.Minuten = 10;
            Assert.Equal((0, 0m, M(16.25m)), (item.EffektiveMinuten, item.Anzahl, item.Einzelpreis));
            // The unknown extra-item article cannot back a work item.
            Assert.Throws<ArgumentException>(() => new Arbeitsposten(Artikel.UnknownZusatzPosten, DateTime.Today, 60));
        }

        [Fact]
        public void CustomerDiscountBecomesANegativeAdjustmentPerTariff()
        {
            var kunde = NewCustomer(null);
            // The customer's junior discount becomes the item's customer adjustment; the whole
            // adjustment set is replaced.
            var item = new Arbeitsposten(Hedge(), new DateTime(2024, 5, 2), 60) { PreisAjustments = kunde.GetPriceAdjustments(Tariff.Junior) };

            // Base 45 on that date, minus the fixed 5, minus 10 % of 45, gives 35.5.
            Assert.Equal(M(45m - 5m - 4.5m), item.Einzelpreis);
            // The senior 5 % is kept as a fraction of -0.05 with no fixed part.
            Assert.Equal(new PostenPreisAdjustment(Money.Zero, -0.05m), kunde.PriceAdjustments_Senior.KundenAdjustment);
            Assert.Throws<ArgumentException>(() => kunde.GetPriceAdjustments(Tariff.All));
        }

        [Fact]
        public void ExtraItemsSurviveTheDatabaseText()
        {
            // Parse_DB resolves article references by ID through this list.
            var articles = new ArtikelListe(new[] { Hedge() });
            var items = new Zusatzposten[]
            {
                new Zusatzposten_Artikelvorlage(articles.FromArtikelID(101), new DateTime(2024, 5, 2), "Hecke, hoch", M(30m), UStKategorie.Voll, 2),
                new Zusatzposten_Manuell(new DateTime(2024, 5, 3), "Anfahrt: Sonder", M(7.5m), UStKategorie.Reduziert, 0.5m),
            };

            var back = Zusatzposten.Parse_DB(Zusatzposten.ArrayToString(items), articles);
            // The article-based item keeps its own description with its comma, and its total is 30
            // × 2 = 60.
            Assert.Equal((101, "Hecke, hoch", M(60m), new DateTime(2024, 5, 2)), (back[0].Artikel.ID, back[0].Bezeichnung, back[0].Gesamtpreis, back[0].Preisbestimmungszeit));
            Assert.IsType<Zusatzposten_Manuell>(back[1]);
            // The colon of the manual description comes back removed. The total is 7.5 × 0.5 =
            // 3.75, and the reduced tax category is kept.
            Assert.Equal(("Anfahrt Sonder", M(3.75m), UStKategorie.Reduziert), (back[1].Bezeichnung, back[1].Gesamtpreis, back[1].Mehrwertsteuerkategorie));
            // Whitespace-only text gives an empty array.
            Assert.Empty(Zusatzposten.Parse_DB("  ", articles));
        }

        [Fact]
        public void IntervalListGivesTheValueInForceOverARange()
        {
            // Each key marks where its value starts; "none" is the value before the first key.
            var prices = new IntervallListe<int, string>("none") { [1] = "a", [5] = "b", [9] = "c" };

            // From 3 to 6 the value in force at 3 is "a", from key 1, and then "b" starts at 5.
            Assert.Equal(new[] { "a", "b" }, prices.BetweenKeysIncludePreviousOne(3, 6));
            // Starting exactly on key 5 needs no earlier value, so only "b".
            Assert.Equal(new[] { "b" }, prices.BetweenKeysIncludePreviousOne(5, 8));
            // No key falls between 10 and 12, but "c" from key 9 is still in force.
            Assert.Equal(new[] { "c" }, prices.BetweenKeysIncludePreviousOne(10, 12));
            // Without the earlier value only keys inside the range count.
            Assert.Equal(new[] { "b" }, prices.BetweenKeys(3, 6));
            // Before the first key the default comes back with the asked key 0 and true as the
            // third element.
            Assert.Equal((0, "none", true), prices.FromKeyWithKey(0).ToValueTuple());
            // A reversed range throws only once enumerated, hence the ToList.
            Assert.Throws<ArgumentException>(() => prices.BetweenKeys(6, 3).ToList());
        }
    }
}
