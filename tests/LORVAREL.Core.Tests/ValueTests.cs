/*
 * Tests the value types: money parsing and formatting, discounts and tax rates by date, polygons,
 * and the JSON reader and writer. They also cover phone numbers and country detection, IBAN
 * checking, splitting and merging of time intervals, addresses with postal codes by country, and
 * e-mail note lists. Every test runs locally without a server.
 */
using LORVAREL.Core.Materials;
using LORVAREL.Core.Util;
using LORVAREL.Core.Values;
using LORVAREL.Core.Values.Address;
using LORVAREL.Core.Values.CountryInfos;
using LORVAREL.Core.Values.Tax;
using Xunit;

namespace LORVAREL.Core.Tests
{
    public class ValueTests
    {
        [Fact]
        public void PriceWithDiscountAndTaxGivesTheGross()
        {
            var price = Money.Parse_DB("100,00 €");
            // "5;10 %" takes 5 off and 10 % of the original 100, leaving 85 net.
            var net = Rabattwert.Parse_UI("5;10 %").VerrechneRabatt(price);
            // Rates are keyed by start time; each entry applies from its start until the next.
            var taxes = TaxValues.Parse(JSON.Parse("[{'time':'2020-07-01 00:00:00','normal':0.16,'reduced':0.05},{'time':'2021-01-01 00:00:00','normal':0.19,'reduced':0.07}]"), false);
            var rate = taxes.GetSteuersatz(ParserUStKategorie.FromString("voll"), new DateTime(2024, 5, 1));
            // 85 × 1.19 = 101.15.
            var gross = (net * (1 + rate)).Round(2);

            Assert.Equal(Money.FromDecimal(101.15m), gross);
            // The day before the second entry, the first entry's reduced rate of 0.05 still
            // applies.
            Assert.Equal(0.05m, taxes.GetSteuersatz(UStKategorie.Reduziert, new DateTime(2020, 12, 31)));
            // For a small company the full rate becomes 0.
            Assert.Equal(0m, taxes.CloneForSmallCompany(true).GetSteuersatz(UStKategorie.Voll, new DateTime(2024, 5, 1)));
            // Dividing the gross by the factor and rounding to 2 places gives back the net of 85.
            Assert.Equal(net, Money.CalculateMatchingNet(gross, 1 + rate, 2));
            // The database form uses a dot and three decimals.
            Assert.Equal("101.150", gross.ToDatenbankString());
            // German settings: a dot before two digits is the decimal separator, before three a group.
            Assert.Equal((1234.56m, 1234.56m, 1234m), (Money.GibDezimal(Money.Parse_UI("1234.56€")), Money.GibDezimal(Money.Parse_UI("1.234,56 €")), Money.GibDezimal(Money.Parse_UI("1.234"))));
        }

        [Fact]
        public void PolygonCentreAndRayThroughAVertex()
        {
            // Triangle with corners (0, 0), (10, 5) and (0, 10).
            var triangle = new Polygon(new[] { new Vector2D(0, 0), new Vector2D(10, 5), new Vector2D(0, 10) });

            // The centre is the mean of the corners: (10/3, 5).
            Assert.Equal(new Vector2D(10 / 3.0, 5), triangle.CalculateCenterOfGravity());
            // Both test points lie on y = 5, which runs through the corner (10, 5); (2, 5) is
            // inside and (11, 5) outside.
            Assert.True(triangle.ContainsPoint(new Vector2D(2, 5)));
            Assert.False(triangle.ContainsPoint(new Vector2D(11, 5)));
            // The nearest edge is x = 0, 3 away; compared to 9 decimal places.
            Assert.Equal(3, triangle.DistancePoint(new Vector2D(-3, 5)), 9);
        }

        [Fact]
        public void JsonSurvivesARoundTrip()
        {
            // Has nested arrays and objects, a negative decimal, an escaped quote and newline, a
            // non-ASCII letter, true, null and an empty object.
            var text = "{\"a\":[1,-2.5,\"x\\\"y\\n\u00e4\",true,null],\"b\":{\"c\":{}}}";
            var json = JSON.Parse(text);

            // Indented output, parsed again and written compact, gives the input text back.
            Assert.Equal(text, JSON.Parse(json.ToJson(true)).ToJson(false));
            Assert.Equal("x\"y\n\u00e4", json["a"][2].String);
            Assert.Equal(-2.5m, json["a"][1].Decimal);
            // ToJsonArray turns mixed objects and typed lists into JSON arrays.
            Assert.Equal("[1,\"x\"]", new object[] { 1, "x" }.ToJsonArray().ToJson(false));
            Assert.Equal("[true]", new List<bool> { true }.ToJsonArray().ToJson(false));
        }

