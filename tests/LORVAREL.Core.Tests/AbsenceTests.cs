/*
 * Tests absence, vacation-request and expense-reimbursement uploads against a stub server, one
 * server per test. InitializeAsync logs in, picks the office with number 2 and writes a five-byte
 * picture to a unique temp path. DisposeAsync stops the server and deletes that file. Each test
 * builds a model, uploads its data before its bitmap (and, for the reimbursement, before its PDF),
 * then checks the synchronized flags and what the stub recorded in server.Data. The last two tests
 * also check that a form refuses to load another employee's record.
 */
using LORVAREL.Core.Connection;
using LORVAREL.Core.Exceptions;
using LORVAREL.Core.Materials.Absence;
using LORVAREL.Core.Materials.Employee;
using LORVAREL.Core.Materials.Office;
using LORVAREL.Core.Model;
using LORVAREL.Core.Values;
using LORVAREL.Core.Values.Address;
using LORVAREL.Core.Values.Employee;
using Stubs;
using Xunit;

namespace LORVAREL.Core.Tests
{
    // Absences, vacation requests and expense reimbursements of jkrueger (27, office Bremen).
    [Collection("Server")]
    public class AbsenceTests : IAsyncLifetime
    {
        /// <summary>
        /// Set in InitializeAsync; the tests read server.Data to see exactly what the upload calls
        /// stored.
        /// </summary>
        LorvarelServer server;
        Standort office;
        /// <summary>
        /// The GUID file name keeps this test's picture apart from any other file in the temp
        /// folder; it exists only between InitializeAsync and DisposeAsync.
        /// </summary>
        readonly string picture = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".jpg");

        public async Task InitializeAsync()
        {
            // The returned server is the one stopped in DisposeAsync, so every test starts with
            // empty stored data.
            server = await TestServer.LoginAsync("jkrueger", "Hecke#7");
            // Single throws unless exactly one office has number 2; the expected Office value 2 in
            // the absence listing comes from this choice.
            office = (await LORVARELConnection.GetOffices()).Single(o => o.Standortnummer == 2);
            // The vacation test checks that the stored file is exactly these 5 bytes long.
            File.WriteAllBytes(picture, new byte[] { 0xFF, 0xD8, 1, 2, 3 });
        }

        /// <summary>
        /// xUnit calls this after every test, even a failing one, so neither the server nor the
        /// temp file carries over into the next test.
        /// </summary>
        public Task DisposeAsync()
        {
            server.Stop();
            File.Delete(picture);
            return Task.CompletedTask;
        }

        [Fact]
        public async Task AbsenceIsStoredWithItsPictureAndListed()
        {
            // The absence is not given dates; the listing check at the end shows the default span
            // runs from today 00:00 to 23:59.
            var model = new AbsenceModel();
            model.Absence.Reason = "Krank";
            model.Absence.Notes = "Grippe";
            // The picture below is tied to the ID the absence holds after this call, so the
            // absence must be stored first.
            await LORVARELConnection.SetAbsence(model.Absence);
            var pic = new AbsencePicture { AbsenceID = model.Absence.ID, Path = picture };
            // The stub stores the picture as a file whose text is the reason and notes joined by a
            // space, which gives "Krank Grippe".
            await LORVARELConnection.UploadAbsenceBitmap(model.Absence, pic, null);
            Assert.True(pic.IsSynchronized);
            Assert.Equal("Krank Grippe", server.Data.Absences.Single().Files.Single().Text);

            // Assert.Single also proves that the office listing holds nothing beyond the one
            // absence just stored.
            var absence = Assert.Single(await LORVARELConnection.GetAbsences(office));
            // Office 2 and user 27 are not set on the model; they come from the chosen office and
            // the logged-in user.
            Assert.Equal((model.Absence.ID, 2, 27, "Krank", "Grippe"), (absence.ID, absence.Office, absence.User, absence.Reason, absence.Notes));
            Assert.Equal((DateTime.Today, DateTime.Today.AddHours(23).AddMinutes(59)), (absence.Start, absence.End));

            // No absence has ID 99 on the fresh server.
            var lost = new AbsencePicture { AbsenceID = 99, Path = picture };
            var ex = await Assert.ThrowsAsync<ServerException>(() => LORVARELConnection.UploadAbsenceBitmap(lost, null));
            // An unknown ID gives error code 1008, with a message that names the ID, and the
            // picture is not marked as synchronized.
            Assert.Equal((1008, "Ausfall 99 nicht gefunden"), (ex.ErrorCode, ex.Message));
            Assert.False(lost.IsSynchronized);
        }

