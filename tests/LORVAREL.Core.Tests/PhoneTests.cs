/*
 * Tests call log, SMS and phone-note handling. Calls placed through the client are read, edited
 * and read again via the stub. The CallLogModel matches calls to customers by number, and lower
 * ranks are refused. Long SMS are split and scheduled, while call tags and phone-number notes are
 * parsed locally. The call-log tests reuse the last-update time returned by GetCallLog to fetch
 * only changed calls.
 */
using System.Xml;
using LORVAREL.Core.Connection;
using LORVAREL.Core.Exceptions;
using LORVAREL.Core.Materials.Customer;
using LORVAREL.Core.Materials.Phone;
using LORVAREL.Core.Model;
using LORVAREL.Core.Values.Employee;
using Stubs;
using Xunit;

namespace LORVAREL.Core.Tests
{
    [Collection("Server")]
    public class PhoneTests : IDisposable
    {
        readonly LorvarelServer server = LorvarelServer.Start();

        public void Dispose() => server.Stop();

        [Fact]
        public async Task PlacedCallIsLoggedAndItsEditsComeBack()
        {
            await TestServer.Login(server, "aberg", "Tulpe-42");
            await LORVARELConnection.InitSipgateCall("0421 556677", "040 1234560", 3);
            var (lastUpdate, calls) = await LORVARELConnection.GetCallLog(UserRank.Repräsentant);
            var call = Assert.Single(calls);
            // The called number is stored in international form without its leading zero: 0421
            // 556677 becomes 49421556677.
            Assert.Equal((1, "040 1234560", "49421556677", "aberg", CallDirection.OUT, HangupCause.none, 0, ""),
                (call.Office, call.CallFromNumber, call.CallToNumber, call.User, call.Direction, call.HangupCause, call.Priority, call.Notes));

            (call.Priority, call.FollowUp, call.Notes) = (2, new DateTime(2024, 6, 3, 9, 30, 0), "Rückruf wegen Angebot");
            // SetCall sends the edited priority, follow-up and notes for the call's ID.
            await LORVARELConnection.SetCall(call, UserRank.Repräsentant);
            // Passing back the earlier lastUpdate returns only calls changed since then, here the
            // one just edited.
            var edited = Assert.Single((await LORVARELConnection.GetCallLog(UserRank.Repräsentant, lastUpdate)).Item2);
            Assert.Equal((call.ID, 2, call.FollowUp, "Rückruf wegen Angebot"), (edited.ID, edited.Priority, edited.FollowUp, edited.Notes));
        }

        [Fact]
        public async Task CallLogModelLinksCallsToCustomersAndUpdatesThemInPlace()
        {
            await TestServer.Login(server, "aberg", "Tulpe-42");
            var customer = new LORVAREL.Core.Materials.Customer.Customer(null) { Phonenumbers = new() { TelefonNotizCollection.TelefonNotizEntry.Parse("040 8899001:Festnetz") } };
            var model = new CallLogModel();
            // The customer list is supplied before LoadCalls, so the loaded call can be matched
            // through the customer's phone numbers.
            model.SupplyCustomerList(new List<IKunde> { customer });
            await LORVARELConnection.InitSipgateCall("040 8899001");
            await model.LoadCalls(UserRank.Repräsentant);
            var call = Assert.Single(model.Calls.Values);
            // The call is linked to the very customer object whose note lists 040 8899001.
            Assert.Same(customer, call.Customer);

            await LORVARELConnection.SetCall(call.ID, 1, null, "erledigt");
            await model.LoadCalls(UserRank.Repräsentant);
            // Reloading updates the existing call object in place, so references already held see
            // the new notes.
            Assert.Same(call, Assert.Single(model.Calls.Values));
            Assert.Equal("erledigt", call.Notes);
        }

