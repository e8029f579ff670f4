using LORVAREL.Core.Materials;
using LORVAREL.Core.Values;
using LORVAREL.Core.Values.Address;
using Xunit;

namespace LORVAREL.Core.Tests
{
    public class ValueTypeTests
    {
        [Fact]
        public void AddressesParsePostalCodesByCountry()
        {
            var essen = Adresse.FromStreetPostalCodeLocationCountry("Hauptstr. 1", "45130 Essen", "d");
            var zurich = Adresse.FromStringsStreetLocationPostalCodeCountry("Bahnhofstr. 1", "Zürich", "8001", "CH");

            Assert.Equal("Hauptstr. 1, 45130 Essen", essen.AdressZeile);
            Assert.Equal("DE", essen.PLZ.CountryCode);
            Assert.Equal(essen, Adresse.FromStringsStreetLocationPostalCodeCountry("Hauptstr. 1", "Essen", " 45130", "D"));
            Assert.Equal("8001 Zürich", zurich.PLZOrt);
            Assert.Throws<FormatException>(() => Adresse.FromStreetPostalCodeLocationCountry("Hauptstr. 1", "4513 Essen", "D"));
            Assert.Throws<FormatException>(() => Adresse.FromStringsStreetLocationPostalCodeCountry("Bahnhofstr. 1", "Zürich", "80O1", "CH"));
        }

        [Fact]
        public void MailNotesAreFoundByAddress()
        {
            var mails = EMailNotizCollection.Parse("Max@Web.de:privat;info@firma.de");

            Assert.Equal("privat", mails[EMailAdresse.GibEMailAdresse("max@web.de")]);
            Assert.Equal("Max@Web.de:privat;info@firma.de:", mails.ToDatenbankString());
            Assert.Throws<FormatException>(() => EMailNotizCollection.Parse("kein-at"));
        }
    }
}
