/*
 * Drives the session lifecycle of the static LORVARELConnection against a local LorvarelServer:
 * connecting, fetching the login message, logging in and out, and checking session validity.
 * Connect must come first, because the login message carries its session id. The time value from
 * that message is passed back to Login.
 */
using LORVAREL.Core.Connection;
using LORVAREL.Core.Exceptions;
using LORVAREL.Core.Values.Employee;
using LORVAREL.Core.Values.Tax;
using Stubs;
using Xunit;

namespace LORVAREL.Core.Tests
{
    // Tests that talk to the stand-in share the library's static connection, so they run in one collection.
    [Collection("Server")]
    public class SessionTests : IDisposable
    {
        readonly LorvarelServer server = LorvarelServer.Start();

        /// <summary>
        /// Points the static connection at this instance's server before each test.
        /// </summary>
        public SessionTests() => LORVARELConnection.ServerAddress = server.MainUrl;

        public void Dispose() => server.Stop();

        [Fact]
        public async Task LoginGivesTheEmployeesInfoAndLogoutEndsTheSession()
        {
            await LORVARELConnection.Connect(null, "Tests", "1.0", "Linux", "xunit");
            var session = LORVARELConnection.SessionID;
            // The session is valid right after Connect, before any login.
            Assert.True(await LORVARELConnection.IsSessionValidAsync());

            var (time, message) = LORVARELConnection.GetLoginMessage("jkrueger", "Hecke#7");
            Assert.Contains("PHPSESSID=" + session, message);
            var info = await LORVARELConnection.Login("jkrueger", "Hecke#7", "", time, "");

            Assert.Equal(("jkrueger", "Jonas Krüger", Mitarbeiternummer.FromNumber(27)), (info.Username, info.User.Name, info.User.Mitarbeiternummer));
            Assert.Equal((UserRank.Gartenpfleger, 2, Tariff.Junior, "10224", 127), (info.Rank, info.Office, info.Tariff, info.WeatherStation, info.AtlasID));
            // Tax rates are looked up by date, so the day queried decides which rate applies.
            Assert.Equal(0.05m, info.Taxes.GetSteuersatz(UStKategorie.Reduziert, new DateTime(2020, 12, 31)));
            Assert.Equal(0.19m, info.Taxes.GetSteuersatz(UStKategorie.Voll, new DateTime(2021, 1, 1)));
            Assert.True(info.Privileges.GetPrivilege(AllPrivilegesEnum.OfficeList_read));
            Assert.False(info.Privileges.GetPrivilege(AllPrivilegesEnum.BusinessCockpit_read));

            await LORVARELConnection.Logout();
            // Logout clears the local session id.
            Assert.Null(LORVARELConnection.SessionID);
            // Putting the ended id back makes the validity check ask about that session, which the
            // server now rejects.
            WebClient.LastSessionID = session;
            Assert.False(await LORVARELConnection.IsSessionValidAsync());
        }

        [Fact]
        public async Task WrongPasswordIsRefused()
        {
            await LORVARELConnection.Connect(null, "Tests", "1.0", "Linux", "xunit");
            var (time, _) = LORVARELConnection.GetLoginMessage("jkrueger", "Hecke#8");
            // A wrong password makes Login throw a ServerException carrying error code 1001.
            var ex = await Assert.ThrowsAsync<ServerException>(() => LORVARELConnection.Login("jkrueger", "Hecke#8", "", time, ""));
            Assert.Equal(1001, ex.ErrorCode);
        }
    }
}