        [Fact]
        public async Task LowerRanksMayNeitherReadNorEditTheCallLog()
        {
            // A Gartenpfleger rank may neither read nor set calls; both attempts throw
            // PrivilegeException.
            await Assert.ThrowsAsync<PrivilegeException>(() => LORVARELConnection.GetCallLog(UserRank.Gartenpfleger));
            var call = new SipgateCall(1, 1, "", "", "aberg", CallDirection.IN, DateTime.Now, null, null, HangupCause.none, 0, null, "", null);
            await Assert.ThrowsAsync<PrivilegeException>(() => LORVARELConnection.SetCall(call, UserRank.Gartenpfleger));
        }

        [Fact]
        public async Task LongSmsGoesOutIn160CharacterPartsTwentySecondsApart()
        {
            await TestServer.Login(server, "aberg", "Tulpe-42");
            // 350 characters: two full parts of 160 and one of 30.
            var message = new string('a', 160) + new string('b', 160) + new string('c', 30);
            await LORVARELConnection.SendSMS(new DateTime(2024, 6, 3, 12, 0, 0), new List<string> { "0171 2233445", "0160 998877" }, message);
            // An empty message adds no SMS, as only three entries end up stored.
            await LORVARELConnection.SendSMS(DateTime.Now, new List<string> { "0171 2233445" }, "");

            // Parts are scheduled 20 s apart, the first 20 s after the requested time: 12:00:20,
            // 12:00:40, 12:01:00.
            Assert.Equal(new[] { (160, "2024-06-03 12:00:20"), (160, "2024-06-03 12:00:40"), (30, "2024-06-03 12:01:00") }, server.Data.Sms.Select(s => (s.Text.Length, s.SendAt)));
            Assert.Equal(message, string.Concat(server.Data.Sms.Select(s => s.Text)));
            // Every part goes to every number of the first call.
            Assert.All(server.Data.Sms, s => Assert.Equal(new[] { "0171 2233445", "0160 998877" }, s.Numbers));
        }

        [Fact]
        public void CallTagsAreFoundByTheirKeyName()
        {
            var keys = CallTag.LoadCallTagsKeys();
            // Builds a single tag element with the given keyname and value attributes.
            XmlNode Tag(string key, string value) { var doc = new XmlDocument(); doc.LoadXml($"<tag keyname=\"{key}\" value=\"{value}\"/>"); return doc.DocumentElement; }

            // Key names match regardless of case: QUALICALL finds the key coded qualicall.
            var tag = CallTag.ParseTag(Tag("QUALICALL", "zufrieden"), keys);
            Assert.Equal(("qualicall", "Qualicall", TagType.String, "zufrieden", 2), (tag.Key.KeyCode, tag.Key.KeyName, tag.Key.Type, tag.Value, tag.Key.Priority));
            Assert.Contains("nicht_erreicht", tag.Key.PredefValues);
            // An unknown key name gives a tag whose Key is null.
            Assert.Null(CallTag.ParseTag(Tag("gibt_es_nicht", "x"), keys).Key);
            // Without a key list, the tag gets a key built from its name, with type String.
            Assert.Equal(("frei", TagType.String), (CallTag.ParseTag(Tag("frei", "x"), null).Key.KeyCode, CallTag.ParseTag(Tag("frei", "x"), null).Key.Type));
        }

        [Fact]
        public void PhoneNotesParseAndWriteBack()
        {
            // Entries are number:note separated by semicolons. Blanks around the text and empty
            // entries are dropped, and a further colon inside a note is removed, so mobil: abends
            // reads mobil abends.
            var phones = TelefonNotizCollection.Parse(" 040 1234560:Büro;0171 2233445:mobil: abends;; ");
            Assert.Equal(2, phones.Length);
            Assert.Equal("mobil abends", phones[Values.Telefonnummer.GibTelefonnummer("0171 2233445")]);
            // Writing back joins the cleaned entries in the same number:note form, separated by
            // semicolons.
            Assert.Equal("040 1234560:Büro;0171 2233445:mobil abends", phones.ToDatenbankString());
            // The indexer throws KeyNotFoundException for a number that is not in the collection.
            Assert.Throws<KeyNotFoundException>(() => phones[Values.Telefonnummer.GibTelefonnummer("030 555")]);
        }
    }
}
