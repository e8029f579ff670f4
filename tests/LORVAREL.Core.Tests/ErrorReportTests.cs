/*
 * Exercises three ways the client reports problems, each against an in-process stub server that is
 * started per test and stopped in Dispose. The three are a problem ticket followed by location
 * updates, an uploaded error file, and error JSON sent through TicketConnection to the ticket
 * site. Each test checks what the stub stored in server.Data, so the asserts cover what went over
 * the wire. The Server collection keeps these classes from running in parallel, because
 * LORVARELConnection is used through static members.
 */
using System.Text;
using LORVAREL.Core.Connection;
using LORVAREL.Core.Exceptions;
using LORVAREL.Core.Util;
using LORVAREL.Core.Values;
using LORVAREL.Core.Values.FlyerDistribution;
using Stubs;
using Xunit;

namespace LORVAREL.Core.Tests
{
    [Collection("Server")]
    public class ErrorReportTests : IDisposable
    {
        readonly LorvarelServer server = LorvarelServer.Start();

        public void Dispose() => server.Stop();

        [Fact]
        public async Task ProblemTicketTakesLocationsOnlyWhenItExists()
        {
            await TestServer.Login(server, "aberg", "Tulpe-42");
            var ticket = await LORVARELConnection.ReportProblem("Ticket", "HH", 12, "Tests 1.0", true, "Absturz beim Speichern", JSON.Parse("{\"code\":1002}"));
            var stored = Assert.Single(server.Data.Problems);
            // The id the client gets back is the one the stub stored, and the error JSON arrives
            // as the exact text that was given.
            Assert.Equal((ticket, "HH", 12, true, "Absturz beim Speichern", "{\"code\":1002}"), (stored.Id, stored.Office, stored.Employee, stored.GpsEnabled, stored.Log, stored.Errors));

            Assert.True(await LORVARELConnection.UpdateProblemLocation(ticket, new GPSTime(new DateTime(2024, 6, 3, 10, 0, 0), new GPSTuple(53.55, 10.0))));
            // Locations are stored as strings: latitude, longitude, then the time as yyyy-MM-dd
            // HH:mm:ss, with 10.0 written as 10.
            Assert.Equal(new[] { "53.55", "10", "2024-06-03 10:00:00" }, Assert.Single(stored.Locations));
            // An unknown ticket id yields false, not an exception.
            Assert.False(await LORVARELConnection.UpdateProblemLocation(Guid.NewGuid(), new GPSTime(DateTime.Now, new GPSTuple(0.0, 0.0))));
        }

        [Fact]
        public async Task ErrorFileIsUploaded()
        {
            await TestServer.Login(server, "aberg", "Tulpe-42");
            var path = Path.GetTempFileName();
            File.WriteAllText(path, "log line 1\nlog line 2");
            try
            {
                await LORVARELConnection.UploadErrorFile("Protokoll", "nach Absturz", new FileData(path, "log.txt"), null);
            }
            finally
            {
                // The temp file is removed even if the upload throws; the asserts after this read
                // only the stub's copy.
                File.Delete(path);
            }
            var stored = Assert.Single(server.Data.ProblemFiles);
            Assert.Equal(("Protokoll", "nach Absturz", "log.txt", "log line 1\nlog line 2"), (stored.Description, stored.Notes, stored.File.FileName, Encoding.UTF8.GetString(stored.File.Bytes)));
        }

        [Fact]
        public async Task ErrorReportReachesTheTicketServer()
        {
            // ticketUrl and AppName are static, so setting them here also affects every later
            // TicketConnection and Error in the process.
            TicketConnection.ticketUrl = server.TicketUrl;
            Error.AppName = "Ticket";
            var error = new Error { Time = new DateTime(2024, 6, 3, 10, 0, 0), AppVersion = "1.0", Title = "Absturz", Type = "NullReferenceException", Message = "Object reference not set", Traces = new[] { "at A", "at B" } };

            await new TicketConnection("Ticket/1.0").ReportError(error.GetTicketJson("Protokoll", null, null));
            var report = Assert.Single(server.Data.ErrorReports);
            // Two traces went in, so the traces array has two entries; application.name comes from
            // the static Error.AppName set above.
            Assert.Equal(("Absturz", "Protokoll", "Ticket", "Object reference not set", 2), ((string)report["title"], (string)report["notes"], (string)report["application"]["name"], (string)report["error"]["message"], report["traces"].AsArray().Count));
        }
    }
}