        [Fact]
        public void PhoneNumbersGetTheCountryCode()
        {
            // Input may contain slashes, spaces and hyphens.
            var mobile = Telefonnummer.GibTelefonnummer("0171 / 123 45-67");

            // The leading 0 becomes +49 and all separators are removed.
            Assert.Equal("+491711234567", mobile.AddInternationalDialingCodeAndClean());
            Assert.True(mobile.IsMobil);
            // A number with another country code can be mobile too.
            Assert.True(Telefonnummer.GibTelefonnummer("+423 791 23 45").IsMobil);
            // The 0043 prefix selects Austria over the DE fallback.
            Assert.Equal("AT", CountryInfo.GetCountryInfoFromTelephoneNumberWithFallBack("0043 1 234", "DE").CountryCode);
            // Country lookup also takes a lowercase country name.
            Assert.Equal("AT", CountryInfo.GetCountryInfoFromCode("österreich").CountryCode);
            // Letters in the number fail the format check.
            Assert.False(Telefonnummer.FormatPrüfen("030 CALL-ME"));
        }

        [Fact]
        public void IbanWithWrongCheckDigitIsRefused()
        {
            // Spaces inside the IBAN are ignored.
            Assert.True(Kontodaten.CheckIBAN("DE89 3704 0044 0532 0130 00"));
            // Lowercase without spaces is accepted.
            Assert.True(Kontodaten.CheckIBAN("mt84malt011000012345mtlcast001s"));
            // Changing only the check digits, from 89 to 88, is refused.
            Assert.False(Kontodaten.CheckIBAN("DE88 3704 0044 0532 0130 00"));
            // A letter in place of a digit is refused.
            Assert.False(Kontodaten.CheckIBAN("DE89 3704 0044 0532 0130 0X"));
            // Digits without a country code are refused.
            Assert.False(Kontodaten.CheckIBAN("8937040044"));
        }

        [Fact]
        public void WorkTimeIsSplitAroundBreaksAndBlocksMerge()
        {
            // Local helper: an interval from hour a to hour b.
            TimeInterval I(double a, double b) => new TimeInterval(TimeSpan.FromHours(a), TimeSpan.FromHours(b));
            // Breaks may come unsorted. The one at 17 lies outside 8 to 16 and is ignored, and the
            // other two cut the day into three pieces.
            var pieces = TimeIntervalHelper.Breakup(I(8, 16), new[] { I(12, 12.5), I(10, 10.25), I(17, 18) });
            Assert.Equal("08:00:00 - 10:00:00|10:15:00 - 12:00:00|12:30:00 - 16:00:00", string.Join("|", pieces));
            // Overlapping and touching intervals join: 8–10 and 9–11 overlap, 11–12 touches, 13–14
            // stands apart.
            var merged = TimeIntervalHelper.MergeOverlapsFixed(new[] { I(9, 11), I(8, 10), I(11, 12), I(13, 14) });
            Assert.Equal("08:00:00 - 12:00:00|13:00:00 - 14:00:00", string.Join("|", merged));
            // Blocks merge across a gap up to the tolerance: 10:00 to 10:06 is 6 minutes, below
            // 15, while the hour before 13:00 is not.
            var blocks = TimeIntervalHelper.MergeBlocks(new[] { I(8, 10), I(10.1, 12), I(13, 14) }, TimeSpan.FromMinutes(15));
            Assert.Equal("08:00:00 - 12:00:00|13:00:00 - 14:00:00", string.Join("|", blocks));
        }

        [Fact]
        public void AddressesParsePostalCodesByCountry()
        {
            // The country "d" is taken as Germany, and the postal code is split off "45130 Essen".
            var essen = Adresse.FromStreetPostalCodeLocationCountry("Hauptstr. 1", "45130 Essen", "d");
            var zurich = Adresse.FromStringsStreetLocationPostalCodeCountry("Bahnhofstr. 1", "Zürich", "8001", "CH");

            Assert.Equal("Hauptstr. 1, 45130 Essen", essen.AdressZeile);
            Assert.Equal("DE", essen.PLZ.CountryCode);
            // A postal code with a leading space and country "D" gives an equal address.
            Assert.Equal(essen, Adresse.FromStringsStreetLocationPostalCodeCountry("Hauptstr. 1", "Essen", " 45130", "D"));
            // Swiss postal codes have four digits.
            Assert.Equal("8001 Zürich", zurich.PLZOrt);
            // Four digits are too few for a German postal code.
            Assert.Throws<FormatException>(() => Adresse.FromStreetPostalCodeLocationCountry("Hauptstr. 1", "4513 Essen", "D"));
            // A letter O in place of a zero is refused.
            Assert.Throws<FormatException>(() => Adresse.FromStringsStreetLocationPostalCodeCountry("Bahnhofstr. 1", "Zürich", "80O1", "CH"));
        }

        [Fact]
        public void MailNotesAreFoundByAddress()
        {
            // Entries are split by ';', and each address may be followed by ':' and its note; a
            // missing note is allowed.
            var mails = EMailNotizCollection.Parse("Max@Web.de:privat;info@firma.de");

            // Lookup ignores the case of the address.
            Assert.Equal("privat", mails[EMailAdresse.GibEMailAdresse("max@web.de")]);
            // The database text keeps the original case and writes an empty note as a trailing
            // ':'.
            Assert.Equal("Max@Web.de:privat;info@firma.de:", mails.ToDatenbankString());
            // An entry without '@' is refused.
            Assert.Throws<FormatException>(() => EMailNotizCollection.Parse("kein-at"));
        }
    }
}
