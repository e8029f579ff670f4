using LORVAREL.Core.Connection;
using LORVAREL.Core.Values;
using Stubs;

namespace LORVAREL.Core.Tests
{
    // Points the library at a stand-in and logs in as a user of its data file.
    static class TestServer
    {
        public static async Task<LoginInfo> Login(LorvarelServer server, string user = "aberg", string password = "Tulpe-42")
        {
            LORVARELConnection.ServerAddress = server.MainUrl;
            await LORVARELConnection.Connect(null, "Tests", "1.0", "Linux", "xunit");
            var (time, _) = LORVARELConnection.GetLoginMessage(user, password);
            return await LORVARELConnection.Login(user, password, "", time, "");
        }
    }
}