        [Fact]
        public async Task VacationRequestIsStoredAndGetsItsId()
        {
            var employee = new Mitarbeiter("Jonas", "Krüger", Adresse.FromStringsStreetLocationPostalCodeCountry("Deichweg 3", "Bremen", "28195", "DE"), "jk@example.org", office, "jkrueger");
            // Sets employee number 27, which appears in the document ID and in the first stored
            // field.
            employee.MitarbeiterInfoAktualisieren(27, Mitarbeiternummer.FromNumber(27));
            var model = new VacationModel(office, employee) { Start = new DateTime(2024, 7, 1), End = new DateTime(2024, 7, 12), Notes = "Sommer" };
            // Only the prefix is fixed: "VAC", the office abbreviation and the employee number.
            // The part after it is not checked.
            Assert.StartsWith($"VAC-{office.Standortkürzel}-27-", model.DocumentID);

            // CreateTable gives the data object that is uploaded. The Path set next is the file
            // the bitmap upload sends.
            var data = model.CreateTable();
            data.Path = picture;
            await LORVARELConnection.UploadVacationData(data);
            await LORVARELConnection.UploadVacationBitmap(data);
            // On a fresh server the first request gets server ID 1; the data upload and the bitmap
            // upload each set their own flag.
            Assert.Equal((1, true, true), (data.ServerID, data.IsDataSynchronized, data.IsBitmapSynchronized));
            var stored = server.Data.VacationRequests.Single();
            // Fields 0 to 4 are the user number, the document ID, the start and end dates as
            // yyyy-MM-dd, and the employee name.
            Assert.Equal(new[] { "27", model.DocumentID, "2024-07-01", "2024-07-12", employee.Name }, stored.Fields[..5]);
            // The stored file holds the 5 picture bytes, and field 7 carries the notes.
            Assert.Equal((5, "1", "Sommer"), (stored.Files.Single().Bytes.Length, stored.Fields[6], stored.Fields[7]));

            // No request with ID 5 exists, so the bitmap upload is rejected with a message that
            // names that ID.
            data.ServerID = 5;
            var ex = await Assert.ThrowsAsync<ServerException>(() => LORVARELConnection.UploadVacationBitmap(data));
            Assert.Equal("Urlaubsantrag 5 nicht gefunden", ex.Message);

            // A request of someone else is not taken into this employee's form, nor saved over.
            data.User = 12;
            // This form is for employee 27, while data.User is now 12.
            var other = new VacationModel(office, employee);
            Assert.Throws<ArgumentException>(() => other.Load(data));
            // A new object shows that the refused Load did not attach the foreign data to the
            // form.
            Assert.NotSame(data, other.CreateTable());
        }

        [Fact]
        public async Task ReimbursementSendsOnlyCostedRowsAndHidesAccountDetailsForTheGeniusAccount()
        {
            var user = new MitarbeiterEinfach(Mitarbeiternummer.FromNumber(27), false, "Jonas", "Krüger");
            // The bank and IBAN are filled in, but with UseGeniusAccount on, the stored fields
            // checked below leave them out.
            var model = new ReimbursementModel(office, user, "REI-1") { UseGeniusAccount = true, Bank = "Sparkasse", IBAN = "DE12 3456" };
            // Only row 1 gets a cost; the other rows stay empty, and only this row reaches the
            // server.
            var row = model.Expenses[1];
            (row.Date, row.Type, row.Cost, row.Details) = (new DateTime(2024, 3, 4), ExpenseType.FuelVehicle, 12.5m, "Tanken");

            var data = model.GetData();
            (data.Path, data.PdfPath) = (picture, Path.ChangeExtension(picture, ".pdf"));
            // The PDF must exist on disk for UploadReimbursementPdf; it is deleted after the
            // uploads, while the picture is deleted in DisposeAsync.
            File.WriteAllText(data.PdfPath, "%PDF-1.4");
            // Attachments then lists only the picture, not the PDF.
            model.PrepareFinish(data);
            Assert.Equal(new[] { picture }, model.Attachments);

            // Data, bitmap, then PDF: the later uploads use the server ID that this call assigns,
            // which is 1 on a fresh server.
            await LORVARELConnection.UploadReimbursementData(data);
            await LORVARELConnection.UploadReimbursementBitmap(data, null);
            await LORVARELConnection.UploadReimbursementPdf(data, null);
            File.Delete(data.PdfPath);
            Assert.Equal((1, true, true, true), (data.ServerID, data.IsDataSynchronized, data.IsBitmapSynchronized, data.IsPdfSynchronized));

            var stored = server.Data.Reimbursements.Single();
            // Besides user 27, the number "REI-1" and "1", the fields are empty; neither the bank
            // nor the IBAN appears.
            Assert.Equal(new[] { "27", "", "REI-1", "1", "", "", "", "", "" }, stored.Fields[..9]);
            // A single expense is stored, with the date as yyyy-MM-dd, the type sent as "2", the
            // cost written with a point as "12.5", and the currency EUR.
            Assert.Equal(new[] { "2024-03-04", "2", "", "12.5", "EUR", "Tanken" }, Assert.Single(stored.Expenses));
            // Files are kept in upload order: the bitmap first (not a PDF), then the PDF.
            Assert.Equal(new[] { false, true }, stored.Files.Select(f => f.IsPdf));

            // A claim of someone else is not taken into this employee's form, nor saved over.
            data.User = 12;
            // Same office and user as the claim, but user 12 is now set on the data, so Load
            // refuses it.
            var other = new ReimbursementModel(office, user, "REI-2");
            Assert.Throws<ArgumentException>(() => other.Load(data));
            // A fresh object shows that the refused claim was not taken in.
            Assert.NotSame(data, other.GetData());
        }
    }
}
