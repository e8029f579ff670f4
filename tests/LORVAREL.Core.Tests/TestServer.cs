using LORVAREL.Core.Connection;
using Stubs;

namespace LORVAREL.Core.Tests
{
    // Starts a fresh stand-in, points the library's main connection at it and signs in a data-file user.
    static class TestServer
    {
        public static async Task<LorvarelServer> LoginAsync(string user = "aberg", string password = "Tulpe-42")
        {
            var server = LorvarelServer.Start();
            LORVARELConnection.ServerAddress = server.MainUrl;
            await LORVARELConnection.Connect(null, "Tests", "1.0", "Linux", "xunit");
            var (time, _) = LORVARELConnection.GetLoginMessage(user, password);
            await LORVARELConnection.Login(user, password, "", time, "");
            return server;
        }
    }
}
